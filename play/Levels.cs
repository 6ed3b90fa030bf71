using System;
using UnityEngine;

// The levels play/ knows, built in code as Unity would load them from their scene files (the builders are Build.cs).
static class Levels
{
	public static bool Load(string level)
	{
		switch (level)
		{
			case "shipyard_level_1": Shipyard(); return true;
			case "space_level_1": Space(); return true;
			case "title": Build.Title("shipyard_level_1"); return true;
			default: return false;
		}
	}

	// A shipyard: the HUD, the shelf with its stock of parts and its save button, the launch button (ShipyardLoadLevel)
	// to the space level, and the player's fleet, kept into the next level (SaveChildren; made here, so it hands its ships
	// on at the first level that follows) with the docked ship Aster: a generator, an engine, a sensor and a socket for a
	// turret.
	static void Shipyard()
	{
		Build.MessageWindowPrefab();
		ProjectInfo hub = Build.Hub();
		Build.Hud(hub);
		Camera.main.orthographicSize = 15;
		ShipyardShelf shelf = Build.Shelf(hub, true);
		ShipyardInfo yard = Build.Object("Shipyard", null, typeof(ShipyardInfo)).GetComponent<ShipyardInfo>();
		yard.shipyardShelfObject = shelf;
		using (Host.Prefabs())
			yard.startingComponents = new GameObject[] { Build.Turret(null, Vector3.zero).gameObject, Build.Generator(null, Vector3.zero).gameObject, Build.Sensor(null, Vector3.zero, 40).gameObject };
		yard.startingQuantities = new int[] { 2, 1, 1 };
		ShipyardLoadLevel launch = Build.Solid("Launch", shelf.transform, 12, 5, 1, 8, typeof(ShipyardLoadLevel)).GetComponent<ShipyardLoadLevel>();
		launch.level = "space_level_1";
		launch.guiCamera = hub.guiCameraObject;
		GameObject fleet = Build.Fleet("Active Fleet", "provenance");
		((SaveChildren)fleet.AddComponent(typeof(SaveChildren))).preventImmediate = false;
		Build.Warship("Aster", fleet, Vector3.zero, 40, false).tag = "current_ship";
	}

	// A space level, a checkpoint: the HUD, the shelf of the player's ships, SpaceInfo, the prefabs its scripts load by name, the
	// player's fleet (Winter, and Aster on standby: the shipyard's Aster takes its place) and the enemy's, a Raider
	// facing them 80 units off, its sensor shorter than theirs.
	static void Space()
	{
		Build.MessageWindowPrefab();
		Build.NavTargetPrefabs();
		Build.JumpFlarePrefabs();
		Build.GhostTargetPrefab();
		Build.TargetMarkerPrefab();
		ProjectInfo hub = Build.Hub();
		Build.Hud(hub);
		Camera.main.orthographicSize = 40;
		hub.shipExplosionObject = Build.ShipExplosion();
		Build.Shelf(hub, false);
		Build.Object("SpaceInfo", null, typeof(SpaceInfo)).GetComponent<SpaceInfo>().checkpointThisLevel = true;
		GameObject players = Build.Fleet("Active Fleet", "provenance");
		Build.Warship("Aster", players, new Vector3(-40, -5, 0), 40).transform.Find("hull").gameObject.SetActiveRecursively(false);
		Build.Warship("Winter", players, new Vector3(-40, -25, 0), 40);
		Build.Warship("Raider", Build.Fleet("Enemy Fleet", "providence"), new Vector3(40, 10, 0), 25).transform.rotation = Quaternion.Euler(0, 0, 180);
	}

	// Prints the texts on screen: every active GUIText and TextMesh with something to say.
	public static void Look()
	{
		foreach (GUIText t in (GUIText[])UnityEngine.Object.FindObjectsOfType(typeof(GUIText)))
			if (t.enabled && t.text.Trim() != "") System.Console.WriteLine("[" + t.name + "] " + t.text.Trim());
		foreach (TextMesh t in (TextMesh[])UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
			if ((t.renderer == null || t.renderer.enabled) && t.text.Trim() != "") System.Console.WriteLine("[" + t.name + "] " + t.text.Trim());
	}
}
