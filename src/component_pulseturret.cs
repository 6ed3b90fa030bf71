/*
 * Turns a pulse cannon toward a velocity-led aim point and gates its automatic fire on aim and on
 * friendly hulls in the line of fire. PowerUp records the resting rotation, clamps the arc to 360
 * degrees and turns it into a dot threshold. Each frame that a target is set, Update runs
 * SeekTarget before starting the inherited Fire.
 */
using UnityEngine;

[System.Serializable]
public class component_pulseturret : component_pulsecannon {
	public float rotationSpeed = 1f;
	private float arcGraceLength = 0.5f;
	private float modifiedArcLength;
	private Quaternion originalRotation;
	private Vector3 originalLocalDirection;
	private Quaternion minRotation;
	private Quaternion maxRotation;
	private Rigidbody targetRigidbody;
	private float arcLengthToDot;
	
	public override void Start () {
		//determine minimum and maximum rotation values; if not walled, set to full 360 deg.
		if(transform.parent)
			PowerUp();
		
		if(ship)
			originalLocalDirection = ship.hull.InverseTransformDirection(transform.right);
	}
	
	public override void PowerUp () {
		base.PowerUp();
		
		originalRotation = transform.localRotation;
		if(arcLength <= 360)
			minRotation = transform.localRotation * Quaternion.Euler(0, 0, arcLength/-2);
		else {
			arcLength = 360;
			minRotation = transform.localRotation * Quaternion.Euler(0, 0, arcLength/-2);
		}
		maxRotation = transform.localRotation * Quaternion.Euler(0, 0, arcLength/2);
		// Example: arcLength 90 gives 0.5, about 60 degrees either side of the resting direction;
		// 360 gives -1, which admits every direction except the exact opposite.
		arcLengthToDot = (1 - arcLength/360) * 2 - 1;
	}
	
	public override void Update () {
		if(transform.parent) {
			if(specificTarget) {
				SeekTarget();
			} else
				targetRigidbody = null;
			if(!firing && forceFire)
				StartCoroutine(Fire());
			else if(!firing && autofire && specificTarget)
				StartCoroutine(Fire());
		}
	}
	
	public override void SeekTarget () {
		Vector3 anticipateTarget = new Vector3(0,0,0);
		if(!targetRigidbody && specificTarget.transform.parent)
			targetRigidbody = specificTarget.transform.parent.rigidbody;
		// Relative velocity is added to the position unscaled, so the aim point leads by one
		// second of relative motion.
		if(targetRigidbody)
			anticipateTarget = targetRigidbody.velocity - ship.hull.rigidbody.velocity;
		
		Vector3 targetDirection = (specificTarget.transform.position + anticipateTarget - transform.position).normalized;
		
		// The turret only slews while the aim point lies inside its arc around the resting
		// direction, both taken in hull space.
		if(Vector3.Dot(originalLocalDirection, ship.hull.InverseTransformDirection(targetDirection)) > arcLengthToDot) {
			float sideOffset = this.transform.InverseTransformPoint(specificTarget.transform.position + anticipateTarget).y;
			// The turret rotates about its local z at rotationSpeed degrees per second; aim
			// offsets within 0.5 units leave it still.
			if(sideOffset > arcGraceLength) {
				transform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed);
			}else if(sideOffset < -1 * arcGraceLength) {
				transform.Rotate(Vector3.forward * -1 * Time.deltaTime * rotationSpeed);
			}
			
		}
		
		// With aiFiringRadius 0.9, the target must be within about 26 degrees of the barrel.
		if(Vector3.Dot(transform.right, targetDirection) > aiFiringRadius) {
			RaycastHit hitInDir;
			// The ray checks only layer 9 along the barrel, up to weaponRange; a first hit under a
			// root tagged like this turret's root disables autofire.
			if(Physics.Raycast(transform.position, transform.right, out hitInDir, weaponRange, 1<<9) && hitInDir.collider.transform.root.gameObject.tag == transform.root.gameObject.tag)
				ToggleFiring(false);
			else
				ToggleFiring(true);
		}else
			ToggleFiring(false);
	}
}
