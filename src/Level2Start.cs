/*
 * Runs a mission as a chain of steps: the starting fleet jumps in, then each dialog's named
 * callback starts the next coroutine. The coroutines poll every pollingSpeed seconds for a fighter
 * being spotted, the satellite being spotted and the satellite's destruction. They then run a
 * survival countdown, ask for the player's name and load the next level. Each callback calls
 * RendezVous on the dialog it receives, and Tab skips straight to the next level.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Level2Start : MonoBehaviour {
	
	public CameraControl mainCamera;
	public Transform startingFleet;
	float pollingSpeed = 1;
	public FleetAI	providenceFleet;
	public Damageable satellite;
	public GameObject navPointer;
	
	public virtual IEnumerator Start () {
		
		mainCamera = ProjectInfo.selector.mainCameraControl;
		
		yield return new WaitForSeconds(0.5f);
		mainCamera.SetZoomConstant(-15f);
		yield return new WaitForSeconds(1.0f);
		
		// Only active ships are jumped in, and only through their children named "hull".
		foreach (Transform ship in startingFleet) {
		    if (!ship.gameObject.active) continue;
		    foreach (Transform hull in ship) {
		    	if (hull.gameObject.name == "hull") {
		    		SpaceInfo.JumpIn(hull);
		    	}
		    }
		}
		
		yield return new WaitForSeconds(0.2f);
		
		foreach (Transform ship in startingFleet) {
		    if (!ship.gameObject.active) continue;
		    ship.gameObject.BroadcastMessage("ToggleVisibility", true);
		}
		
		yield return new WaitForSeconds(10.0f);
		
		// The last string matches the Begin method below, which is the next step of the chain.
		ProjectInfo.SpawnEventDialog("The Styx", gameObject, "Begin", false);
	}
	
	public virtual void Begin (SpawnDialog dialog) {
		dialog.RendezVous();
		ProjectInfo.NewObjective("Locate Automated Listening Post One Hundred and Ninety Five");
		navPointer.SetActiveRecursively(true);
		StartCoroutine("WaitForFightersToFindMe");
	}
	
	public virtual IEnumerator WaitForFightersToFindMe () {
		// A fighter counts as found once any child of a ship whose name ends in "ighter" is on
		// layer 9. The current pass still finishes and one more poll passes before the loop exits.
		bool noFighterFound = true;
		while (noFighterFound) {
			foreach (Transform ship in providenceFleet.transform) {
                 if (ship.gameObject.name.EndsWith("ighter")) {
                     foreach (Transform hull in ship) {
					 	if(hull.gameObject.layer == 9) noFighterFound = false;
					 }
                 }
            }
			yield return new WaitForSeconds(pollingSpeed);
		}
		ProjectInfo.SpawnEventDialog("Fighters", gameObject, "Fighters", false);
	}
	
	public virtual void Fighters(SpawnDialog dialog){
		dialog.RendezVous();
		Destroy(navPointer);
		StartCoroutine("LookForSatellite");
	}

	public virtual IEnumerator LookForSatellite () {
		while(satellite.gameObject.layer != 9) yield return new WaitForSeconds(pollingSpeed);
		ProjectInfo.SpawnEventDialog("Perimeter", gameObject, "FoundSatellite", false);
	}
	
	public virtual void FoundSatellite(SpawnDialog dialog){
		dialog.RendezVous();
		mainCamera.PanTo(satellite.transform);
		ProjectInfo.NewObjective("Destroy Automated Listening Post One Hundred and Ninety Five");
		StartCoroutine("WatchForSatelliteDestruction");
	}
	
	public virtual IEnumerator WatchForSatelliteDestruction () {
		while (satellite && satellite.HitPercentage() > 0) yield return new WaitForSeconds(pollingSpeed);
		ProjectInfo.SpawnEventDialog("One Minute", gameObject, "WaitOneMinute", false);
	}
	
	public virtual IEnumerator WaitOneMinute (SpawnDialog dialog) {
		dialog.RendezVous();
		
		// Keeps the last "hull" child found across all starting ships, inactive ones included, and
		// every Light Cruiser is then sent toward it.
		Transform zanzibar = null;
		foreach (Transform friendly in startingFleet) {
			foreach (Transform hull in friendly) {
    			if (hull.gameObject.name == "hull") {
    				zanzibar = hull;
    			}
			}
		}
		
		foreach (Transform ship in providenceFleet.transform) {
			 if (ship.name == "Light Cruiser") {
				var shipAI = ship.GetComponent(typeof(ShipAI)) as ShipAI; 
				shipAI.OverridePersonalSpace(true);
				shipAI.SetGoal(zanzibar);
			 }
		}
		
		for (var countdown = 56; countdown > 0; countdown--) {
			// The text adds four, so it counts from 60 down to 5 over 56 seconds.
			ProjectInfo.console.Log("Survive for " + (countdown + 4) + " seconds");
			yield return new WaitForSeconds(1);
		}
		
		ProjectInfo.SpawnInputDialog("A Smile", gameObject, "AskForName", "What is your name?");
	}

	public virtual IEnumerator AskForName(SpawnDialog dialog) {
		// The name is saved before RendezVous is called.
		var playerName = dialog.inputResponse;
		PlayerPrefs.SetString("Player Name", playerName);
		dialog.RendezVous();
		yield return null; yield return null;
		ProjectInfo.SpawnEventDialog("Names", gameObject, "NameGiven", false);
	}
	
	public virtual IEnumerator NameGiven (SpawnDialog dialog) {
		dialog.RendezVous();
		yield return null;
		ProjectInfo.FadeToLevel("space_level_3");
	}
	
	public virtual void Update () {
		if (Input.GetKeyDown(KeyCode.Tab)) ProjectInfo.FadeToLevel("space_level_3");
	}
}
