using System;
using UnityEngine;
using Xunit;

// The story scripts of the space levels (job 27: InvasionStart, SpaceTutorial, TheChelseaPursues, TheDreamPursues) and
// SaveChildren (job 28), each started as its level starts it or by the trigger or click it waits for, built from
// LevelScriptTests' pieces (ships with their "collider", fleets, trigger zones, dialogs answered by a click).
public class StoryTests
{
	// The prefabs a space level loads by name: the msgwindow, nav lines and symbols (hostile ones too), jump flares.
	static void Prefabs()
	{
		Build.MessageWindowPrefab();
		Build.NavTargetPrefabs();
		Build.JumpFlarePrefabs();
		using (Host.Prefabs())
		{
			GameObject symbol = Build.Object("hostile_symbol", null, typeof(MeshFilter), typeof(MeshRenderer));
			symbol.GetComponent<MeshFilter>().sharedMesh = Build.Quad(1f);
			Host.RegisterPrefab("hostile_symbol", symbol);
		}
	}

	// Loads the space level and opens its scene scope with the hub and its HUD, the shelf of the player's ships and
	// SpaceInfo; the caller adds the rest and closes it.
	static IDisposable Space(string level)
	{
		Build.NewLevel(level);
		Prefabs();
		IDisposable scene = Host.Scene();
		ProjectInfo hub = DialogTests.Hub(level);
		Build.Shelf(hub, false);
		Build.Object("SpaceInfo", null, typeof(SpaceInfo));
		return scene;
	}

	static string Answer() { return LevelScriptTests.Answer(); }

	static string Objective() { return LevelScriptTests.Objective(); }

	static ShipInfo Ship(Transform fleet, string name) { return fleet.Find(name).GetComponent<ShipInfo>(); }

	// Damage from a shot of the other ship, one unit off the hull.
	static void Hit(Damageable hull, float damage, Transform from) { hull.ApplyRawDamage(damage, hull.transform.position + Vector3.right, from.gameObject); }

	// A fleet's ship on standby, as the ships that the scripts copy in are: its hull switched off until it jumps in.
	static GameObject Standby(Transform fleet, string name)
	{
		ShipInfo ship = Ship(fleet, name);
		ship.transform.Find("hull").gameObject.SetActiveRecursively(false);
		return ship.gameObject;
	}

	[Fact]
	public void InvasionStartJumpsTheFleetInThenTheTwistTheTurnAndVictory()
	{
		InvasionStart invasion;
		using (Space("space_level_3"))
		{
			invasion = Build.Object("Invasion", null, typeof(InvasionStart)).GetComponent<InvasionStart>();
			invasion.startingFleet = LevelScriptTests.Fleet("Active Fleet", "provenance", "Zanzibar", "Fierce Winter").GetComponent<FleetAI>();
			Transform dragons = LevelScriptTests.Fleet("Dragon Fleet", "hostile", "The Dream", "Dragon");
			dragons.position = new Vector3(0, 300, 0);
			invasion.theDream = dragons.Find("The Dream/hull").GetComponent<Damageable>();
			invasion.dragonShip = Standby(dragons, "Dragon");
			for (int i = 0; i < 3; i++)
				(invasion.reinforcements[i] = Build.Object("Reinforcement " + i).transform).position = new Vector3(100 + 30 * i, 100, 0);
			invasion.shipToControl = Ship(invasion.startingFleet.transform, "Fierce Winter");
			invasion.shipToControl.controllable = false;
		}
		Transform zanzibar = Ship(invasion.startingFleet.transform, "Zanzibar").hull;
		Host.Step();
		Assert.False(zanzibar.gameObject.active || invasion.shipToControl.hull.gameObject.active);
		Host.Run(0.5f);
		Assert.Contains("Quiet before the jump.", Answer());
		Host.Run(2.8f);
		Assert.True(zanzibar.gameObject.active && invasion.shipToControl.hull.gameObject.active);
		Host.Run(0.6f);
		Assert.Contains("Engage the enemy fleet.", Answer());
		Host.Run(2f);
		Assert.Null(DialogTests.Open());
		Hit(invasion.theDream, 15, zanzibar);
		Host.Run(1.1f);
		Assert.Contains("They were waiting for us.", Answer());
		Host.Run(2.5f);
		Vector3[] points = Array.ConvertAll(invasion.reinforcements, point => point.position);
		Component[] arrived = Array.FindAll(invasion.dragonShip.transform.parent.GetComponentsInChildren(typeof(ShipInfo)), ship => ship.name == "Dragon" && ((ShipInfo)ship).hull.gameObject.active);
		Assert.Equal(3, arrived.Length);
		foreach (ShipInfo dragon in arrived) Assert.Contains(dragon.hull.position, points);
		Host.Run(57.5f);
		Assert.False(invasion.shipToControl.controllable);
		Assert.Contains("The flagship answers your helm now.", Answer());
		Assert.True(invasion.shipToControl.controllable);
		Hit(zanzibar.GetComponent<Damageable>(), 1000, invasion.theDream.transform); // the Fierce Winter is left out of the count
		Assert.Equal("OBJECTIVE: Take the Fierce Winter out of the fight", Objective());
		Host.Run(6f);
		Assert.Equal("shipyard_level_4", Application.loadedLevelName);
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	[Fact]
	public void SpaceTutorialWaitsForTheShipToBeClickedAndTheMapZoom()
	{
		SpaceTutorial tutorial;
		using (Space("space_level_1"))
		{
			tutorial = Build.Object("Space Tutorial", null, typeof(SpaceTutorial)).GetComponent<SpaceTutorial>();
			tutorial.startingFleet = LevelScriptTests.Fleet("Active Fleet", "provenance", "Zanzibar").GetComponent<FleetAI>();
			Ship(tutorial.startingFleet.transform, "Zanzibar").transform.Find("hull").gameObject.AddComponent(typeof(SelectShip));
			tutorial.clickPointer = LevelScriptTests.Hidden("click pointer");
			tutorial.navPointer = LevelScriptTests.Hidden("nav pointer");
		}
		Transform hull = Ship(tutorial.startingFleet.transform, "Zanzibar").hull;
		Host.Run(1.6f);
		Assert.Contains("Helm is yours, Captain.", Answer());
		Assert.Equal("OBJECTIVE: Select your ship by clicking on it", Objective());
		Assert.True(GameObject.Find("click pointer"));
		Assert.Null(DialogTests.Open());
		DialogTests.Click(hull.gameObject);
		Assert.Equal(4, Array.FindAll(hull.GetComponentsInChildren(typeof(Transform)), part => part.name == "selection(Clone)").Length);
		Host.Run(0.2f);
		Assert.Null(GameObject.Find("click pointer"));
		Assert.Contains("Your ship is selected.", Answer());
		Assert.Equal("OBJECTIVE: Use the zoom keys (w and s) to zoom out to the system map", Objective());
		Host.SetButton("Zoom Out", true);
		Host.Run(11f);
		Host.SetButton("Zoom Out", false);
		Assert.InRange(Camera.main.transform.position.z, -1300, -300);
		Assert.Null(DialogTests.Open());
		Host.Run(1.2f);
		Assert.Contains("This is the system map.", Answer());
		Assert.Equal("OBJECTIVE: Drag the yellow arrow towards the Martzia system", Objective());
		Assert.True(GameObject.Find("nav pointer"));
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	[Fact]
	public void TheChelseaPursuesFromBehindAndStandsDownOnceTheZanzibarIsHit()
	{
		TheChelseaPursues zone;
		ShipInfo zanzibar;
		using (Space("space_level_1"))
		{
			zone = LevelScriptTests.Zone<TheChelseaPursues>(new Vector3(100, 0, 0), 20);
			zone.titleName = "Pursuit";
			zone.theChelsea = LevelScriptTests.Fleet("Chelsea Fleet", "hostile", "The Chelsea").Find("The Chelsea").gameObject;
			zone.theChelsea.transform.position = new Vector3(0, 400, 0);
			zanzibar = LevelScriptTests.Ship("Zanzibar", "provenance", Vector3.zero);
		}
		Host.Step();
		LevelScriptTests.Fly(zanzibar, new Vector3(100, 0, 0));
		Assert.StartsWith("12/06/53 PURSUIT: \tSensors report a hostile cruiser closing from astern.", Answer());
		Assert.Equal(new Vector3(50, 0, 0), zone.chelseaInfo.transform.position);
		Assert.Same(zone.theChelsea.transform.parent, zone.chelseaInfo.transform.parent);
		Assert.Equal("OBJECTIVE: Run.", Objective());
		Hit(zanzibar.Damage(), 30, zone.chelseaInfo.hull);
		Host.Run(8f);
		Assert.Contains("Her guns have gone quiet.", Answer());
		Assert.Equal(100, zanzibar.Damage().HitPercentage());
		Component[] weapons = zone.chelseaInfo.transform.parent.GetComponentsInChildren(typeof(component_weapon));
		Assert.True(weapons.Length == 2 && Array.TrueForAll(weapons, weapon => !((component_weapon)weapon).enabled));
		Assert.Equal("OBJECTIVE: Navigate to the Gideon checkpoint", Objective());
		Host.Run(1f);
		Assert.Null(GameObject.Find("The Chelsea")); // unarmed, both jump out
		// The copy holds a copy of the Chelsea's started nav line, which the copy's ShipInfo.Start drops and tells to hide
		// before that line's own Start ran: its NullReferenceException (Unity logs it too) is the one error.
		Assert.All(Host.errors, error => Assert.Contains("at NavlineManager.ToggleVisibility", error));
	}

	[Fact]
	public void TheDreamJumpsInBehindTheShipLeavingTheZone()
	{
		TheDreamPursues zone;
		ShipInfo zanzibar;
		using (Space("space_level_1"))
		{
			zone = LevelScriptTests.Zone<TheDreamPursues>(Vector3.zero, 40);
			zone.titleName = "Pursuit";
			zone.theDream = Standby(LevelScriptTests.Fleet("Dream Fleet", "hostile", "The Dream"), "The Dream");
			// The tutorial told of the Dream; switched off, as its own steps are SpaceTutorial's test.
			zone.spaceTutorial = Build.Object("Space Tutorial", null, typeof(SpaceTutorial)).GetComponent<SpaceTutorial>();
			zone.spaceTutorial.enabled = false;
			zanzibar = LevelScriptTests.Ship("Zanzibar", "provenance", Vector3.zero);
		}
		Host.Step();
		LevelScriptTests.Fly(zanzibar, new Vector3(100, 0, 0));
		Assert.Contains("A ship drops out of jump space right behind us.", Answer());
		ShipAI dream = zone.spaceTutorial.dream;
		Assert.True(dream.transform.parent == zone.theDream.transform.parent && !dream.gameObject.active);
		Assert.Equal(new Vector3(50, 0, 0), dream.transform.position);
		Host.Run(0.4f);
		Assert.True(dream.gameObject.active && dream.GetHull().gameObject.active);
		Host.Run(4f);
		Assert.Contains("She is faster than we are.", Answer());
		Assert.Equal("OBJECTIVE: Reach the Martzia system alive", Objective());
		Assert.True(zone == null);
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	// The player's fleet of space_level_2 holds a SaveChildren: it is kept through the shipyard, then its ships take the
	// places of the same-named placeholders in space_level_3's fleet; the ships without one go with it.
	[Fact]
	public void SaveChildrenCarriesItsShipsIntoTheNextSpaceLevelsFleet()
	{
		Build.NewLevel("title");
		Prefabs();
		Host.LevelLoader = level =>
		{
			using (Host.Scene())
			{
				DialogTests.Hub(level);
				Build.Object("SpaceInfo", null, typeof(SpaceInfo));
				if (level == "space_level_2") LevelScriptTests.Fleet("Active Fleet", "provenance", "Zanzibar", "Autumn").gameObject.AddComponent(typeof(SaveChildren));
				if (level == "space_level_3") LevelScriptTests.Fleet("Active Fleet", "provenance", "Fierce Winter", "Zanzibar");
			}
			return true;
		};
		Host.LoadLevel("space_level_2");
		Host.Run(0.1f);
		Transform saved = GameObject.Find("Active Fleet").transform;
		ShipInfo zanzibar = Ship(saved, "Zanzibar"), autumn = Ship(saved, "Autumn");
		zanzibar.hull.rigidbody.velocity = new Vector3(5, 0, 0);
		Application.LoadLevel("shipyard_level_4");
		Host.Run(0.1f);
		Assert.True(saved && zanzibar.transform.parent == saved);
		Application.LoadLevel("space_level_3");
		Host.Run(0.1f);
		Transform fleet = zanzibar.transform.parent;
		Assert.True(saved == null && autumn == null && fleet != null);
		Assert.Equal(new[] { "Fierce Winter", "Zanzibar" }, Array.ConvertAll(fleet.GetComponentsInChildren(typeof(ShipInfo)), ship => ship.name));
		Assert.Equal(new Vector3(20, -20, 0), zanzibar.hull.position);
		Assert.Equal(Vector3.zero, zanzibar.hull.rigidbody.velocity);
		Assert.Contains(zanzibar.shipAI, fleet.GetComponent<FleetAI>().GetShipsInFleet());
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}
}
