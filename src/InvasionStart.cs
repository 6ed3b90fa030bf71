/*
 * Scripts an invasion mission as a chain of timed steps. Each step raises an event dialog, passing
 * this object and the name of the next method here (Thoughts, Combat, Twist, Turn). Hidden ships
 * jump in with random delays, and a poll waits for theDream to fall to 90 percent. Reinforcements
 * copied from dragonShip then arrive, and once the player has control a second poll loads the next
 * level when the invasion ships are nearly destroyed. invasionShips, filled in Start, is read by
 * the later steps.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable()]
public class InvasionStart : MonoBehaviour {
	private float waitPeriod = 0.1f;
	public FleetAI startingFleet;
	private ShipInfo[] invasionShips;
	public Transform[] reinforcements = new Transform[3];
	public Damageable theDream;
	public GameObject dragonShip;
	public ShipInfo shipToControl;
	public FadeGUITexture fader;
	private float pollingSpeed = 1;
	public CameraControl mainCamera;

	public IEnumerator Start () {
		mainCamera = ProjectInfo.selector.mainCameraControl;
		// The array is sized for every child, but only active children are stored, so trailing
		// slots can stay null; later loops skip them.
		invasionShips = new ShipInfo[startingFleet.transform.childCount];
		int count = 0;
		foreach (Transform ship in startingFleet.transform){
			if (!ship.gameObject.active) continue;
			ShipInfo shipInfo = (ShipInfo)ship.GetComponent(typeof(ShipInfo));
			shipInfo.hull.gameObject.SetActiveRecursively(false);
			invasionShips[count] = shipInfo;
			count++;
		}
		yield return new WaitForSeconds(0.5f);
		ProjectInfo.SpawnEventDialog("Thoughts", gameObject, "Thoughts", true);
	}
	
	public IEnumerator Thoughts(SpawnDialog dialog){
		mainCamera.SetZoomConstant(-22);
		yield return new WaitForSeconds(0.3f);
		for (int i=0; i<invasionShips.Length; i++){
			if (!invasionShips[i]) continue;
			// Each hull jumps in after a random delay of 0 to 2 seconds, which staggers the
			// arrivals.
			StartCoroutine(WaitAndJump(invasionShips[i].hull, UnityEngine.Random.value*2));
		}
		yield return new WaitForSeconds(3);
		ProjectInfo.SpawnEventDialog("Combat", gameObject, "Combat", true);
		StartCoroutine("WaitForDreamToFalter");
	}
	
	public void Combat(){
	}
	
	public IEnumerator WaitAndJump(Transform hull, float timebefore){
		yield return new WaitForSeconds(timebefore);
		SpaceInfo.JumpIn(hull);
		yield return new WaitForSeconds(0.2f);
		hull.gameObject.SetActiveRecursively(true);
		hull.parent.gameObject.BroadcastMessage("ToggleVisibility", true);
		// Two frames pass after the hulls are reactivated before the shipyard shelf recolors the
		// ships.
		yield return null;
		yield return null;
		ProjectInfo.shipyardShelf.RecolorListOfShips();
	}
	
	// Waits for the enemy to be heavily damaged (but not entirely destroyed)
	// And interrupts with a new wave of enemies
	public IEnumerator WaitForDreamToFalter(){
		// Polls once every pollingSpeed seconds. A reading of 95 keeps waiting; at 90 or below,
		// the Twist dialog appears.
		while (theDream.HitPercentage() > 90){
			yield return new WaitForSeconds(pollingSpeed);
		}
		ProjectInfo.SpawnEventDialog("Twist", gameObject, "Twist", true);
	}
	
	public IEnumerator Twist(SpawnDialog dialog){ 
		for (int i=0; i<reinforcements.Length; i++){
			StartCoroutine(SpawnShip(dragonShip, reinforcements[i]));
		}
		// Needs at least one reinforcement point, since the camera pans to the first one.
		mainCamera.PanTo(reinforcements[0]);
		yield return new WaitForSeconds(60);
		ProjectInfo.SpawnEventDialog("Turn", gameObject, "Turn", false);
	}
	
	public IEnumerator SpawnShip(GameObject ship, Transform location){
		GameObject activeShip = (GameObject)Instantiate(ship, location.position, Quaternion.identity);
		// The copy stays inactive until its jump flare has started, and is shown 0.1 seconds after
		// that.
		activeShip.SetActiveRecursively(false);
		ShipInfo shipInfo = (ShipInfo)activeShip.GetComponent(typeof(ShipInfo));
		activeShip.transform.parent = ship.transform.parent;
		shipInfo.hull.rotation = location.rotation;
		yield return new WaitForSeconds(UnityEngine.Random.value*2);
		SpaceInfo.JumpIn(shipInfo.hull);
		yield return new WaitForSeconds(0.1f);
		activeShip.SetActiveRecursively(true);
	}
	
	public void Turn(SpawnDialog dialog){
		shipToControl.controllable = true;
		// NOTE: player won't necessarily control the ship that originally brought him here.
		ProjectInfo.NewObjective("Take the Fierce Winter out of the fight");
		StartCoroutine(WaitForVictory());
	}
	
	public IEnumerator WaitForVictory(){
		while(true){
			bool allShipsDead = true;
			for (int i=0; i<invasionShips.Length; i++){
				if (!invasionShips[i]) continue;
				// Ships whose names start with Fierce never block victory.
				if (invasionShips[i].name.StartsWith("Fierce")) continue;
				if (invasionShips[i].Damage().HitPercentage() > 5) allShipsDead = false;
			}
			// The wait comes before the check, so the fade starts one polling interval after every
			// counted ship falls to 5 percent or below.
			yield return new WaitForSeconds(pollingSpeed);
			if (allShipsDead) break;
		}
		ProjectInfo.FadeToLevel("shipyard_level_4");
	}
}
