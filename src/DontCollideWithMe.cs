/*
 * When the object starts, it tells the physics engine to ignore collisions between this object's
 * collider and every other active, non-trigger collider in the scene that is not on the same
 * rigidbody.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DontCollideWithMe : MonoBehaviour
{
    public virtual void Start()
    {
        Collider[] others = (Collider[])FindObjectsOfType(typeof(Collider));
        for (
            int i = 0;
            i < others.Length;
            i = (i + 1)
        )
        {
            object otherRigidbody = others[i].attachedRigidbody;
            // Colliders that share this collider's attached rigidbody are skipped, and that
            // includes this collider itself.
            if (RuntimeServices.EqualityOperator(otherRigidbody, UnityRuntimeServices.GetProperty(collider, "attachedRigidbody")))
                continue;
            bool active = others[i].gameObject.active;
            if (!active)
                continue;
            if (others[i].isTrigger)
                continue;
            Physics.IgnoreCollision(others[i], collider);
        }
    }
    
    public virtual void Main()
    {
    }
    
    public DontCollideWithMe()
    {
    }
}
