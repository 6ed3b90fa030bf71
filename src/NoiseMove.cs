/*
 * Jitters the object around its starting local position every frame. It uses a SmoothRandom vector
 * driven by speed, shifts each component down by 0.5, and scales the result per axis by moveSize.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[AddComponentMenu("Noise/Transform Position")]
[Serializable]
public class NoiseMove : MonoBehaviour
{
    public float speed;
    
    public Vector3 moveSize;
    
    private Vector3 basePosition;
    
    public virtual void Start()
    {
        this.basePosition = this.transform.localPosition;
    }
    
    public virtual void Update()
    {
        Vector3 offset = SmoothRandom.GetVector3(speed);
        // For example, a component of 0.8 becomes 0.3, and with a moveSize of 2 on that axis the
        // offset is 0.6.
        offset -= new Vector3(0.5f, 0.5f, 0.5f);
        offset = Vector3.Scale(moveSize, offset);
        this.transform.localPosition = offset + basePosition;
    }
    
    public virtual void Main()
    {
    }
    
    public NoiseMove()
    {
        speed = 1f;
        moveSize = Vector3.one;
    }
}
