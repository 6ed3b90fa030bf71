/*
 * Per-level shipyard setup. Awake copies inspector values into static fields that other scripts
 * read, fills the component stock table and may checkpoint the level. The static methods keep the
 * ship list and its array copy in step, keep saved ships across scene loads and send loose
 * components back to the shelf.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShipyardInfo : MonoBehaviour {
	public bool isFirstLevel;
	public bool checkpointThisLevel;
	public ShipyardShelf shipyardShelfObject;
	public static ShipyardShelf shipyardShelf;
	public static ArrayList shipsList = new ArrayList();
	public static ShipInfo[] shipsAvailableAtThisShipyard;
	public static bool firstLevel;
	public static Hashtable allAvailableComponents;
	public Faction playerFaction = Faction.providence;
	public static Faction startingFaction;
	public GameObject[] startingComponents;
	public int[] startingQuantities;
	
	public virtual void Awake() {
		if (checkpointThisLevel)
			PlayerPrefs.SetString("CurrentLevel", Application.loadedLevelName);
		ProjectInfo.SetTimeScale(1);
		allAvailableComponents = new Hashtable();
		shipyardShelf = shipyardShelfObject;
		firstLevel = isFirstLevel;
		startingFaction = playerFaction;
		// The two arrays are parallel; quantities must be at least as long, and a repeated
		// component makes Hashtable.Add throw.
		for (int i = 0; i < startingComponents.Length; i++) {
			GameObject component = startingComponents[i];
			allAvailableComponents.Add(component, startingQuantities[i]);
		}
	}
	
	public static void SaveShip(GameObject ship) {
		// Retagging with the faction name takes the ship off the "current_ship" tag. Its root
		// stays active while its children are deactivated.
		ship.tag = ProjectInfo.playerFaction.ToString();
		ship.SetActiveRecursively(false);
		ship.active = true;
		DontDestroyOnLoad(ship);
		shipyardShelf.currentView = CurrentView.ships;
	}
	
	public static void ReturnDerelictComponents(){
		foreach (ComponentManager cm in FindObjectsOfType(typeof(ComponentManager))) {
			// Only components with no parent, attached to no ship, are returned.
			if (!cm.transform.parent) {
				ProjectInfo.shipyardShelf.ReturnComponent(cm.gameObject);
			}
		}
	}

	public static void AddShipToShipyard (ShipInfo ship) {
		print("adding " + ship.gameObject.name + " to shipyard " + Time.time);
		if (!shipsList.Contains(ship))
			shipsList.Add(ship);
		// Destroyed ships compare equal to null; after a removal i steps back so the shifted
		// element is checked.
		for (int i = 0; i < shipsList.Count; i++)
			if ((ShipInfo)shipsList[i] == null) {
				shipsList.RemoveAt(i);
				i--;
			}
		shipsAvailableAtThisShipyard = shipsList.ToArray(typeof(ShipInfo)) as ShipInfo[];
	}
	
	public static void RemoveShipFromShipyard (ShipInfo ship) {
		shipsList.Remove(ship);
		shipsAvailableAtThisShipyard = shipsList.ToArray(typeof(ShipInfo)) as ShipInfo[];
	}
	
	public static ShipInfo[] GetAvailableShips () {
		return shipsAvailableAtThisShipyard;
	}
}
