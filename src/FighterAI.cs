/*
 * A fighter launched from a bay chases targets with its weapons and flies back to the bay once out
 * of ammunition or badly damaged. Start caches the ship info, hull damage and weapons, sets player
 * control from the tag and polls AI on a repeating timer. Initialize joins the parent fleet, takes
 * the bay ship's tag and holds fire for timeBeforeAttack seconds. AI calls Dock, which steers to
 * the bay, and Update hands the fighter to the bay within dockingDistance.
 */
using UnityEngine;
using System.Collections;

public class FighterAI : ShipAI{
	public float dockingDistance = 20;
	public float timeBeforeAttack = 2;
	component_fighterbay fighterbay;
	bool docking;
	Component[] fighterWeapons;
	Damageable damageable;
	float evaluationCounter;

	public override IEnumerator Start(){
		shipInfo = (ShipInfo)GetComponent(typeof(ShipInfo));
		hull = shipInfo.hull;
		damageable = (Damageable)hull.GetComponent(typeof(Damageable));
		fighterWeapons = gameObject.GetComponentsInChildren(typeof(component_weapon));
		if(gameObject.tag == ProjectInfo.playerFaction.ToString())controlledByPlayer = true;
		else controlledByPlayer = false;
		InvokeRepeating("AI",1,ProjectInfo.aiPollingSpeed);
		yield return null;
		shipInfo.navline.SetTurnGraceLength(0);
		shipInfo.navline.renderer.enabled = false;
		shipInfo.navline.DontDrawMe();
		if(goal)Follow(goal.transform);
	}
	
	public override IEnumerator Initialize(component_fighterbay bay){
		fighterbay = bay;
		fleet = (FleetAI)transform.parent.GetComponent(typeof(FleetAI));
		fleet.AddToFleet(this);
		gameObject.tag = bay.GetShipInfo().gameObject.tag;
		Component[] childWeapons = GetComponentsInChildren(typeof(component_weapon));
		for(int i = 0; i < childWeapons.Length;i++) ((component_weapon)childWeapons[i]).enabled = false;
		yield return new WaitForSeconds(timeBeforeAttack);
		for(int i = 0; i < childWeapons.Length;i++) {
	
			((component_weapon)childWeapons[i]).enabled = true;
		}
	}

	public override void Follow(Transform foreignObject){
		// Once docking is set, new targets are ignored and nothing here clears it, so the fighter
		// keeps heading for the bay.
		if(!docking){
			shipInfo.navline.FollowTarget(foreignObject);
			// Weapons only get targets that have a parent and are not the bay, so steering home
			// never aims guns at the bay.
			if(foreignObject.transform.parent && foreignObject != fighterbay.transform){
				for(int i = 0; i < fighterWeapons.Length; i++)((component_weapon)fighterWeapons[i]).SetTarget(foreignObject.gameObject);
			}
		}
	}
	
	public override void Dock(){
		// With no bay or a disabled bay this does nothing, and the next AI poll tries again.
		if(fighterbay && fighterbay.enabled){
			Follow(fighterbay.transform);
			docking = true;
		}
	}
	
	public override void Update(){
		if(docking && fighterbay){
			float distance = Vector3.Distance(hull.position,fighterbay.transform.position);
			// Checked every frame; with the default 20, a distance of 15 hands the fighter to the
			// bay.
			if(distance < dockingDistance){
				fighterbay.Dock(this);
			}
		}
	}
	
	public override void AI(){
		bool doneAmmo=true;
		for(int i=0; i < fighterWeapons.Length; i++){
			// doneAmmo stays true only when every weapon has 1 or less ammunition; with no weapons
			// the loop never runs and the fighter docks.
			if(((component_weapon)fighterWeapons[i]).ammunition > 1)doneAmmo = false;
		}
		if(doneAmmo)Dock();
		else if(damageable.HitPercentage() < retreatAtPercent)Dock();	
	}
	public override void OnDisable(){
		if(fighterbay)fighterbay.StartCoroutine(fighterbay.FighterDown());
	}
}
