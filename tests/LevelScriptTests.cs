/*
 * Builds small space and shipyard scenes with the story scripts wired to named, mostly hidden
 * pointer objects. Each test then moves ships, clicks or waits, and checks which dialog opens,
 * what the objective line reads, which pointers appear and whether the script removed itself. The
 * helpers Ship, Zone, Fly, Answer and Objective are shared, and LevelFlowTests also builds its
 * ship with Ship. Every spoken line is checked through Answer, which also closes the dialog so the
 * script can go on. A script that fires once shows this by its component comparing equal to null
 * afterwards, while its GameObject is still found.
 */
using UnityEngine;
using Xunit;

// The story level scripts (job 27), each started as its level starts it or by the trigger or click it waits for.
public class LevelScriptTests
{
	// A space level as the story levels hold it: the hub, the msgwindow, the nav line, nav symbol (hostile ones too) and
	// jump flare prefabs, SpaceInfo.
	internal static ProjectInfo Space(string level)
	{
		ProjectInfo hub = DialogTests.Level(level);
		Build.NavTargetPrefabs();
		Build.JumpFlarePrefabs();
		// Registered inside Host.Prefabs, so the hostile symbol is held as a prefab rather than
		// placed in the scene.
		using (Host.Prefabs())
			Host.RegisterPrefab("hostile_symbol", Build.Object("hostile_symbol", null, typeof(MeshFilter), typeof(MeshRenderer)));
		Build.Object("SpaceInfo", null, typeof(SpaceInfo));
		return hub;
	}

	// A ship with its ShipAI and the "collider" child under its hull that trigger zones look for.
	internal static ShipInfo Ship(string name, string tag, Vector3 position)
	{
		ShipInfo ship = Build.Ship(name, tag, position);
		ship.gameObject.AddComponent(typeof(ShipAI));
		// Layer 9 is the layer the Level2 test uses for a hull the sensors see; layer 15 hides
		// one.
		Build.Object("collider", ship.transform.Find("hull"), typeof(BoxCollider)).layer = 9;
		return ship;
	}

	// A trigger zone, a box of that size, holding the script T.
	internal static T Zone<T>(Vector3 position, float size) where T : Component
	{
		// Named after the script type, so each zone can be told apart by its object's name.
		GameObject zone = Build.Object(typeof(T).Name, null, typeof(BoxCollider), typeof(T));
		zone.transform.position = position;
		((BoxCollider)zone.collider).isTrigger = true;
		((BoxCollider)zone.collider).size = Vector3.one * size;
		return (T)zone.GetComponent(typeof(T));
	}

	/// <summary>
	/// Built inactive, so GameObject.Find, which only sees active objects, finds it only once a
	/// script switches it on; the tests read that as the pointer being shown.
	/// </summary>
	internal static GameObject Hidden(string name)
	{
		GameObject go = Build.Object(name);
		go.active = false;
		return go;
	}

	// Flies the ship's hull to a point and lets the physics see it there.
	internal static void Fly(ShipInfo ship, Vector3 to)
	{
		ship.hull.position = to;
		// The 0.1 s run gives the physics time to raise the trigger enter or exit for the new
		// position.
		Host.Run(0.1f);
	}

	// The open dialog's text once typed in, then the dialog answered by a click on it (it closes, calling back).
	internal static string Answer()
	{
		SpawnDialog dialog = DialogTests.Open();
		Assert.NotNull(dialog);
		// Reads the dialog's title and text in the form "TITLE: text" that the assertions match,
		// before the click closes it.
		string text = dialog.transform.Find("title").guiText.text + ": " + DialogTests.Shown(dialog);
		DialogTests.Click(dialog.gameObject);
		return text;
	}

	internal static string Objective()
	{
		// The 1.5 s wait lets the objective line be written before it is read, so each call moves
		// the clock on.
		Host.Run(1.5f);
		return ProjectInfo.console.objectiveText.text;
	}

	[Fact]
	public void SceneBeginsWelcomesThenPointsAtTheShipPane()
	{
		DialogTests.Level("shipyard_at_Levo");
		SceneBegins scene;
		using (Host.Scene())
		{
			scene = (SceneBegins)Build.Object("Scene Begins", null, typeof(SceneBegins)).GetComponent(typeof(SceneBegins));
			scene.messageToLoad = "Welcome Aboard";
			scene.objectivePointer = Hidden("objective pointer");
			scene.panePointer = Hidden("pane pointer");
		}
		// 0.1 s is enough for the scene to start the welcome message.
		Host.Run(0.1f);
		Assert.Contains("Welcome to the Levo yards.", Answer());
		Assert.Equal("OBJECTIVE: Click on the Zanzibar in the ship selection pane", Objective());
		// The scene script has removed itself, and both pointers are now active.
		Assert.True(scene == null && GameObject.Find("objective pointer") && GameObject.Find("pane pointer"));
		Assert.Null(DialogTests.Open());
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	[Fact]
	public void EventPrefabTellsOfItselfOnceWhenClicked()
	{
		Space("space_level_1");
		EventPrefab wreck;
		using (Host.Scene())
		{
			wreck = (EventPrefab)Build.Object("Wreck", null, typeof(BoxCollider), typeof(EventPrefab)).GetComponent(typeof(EventPrefab));
			wreck.textFile = "Wreck";
			wreck.transform.position = new Vector3(30, 0, 0);
		}
		// One step starts the scene so the click can reach the wreck.
		Host.Step();
		DialogTests.Click(wreck.gameObject);
		Assert.StartsWith("12/06/53 WRECK: \tAn old hull, stripped long ago.", Answer());
		// Only the EventPrefab component is gone; the wreck object stays in the scene.
		Assert.True(wreck == null && GameObject.Find("Wreck"));
		Assert.Null(DialogTests.Open());
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	[Fact]
	public void DullEventZoneTalksToThePlayerShipAndHandsOn()
	{
		Space("space_level_1");
		DullEventZone zone;
		ShipInfo zanzibar;
		using (Host.Scene())
		{
			zone = Zone<DullEventZone>(new Vector3(100, 0, 0), 20);
			zone.titleName = "Asteroid Belt";
			zone.changeObjectiveTo = "Cross the belt";
			zone.toggleOtherEvent = Hidden("next event");
			zone.previousPointer = Build.Object("old pointer");
			zone.tutorialPointer = Hidden("belt pointer");
			Ship("Raider", "hostile", new Vector3(0, 50, 0));
			zanzibar = Ship("Zanzibar", "provenance", Vector3.zero);
		}
		Host.Step();
		// A hostile ship entering opens nothing, and the earlier pointer is already gone before
		// the player's ship comes.
		Fly(ShipFound("Raider"), new Vector3(100, 0, 0));
		Assert.Null(DialogTests.Open());
		Assert.Null(GameObject.Find("old pointer"));
		// The player's ship, tagged provenance, sets the zone off.
		Fly(zanzibar, new Vector3(100, 0, 0));
		Assert.Contains("Loose rock ahead.", Answer());
		Assert.Equal("OBJECTIVE: Cross the belt", Objective());
		// The zone has switched on the next event and its pointer, and then removed its own
		// component.
		Assert.True(zone == null && GameObject.Find("next event") && GameObject.Find("belt pointer"));
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	static ShipInfo ShipFound(string name) { return (ShipInfo)GameObject.Find(name).GetComponent(typeof(ShipInfo)); }

	[Fact]
	public void TriggerEnterEventFiresOnceAndClearsItsPointerAfterTheWait()
	{
		Space("space_level_1");
		TriggerEnterEvent zone;
		ShipInfo zanzibar;
		using (Host.Scene())
		{
			zone = Zone<TriggerEnterEvent>(new Vector3(100, 0, 0), 20);
			zone.titleName = "Beacon";
			// The zone clears its tutorial pointer two seconds after it fires.
			zone.waitTimeAfter = 2;
			zone.previousPointer = Build.Object("old pointer");
			zone.tutorialPointer = Hidden("beacon pointer");
			zanzibar = Ship("Zanzibar", "provenance", Vector3.zero);
		}
		Host.Step();
		Fly(zanzibar, new Vector3(100, 0, 0));
		// On entry the new pointer shows and the previous one is hidden straight away.
		Assert.True(GameObject.Find("beacon pointer") && !GameObject.Find("old pointer"));
		Assert.Contains("The beacon answers", Answer());
		// Still shown 1.5 s after the answer and gone 1 s later, on either side of the 2 s wait.
		Host.Run(1.5f);
		Assert.True(GameObject.Find("beacon pointer"));
		Host.Run(1f);
		Assert.Null(GameObject.Find("beacon pointer"));
		// Leaving and entering again opens no second dialog, so the zone fires once.
		Fly(zanzibar, Vector3.zero);
		Fly(zanzibar, new Vector3(100, 0, 0));
		Assert.Null(DialogTests.Open());
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	[Fact]
	public void TriggerExitEventSpeaksWhenAFriendlyHullLeaves()
	{
		Space("space_level_1");
		ShipInfo zanzibar;
		using (Host.Scene())
		{
			// A 40-wide box round the origin has its faces 20 from the centre, so both ships start
			// inside it.
			TriggerExitEvent zone = Zone<TriggerExitEvent>(Vector3.zero, 40);
			zone.titleName = "Outer Ring";
			zone.waitTimeAfter = 1;
			Ship("Raider", "hostile", new Vector3(0, 10, 0));
			zanzibar = Ship("Zanzibar", "provenance", Vector3.zero);
		}
		Host.Step();
		// The hostile ship leaving says nothing.
		Fly(ShipFound("Raider"), new Vector3(0, 100, 0));
		Assert.Null(DialogTests.Open());
		// At x 100 the player's ship is well outside the zone, so its exit speaks.
		Fly(zanzibar, new Vector3(100, 0, 0));
		Assert.Contains("We are past the outer ring.", Answer());
		// No further dialog follows once the 1 s wait is over.
		Host.Run(1.5f);
		Assert.Null(DialogTests.Open());
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	[Fact]
	public void GideonCheckpointOffersTheJumpToTheNextLevel()
	{
		Space("space_level_1");
		ShipInfo zanzibar, raider;
		using (Host.Scene())
		{
			Zone<GideonCheckpointTrigger>(new Vector3(100, 0, 0), 20).titleName = "Gideon";
			zanzibar = Ship("Zanzibar", "provenance", Vector3.zero);
			raider = Ship("Raider", "providence", new Vector3(0, 50, 0));
		}
		Host.Step();
		Fly(raider, new Vector3(100, 0, 0)); // another faction's ship first: no dialog, the trigger kept
		Assert.Null(DialogTests.Open());
		Fly(zanzibar, new Vector3(100, 0, 0));
		Assert.StartsWith("12/06/53 GIDEON: \tThe Gideon checkpoint clears us through.", Answer());
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
		// The jump to the next level comes within 6 s of the answer.
		Host.Run(6f);
		Assert.Equal("space_level_2", Application.loadedLevelName);
	}

	// A fleet (FleetAI) of that faction holding ships of those names, each AI ship with a weapon (unarmed, it jumps out).
	internal static Transform Fleet(string name, string tag, params string[] ships)
	{
		GameObject fleet = Build.Fleet(name, tag);
		for (int i = 0; i < ships.Length; i++)
		{
			// Ships are spaced 20 apart along x at y -20, and each is made a child of the fleet.
			ShipInfo ship = Ship(ships[i], tag, new Vector3(20 * i, -20, 0));
			ship.transform.parent = fleet.transform;
			if (tag != "provenance") Build.Part<component_weapon>(ship, "weapon_gun");
		}
		return fleet.transform;
	}

	/// <summary>
	/// Builds the second story level with the player's fleet and the enemy fleet placed 300 up. A
	/// fighter and the listening post both sit on layer 15 and the nav pointer is hidden; the tests
	/// later move the layers to 9 so the sensors find them.
	/// </summary>
	static Level2Start Level2()
	{
		Space("space_level_2");
		using (Host.Scene())
		{
			Level2Start level = (Level2Start)Build.Object("Level 2", null, typeof(Level2Start)).GetComponent(typeof(Level2Start));
			level.startingFleet = Fleet("Active Fleet", "provenance", "Zanzibar");
			level.providenceFleet = (FleetAI)Fleet("Providence Fleet", "providence", "Light Cruiser").GetComponent(typeof(FleetAI));
			level.providenceFleet.transform.position = new Vector3(0, 300, 0);
			Build.Object("hull", Build.Object("Fighter", level.providenceFleet.transform).transform).layer = 15; // unseen
			level.satellite = (Damageable)Build.Object("Listening Post", null, typeof(BoxCollider), typeof(Damageable)).GetComponent(typeof(Damageable));
			level.satellite.gameObject.layer = 15;
			level.navPointer = Hidden("nav pointer");
			// Returning inside the using block still disposes the scene before the caller gets the
			// level.
			return level;
		}
	}

	[Fact]
	public void Level2StartLeadsFromTheJumpToTheNameAndTheNextLevel()
	{
		Level2Start level = Level2();
		// Nothing opens in the first 11.5 s, and the arrival message comes by 12 s.
		Host.Run(11.5f);
		Assert.Null(DialogTests.Open());
		Host.Run(0.5f);
		Assert.Contains("We have arrived in the Styx.", Answer());
		Assert.Equal("OBJECTIVE: Locate Automated Listening Post One Hundred and Ninety Five", Objective());
		// The nav pointer is shown with the first objective.
		Assert.True(GameObject.Find("nav pointer"));
		level.providenceFleet.transform.Find("Fighter/hull").gameObject.layer = 9; // the sensors see it
		// Within 2.1 s of the fighter becoming visible the warning plays and the nav pointer is
		// hidden again.
		Host.Run(2.1f);
		Assert.Contains("Fighters on the scope.", Answer());
		Assert.Null(GameObject.Find("nav pointer"));
		// Making the post visible brings the next message and the order to destroy it.
		level.satellite.gameObject.layer = 9;
		Host.Run(1.1f);
		Assert.Contains("There it is", Answer());
		Assert.Equal("OBJECTIVE: Destroy Automated Listening Post One Hundred and Ninety Five", Objective());
		level.satellite.ApplyRawDamage(1000, level.satellite.transform.position + Vector3.right, GameObject.Find("Zanzibar")); // a null damager passes for the last one and is ignored
		Host.Run(1.1f);
		Assert.Contains("The post is down.", Answer());
		// Once the post is down, the enemy cruiser is sent at the player's hull and the console's
		// newest line sets the 60 s timer.
		ShipAI cruiser = (ShipAI)level.providenceFleet.transform.Find("Light Cruiser").GetComponent(typeof(ShipAI));
		Assert.Equal(GameObject.Find("Zanzibar").transform.Find("hull"), cruiser.goal);
		TimedText last = (TimedText)ProjectInfo.console.messages[ProjectInfo.console.messages.Count - 1];
		Assert.Equal("Survive for 60 seconds", last.GetComponent<TextMesh>().text);
		// 58 s on, the question of who gives the orders is open, with a default text in its input
		// field.
		Host.Run(58f);
		SpawnDialog ask = DialogTests.Open();
		Assert.Contains("who is giving the orders?", DialogTests.Shown(ask));
		TextMesh input = (TextMesh)ask.inputField.GetComponent(typeof(TextMesh));
		Assert.Equal("What is your name?", input.text);
		// Typed over the default: backspaces take it off, the cursor follows the text and blinks.
		Transform cursor = ask.inputField.inputCursor;
		float after = cursor.position.x;
		// One backspace for each character of the default wipes it, then three spaces are typed.
		Host.Type(new string('\b', input.text.Length) + "   ");
		Host.Step();
		Assert.Equal("   ", input.text);
		Assert.True(cursor.position.x < after);
		after = cursor.position.x;
		// A blank name is refused: accept leaves the dialog shown.
		DialogTests.Click(ask.inputField.transform.Find("accept").gameObject);
		Assert.True(ask.renderer.enabled);
		// Typed after the spaces, the name is stored trimmed as Ada.
		Host.Type(" Ada ");
		Host.Step();
		Assert.True(cursor.position.x > after);
		// Within 0.4 s the cursor blinks, so its active state has flipped.
		bool shown = cursor.gameObject.active;
		Host.Run(0.4f);
		Assert.NotEqual(shown, cursor.gameObject.active);
		DialogTests.Click(ask.inputField.transform.Find("accept").gameObject);
		Assert.Equal("Ada", PlayerPrefs.GetString("Player Name"));
		Host.Run(0.1f);
		Assert.Contains("Welcome to the bridge, Ada.", Answer());
		// Five seconds after the welcome, the third level is in.
		Host.Run(5f);
		Assert.Equal("space_level_3", Application.loadedLevelName);
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	[Fact]
	public void TabSkipsLevel2()
	{
		Level2();
		// Tab held from the start skips the story, and the third level loads within 5 s.
		DialogTests.Button("tab", true);
		Host.Run(5f);
		Assert.Equal("space_level_3", Application.loadedLevelName);
	}
}
