/*
 * A ship weapon that lets the player mark a point on another object and fires a charged beam at it
 * while the point is in range. Update places and tracks the marker and the aiming line, then
 * starts Fire when forceFire or autofire is set. Fire charges buffer through DrawPower, casts a
 * ray from the marker with random spread and collects nearby Damageable components before handing
 * off to BeamTravel. BeamTravel extends the beam, holds it while draining buffer and dealing
 * damage, then retracts it. Update, both coroutines and CeaseFire share firing, buffer, xTarget
 * and beamDestination, and CeaseFire tears all of them down at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class component_laserturret : component_weapon{

	public GameObject targetShape;
	public float blastRadius = 1.0f;
	public float damage = 10.0f;
	public float powerUse = 100.0f;		
	public float powerDrainRate = 1.0f;
	
	public float bufferSize = 300.0f;
	/// <summary>
	/// Charge filled by Fire and spent by BeamTravel, clamped to the range 0 to bufferSize;
	/// CeaseFire does not reset it, so a partly charged buffer carries over into the next shot.
	/// </summary>
	private float buffer;
	public float bufferDrainRate = 50.0f;
	public float rechargeTime = 5.0f;	
	public float laserSpeed = 1.0f;
	public float targetStartHedge;
	public float laserStartHedge = 1.0f;
	public float targetEndHedge;
	public float targetOffsetSpeed = 1.0f;
	public float beamOffsetSpeed = 1.0f;
	public float laserLatitude = 0.5f;
	private Transform laserEmitter;
	private Transform targetEmitter;
	private LineRenderer targetLine;
	private GameObject bullseye;
	private RaycastHit hit;
	private Transform beamDestination;
	public Transform hull;
	private Vector3 xytargetPoint;
	/// <summary>
	/// The placed marker instance; while it exists the turret has a target, and Update calls
	/// CeaseFire once it is gone.
	/// </summary>
	private GameObject xTarget;
	private float efficiency = 1.0f;
	/// <summary>
	/// Needs child objects named TargetEmitter and LaserEmitter, with a LineRenderer on
	/// TargetEmitter; if either is missing, the GetComponent call or later uses throw
	/// NullReferenceException.
	/// </summary>
	public override void Start () {
		targetEmitter = transform.Find("TargetEmitter");
		laserEmitter = transform.Find("LaserEmitter");		
		targetLine = (LineRenderer)targetEmitter.GetComponent(typeof(LineRenderer));
	}
	public override void PowerUp (){
		base.PowerUp();
		// Storing the parent lets Update tell a click on the turret's own hull apart from a click
		// on a valid target.
		hull = transform.parent;
	}
	public override void PowerDown (){
		hull = null;
	}
	public override void ClickDown ( Selector selector ){
		base.ClickDown(selector);
		if(bullseye)
			targetLine.renderer.enabled = true;		
		if(xTarget)
			xTarget.active = true;
	}
	public override void Deselect (Selector selector){
		base.Deselect(selector);
		if(targetLine.renderer.enabled)
			targetLine.renderer.enabled = false;
		if(xTarget)
			xTarget.active = false;
	}
	public override void Update (){
	// Secondary click while mounted and selected: the selector is disabled so the click is not
	// read as a selection. A hit on anything but the hull replaces the old marker, and a hit on
	// the hull or on nothing cancels the shot and deselects.
	if(transform.parent && selected && Input.GetButtonDown("Secondary")){
		ProjectInfo.selector.enabled = false;
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 512 )){
			if(hit.transform != hull){
			bullseye = hit.transform.gameObject;
			targetLine.renderer.enabled = true;
			xytargetPoint = hit.point;
			xytargetPoint.z = transform.position.z;
				if(xTarget)
					Destroy(xTarget);
				xTarget = Instantiate(targetShape, xytargetPoint, Quaternion.identity ) as GameObject;
				// Parenting the marker to the hit object makes it follow that object as it moves.
				xTarget.transform.parent = bullseye.transform;
				xTarget.layer = bullseye.layer;
			}
			else{
				CeaseFire();
				ProjectInfo.selector.enabled = true;
				ProjectInfo.selector.ForceDeselection();
			}		
		}
		else{
			CeaseFire();
			ProjectInfo.selector.enabled = true;
			ProjectInfo.selector.ForceDeselection();
		}
	}
	if(selected && Input.GetButtonDown("Primary") ){
		ProjectInfo.selector.enabled = true;
		// Runs the selector's LateUpdate at once, in this same frame.
		ProjectInfo.selector.LateUpdate();
	}
			if(xTarget){
				// A turret that has lost its parent drops its target.
				if(!transform.parent){
					CeaseFire();
					return;
				}		
				// The marker's z is pinned to the emitter plane and its rotation reset each frame,
				// undoing whatever the parent object does to it.
				var markerPosition = xTarget.transform.position;
					markerPosition.z = targetEmitter.position.z;
				xTarget.transform.position = markerPosition;
				xTarget.transform.rotation = Quaternion.identity;
				float distanceToXTarget = Vector3.Distance(transform.position, xTarget.transform.position);
				if(selected){
					// Line points are on the emitter's local x axis, which the next line turns
					// toward the marker. For example, distance 12 with targetStartHedge 0 and
					// targetEndHedge 1 draws the line from 0 to 11.
					targetLine.SetPosition (0 , new Vector3(targetStartHedge, 0,0) );
					targetLine.SetPosition (1 , new Vector3(distanceToXTarget-targetEndHedge,0,0 ) );
					targetEmitter.localRotation = Quaternion.FromToRotation(transform.right, (xTarget.transform.position - transform.position).normalized );
					// The texture tiles once per world unit, and the decreasing offset makes it
					// scroll.
					targetLine.renderer.material.mainTextureScale = new Vector2(distanceToXTarget, 0);
					targetLine.renderer.material.mainTextureOffset -= new Vector2(Time.deltaTime * targetOffsetSpeed, 0);
					targetLine.renderer.enabled = true;
				}
				// Fire starts only within weaponRange and only when no shot is already running,
				// because firing stays true for the whole shot.
				if(distanceToXTarget < weaponRange){
					if(!firing && forceFire)
						StartCoroutine(Fire());
					else if(!firing && autofire)
						StartCoroutine(Fire());
				}
			}
			else{
				CeaseFire();
			}
	}

	/// <summary>
	/// Charges the buffer from ship power, then fires one beam at the marked point offset by up to
	/// 1/accuracy on x and y. firing stays true until BeamTravel finishes its recharge wait or
	/// CeaseFire stops the shot, so Update starts no second Fire meanwhile.
	/// </summary>
	public override IEnumerator Fire() {
	firing = true;
		// With powerDrainRate 1, draws happen one second apart. If powerUse 100 is supplied in
		// full, a 300 buffer fills in three draws. When a draw returns 0, the loop waits
		// rechargeTime before the usual interval.
		var drawInterval = 1/powerDrainRate;
		while(buffer < bufferSize){
		var receivedPower = DrawPower();
			if(receivedPower == 0)
				yield return new WaitForSeconds(rechargeTime);
			else
				buffer += receivedPower;
			if(buffer > bufferSize)
				buffer = bufferSize;
			yield return new WaitForSeconds(drawInterval);
		}
		// With accuracy 2 the aim point moves up to 0.5 units on both x and y.
		var acc = 1f/accuracy;
		Vector3 randomizer = new Vector3( Random.Range(-acc, acc), Random.Range(-acc, acc),0);
		Vector3 castPoint;
		if(xTarget)
			castPoint = xTarget.transform.position + randomizer;
		else{
			CeaseFire();
			buffer = 0;
			yield break;	
		}
		var rigidbodies = new System.Collections.ArrayList();
		var damageableList = new System.Collections.ArrayList();
		Damageable damageableItem = null;
		Damageable[] damageables = null;
		// The beam is a clone of LaserEmitter, named LaserEmission and parented under it;
		// CeaseFire looks for that name when it destroys beams.
		var LaserLineObject = ((Transform)Instantiate(laserEmitter, laserEmitter.position, Quaternion.identity)).gameObject;
		LineRenderer LaserLine = (LineRenderer) LaserLineObject.GetComponent(typeof (LineRenderer));
		LaserLine.gameObject.name = "LaserEmission";
		LaserLine.gameObject.layer = 11;
		LaserLine.transform.parent = laserEmitter;
		LaserLine.SetVertexCount(2);
		RaycastHit fireHit;					
		// The ray goes from the aim point along +z, and it counts as a hit only if
		// ProjectInfo.CheckHit returns nonzero.
		if(Physics.Raycast(castPoint, Vector3.forward, out fireHit, Mathf.Infinity, 512 ) && (ProjectInfo.CheckHit(fireHit) != 0)){
			beamDestination = new GameObject("BeamDestination").transform;
			beamDestination.position = fireHit.point;
			var destinationPosition = beamDestination.position;
				destinationPosition.z = transform.position.z;
			beamDestination.position = destinationPosition;
			// Parenting the destination to the hit object keeps the beam's end on a moving target.
			beamDestination.parent = fireHit.transform;
			foreach( var hitCollider in Physics.OverlapSphere(fireHit.point, blastRadius)){
				// Colliders with these name prefixes give their own Damageable. Other colliders
				// give one through their attached rigidbody, and each rigidbody is checked only
				// once.
				if(hitCollider.gameObject.name.StartsWith("subsystem") || hitCollider.gameObject.name.StartsWith("supsystem") || hitCollider.gameObject.name.StartsWith("damageable") || hitCollider.gameObject.name.StartsWith("AI") ){
					damageableItem = (Damageable)hitCollider.GetComponent(typeof(Damageable));
						if(damageableItem)
							damageableList.Add(damageableItem);
				}
				else{
				var hitRigidbody = hitCollider.attachedRigidbody;
					if(hitRigidbody && !rigidbodies.Contains(hitRigidbody)){
						rigidbodies.Add(hitRigidbody);
						damageableItem = (Damageable)hitRigidbody.GetComponent(typeof(Damageable));
							if(damageableItem)
								damageableList.Add(damageableItem);
					}
				}
			}
			damageables = (Damageable[])damageableList.ToArray(typeof (Damageable));				

			if(!xTarget){
				CeaseFire();
				targetLine.renderer.enabled = false;
				yield break;
			}
			var distanceToImpact = Vector3.Distance(transform.position, beamDestination.position);
			var travelDirection = (beamDestination.position - transform.position).normalized;
			LaserLine.renderer.enabled = true;				
			StartCoroutine( BeamTravel( LaserLine, travelDirection, distanceToImpact, damageables, fireHit.point ) );
		}
		else{
		print("miss " + Time.time );
		// On a miss the beam runs from the emitter through the aim point out to weaponRange, and
		// damageables stays null, so no damage is dealt.
		Ray missRay = new Ray(laserEmitter.position, (castPoint - laserEmitter.position).normalized);
		beamDestination = new GameObject("BeamDestination").transform;
		beamDestination.position = missRay.GetPoint(weaponRange);
		Vector3 emptyHit = beamDestination.position;
		LaserLine.renderer.enabled = true;
			if(Random.value < .5f)
				LaserLine.gameObject.layer = 8;
		StartCoroutine( BeamTravel( LaserLine, (beamDestination.position - transform.position).normalized, weaponRange, damageables, emptyHit ) );
		}
	}
	/// <summary>
	/// Beam points lie on the beam's local x axis; LookAt followed by Rotate(0,270,0) turns that
	/// axis toward beamDestination on every frame.
	/// </summary>
	public override IEnumerator BeamTravel( LineRenderer beam, Vector3 direction, float distance, Damageable[] damageables, Vector3 hitPoint) {
	Vector3 firstPoint = new Vector3(laserStartHedge,0,0);
	Vector3 secondPoint = new Vector3(laserStartHedge,0,0);
	var smoothTime = 1/laserSpeed;
		beam.SetPosition(0, firstPoint);
		beam.SetPosition(1, secondPoint);
		beam.transform.LookAt(beamDestination);
		beam.transform.Rotate(0,270,0);
		if(!xTarget){
		buffer = 0;
		Destroy(beam.gameObject);
		CeaseFire();
		yield break;
		}
		float xvelocity = 0;

		// Extension: SmoothDamp only approaches its goal and never quite reaches it, so stopping
		// laserLatitude short is what lets this loop end. distance is measured again each frame
		// because the destination can move.
		while(secondPoint.x < distance-laserLatitude){
			beam.SetPosition(1, secondPoint);
			beam.transform.LookAt(beamDestination);
			beam.transform.Rotate(0,270,0);
			beam.renderer.material.mainTextureOffset -= new Vector2(Time.deltaTime * beamOffsetSpeed * Random.value, 0);
			if(beamDestination)
				distance = Vector3.Distance(beam.transform.position, beamDestination.position);
			secondPoint.x = Mathf.SmoothDamp(secondPoint.x, distance, ref xvelocity, smoothTime );
			yield return null;
		}
		// From here on, distance holds the change since extension finished, so the tip follows a
		// target that moves nearer or farther.
		var originalDistance = distance;
		distance = 0;
	Vector3 originalSecondPoint = secondPoint;				
		// The hold ends when the buffer runs out or the target has moved weaponRange farther away
		// than it was at extension.
		while(buffer > 0 && distance < weaponRange){
			if(!beamDestination){
			buffer = 0;
			targetLine.renderer.enabled = false;
			break;
			}
			// With bufferDrainRate 50 a full 300 buffer holds the beam for about 6 seconds. Damage
			// is dealt per second, a frame's share each frame.
			buffer -= bufferDrainRate * Time.deltaTime;
			if(buffer < 0)
				buffer = 0;
			beam.transform.LookAt(beamDestination);
			beam.transform.Rotate(0,270,0);
			beam.renderer.material.mainTextureOffset -= new Vector2(Time.deltaTime * beamOffsetSpeed * Random.value, 0);
			yield return null;
					if(beamDestination)
						distance = Vector3.Distance(beam.transform.position, beamDestination.position) - originalDistance;
			secondPoint.x = originalSecondPoint.x + distance;
			beam.SetPosition(1, secondPoint);
			// Every listed Damageable takes the full per-frame damage, whatever its distance from
			// the hit point.
			if(damageables != null)
				foreach(var target in damageables)
					if(target)
						target.ApplyDirectedDamage(damage * Time.deltaTime, 1, hitPoint, (hitPoint - beam.transform.position ).normalized, this.gameObject);
		}

		xvelocity = 0;
		// Retraction: the tail catches up with the tip, stopping short by the same laserLatitude
		// margin.
		while(firstPoint.x < secondPoint.x-laserLatitude){
			beam.SetPosition(0, firstPoint);
			beam.transform.LookAt(beamDestination);
			beam.transform.Rotate(0,270,0);
			beam.renderer.material.mainTextureOffset -= new Vector2(Time.deltaTime * beamOffsetSpeed * Random.value, 0);
			firstPoint.x = Mathf.SmoothDamp(firstPoint.x, secondPoint.x, ref xvelocity, smoothTime );
			yield return null;
		}
		if(!beamDestination)
			CeaseFire();
		Destroy(beam.gameObject);
		if(beamDestination)
			Destroy(beamDestination.gameObject);
		// Because firing stays true during this wait, the next shot cannot begin until
		// rechargeTime after the beam is removed.
		yield return new WaitForSeconds(rechargeTime);
		firing = false;
	}
	public override float DrawPower(){
		// Asks the ship for powerUse on each draw; Fire adds whatever amount comes back to buffer.
		return ship.RequestPower(powerUse);
	}
	public override void CeaseFire (){
		// Stopping all coroutines can cut BeamTravel off in the middle of a phase, so live beams
		// are found by name and destroyed here.
		StopAllCoroutines();
		foreach(Transform emission in laserEmitter)
			if(emission.name == "LaserEmission")
				Destroy(emission.gameObject);
		targetLine.renderer.enabled = false;
		bullseye = null;
		if(beamDestination)
			Destroy(beamDestination.gameObject);
		if(xTarget)
			Destroy(xTarget);
	firing = false;	
	}
	public override void Main (){}
}
