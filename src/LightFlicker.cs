/*
 * Makes a light flicker by setting its intensity every frame to a random value between its
 * starting intensity minus flickerIntensity and its starting intensity.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    private float baseIntensity;                                            // The starting intensity given to the light

    private Light lightComp;

    public bool flicker = true;

    public float flickerIntensity = 0.5f;

    void Awake()
    {
        lightComp = gameObject.GetComponent<Light>();
        // Read once in Awake, so later outside changes to the light's intensity are overwritten
        // while flickering is on.
        baseIntensity = lightComp.intensity;
    }

    void Update()
    {
        if (flicker)
        {
            // The random x coordinate gives a new unrelated sample each frame; with base 2 and
            // flickerIntensity 0.5, intensity falls between 1.5 and 2.
            float noise = Mathf.PerlinNoise(Random.Range(0f, 1000f), Time.time);
            lightComp.intensity = Mathf.Lerp(baseIntensity - flickerIntensity, baseIntensity, noise);
        }
    }
}
