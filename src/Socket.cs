/*
 * Attachment point on a ship part that holds at most one Supersystem, plays its audio when one is
 * attached or released, and forwards clicks to it. Start places the socket along Z just in front
 * of the deepest sibling "collider", and shows its renderer only in shipyard levels.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
[Serializable]
public class Socket : MonoBehaviour
{
    public Supersystem supersystem;
    private bool occupied;

    public virtual void Start()
    {
        Transform parentTransform = transform.parent;
        float greatestZ = 0;
        foreach (Transform childTransform in parentTransform)
        {
            if (childTransform.gameObject.name == "collider")
            {
                Collider collider = (Collider)childTransform.GetComponent(typeof(Collider));
                float sizeOfTriggerZ = collider.bounds.extents.z;
                // Keeps the largest Z extent among siblings named "collider", stored negated.
                // Extents 0.5 and 1.2 give greatestZ -1.2, which puts the socket at world z -1.3.
                if (Mathf.Abs(greatestZ) >= sizeOfTriggerZ)
                    continue;
                greatestZ = -sizeOfTriggerZ;
            }
        }
        float socketZ = greatestZ - 0.1f;
        var socketPosition = transform.position;
        socketPosition.z = socketZ;
        transform.position = socketPosition;
        if (Application.loadedLevelName.StartsWith("shipyard"))
            renderer.enabled = true;
        else
            renderer.enabled = false;
    }

    public virtual void RegisterSupersystem(object supersystem)
    {
        // The argument must be a Supersystem, or the cast throws.
        this.supersystem = (Supersystem)supersystem;
        occupied = true;
        audio.Play();
    }

    public virtual ComponentManager GetSupersystem()
    {
        return supersystem;
    }

    public virtual void Release()
    {
        supersystem = null;
        occupied = false;
        audio.Play();
    }

    public virtual void ClickDown()
    {
        // Clicks on an empty socket are ignored.
        if (supersystem)
            supersystem.ClickDown();
    }

    public virtual void ClickUp()
    {
        if (supersystem)
            supersystem.ClickUp();
    }

    public virtual bool IsAlreadyFull()
    {
        return occupied;
    }

    public virtual void Main()
    {
    }
}
