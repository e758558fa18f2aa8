/*
 * Pulses the nose light's intensity between 0 and 2; a larger blinkSpeed makes the pulse slower.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Lamba : MonoBehaviour
{

    public float blinkSpeed = 1.0f;
    public Light noseLight;
    private float blink;
	
    void Update()
    {
        blink = Mathf.PingPong(Time.time * 8.5f / blinkSpeed, 2f);
        noseLight.intensity = blink;
    }
}
