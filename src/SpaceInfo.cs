/*
 * Keeps a static registry of the ships in the current scene: shipsList holds them, and sceneShips
 * is rebuilt from it after every add or remove. numberOfActiveFriendlies counts ships tagged with
 * the player's faction. When a removal brings that count to zero, LevelFailure runs on the
 * instance stored in Start, waits five seconds and asks a yes/no Retry question; a yes reloads the
 * checkpointed level. OnDisable resets the statics so the next scene starts empty, and JumpIn
 * spawns the jump flares used when ships arrive.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable()]
public class SpaceInfo : MonoBehaviour {
	public FleetAI[] saveTheseFleets = new FleetAI[1];
	public bool checkpointThisLevel;
	public static SpaceInfo thisObject;
	public static FleetAI[] fleetsToSave;
	public static ArrayList shipsList = new ArrayList();
	public static ShipInfo[] sceneShips = new ShipInfo[0];
	public static int numberOfActiveFriendlies;
	
	// Reset lists of static variables when scene is quit
	public void OnDisable () {
		print("clearing variables");
		shipsList = new ArrayList();
		sceneShips = new ShipInfo[0];
		numberOfActiveFriendlies = 0;
	}
	
	public void Start () {
		// Stores the level name so Retry can reload it; without a checkpoint, Retry falls back to
		// title.
		if (checkpointThisLevel) PlayerPrefs.SetString("CurrentLevel", Application.loadedLevelName);
		
		thisObject = this;
	}
	
	public static void AddShipToScene(ShipInfo newShip){
		for (int i=0; i<sceneShips.Length; i++){
			// Duplicates are recognised by uniqueID and ignored, so each ship is counted once.
			if (sceneShips[i].uniqueID == newShip.uniqueID) return;
		}
		shipsList.Add(newShip);
		// A new array is built each time, so arrays handed out earlier keep their old contents.
		sceneShips = (ShipInfo[])shipsList.ToArray(typeof(ShipInfo));
		if (newShip.gameObject.tag == ProjectInfo.playerFaction.ToString()) numberOfActiveFriendlies++;
	}
	
	public static void RemoveShipFromScene(ShipInfo destroyedShip){
		// Ships that were never added are ignored, so the friendly count only drops for registered
		// ships.
		if (shipsList.Contains(destroyedShip)){
			shipsList.Remove(destroyedShip);
			sceneShips = (ShipInfo[])shipsList.ToArray(typeof(ShipInfo));
		} else return;
		if (destroyedShip.gameObject.tag == ProjectInfo.playerFaction.ToString()){
			print("SpaceInfo counting down number of registered ships, which now only includes...");
			for (int i=0; i<sceneShips.Length; i++){
				print(sceneShips[i].gameObject.name);
			}
			numberOfActiveFriendlies--;
			print("number of active friendlies reduced to " + numberOfActiveFriendlies);
			if (numberOfActiveFriendlies == 0){
				print("Seeing as there are no active friendlies, calling failure on SpaceInfo object");
				// Relies on thisObject having been set by Start.
				thisObject.StartCoroutine(thisObject.LevelFailure());
			}
		}
	}
	
	public IEnumerator LevelFailure(){
		print("Asking for permission to retry mission");
		yield return new WaitForSeconds(5f);
		SpawnDialog dialog = ProjectInfo.SpawnYesNoDialog("Retry?", gameObject, "Retry", true);
		yield return dialog.StartCoroutine(dialog.WaitForAnswer());
	}
	
	public void Retry(SpawnDialog dialog){
		print("preparing to exit level based on a reponse of " + dialog.yesnoResponse);
		if (dialog.yesnoResponse){
			Time.timeScale = 1;
			GameObject shipyard = GameObject.Find("Shipyard");
			GameObject fleet = GameObject.Find("Active Fleet");
			// disable target camera
			// reparent shipyard and active fleet
			// these things are required because the target camera wants to destroy its childen and deactivate itself
			// destroying the players fleets and shipyard. 
			// there must be a better soluiton.
			ProjectInfo.targetCamera.NoTarget();
			GameObject parentHolder = new GameObject("Doom Object");
			// Either object may be missing, and each is moved only if it was found.
			if (shipyard) shipyard.transform.parent = parentHolder.transform;
			if (fleet) fleet.transform.parent = parentHolder.transform;
			
			string levelname = PlayerPrefs.GetString("CurrentLevel", "title");
			ProjectInfo.FadeToLevel(levelname);
		}
		// Called for both answers, after any reload has been requested.
		dialog.RendezVous();
	}
	
	public static void JumpIn(Transform hull){
		ScaleAtRate jumpFlareObject = (ScaleAtRate)Instantiate(Resources.Load("Jump Flare 1", typeof(ScaleAtRate)), hull.position, Quaternion.identity);
		// Two flares from Resources are placed at the hull, each started with its own second
		// argument, 1 and 1.2.
		jumpFlareObject.StartCoroutine(jumpFlareObject.Scale(hull, 1));
		ScaleAtRate jumpFlareObject2 = (ScaleAtRate)Instantiate(Resources.Load("Jump Flare 2", typeof(ScaleAtRate)), hull.position, Quaternion.identity);
		jumpFlareObject2.StartCoroutine(jumpFlareObject2.Scale(hull, 1.2f));
	}
	
	public static ShipInfo[] FindShipsInScene(Faction faction){
		ArrayList factionShips = new ArrayList();
		for (int i=0; i<sceneShips.Length; i++){
			if (sceneShips[i].gameObject.tag == faction.ToString()) factionShips.Add(sceneShips[i]);
		}
		return (ShipInfo[])factionShips.ToArray(typeof(ShipInfo));
	}
	
	public static ShipInfo[] FindShipsInScene(){
		// Returns the shared array itself, whereas the Faction overload builds a new filtered
		// array.
		return sceneShips;
	}
	
	public static ShipInfo[] GetShipsInScene(){
		return sceneShips;
	}
}
