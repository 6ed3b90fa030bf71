/*
 * Spins the object about its local z axis each frame by minus ten times Timer.deltaTime degrees.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Rotate : MonoBehaviour
{
    public virtual void Update()
    {
        this.transform.Rotate(Vector3.forward * Timer.deltaTime * -10f);
    }
    
    public virtual void Main()
    {
    }
    
    public Rotate()
    {
    }
}
