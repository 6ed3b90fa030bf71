/*
 * Tracks ships and other objects entering the sensor field and registers this sensor as their
 * watcher. Start waits one frame before it finds the fleet AI and powers up. PowerUp and PowerDown
 * flip enabled, whose OnEnable and OnDisable show or fade the field. Contact and LostContact
 * filter colliders and pass the rigidbody's object to SortTargetType or RemoveTargetType, which
 * maintain detectedObjects.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class component_sensor : ship_component {
	public float powerUse = 30f;
	public SensorField sensorField;
	public ArrayList detectedObjects = new ArrayList();
	
	public new IEnumerator Start () {
		yield return null;
		
		//find parent's fleet AI, if present
		if(transform.root)
			fleetAI = transform.root.GetComponent(typeof(FleetAI)) as FleetAI;
		
		if(transform.parent)
			PowerUp();
	}
	
	public override void PowerUp () {
		base.PowerUp();
		enabled = true;
		
		// This runs after enabled is set, so when docked it hides the field that OnEnable may have
		// just shown.
		if(ProjectInfo.docked)
			sensorField.gameObject.active = false;
		else
			sensorField.gameObject.active = true;
	}
	
	public override void PowerDown () {
		// Docked, the field is already hidden and inactive, so there is nothing to fade.
		if(sensorField.gameObject.active)
			sensorField.StartCoroutine(sensorField.FadeOutAndDisable());
		base.PowerDown();
		
		enabled = false;
		
	}	
	
	public override void OnDisable () {
		base.OnDisable();
		if(sensorField && sensorField.gameObject.active) {
			sensorField.StartCoroutine(sensorField.FadeOut());
			sensorField.gameObject.active = false;
		}

		// Here only layer 9 entries whose parent has no rigidbody are told to drop this watcher;
		// the list itself is kept.
		foreach(GameObject detected in detectedObjects) {
			if(detected && detected.layer == 9 && detected.transform.parent && !detected.transform.parent.rigidbody) {
				ShipInfo detectedShipInfo = detected.transform.parent.GetComponent(typeof(ShipInfo)) as ShipInfo;
				if(detectedShipInfo) {
					detectedShipInfo.SendMessage("RemoveWatcher", this, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
	
	public override void OnEnable () {
		base.OnEnable();
		sensorField.gameObject.active = true;
		sensorField.StartCoroutine(sensorField.FadeIn());
	}
	
	public override void Contact(Collider detectedCollider) {
		//for powerdown, ignore everything in the 8 (EMF) and 11 (Escape Zones) layer, and trees
		if(detectedCollider.gameObject.layer == 8 || detectedCollider.gameObject.layer == 11 || detectedCollider.gameObject.layer == 12 || detectedCollider.gameObject.layer == 2 || detectedCollider.gameObject.layer == 10 || detectedCollider.gameObject.layer == 13)
			return;
			
		if(transform.parent) {
			if(detectedCollider.attachedRigidbody) {
				// Colliders of the sensor's own ship are skipped.
				if(detectedCollider.attachedRigidbody == transform.parent.rigidbody)
					return;
				
				SortTargetType(detectedCollider.attachedRigidbody.gameObject);
			}
		}
	}
	
	public override void LostContact(Collider lostCollider) {
		// Without a rigidbody, the collider's own object is removed; with one, the rigidbody's
		// object is removed, unless it belongs to this ship.
		if(lostCollider.attachedRigidbody) {
			if(!transform.parent || lostCollider.attachedRigidbody == transform.parent.rigidbody)
				return;
			RemoveTargetType(lostCollider.attachedRigidbody.gameObject);
		} else
			RemoveTargetType(lostCollider.gameObject);
	}
	
	public override void SortTargetType(GameObject target)
	{
		if(target.layer == 9 || target.layer == 15) {
			if(!target.transform.parent)
				return;
			
			ShipInfo detectedShipInfo = target.transform.parent.GetComponent(typeof(ShipInfo)) as ShipInfo;
			// Layers 9 and 15 count only when the parent holds ShipInfo with a tag different from
			// this ship's. Layer 14 objects get a message but are never added to the list.
			if(detectedShipInfo && detectedShipInfo.gameObject.tag != ship.gameObject.tag) {
				detectedShipInfo.AddWatcher(this);
				
				detectedObjects.Add(target);
			}
		}else if(target.layer == 14)
			target.SendMessage("AddWatcher", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public override void RemoveTargetType(GameObject target)
	{
		if(target.layer == 9 || target.layer == 15) {
			if(!target.transform.parent)
				return;
			ShipInfo detectedShipInfo = target.transform.parent.GetComponent(typeof(ShipInfo)) as ShipInfo;
				if(detectedShipInfo && detectedShipInfo.gameObject.tag != ship.gameObject.tag) {
					detectedShipInfo.RemoveWatcher(this);
					// ArrayList.Remove drops one matching entry and ignores entries that are
					// absent.
					detectedObjects.Remove(target);
				}
		}else if(target.layer == 14) {
			target.SendMessage("RemoveWatcher", this, SendMessageOptions.DontRequireReceiver);
			detectedObjects.Remove(target);
		}
	}
}
