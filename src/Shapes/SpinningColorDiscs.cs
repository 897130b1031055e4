using UnityEngine;
using UnityEngine.Rendering;

namespace Shapes {
	
	[ExecuteAlways]
	public class SpinningColorDiscs : ImmediateModeShapeDrawer {

		[Range(3,32)] public int discCount = 24;
		[Range(0, 1)] public float discRadius = 0.1f;
		
		public override void DrawShapes( Camera cam ) {

			using( Draw.Command( cam, CameraEvent.BeforeImageEffects ) ) {

				Draw.ResetAllDrawStates(); // reset everything to their defaults

				Draw.Matrix = transform.localToWorldMatrix; // use local space

				for( int i = 0; i < discCount; i++ ) {
					// t stays below 1, so the hues never wrap back to red; 24 discs sit 15 degrees
					// apart.
					float t = i / (float)discCount;

					Color col = Color.HSVToRGB( t, 1, 1 );
					Draw.Disc( GetDiscPosition( t ), discRadius, col );

				}
				
			} // dispose here draws everything we've submitted using this command

		}

		Vector2 GetDiscPosition( float t ) {
			
			// One full turn every 4 seconds.
			float ang = t * ShapesMath.TAU + ShapesMath.TAU * Time.time * 0.25f; // ang along circle + slow rotation
			// Shifts up to 0.16 radians, twice around the ring, repeating every 2 seconds.
			ang += Mathf.Cos( ang * 2 + Time.time * ShapesMath.TAU * 0.5f ) * 0.8f * 0.2f; // lil wobble
			return ShapesMath.AngToDir( ang );
			
		}
	}

}
