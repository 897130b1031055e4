/*
 * Each Update fades the level from SetT toward zero, then shapes and scales it into value and
 * valueInv.
 */
using UnityEngine;

namespace Shapes {
	
	[System.Serializable]
	public class Decayer {
		public float decaySpeed;
		public float magnitude;
		public AnimationCurve curve; // evaluated [0,1] 'backwards' (when values are set to 1 the curve is evaluated at 0)
		
		[System.NonSerialized] public float value;
		[System.NonSerialized] public float valueInv;
		
		[System.NonSerialized] public float t;

		public void SetT( float v ) { t = v; }

		public void Update() {
			this.t = Mathf.Max( 0, this.t - decaySpeed * Time.deltaTime );
			// An empty curve uses the raw level, so t 0.8 gives value 0.8 times magnitude.
			float t = curve.keys.Length == 0 ? this.t : curve.Evaluate( 1 - this.t );
			value = t * magnitude;
			valueInv = ( 1 - t ) * magnitude;
		}
	}

}
