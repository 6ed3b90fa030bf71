using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShipAI : MonoBehaviour
{
	public Transform 			goal;											// object to be targeted
	protected Transform			subGoal;										// autonav behaviors

	public int 					threatLevel;
	public int 					jumpRadius				= 50;
	
	/* COMBAT */
	public bool 				retreatUnderPressure 	= true;
	public float				engageAtRange 			= 400;					// combat
	public float				engageAtDPS 			= -1;					// combat
	public int 					minDpsInflicted 		= 20;
	public int 					retreatAtPercent 		= 40;
	protected float 			dps;
	public CombatPreferences	combatPreference;
	protected float 			aiCounter;
	
	/* COMBAT/AUTONAV */
	private float 				personalSpace;
	public float 				minPersonalSpace 		= 100;					// desired minimum distance from target being pursued
	public bool					personalSpaceOverride;
	
	public bool					startInvisible;
	public float				followDistance			= 30;
		
	protected FleetAI 			fleet;												// give reference to the ai's fleet manager
	protected ShipInfo			shipInfo;	
	protected Transform 		hull;												// give reference to hull object
	protected Component[]		weapons;											// give combined list of all weapon components
	protected bool				visible;
	protected bool				controlledByPlayer		= true;
	private bool				autonav					= true;
	
	private int					numberOfActiveWeapons;								// stop if you can't kill anything
	
	/// <summary>
	/// Runs as a coroutine so the player check and the first Follow wait one frame, after the fleet
	/// subscription and AI polling are set up.
	/// </summary>
	public virtual IEnumerator Start()
	{
		shipInfo 	= gameObject.GetComponent(typeof(ShipInfo)) as ShipInfo;
		hull 		= shipInfo.hull;
		
		if (!hull)
			hull = transform.Find("hull");
			
		weapons = hull.gameObject.GetComponentsInChildren(typeof(component_weapon));
		
		// The else branch is the exact opposite test, so the tag alone decides: matching the
		// player faction means player control.
		if( gameObject.tag == ProjectInfo.playerFaction.ToString() )
			controlledByPlayer = true;
		else
		if( gameObject.tag != ProjectInfo.playerFaction.ToString() )
			controlledByPlayer = false;
		
		/* is there space to be alive? */
		if( transform.parent && Application.loadedLevelName.StartsWith("space") )
		{
			// subscribe to parent fleet
			// spread out the ai calculations from multiple ships to prevent massive latency during larger battles.
			
			fleet = transform.parent.GetComponent(typeof(FleetAI)) as FleetAI;
			fleet.AddToFleet(this);
			
			// AI runs once a second after start, then every ProjectInfo.aiPollingSpeed seconds,
			// not every frame; a Start run again after a level load replaces the earlier polling.
			CancelInvoke("AI");
			InvokeRepeating("AI", 1, ProjectInfo.aiPollingSpeed );
			EvaluatePersonalSpace();
		}
		
		yield return null;
		
		if(!controlledByPlayer)
		{
			if(shipInfo.navline)
				shipInfo.navline.SetTurnGraceLength(0);
			
			if(goal)
				Follow(goal);
		}
	}

	/// <summary>
	/// Waits a frame before re-running Start so the new level name and parent are in place.
	/// </summary>
	public virtual IEnumerator OnLevelWasLoaded()
	{
		yield return null;
		
		/* restart Start() again */
		StartCoroutine( Start() );
	}

	/// <summary>
	/// Picks the nearest enabled, non-fighter fleet ship within engageAtRange as subGoal; with none
	/// found it falls back to goal or stops following.
	/// </summary>
	public virtual void AI()
	{
		EvaluatePersonalSpace();
		
		/* if the player is in control of this ship, let him have all the fun */
		if( controlledByPlayer && shipInfo.controllable )
			return;
		
		// Starts far above any range so the first ship in range always wins.
		float 		closestDistance = 10000000f;
		Transform 	lastSubGoal = subGoal;
		
		subGoal = null;
		
		// see if anyone from the fleet can assist as a goal
		foreach( ShipAI otherShip in fleet.GetNearbyShips() )
		{
			// Skips ships without a hull or with this script disabled, so later hull access stays
			// valid.
			if( !otherShip.hull || !otherShip.enabled )
				continue;

			
			// let's not go after fighters
			if( otherShip.GetType() == typeof(FighterAI) )
				continue;
			
			float thisDistance = Vector3.Distance(hull.position, otherShip.hull.position);
			
			// GetDPS() is this ship's own value, so when it is not above engageAtDPS no ship can
			// become subGoal.
			if( thisDistance < engageAtRange 
					&& thisDistance < closestDistance 
						&& GetDPS() > engageAtDPS )
			{
				closestDistance = thisDistance;
				subGoal = otherShip.hull.transform;
			}
		}
		
		// Retargets only on a change, then blocks retargeting for 4 seconds so close ships don't
		// make the ship flip between targets.
		if( autonav && subGoal != lastSubGoal )
		{	
			Follow(subGoal);

			StartCoroutine("DelayFurtherNavigation");
		}
		
		// Behind mode: inside personal space, hold position once the target is almost square off
		// the right side (dot > 0.99, under about 8 degrees); otherwise keep moving.
		if( combatPreference == CombatPreferences.behind )
			if( !personalSpaceOverride && subGoal && closestDistance < personalSpace )
				if( Vector3.Dot(hull.right, (subGoal.position - hull.position).normalized) > 0.99f )
					StopMoving();
				else 
					StartMoving();
			else if( subGoal && closestDistance > personalSpace )
				StartMoving();

		if( !subGoal )
		{
// Within 40 units of a waypoint goal, move on to a random next link; a goal without links stays
// the goal.
if( goal && Vector3.Distance(hull.position, goal.transform.position) < 40 )
{
	Waypoint wayPtr = null;
	
	if( goal.gameObject.tag == "waypoint")
		wayPtr = goal.GetComponent(typeof(Waypoint)) as Waypoint;
			
	if(wayPtr && wayPtr.HasLinks())
		goal = wayPtr.NextLink();
}
			
			
			/* navigate by destination, if specified */
			if( goal )
				Follow(goal);
			else Follow(null);
		}
	}

	/// <summary>
	/// Personal space is half the average weapon range, with disabled weapons adding zero but still
	/// counted in the divisor. Example: ranges 400 and 200, both enabled, give (200 + 100) / 2 =
	/// 150; with only the first enabled, 100 / 2 = 100.
	/// </summary>
	public virtual void EvaluatePersonalSpace()
	{
		personalSpace = 0;
		numberOfActiveWeapons = 0;
		
		// what's the average range of my weapons?
		foreach( component_weapon component in weapons )
			if( component.enabled )
			{
				personalSpace += component.weaponRange / 2f;
				numberOfActiveWeapons++;
			}
		
		if( weapons.Length > 0 )
			personalSpace /= weapons.Length;
		
		// Floor so ships without weapons or with short ones still keep minPersonalSpace.
		if( personalSpace < minPersonalSpace )
			personalSpace = minPersonalSpace;
		
		// An AI ship with no working weapon jumps out; this runs on every poll, so Retreat can
		// start again before the object is destroyed.
		if( numberOfActiveWeapons == 0 && enabled && hull.gameObject.active && !controlledByPlayer )
			StartCoroutine( Retreat() );
	}

	/// <summary>
	/// Pauses autonav retargeting in AI() for 4 seconds.
	/// </summary>
	public virtual IEnumerator DelayFurtherNavigation()
	{
		autonav = false;
		
		yield return new WaitForSeconds(4);
		
		autonav = true;
	}

	public virtual void RemoveTargets(Transform child)
	{
		foreach( TargetFlag element in gameObject.GetComponentsInChildren(typeof(TargetFlag)) )
			Destroy(element.gameObject);
	}

	public virtual void Follow(Transform foreignObject)
	{
		/* outsource navigational issue to the NavigationalLine */
		shipInfo.navline.FollowTarget(foreignObject);
	}

	public virtual void StopMoving() => shipInfo . navline . Stop(  )  ;

	public virtual void StartMoving() => shipInfo . navline . Startup(  )  ;

	/// <summary>
	/// Leaves the fleet at once so other ships stop picking it, then waits half a second before
	/// moving the camera off and destroying the object.
	/// </summary>
	public virtual IEnumerator Retreat()
	{
		/* they got us. Let's jump out */
		print("let's get out of here vwoomp");
		
		SpaceInfo.JumpIn(hull);
		fleet.RemoveFromFleet(this);
		
		yield return new WaitForSeconds(0.5f);
		
		ProjectInfo.targetCamera.JumpShip(gameObject);			// are we currently selected - change the watched object
		Destroy(gameObject);
	}

	public virtual void OverridePersonalSpace(bool status)
	{
		personalSpaceOverride = status;
		StartMoving();
	}

	public virtual float GetDPS()
	{
		return shipInfo.Damage().DPS();
	}

	public virtual void ToggleVisibility(bool status)
	{
		if( status == false )
		{
			/* remove target flags for decloaked ships */
			RemoveTargets(hull);
			
			/* if this ship is selected, deselect it */
			if( ProjectInfo.targetCamera.CurrentTarget() == gameObject)
				ProjectInfo.selector.ForceDeselection();
		}
	}

	public virtual void IncomingMissile(Missile missile)
	{
		print(gameObject.name + " passing along the alarm to fleet " + Time.time);
		
		fleet.IncomingMissile(missile);
	}

	/// <summary>
	/// Waits a frame so the now active hull's weapon children are found; personal space picks them
	/// up on the next poll.
	/// </summary>
	public virtual IEnumerator HullJustBecameActive()
	{
		yield return null;
		/* since I'm determining things like "personal space" on Start based on access to weapons,
		I need to update this when I become active */
		
		weapons = hull.gameObject.GetComponentsInChildren(typeof(component_weapon));
	}

	public virtual ShipInfo GetShipInfo() => shipInfo  ;

	public virtual Transform GetHull() => hull  ;

	public virtual FleetAI GetFleet() => fleet  ;

	public virtual void SetGoal(Transform newGoal) => goal  = newGoal;

	public virtual Transform GetGoal() => goal  ;

	public virtual float GetPersonalSpace() => personalSpace  ;

	public virtual bool IsControlledByPlayer() => controlledByPlayer  ;

	public virtual IEnumerator Initialize(component_fighterbay bay)
	{
		yield break;
	}

	public virtual void Dock()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnDisable()
	{
	}

	/// <summary>
	/// Returns "component_weapon" only for the four listed weapon types, otherwise an empty string;
	/// subclasses of these don't match.
	/// </summary>
	public static string TypeOfComponent(ship_component component)
	{
		string 	foundHardPoint = string.Empty;
		string 	weaponString = "component_weapon";
		
		if( component.GetType() == typeof(component_pulseturret) ) 		foundHardPoint = weaponString;
		if( component.GetType() == typeof(component_pulsecannon) ) 		foundHardPoint = weaponString;
		if( component.GetType() == typeof(component_laserbattery) ) 	foundHardPoint = weaponString;
		if( component.GetType() == typeof(component_laserturret) ) 		foundHardPoint = weaponString;
		
		return foundHardPoint;
			
	}
	 
} // class ShipAI
