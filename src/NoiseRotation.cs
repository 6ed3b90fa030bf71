/*
 * Wobbles the object's local rotation around its starting rotation every frame. The Euler angles
 * come from SmoothRandom, are shifted down by 0.5 per component, and are scaled per axis by twice
 * angularRange.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[AddComponentMenu("Noise/Transform Rotation")]
[Serializable]
public class NoiseRotation : MonoBehaviour
{
    public float speed;
    
    public Vector3 angularRange;
    
    private Quaternion baseRotation;
    
    public virtual void Start()
    {
        this.baseRotation = this.transform.localRotation;
    }
    
    public virtual void Update()
    {
        Vector3 angles = SmoothRandom.GetVector3(speed);
        angles -= new Vector3(0.5f, 0.5f, 0.5f);
        // Doubling the range makes a shifted value of 0.5 map to the full angularRange, so with
        // the default of 30 the result is 30 degrees.
        angles = Vector3.Scale(angles, angularRange * 2f);
        Quaternion offset = Quaternion.Euler(angles);
        this.transform.localRotation = baseRotation * offset;
    }
    
    public virtual void Main()
    {
    }
    
    public NoiseRotation()
    {
        speed = 1f;
        angularRange = new Vector3(30, 30, 30);
    }
}
