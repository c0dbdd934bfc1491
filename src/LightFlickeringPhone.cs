/*
 * Pulses a 2D light forever, raising its intensity to MaxIntensity and lowering it to MinIntensity
 * at FlickerSpeed units per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class LightFlickeringPhone : MonoBehaviour
{

    [SerializeField] private float MinIntensity;
    [SerializeField] private float MaxIntensity = 1;
    [SerializeField] private float FlickerSpeed = 1;
    [SerializeField] private Light2D PhoneLight;

    // Start is called before the first frame update


    void Start()
    {
        StartCoroutine(Flickering());
        
    }

    IEnumerator Flickering(){
        while (true){
            // The bound is checked before each step, so intensity can overshoot by one frame's
            // step; at speed 1 and 60 fps that is about 0.017.
            while(PhoneLight.intensity < MaxIntensity){
                PhoneLight.intensity += FlickerSpeed * Time.deltaTime;
                yield return 0;
            }
                   
            while (PhoneLight.intensity > MinIntensity){
                PhoneLight.intensity -= FlickerSpeed * Time.deltaTime;
                yield return 0;
            }
        
        }
    }
}
