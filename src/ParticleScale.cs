/*
 * Sets the start size and start speed multipliers of the ParticleSystem on the same GameObject to
 * the given value. UpdateScale and ReduceScale do exactly the same thing. Both return without
 * effect when no ParticleSystem is attached, and the property caches the lookup after it first
 * finds one.
 */
using UnityEngine;

public class ParticleScale : MonoBehaviour {
    private ParticleSystem _particle;
    public float scaleStep = 0.1f;
    public void UpdateScale(float mod){

        if(this.particle == null){
            return;
        }

        var particleMain = particle.main;

        particleMain.startSizeMultiplier = mod;
        particleMain.startSpeedMultiplier = mod;
    }

    public void ReduceScale(float mod){

        if(this.particle == null){
            return;
        }
        var particleMain = particle.main;

        particleMain.startSizeMultiplier = mod;
        particleMain.startSpeedMultiplier = mod;

    }


    public ParticleSystem particle{
        get{
            if(_particle == null){
                
                _particle = GetComponent<ParticleSystem>();
            }

            return _particle;
        }
    }

}
