/*
 * Makes the required light flicker by scaling its starting color each frame with a value between
 * intensityMin and intensityMax, chosen by SmoothRandom.Get(speed).
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[RequireComponent(typeof(Light))]
[Serializable]
[AddComponentMenu("Noise/Light Intensity")]
public class NoiseLightIntensity : MonoBehaviour
{
    public float intensityMin;
    
    public float intensityMax;
    
    public float speed;
    
    private Color baseColor;
    
    public virtual void Start()
    {
        this.baseColor = this.light.color;
    }
    
    public virtual void Update()
    {
        float intensity = Mathf.Lerp(this.intensityMin, this.intensityMax, SmoothRandom.Get(speed));
        // Scaling the color cached in Start, not the current color, keeps the dimming from
        // compounding frame after frame.
        this.light.color = this.baseColor * intensity;
    }
    
    public virtual void Main()
    {
    }
    
    public NoiseLightIntensity()
    {
        intensityMin = 0.5f;
        intensityMax = 1f;
        speed = 50f;
    }
}
