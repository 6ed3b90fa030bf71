/*
 * When a non-hostile hull first enters the trigger, offers a dialog whose handler spawns the
 * Chelsea behind it and sets the objective to run. A coroutine then waits for the Zanzibar's hull
 * to take damage and offers a second dialog that disables every weapon in the Chelsea's fleet and
 * resets the Zanzibar's health.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TheChelseaPursues : MonoBehaviour
{
    public string titleName;
    public GameObject theChelsea;
    public ShipInfo zanzibar;
    public int originaHealth;
    public ShipInfo chelseaInfo;
    public float chelseaDistanceFromTarget;
    private float waitPeriod;
    private GameObject agent;
    private bool alreadyTriggered;
    
    
    public TheChelseaPursues()
    {
        this.chelseaDistanceFromTarget = 50f;
        this.waitPeriod = 0.2f;
    }
    
    public virtual void OnTriggerEnter(Collider target)
    {
        if ((target && target.transform.gameObject.layer == 9) && target.attachedRigidbody.gameObject.name == "hull" && !this.alreadyTriggered)
        {
            if (target.attachedRigidbody.gameObject.tag == "hostile")
            {
                // A hostile hull returns before alreadyTriggered is set, so it does not use up the
                // trigger.
                return;
            }
            this.agent = target.attachedRigidbody.gameObject;
            // The handler name is the runtime type name plus "Event", which for this class gives
            // TheChelseaPursuesEvent.
            ProjectInfo.SpawnEventDialog(this.titleName, this.gameObject, RuntimeServices.op_Addition(this.GetType().ToString(), "Event"), true);
            this.alreadyTriggered = true;
            this.zanzibar = ((ShipInfo)(GameObject.Find("Zanzibar").GetComponent(typeof(ShipInfo))));
        }
    }
    
    public virtual void TheChelseaPursuesEvent(SpawnDialog dialog)
    {
        if (this.agent)
        {
            UnityEngine.Vector3 agentPosition = this.agent.transform.position;
            agentPosition.z = 0;
            // Spawns at the agent's position flattened to z 0, moved chelseaDistanceFromTarget
            // units (50 by default) along the agent's negative right axis, and then turns the hull
            // so its right axis points along the agent's.
            UnityEngine.GameObject chelsea = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(this.theChelsea, agentPosition - this.agent.transform.right * this.chelseaDistanceFromTarget, UnityEngine.Quaternion.identity)));
            this.chelseaInfo = ((ShipInfo)(chelsea.GetComponent(typeof(ShipInfo))));
            chelsea.transform.parent = this.theChelsea.transform.parent;
            this.chelseaInfo.hull.rotation = Quaternion.FromToRotation(chelsea.transform.right, this.agent.transform.right);
            ProjectInfo.NewObjective("Run.");
            this.StartCoroutine("CheckForChelseaDamage");
        }
    }
    
    public virtual IEnumerator CheckForChelseaDamage()
    {
        Damageable zanzibarHull = ((Damageable)(this.zanzibar.hull.GetComponent(typeof(Damageable))));
        int originalHealth = zanzibarHull.HitPercentage();
        yield return new WaitForSeconds(4);
        // After a 4 second grace period, polls until HitPercentage has dropped at least 15 below
        // its starting value while staying at 20 or above; starting from 80, the loop exits
        // anywhere from 20 to 65. Five more seconds pass before the dialog.
        while ((zanzibarHull.HitPercentage() > checked(originalHealth - 15)) || (zanzibarHull.HitPercentage() < 20))
            yield return new WaitForSeconds(ProjectInfo.aiPollingSpeed);
        yield return new WaitForSeconds(5);
        ProjectInfo.SpawnEventDialog("Trouble", this.gameObject, "ChelseaAssault", true);
    }
    
    public virtual void ChelseaAssault(SpawnDialog dialog)
    {
        dialog.RendezVous();
        var weapons = this.chelseaInfo.transform.parent.GetComponentsInChildren(typeof(component_weapon));
        foreach (component_weapon weapon in weapons)
        {
            UnityEngine.MonoBehaviour.print("weapon found in the enemy fleet");
            weapon.enabled = false;
        }
        ProjectInfo.NewObjective("Navigate to the Gideon checkpoint");
        this.zanzibar.BroadcastMessage("ResetHealth", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Main()
    {
        
    }
}
