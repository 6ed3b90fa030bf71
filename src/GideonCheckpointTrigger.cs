using System;
using UnityEngine;

/// <summary>
/// Fires once, on the first layer-9 object named "collider" of a ship tagged "provenance", then
/// offers the checkpoint dialog that leads to GideonCheckpoint.
/// </summary>
[Serializable]
public class GideonCheckpointTrigger : MonoBehaviour
{
    public string titleName;
    public bool alreadyTriggered;
    
    
    #region Methods
    
    public virtual void OnTriggerEnter(Collider target)
    {
        if (this.alreadyTriggered)
        {
            return;
        }
        if ((target && target.transform.gameObject.layer == 9) && target.transform.gameObject.name == "collider")
        {
            // Set after the tag test, so only a ship tagged "provenance" spends the trigger.
            if (target.transform.parent.gameObject.tag != "provenance")
            {
                return;
            }
            this.alreadyTriggered = true;
            ProjectInfo.SpawnEventDialog(this.titleName, this.gameObject, "GideonCheckpoint", true);
        }
    }
    
    public virtual void GideonCheckpoint()
    {
        ProjectInfo.FadeToLevel("space_level_2");
    }

    public virtual void Main()
    {
        
    }
    #endregion
}
