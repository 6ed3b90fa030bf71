/*
 * Base behaviour for a ship subsystem, where the enabled flag means powered. Awake and OnEnable
 * find ShipInfo and ShipAI on the parent's parent and FleetAI on the ShipAI's parent. Enabling
 * adds dangerousness to the ship AI's threat level, colours the mesh and starts a power draw every
 * second, and disabling undoes each of these. Displays poll the alert status and colour; once the
 * colour is red, SetAlertLevel and SetAlertStatus are ignored until a method writes them directly.
 * The virtuals give subclasses inert defaults.
 */
using UnityEngine;

[System.Serializable]
public class ship_component : SelectableObject {
	public		float			regularPowerUse = 0;
	public		GameObject		controls;
	public		RowControls		rowControls;
	protected	GameObject		activeControls;
	public		ComponentManager	manager;
	protected	ShipInfo		ship;
	public		int			dangerousness = 1;
	private		string			alertStatus = "Online";
	private		Color			alertLevel = Color.green;
	private		Damageable		damageable;
	private		bool			checkingForDamage = false;
	public		float			checkStatusSoOften = 0.5f;
	private		int			previousHealth = 100;
	protected	FleetAI			fleetAI;
	protected	ShipAI			shipAI;
	
	private		Color			activeColor;
	private		Color			inactiveColor;
	private		MeshFilter		meshColor;

	public override void Awake () {
		base.Awake();
		manager = (ComponentManager)GetComponent(typeof(ComponentManager));
		damageable = (Damageable)GetComponent(typeof(Damageable));
		// A component with a parent must also have a grandparent, or the lookup throws.
		if (transform.parent)
			ship = (ShipInfo)transform.parent.parent.GetComponent(typeof(ShipInfo));
		if (transform.parent && !shipAI)
			shipAI = (ShipAI)transform.parent.parent.GetComponent(typeof(ShipAI));
		if (shipAI && shipAI.transform.parent)
			fleetAI = (FleetAI)shipAI.transform.parent.GetComponent(typeof(FleetAI));
	}
	
	public override void OnEnable () {
		// The lookups are repeated here for any reference Awake could not fill.
		if (transform.parent && !ship)
			ship = (ShipInfo)transform.parent.parent.GetComponent(typeof(ShipInfo));
		if (transform.parent && !shipAI)
			shipAI = (ShipAI)transform.parent.parent.GetComponent(typeof(ShipAI));
		if (shipAI && shipAI.transform.parent)
			fleetAI = (FleetAI)shipAI.transform.parent.GetComponent(typeof(FleetAI));
		// OnDisable subtracts the same amount, so the threat level counts each enabled component
		// once while dangerousness stays unchanged.
		if (shipAI)
			shipAI.threatLevel += dangerousness;
			
		if (meshColor)
			VERTEXCOLORSET.Set(meshColor, activeColor);
		else if (gameObject.name.StartsWith("supsystem")){
			meshColor = GetComponent(typeof(MeshFilter)) as MeshFilter;
			if (Application.loadedLevelName.StartsWith("shipyard"))
				activeColor = ProjectInfo.GetFactionColor(ProjectInfo.playerFaction.ToString());
			else
				activeColor = ProjectInfo.GetFactionColor(transform.root.gameObject.tag);
			inactiveColor = new Color(activeColor.r/2, activeColor.g/2, activeColor.b/2, activeColor.a);
			VERTEXCOLORSET.Set(meshColor, activeColor);
		}
		
		if (selected)
			ProjectInfo.PlayPowerUp();
		// Draws regularPowerUse from the ship at once and then every second, e.g. 2 each second,
		// until OnDisable cancels it.
		if (regularPowerUse > 0)
			InvokeRepeating("DrawRegularPower", 0, 1.0f);
	}
	
	public override void OnDisable () {
		if (shipAI)
			shipAI.threatLevel -= dangerousness;
		if (meshColor)
			VERTEXCOLORSET.Set(meshColor, inactiveColor);
		if (selected)
			ProjectInfo.PlayPowerDown();
		if (regularPowerUse > 0)
			CancelInvoke("DrawRegularPower");
	}
	
	public override bool Place () {
		return true;
	}
	
	public override void PowerUp () {
		// Components without a Damageable, or whose HasHealth is false, are left unchanged here.
		if (damageable && damageable.HasHealth()){
			enabled = true;
			alertLevel = Color.green;
			alertStatus = "Online";
		}
	}
	
	public override void PowerDown () {
		if (damageable && damageable.HasHealth()){
			alertLevel = Color.yellow;
			alertStatus = "Offline";
			enabled = false;
		}
	}
	
	public override void DrawRegularPower () {
		if (ship)
			ship.RequestPower(regularPowerUse);
	}
	
	// Force clicks on this component through on to the ship hull for soft selection
	public override void ClickDown (Selector selector){
		// When not docked, ship must be set, because ship.hull is read.
		if (!ProjectInfo.docked && selector.GetCurrentTarget() != ship.hull)
			selector.ForceSoftSelection(ship.hull.gameObject);
		base.ClickDown(selector);
	}
	
	public override void Update () {
		if (!checkingForDamage)
			CheckForDamage();
	}
	
	public override void CheckForDamage () {
		// The flag is set and cleared within the same call, so the check runs on every Update.
		checkingForDamage = true;
		if (damageable){
			int hitPoints = damageable.HitPercentage();
			if (hitPoints != previousHealth){
				// A change to below 30%, e.g. from 45 to 25, marks the component Damaged and red.
				// A later rise to 80 only updates previousHealth, so the red status holds until
				// PowerUp, PowerDown or ResetHealth writes it.
				if (hitPoints < 30){
					alertStatus = "Damaged";
					alertLevel = Color.red;
				}
				previousHealth = hitPoints;
			}
		}
		checkingForDamage = false;
	}
	
	public override void ZeroHealth () {
		// Disabling an enabled component triggers OnDisable, which lowers the threat level and
		// stops the power draw.
		enabled = false;
		alertStatus = "Offline";
		alertLevel = Color.red;
	}
	
	public override void ResetHealth () {
		enabled = true;
		alertStatus = "Online";
		alertLevel = Color.green;
		print ("Resetting status on "+gameObject.name);
	}
	
	//Overrides for status polling
	public override ComponentManager GetManager () {return manager;}
	public override ShipInfo GetShipInfo () {return ship;}
	
	//Overrides for selected display
	public override string GetAlertStatus () {return alertStatus;}
	public override Color GetAlertLevel () {return alertLevel;}
	public override void SetAlertLevel (Color level) {
		if (alertLevel != Color.red)
			alertLevel = level;
	}
	public override void SetAlertStatus (string status) {
		if (alertLevel != Color.red)
			alertStatus = status;
	}
	public override GameObject GetControls () {return controls;}
	
	//Overrides for ship substructure and AI
	public override FleetAI GetAI () {
		// A missing FleetAI is looked up on the root object, but only once a ShipAI has been
		// found.
		if (!fleetAI && shipAI && transform.root)
			fleetAI = (FleetAI)transform.root.GetComponent(typeof(FleetAI));
		return fleetAI;
	}
	public override ShipAI GetShipAI () {return shipAI;}
	/// <summary>
	/// Requires ship to be set.
	/// </summary>
	public override bool Controllable () {return ship.controllable;}
	
	//Virtuals for weapons
	public virtual bool IsFiring () {return false;}
	public virtual void ToggleFiring (bool status) {}
	public virtual void ForceFire (bool state) {}
	public virtual bool ForcingFire () {return false;}
	public virtual void SetTarget (GameObject target) {}
	public virtual void RemoveTarget () {}
	public virtual GameObject GetTarget () {return null;}
	public virtual void AdjustAccuracy (float addedAccuracy) {}
	
	//Virtuals for engines, thrusters and enhancers
	public virtual void LateUpdate () {}
	/// <summary>
	/// Empty coroutines and zero returns let engine and generator code be called on any component;
	/// RequestPower here grants nothing.
	/// </summary>
	public virtual System.Collections.IEnumerator DrawPower () {yield break;}
	public virtual void SetThrottle (float level) {}
	public virtual float GetThrottle () {return 0;}
	public virtual float GetThrust () {return 0;}
	public virtual void SetStatus (bool onoff) {}
	public virtual void ReverseThrust () {}
	public virtual void Afterburn (bool status) {}
	public virtual bool IsAfterburning () {return false;}
	
	//Virtuals for generators
	public virtual System.Collections.IEnumerator Recharge () {yield break;}
	public virtual float RequestPower (float powerRequest) {return 0;}
	public virtual void RefreshRates () {}
	public virtual float EnergyLevel () {return 0;}
	
	//Virtuals for sensors
	public virtual void Contact (Collider detectedCollider) {}
	public virtual void LostContact (Collider lostCollider) {}
	public virtual void SortTargetType (GameObject target) {}
	public virtual void RemoveTargetType (GameObject target) {}
	
	//Virtuals for shields
	public virtual float ModifyDamage (float damage) {return 0;}
}
