/*
 * Chooses one target for a missile-launching component and stores it in specificTarget, or clears
 * it. Start reads the guided missile's first-scan delay and top speed from the host missile bank's
 * missile type. EvaluateTargets keeps a valid override target, or else gathers the fleet AI's
 * nearby components. It filters them by firing arc, picks the closest one within range, and then
 * may hold fire so a guided missile does not cross a friendly ship.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MissileTargetingSystem : TargetingSystem {
	
	float guidedMissileGracePeriod = 1.0f;
	float missileSpeed = 0;
			
	Missile_Guided guidedMissile;
	
	bool pathObstructed = false;
	
	bool friendOutsideSafeRange = false;
	
	bool friendWithinArc = false;
	
	bool shouldBeFiring = true;
	
	public override void Start(){
		base.Start();
		component_missilebank hostbank = (component_missilebank)hostComponent.GetComponent(typeof(component_missilebank));
		if (hostbank){
			guidedMissile = (Missile_Guided)(hostbank.missileType.GetComponent(typeof(Missile_Guided)));
			if (guidedMissile){
				guidedMissileGracePeriod = guidedMissile.delayBeforeFirstScan;
				// A zero delay is replaced by one second, so the safe distance (speed times delay,
				// halved) does not shrink to zero.
				if (guidedMissileGracePeriod==0) guidedMissileGracePeriod = 1;
				missileSpeed = guidedMissile.maxSpeed;
			}
		}
	}
	
	public override void EvaluateTargets(){
			
		bool changedTargetLastFrame = false;
		
		FleetAI fleetAI = hostComponent.GetAI();
		// Maps the arc in degrees linearly to a dot-product threshold: 360 gives -1, 180 gives 0
		// and 90 gives 0.5. A direction is outside the arc when its dot with
		// originalLocalDirection is at or below this value.
		float arcSafety = (1-(hostComponent.arcLength/360))*2-1;
		
		if (overrideTarget) {
			float distanceToTarget;
			Vector3 directionToTarget = (overrideTarget.transform.position - hostComponent.transform.position).normalized;
			distanceToTarget = Vector3.Distance(overrideTarget.transform.position, hostComponent.transform.position);
			// The override is dropped when it leaves the arc or is at or beyond weapon range;
			// otherwise the early return keeps it and skips the search.
			if (
				(Vector3.Dot(originalLocalDirection, hostComponent.GetShipInfo().hull.InverseTransformDirection(directionToTarget)) <= arcSafety)
				||
				(distanceToTarget >= hostComponent.weaponRange)
			){
				overrideTarget = null;
				specificTarget = null;
				changedTargetLastFrame = true;
			} else return;
		} else if (fleetAI && fleetAI.GetNearbyComponents()!=null && !manualTargeting){
			ship_component[] components = fleetAI.GetNearbyComponents();
			// Rebuilt on every call; a destroyed component leaves its slot null and is
			// unregistered from the fleet AI.
			xTargets = new GameObject[components.Length];
			for (int i = 0; i<components.Length; i++){
				
				if(components[i])
					xTargets[i]=components[i].gameObject;
				else
					fleetAI.UnregisterComponent(components[i]);
			}
			if (xTargets.Length==0){
				for (int j = 0; j<xTargets.Length; j++)
					if (xTargets[j])
						xTargets[j] = null;
				specificTarget = null;
				changedTargetLastFrame = true;
			}
		}
		
		if (xTargets.Length > 0 && xTargets[0]){
			
			ArrayList candidates = new ArrayList();
			
			foreach (GameObject candidate in xTargets){
				if (!candidate) continue;
				Vector3 dir = (candidate.transform.position-hostComponent.transform.position).normalized;
				if (!(Vector3.Dot(originalLocalDirection, hostComponent.GetShipInfo().hull.InverseTransformDirection(dir)) <= arcSafety))
					candidates.Add(candidate);
			}
			
			GameObject newClosestObj = null;
			// A large starting value, so any candidate in range becomes the closest one.
			float newClosestDistance = 10000000000;
			foreach (GameObject candidate in candidates){
				if (!candidate) continue;
				float distance = Vector3.Distance(candidate.transform.position, hostComponent.transform.position);
				// A candidate exactly at minimumRange or exactly at weaponRange is still accepted.
				if (distance < hostComponent.minimumRange) continue;
				if (distance > hostComponent.weaponRange) continue;
				if (distance < newClosestDistance){
					newClosestObj = candidate;
					newClosestDistance = distance;
				}
			}
			
			shouldBeFiring = true;
			
			if (newClosestObj && fleetAI.GetShipsInFleet()!=null){
				foreach (ShipAI otherShip in fleetAI.GetShipsInFleet()){
					if (!otherShip) fleetAI.RemoveFromFleet(otherShip);
					else {
						// The host's own ship and inactive ships are never treated as
						// obstructions.
						if (otherShip.gameObject==hostComponent.GetShipInfo().gameObject) continue;
						if (!otherShip.gameObject.active) continue;
						if (!newClosestObj) MonoBehaviour.print("CLOSEST TARGET HAS DISAPPEARED "+Time.time);
						float distanceToFriend = Vector3.Distance(hostComponent.transform.position, otherShip.GetHull().transform.position);
						float distanceToTarget = Vector3.Distance(hostComponent.transform.position, newClosestObj.transform.position);
						if (distanceToTarget > distanceToFriend)
							pathObstructed = true;
						if (distanceToFriend > ((missileSpeed*guidedMissileGracePeriod)/2))
							friendOutsideSafeRange = true;
						if (Vector3.Dot(hostComponent.transform.right,(otherShip.GetHull().transform.position-hostComponent.transform.position).normalized) > 0.2f)
							friendWithinArc = false;
						// A guided missile holds fire when a friend meets three conditions: it is
						// closer than the target, it is farther than speed times delay over two,
						// and its dot with the host's right axis is above 0.2. For example, with
						// speed 40 and delay 1 the limit is 20, so a friend at 30 with a target at
						// 100 and a dot of 0.5 blocks firing.
						if (guidedMissile) {
							if (distanceToTarget <= distanceToFriend){
								continue;
							}
							if (distanceToFriend <= ((missileSpeed*guidedMissileGracePeriod)/2)){
								continue;
							}
							if (Vector3.Dot(hostComponent.transform.right,(otherShip.GetHull().transform.position-hostComponent.transform.position).normalized) <= 0.2f){
								continue;
							}
							shouldBeFiring = false;
						}
					}
				}
			}
			
			if (shouldBeFiring)
				specificTarget = newClosestObj;
			else
				specificTarget = null;
		}
	}
	
	/// <summary>
	/// Has no body; the work happens in Start and EvaluateTargets.
	/// </summary>
	public override void Main(){
	}
}
