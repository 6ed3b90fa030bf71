using UnityEngine;
using System.Collections;

//Script that handles targeting and tracking for relevant components.
[System.Serializable]
public class TargetingSystem : MonoBehaviour 
{
	public bool targetsMissiles;
	public float targetStartHedge; 
	protected Vector3 directionToPoint = Vector3.zero;
	public LineRenderer[] targetEmitters;
	protected float targetEndHedge = 1;
	protected float targetOffsetSpeed = 1;
	protected GameObject target;
	protected Vector3 xytargetPoint;
	protected GameObject[] xTargets;
	protected GameObject orphanxTarget;
	protected int currentPort;
	protected int currentTarget;
	protected float originalZ;
	protected component_weapon hostComponent;
	protected float distanceCheck = 100000000f;
	protected GameObject specificTarget;
	protected GameObject previousTarget;
	protected GameObject overrideTarget;
	protected float evaluationCounter;
	protected Vector3 originalLocalDirection;
	protected bool controlledByPlayer = true;
	protected bool manualTargeting;
	protected bool multipleTargeting;
	private int clickCount;
	
	public virtual void Start()
	{
		//Get host component.
		hostComponent = (component_weapon) transform.parent.GetComponent(typeof(component_weapon));
		// One marker slot per emitter; the manual loops index targetEmitters with the same i, so
		// both arrays must keep that length.
		xTargets = new GameObject[targetEmitters.Length];
		//Get host HP.
		ShipInfo host = hostComponent.GetShipInfo();
		if(host)
		{
			// Only the player's faction tag enables mouse targeting; every other host is
			// AI-driven.
			if(host && host.gameObject.tag == ProjectInfo.playerFaction.ToString())
				controlledByPlayer = true;
			else
				controlledByPlayer = false;
			originalZ = hostComponent.transform.eulerAngles.z;
			// Stored in hull space so the arc test keeps measuring from the mount's resting facing
			// even after the weapon rotates.
			originalLocalDirection = host.hull.InverseTransformDirection(hostComponent.transform.right);
			//If this has the missile guarding flag set.
			if(targetsMissiles && Application.loadedLevelName.StartsWith("space"))
				hostComponent.GetAI().RegisterMissileGuardian(this);
		}
	}

	
	/// <summary>
	/// Waits one frame so the reloaded scene's objects exist before Start looks up the host and
	/// ship again.
	/// </summary>
	public virtual IEnumerator OnLevelWasLoaded()
	{
		yield return null;
		Start();
	}
	
	public virtual void Update()
	{
		if(!hostComponent) return;
		if(ProjectInfo.docked)return;
		// Targets are re-evaluated only once per aiPollingSpeed seconds, not every frame.
		if(evaluationCounter > ProjectInfo.aiPollingSpeed){
			EvaluateTargets();
			evaluationCounter = 0;
		}
		evaluationCounter += Time.deltaTime;
		
		//Manual targeting. This should really be moved to the player script, so that AIs don't have to run this part anymore.
		if(controlledByPlayer){
			if(hostComponent.IsSelected ()){
				if(manualTargeting){
					for(int i = 0; i < xTargets.Length; i++)
						if(xTargets[i])
						{
							xTargets[i].active = true;
							targetEmitters[i].enabled = true;
						}
				}
				// && binds tighter than ||, so this is Secondary alone, or Primary together with
				// LeftCommand.
				if(Input.GetButtonDown("Secondary") || Input.GetButtonDown ("Primary") && Input.GetKey(KeyCode.LeftCommand)){
					StartCoroutine("DoubleClick");
					//If this was a double click instead of a single click, return.
					if(clickCount > 1) return;
					directionToPoint = Vector3.zero;
					//This function gets run before the TargetSelected() function, so it can prevent that function from setting the target back to defaults.
					ProjectInfo.selector.IgnoreThisFrame();
					//Flag that we're now targeting manually across frames.
					manualTargeting = true;
					//This allows for retargeting. Actually, it causes rotation to go back to default, which is a behavior I don't like.
					if(!multipleTargeting){
						// Only layer 11 objects are markers created here; anything else in the
						// array is a real ship part and is left alone.
						foreach(GameObject marker in xTargets)
							if(marker && marker.layer == 11)
								Destroy(marker);
						xTargets = new GameObject[targetEmitters.Length];
					}
					
					//Create a raycast out from the camera.
					RaycastHit hit;
					//If a target is returned, cast as a GameObject.
					if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, ProjectInfo.visibleObjectMask))
					{
						// Rules out clicks on the weapon's own ship, so a weapon cannot aim at its
						// own hull.
						if(hit.transform != transform.parent.parent && !hit.transform.IsChildOf(transform.parent.parent))
						{
							targetEmitters[currentTarget].enabled = true;
							target = hit.transform.gameObject;
							//Destroy this gameobject if it somehow exists.
							if(xTargets[currentTarget] && xTargets[currentTarget].layer == 11)
								Destroy(xTargets[currentTarget]);
							xTargets[currentTarget] = (GameObject) Instantiate(Resources.Load("targetX"), hit.point, Quaternion.identity);
							// Parenting the marker to the clicked object makes it follow that
							// object as it moves.
							xTargets[currentTarget].transform.parent = target.transform;
							xTargets[currentTarget].layer = 11;
							specificTarget = xTargets[currentTarget];
							multipleTargeting = true;
						}
					}
					else{
						//Destroy this gameobject if it somehow exists.
						if(xTargets[currentTarget] && xTargets[currentTarget].layer == 11)
							Destroy(xTargets[currentTarget]);
						//Otherwise, if we just targeted nothing, create a targetX at that location in world space.
						Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						// Flattens the point onto the z = 0 play plane; the update loop then moves
						// it to this weapon's own z.
						clickPoint.z = 0;
						xTargets[currentTarget] = (GameObject) Instantiate(Resources.Load("targetX"), clickPoint, Quaternion.identity);
						xTargets[currentTarget].layer = 11;
						specificTarget = xTargets[currentTarget];
					}

				}
			}
			else if(manualTargeting){
				for(int i = 0; i < xTargets.Length; i++)
					if(xTargets[i])
				{
					xTargets[i].active = false;
					targetEmitters[i].enabled = false;
				}
				// Deselecting restarts the emitter rotation at slot 0 and allows a single marker
				// again.
				currentTarget = 0;
				multipleTargeting = false;
			}

			// Cycles which emitter the next click fills, so successive clicks spread over all
			// ports.
			if(currentTarget < targetEmitters.Length - 1)
				currentTarget++;
			else
				currentTarget = 0;

			if(manualTargeting){
				for(int i = 0; i < xTargets.Length; i++)
					if(xTargets[i])
				{
					Vector3 markerPosition = xTargets[i].transform.position;
					markerPosition.z = transform.position.z;
					xTargets[i].transform.position = markerPosition;
					// Markers inherit the clicked object's rotation; resetting it keeps them drawn
					// flat.
					if(xTargets[i].transform.parent)
						xTargets[i].transform.rotation = Quaternion.identity;
					//If the target is a child of an object on the Menus layer, destroy it.
					if(xTargets[i].transform.parent && xTargets[i].transform.parent.gameObject.layer == 15 && controlledByPlayer)
					{
						Destroy(xTargets[i]);
						target = null;
						targetEmitters[i].enabled = false;
						// Returns before SetTarget, so the weapon keeps its previous target for
						// this frame.
						return;
					}
					if(hostComponent.IsSelected()){
						float xyDistance;
						Vector3 targetDirection;
						Ray targetRay;
						//With this, we can create a triangle from the targeting object, the emitter's start position, and the target position, use this to find the distance, and inset that amount.
						//This creates straight lines or "rays" between the start and end positions of the emitter.
						xyDistance = Vector3.Distance(transform.position, xTargets[i].transform.position);
						targetDirection = xTargets[i].transform.position - transform.position;
						targetDirection = targetDirection.normalized;
						targetRay = new Ray(transform.position, targetDirection);
						
						//Set the beam.
						targetEmitters[i].SetPosition(0, targetRay.GetPoint(targetStartHedge));
						// Both ends are inset along the ray, by targetStartHedge from the weapon
						// and targetEndHedge short of the marker.
						targetEmitters[i].SetPosition(1, targetRay.GetPoint(xyDistance - targetEndHedge));
						//Tile the texture appropriately...
						targetEmitters[i].material.mainTextureScale = new Vector2(xyDistance, 0);
						//...scroll it.
						targetEmitters[i].material.mainTextureOffset -= new Vector2(Time.deltaTime * targetOffsetSpeed,0);
					}
				}
				else{
					target = null;
					targetEmitters[i].enabled = false;
				}
			}
		}

		//Set target.
		SetTarget();
	}
	
	//Choose a target apropriate to this component, if there is one.
	//This should be moved to the laser script, or something.
	public virtual void SetTarget()
	{
		// A null target is always passed on; a non-null one only when it changes, which avoids
		// repeated SetTarget calls.
		if(specificTarget == null || specificTarget != previousTarget)
		{
			hostComponent.SetTarget(specificTarget);
			previousTarget = specificTarget;
		}
	}
	
	//Choose a viable target, filtering by distance and direction.
	public virtual void EvaluateTargets()
	{
		bool gotoNext = false;
		Vector3 direction;
		FleetAI hostAI = hostComponent.GetAI ();
		// Maps the arc to a dot threshold: 90 degrees gives (1 - 0.25) * 2 - 1 = 0.5, 360 gives
		// -1, so every direction passes.
		float arcThreshold = (1 - hostComponent.arcLength/360) * 2 - 1; //Equation for remapping the values, so that we can test the Dot product between arcs. Converts the 0-360 range to -1 through 1.
		
		//First, evaluate override target, if there is one.
		if(overrideTarget && !manualTargeting){
			direction = (overrideTarget.transform.position - transform.position).normalized;
			float targetDistance = Vector3.Distance(overrideTarget.transform.position, transform.position);
			//Check to see if that target is within arc and distance.
			if(Vector3.Dot(originalLocalDirection, hostComponent.GetShipInfo().hull.InverseTransformDirection(direction))
			   <= arcThreshold
			   || targetDistance >= hostComponent.weaponRange)
			{
				overrideTarget = null;
				specificTarget = null;
				gotoNext = true;
			}
			else
				return;
		}else if(hostAI && hostAI.GetNearbyComponents() != null && !manualTargeting){
			// Rebuilds xTargets from the AI's list, one slot per component, each left null when
			// skipped.
			ship_component[] nearbyComponents = hostAI.GetNearbyComponents();
			//Collect all nearby components from the host.
			xTargets = new GameObject[nearbyComponents.Length];
			//Fill up the tag array with whatever the real tag of that component is.
			//Also, run any checks on targeting available targets we have.
			for(int i = 0; i < nearbyComponents.Length; i++){
				if(nearbyComponents[i])
					if(nearbyComponents[i].enabled == false)
				{
					// Disabled or destroyed components are dropped from the AI's list during the
					// scan.
					hostAI.UnregisterComponent(nearbyComponents[i]);
					if(nearbyComponents[i].gameObject == specificTarget)
					{
						specificTarget = null;
						gotoNext = true;
					}
				}
				else
				xTargets[i] = nearbyComponents[i].gameObject;
				else {
					hostAI.UnregisterComponent(nearbyComponents[i]);
					}
			}
			// Runs only on an empty array, so the inner loop never runs; in effect this just
			// clears specificTarget.
			if(xTargets.Length == 0){
				for(int j = 0; j < xTargets.Length; j++)
					if(xTargets[j]) xTargets[j] = null;
				specificTarget = null;
				gotoNext = true;
			}
		}

		//If there are other available targets to talk about..
		if(xTargets.Length > 0){
			//Take a list of targets and remove unviable ones.
			//ArrayList for quick pushing of stuff since we don't know what the size is ahead of time.
			ArrayList viableTargets = new ArrayList();
			//Check ARCS first.
			foreach(GameObject candidate in xTargets){
				//If this potential target is the xTarget tag...
				if(!candidate)
					continue;
				//Get a directional vector between the firing and the targeted GameObject.
				direction = (candidate.transform.position - transform.position).normalized;
				//Test the dot product of that and the firing object's velocity, check it against the arc.
				if(Vector3.Dot(originalLocalDirection, hostComponent.GetShipInfo().hull.InverseTransformDirection(direction))
				   > arcThreshold){
					//If it's in range, push it into the array.
					viableTargets.Add(candidate);
				}
			}
			
			//Now check distances and whether they're enabled.
			ArrayList preferableTargets = new ArrayList();
			ship_component shipComponent;
			//Check to see ship_components are enabled.
			foreach (GameObject viableTarget in viableTargets) {
				if(viableTarget)
				{
					// Objects with no ship_component, such as the player, are always taken as
					// candidates.
					shipComponent = (ship_component) viableTarget.GetComponent(typeof(ship_component));
				
					//If we're kosher, and this is a ship_component...
					if(shipComponent){
						//Check if it's enabled. If it is, okay.
						if(shipComponent.enabled)
							preferableTargets.Add(viableTarget);
						continue;
					}
					//But if this is the player, we don't have a ship_component. We should just add it, since we're valid.
					else
						preferableTargets.Add(viableTarget);
				}
			}

			//Now that we have a list of all the targets in front of us, pick the closest one.
			//We set the starting distance before entering the loop, to see if it's closer than this.
			float closestDistance = 10000000000f;
			foreach (GameObject preferableTarget in preferableTargets) {
				if(!preferableTarget)
					continue;
				//Save the distance between the targeting object and the target...
				float targetDistance = Vector3.Distance(preferableTarget.transform.position, transform.position);
				// Targets inside minimumRange or beyond weaponRange are skipped even when they are
				// the nearest.
				if(targetDistance < hostComponent.minimumRange)
					continue;
				if(targetDistance > hostComponent.weaponRange)
					continue;
				//If that's less than the distance of the previously assigned target, or no target has yet been assigned.
				if(targetDistance < closestDistance){
					specificTarget = preferableTarget;
					//Save the new distance.
					closestDistance = targetDistance;
				}
			}
		}
	}
	
	//If the host AI Component is bypassed, you can manually set a target. Call this.
	public virtual void SetOverrideTarget(GameObject target){
		// An existing override is replaced only when the new target is both closer and more in
		// line with transform.right.
		if(overrideTarget && target.transform){
			float thisDistance = Vector3.Distance(hostComponent.transform.position, target.transform.position);
			float previousDistance = Vector3.Distance(hostComponent.transform.position, specificTarget.transform.position);
			//Caclculate distance against new and old target, then the dot products against the gunmounts, to see which one's bigger.
			Vector3 newDirection = (target.transform.position - transform.position).normalized;
			Vector3 oldDirection = (specificTarget.transform.position - transform.position).normalized;
			if(Vector3.Dot(newDirection, transform.right) > Vector3.Dot(oldDirection, transform.right) && thisDistance < previousDistance){
					overrideTarget = target;
					specificTarget = overrideTarget;
					//Skip to the calling of the target, so damage bonuses can be applied as soon as possible.
					SetTarget ();
			}
		}else{
			overrideTarget = target;
			specificTarget = overrideTarget;
			SetTarget ();
		}
	}
	
	//See if the user has clicked twice.
	public virtual IEnumerator DoubleClick()
	{
		clickCount ++;
		float timer = 0;
		// Runs for doubleclickSpeed seconds; any extra click counted during that time is treated
		// as a double click.
		while(timer < ProjectInfo.doubleclickSpeed)
		{
			//Error checking. If this is really a double click...
			if(clickCount > 1)
			{
				//Destroy targeting objects.
				OnDisable ();
				yield return null;
				//Set the manual targeting to false, in case a slow machine overwrites the inital single click.
				manualTargeting = false;
				// The AI may refill xTargets with its own list now, so the next click starts a new one.
				multipleTargeting = false;
			}
			//Eventually, this loop will end...
			timer += Timer.deltaTime;
			yield return null;
		}
		//Reset the click count and return the value that we're okay.
		clickCount = 0;
	}
	
	//Destroy targeting objects.
	public virtual void OnDisable()
	{
		// The markers are destroyed only for player-owned or not yet initialised weapons.
		if(xTargets == null || hostComponent && !controlledByPlayer) return;
		foreach(GameObject marker in xTargets)
			if(marker && marker.layer == 11)
				Destroy(marker);
	}
	
	public virtual void Main(){}
}
