using UnityEngine;
using System.Collections;

// a fighterbay can serve multiple fighter units

[System.Serializable]
public class component_fighterbay: component_weapon
{
	/// <summary>
	/// The Transform that shows the hangared fighter and is where launches start.
	/// </summary>
	public Transform fighterShape;	// for visual rep and as the origin of launches
	public GameObject fighter;
	public int numberOfFighters = 1;
	public float launchSpeed = 5.0f;
	public float launchInterval = 3.0f;
	public int repairTime = 5;
	
	private int currentFighter;
	private FighterAI[] fighters;
	private bool launching;
	private bool repairing;
	
	public override void Start()
	{
		fighters = new FighterAI[numberOfFighters];
		MeshFilter meshFilter = (MeshFilter)fighterShape.GetComponent(typeof(MeshFilter));
		VERTEXCOLORSET.Set(meshFilter, ProjectInfo.GetFactionColor(transform.root.gameObject.tag));
		
		fighterShape.gameObject.layer = gameObject.layer;
	}
	
	public override void Update()
	{
		if (transform.parent && specificTarget && !launching && !repairing && autofire)
			StartCoroutine(Launch());
	}
	
	public override IEnumerator Launch()
	{
		if (currentFighter < fighters.Length)
		{
			launching = true;
			
			// A random delay of up to one second, so bays that start together don't launch in
			// step.
			yield return new WaitForSeconds(Random.Range(0.0f, 1.0f));
		
			// Each launch fills the first empty slot, one a docked fighter may have left, and
			// currentFighter counts the fighters out; at most numberOfFighters may be out at once.
			int slot = 0;
			while (fighters[slot])
				slot++;
			fighters[slot] = (FighterAI)((GameObject)Instantiate(fighter, Vector3.zero, Quaternion.identity)).GetComponent(typeof(FighterAI));
			FighterAI newFighter = fighters[slot];
		
			string fighterName = newFighter.gameObject.name;
			if (fighterName.Contains("("))
				newFighter.gameObject.name = fighterName.Remove(fighterName.IndexOf("("),7);
		
			// Fighters are parented three levels up from the bay, not under the bay itself.
			newFighter.transform.parent = transform.parent.parent.parent;
		
			Transform hull = newFighter.transform.Find("hull");
			hull.position = fighterShape.position;
			hull.rotation = fighterShape.rotation;
			// Launch velocity is the bay's local right plus launchSpeed on x, all taken through
			// TransformDirection; with launchSpeed 5 the local push is (6,0,0) before rotation.
			hull.rigidbody.velocity = transform.TransformDirection(Vector3.right + new Vector3(launchSpeed,0,0));
		
			newFighter.StartCoroutine(newFighter.Initialize(this));
		
			currentFighter++;
		
			// Once every fighter is out, the hangar model hides; Dock shows it again.
			if (currentFighter == numberOfFighters)
				fighterShape.renderer.enabled = false;

			// The goal is set one frame after Initialize starts, and only if a target still
			// exists.
			yield return null;
		
			if (specificTarget)
				newFighter.SetGoal(specificTarget.transform);
		}

		// This wait also runs when no slot is free, so Update can start a new Launch no more than
		// once per launchInterval.
		yield return new WaitForSeconds(launchInterval);
	
		launching = false;
	}
	
	public override void Dock(FighterAI fighter)
	{
		if (ProjectInfo.targetCamera.CurrentTarget() == fighter.gameObject)
			ProjectInfo.targetCamera.NoTarget();
		
		// Docking starts a repair, and Update launches nothing until it ends.
		StartCoroutine("RepairFighter");
		Destroy(fighter.gameObject);
		// The docked fighter's slot empties once it is destroyed, and the next launch fills it.
		currentFighter--;
		fighterShape.renderer.enabled = true;
	}
	
	public override IEnumerator RepairFighter()
	{
		repairing = true;
		yield return new WaitForSeconds(repairTime);
		repairing = false;
	}
	
	public override IEnumerator FighterDown()
	{
		print("fighter missing " + Time.time);

		// A fighter lost while repairing never shuts the bay down.
		if (repairing)
			yield break;

		yield return null;

		print("can't find in hangar so... " + Time.time);
		
		// if no fighter exists, turn off this fighter bay
		bool nofighters = true;
		// The bay disables itself only when no slot holds a live fighter.
		for (int i = 0; i < fighters.Length; i++)
			if (fighters[i])
			{ nofighters = false; print("but there's another right here! " + Time.time); }
		
		if (nofighters)
		{
			print("shutting down bay " + Time.time);
			enabled = false;
		}
	}
	
	public override void SetTarget(GameObject target)
	{
		base.SetTarget(target);
		
		// When the target is lost, every live fighter docks and autofire is turned off.
		if (!specificTarget)
		{
			for (int i=0; i<fighters.Length; i++)
				if (fighters[i])
					Dock(fighters[i]);
			
			this.autofire = false;
		}
		else
		{
			this.autofire = true;
			for (int i=0; i<fighters.Length; i++)
				if (fighters[i] && specificTarget)
					fighters[i].SetGoal(specificTarget.transform);
		}
	}		
	
	public override void PowerDown() {}
	public override void ToggleVisibility(bool status)
	{
		base.ToggleVisibility(status);
		
		if (fighterShape)
			fighterShape.gameObject.layer = gameObject.layer;
	}
	
	public override void Main() {}
}
