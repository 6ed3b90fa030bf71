/*
 * Each frame copies the target's x and y world position onto this transform and leaves z
 * unchanged, so the object follows the target within its own plane.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MatchPositionToTarget : MonoBehaviour
{
    public Transform target;
    
    public virtual void Update()
    {
        float targetX = target.position.x;
        Vector3 position = this.transform.position;
        position.x = targetX;
        this.transform.position = position;
        float targetY = target.position.y;
        position = this.transform.position;
        position.y = targetY;
        this.transform.position = position;
    }
    
    public virtual void Main()
    {
    }
}
