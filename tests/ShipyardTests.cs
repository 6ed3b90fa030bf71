/*
 * Builds shipyard and space deployment levels through Level, then works the shelf the way a player
 * would. Clicks and drags go to screen points projected from the GUI camera for shelf entries and
 * from the main camera for sockets and the hull, while Tap stands in for dialog buttons. Level
 * fills the fields that each test reads: the hub, the shelf, the ships Aster and Brant, Aster's
 * two sockets, and the engine and generator prefabs. Stock is read from each entry's Stock Number
 * text and from ShipyardInfo.allAvailableComponents, and the chosen ship is whichever carries the
 * current_ship tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The shipyard (PLAN.md jobs 14-18): shelf, fitting, ship choice and save, deployment in space, tutorial. Levels are
// built as their scenes hold them: the hub and target camera, the shelf under the GUI camera (frames Frame1..Frame6 with
// their ShelfLoader, the toggle, scroll and save buttons), the shipyard's stock and its ships.
public class ShipyardTests
{
	ProjectInfo hub;
	ShipyardShelf shelf;
	ShipInfo aster, brant;
	/// <summary>
	/// Aster's sockets at x -1.5 and 1.5, set only in shipyard levels.
	/// </summary>
	Socket left, right;
	/// <summary>
	/// The stock prefabs of the engine and the generator, used as keys into allAvailableComponents.
	/// </summary>
	GameObject engine, generator;
	Camera gui;

	/// <summary>
	/// The hull box is set to 4 by 4, and an idle ship's hull is switched off so the ship is listed
	/// but not shown. Ships in space levels also get a ShipAI.
	/// </summary>
	ShipInfo Ship(string name, string tag, float x, bool idle)
	{
		ShipInfo ship = Build.Ship(name, tag, new Vector3(x, 0, 0));
		Transform hull = ship.transform.Find("hull");
		hull.GetComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		if (Application.loadedLevelName.StartsWith("space")) ship.gameObject.AddComponent(typeof(ShipAI));
		hull.gameObject.active = !idle;
		return ship;
	}

	Socket SocketAt(float x) { return Build.Socket(aster, x); }

	// A level with the hub, target camera and shelf; a shipyard also holds its stock (two light engines that fit only on
	// the left, a generator, an armour plate, spares needing big sockets: six fill the shelf) and its ships: Brant idle
	// (and the idle ships named), Aster current with a socket on each side.
	void Level(string name, int spares = 3, params string[] idle)
	{
		Build.NewLevel(name);
		Build.MessageWindowPrefab();
		// The static ship lists are reset, as static fields outlive a level and would carry ships
		// over from an earlier test.
		SpaceInfo.shipsList = new ArrayList();
		SpaceInfo.sceneShips = new ShipInfo[0];
		bool docked = name.StartsWith("shipyard");
		if (!docked)
		{
			Build.NavTargetPrefabs();
			Build.JumpFlarePrefabs();
			Build.GhostTargetPrefab();
		}
		using (Host.Scene())
		{
			hub = Build.Hub();
			gui = hub.guiCameraObject;
			Build.Hud(hub);
			shelf = Build.Shelf(hub, docked);
			if (docked)
			{
				ShipyardInfo yard = Build.Object("Shipyard", null, typeof(ShipyardInfo)).GetComponent<ShipyardInfo>();
				yard.shipyardShelfObject = shelf;
				List<GameObject> stock = new List<GameObject>();
				using (Host.Prefabs())
				{
					stock.Add(engine = Build.Solid("supsystem_Light Engine", null, 0, 0, 1, 0, typeof(Damageable), typeof(component_engine), typeof(Supersystem)));
					engine.GetComponent<Supersystem>().onlyAttachesOnLeft = true;
					stock.Add(generator = Build.Solid("supsystem_Generator", null, 0, 0, 1, 0, typeof(Damageable), typeof(component_generator), typeof(Supersystem)));
					stock.Add(Build.Solid("Armor Plate", null, 0, 0, 1, 0, typeof(Subsystem)));
					for (int i = 1; i <= spares; i++) stock.Add(Build.Solid("supsystem_Spare " + i, null, 0, 0, 1, 0, typeof(ship_component), typeof(Supersystem)));
					// The entries from index 3 on are the spares, after the engine, generator and
					// armour plate; socket size 2 makes them too big for Aster's sockets.
					foreach (GameObject spare in stock.GetRange(3, spares)) spare.GetComponent<Supersystem>().socketSize = 2;
				}
				yard.startingComponents = stock.ToArray();
				// Counts follow the stock in order: 2 engines, then one of every other part, with
				// seven entries, enough for up to four spares.
				yard.startingQuantities = new int[] { 2, 1, 1, 1, 1, 1, 1 };
			}
			// Brant and any extra idle ships go in before Aster, which is placed last and, in a
			// shipyard, tagged as the current ship.
			brant = Ship("Brant", "provenance", 30, true);
			foreach (string more in idle) Ship(more, "provenance", 60, true);
			aster = Ship("Aster", docked ? "current_ship" : "provenance", 0, false);
			if (docked)
			{
				left = SocketAt(-1.5f);
				right = SocketAt(1.5f);
			}
		}
		// Lets the scene start and the shelf fill before the test acts.
		Host.Run(0.1f);
	}

	static Vector3 At(Camera camera, Vector3 world)
	{
		// Projects a world point to the screen and drops the depth, the form the mouse position
		// takes.
		Vector3 p = camera.WorldToScreenPoint(world);
		return new Vector3(p.x, p.y, 0);
	}

	// Where an entry or button of the shelf shows on screen.
	Vector3 Entry(string name) { return At(gui, shelf.transform.Find(name).position); }

	int Shown()
	{
		int shown = 0;
		// Only part entries carry a Stock Number, so this counts the parts on show, not the ships.
		foreach (Transform entry in shelf.transform) if (entry.gameObject.active && entry.Find("Stock Number")) shown++;
		return shown;
	}

	string Stock(string name) { return shelf.transform.Find(name).Find("Stock Number").GetComponent<TextMesh>().text; }

	static void Click(Vector3 screen)
	{
		// Press and release fall on separate frames, so the button is seen down and then up.
		Host.SetMousePosition(screen);
		Host.SetButton("Primary", true);
		Host.Step();
		Host.SetButton("Primary", false);
		Host.Step();
	}

	// Pressed at one screen point, held, moved to another over ten frames and released there.
	static void Drag(Vector3 from, Vector3 to)
	{
		Host.SetMousePosition(from);
		Host.SetButton("Primary", true);
		// Held 0.2 s before moving, then moved a tenth of the way per frame.
		Host.Run(0.2f);
		for (int i = 1; i <= 10; i++)
		{
			Host.SetMousePosition(Vector3.Lerp(from, to, i / 10f));
			Host.Step();
		}
		Host.SetButton("Primary", false);
		Host.Step();
	}

	// A dialog's button clicked, as the Selector hands a click on.
	static void Tap(string button)
	{
		// Sends ClickDown with the selector as its argument, then runs 0.1 s so the dialog can
		// act.
		GameObject.Find(button).SendMessage("ClickDown", ProjectInfo.selector);
		Host.Run(0.1f);
	}

	// A tooltip pointer as the tutorial's scene holds it, hidden until its step.
	GameObject Pointer(bool shown = false)
	{
		GameObject pointer = Build.Object("pointer", shelf.transform, typeof(MeshFilter), typeof(TooltipPointer));
		TooltipPointer tip = pointer.GetComponent<TooltipPointer>();
		// The same MeshFilter serves as both the filter and the arrow filter.
		tip.filter = tip.arrowfilter = pointer.GetComponent<MeshFilter>();
		tip.tooltip = Build.Object("tip", pointer.transform, typeof(TextMesh)).GetComponent<TextMesh>();
		// Switched on or off together with its children, so a hidden pointer can't be found by
		// name until it is shown.
		pointer.SetActiveRecursively(shown);
		return pointer;
	}

	/// <summary>
	/// Names the method the open dialog will call back, which tells which question is being asked.
	/// </summary>
	static string Asking() { return ((SpawnDialog)Object.FindObjectOfType(typeof(SpawnDialog))).spawnerMethod; }

	static void NoErrors() { Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors)); }

	[Fact]
	public void ShelfListsShipsAndStockTogglesScrollsAndLoadsFromAWindow()
	{
		Level("shipyard_at_Levo", 4);
		Transform asterEntry = shelf.transform.Find("Aster"), brantEntry = shelf.transform.Find("Brant");
		// The current ship is listed first with a leading space before its name; idle Brant sits
		// to its right, tinted at half the provenance colour.
		Assert.Equal(" Aster", ((TextMesh)asterEntry.GetComponentInChildren(typeof(TextMesh))).text);
		Assert.True(brantEntry.position.x > asterEntry.position.x);
		Assert.Equal(ProjectInfo.provenanceColor / 2, VERTEXCOLORSET.Get(brantEntry.GetComponent<MeshFilter>()));
		Assert.False(shelf.nextButton.active);
		// No part entries show until the component toggle is clicked.
		Assert.Equal(0, Shown());

		Click(Entry("Component Button"));
		Assert.False(asterEntry.gameObject.active);
		// With four spares there are seven parts: six show, the ships are hidden and next appears
		// for the seventh.
		Assert.Equal(6, Shown());
		Assert.Equal("2", Stock("supsystem_Light Engine"));
		Assert.True(shelf.nextButton.active);
		Assert.False(shelf.prevButton.active);
		Click(Entry("next"));
		Assert.False(shelf.nextButton.active);
		Assert.True(shelf.prevButton.active);

		Click(Entry("Ship Selection Button"));
		// An empty window loads nothing and keeps the current ship.
		Click(Entry("Frame3"));
		Host.Step();
		Assert.Equal("current_ship", aster.tag);
		// Frame2 holds Brant. Loading it makes Brant current and shows its hull, while Aster goes
		// back to provenance with its hull hidden, and the target camera moves to Brant.
		Click(Entry("Frame2"));
		Host.Step();
		Assert.Equal("current_ship", brant.tag);
		Assert.True(brant.hull.gameObject.active);
		Assert.Equal("provenance", aster.tag);
		Assert.False(aster.hull.gameObject.active);
		Assert.Same(brant.gameObject, ProjectInfo.targetCamera.CurrentTarget());
		NoErrors();
	}

	// Ships sharing a name show once each, in name order; scrolled on, a window loads the ship it shows.
	[Fact]
	public void ShipsSharingANameShowOnceEachAndAScrolledWindowLoadsTheShipItShows()
	{
		Level("shipyard_at_Levo", 3, "Brant", "Cole", "Dace", "Eyre", "Fenn");
		int brants = 0;
		foreach (Transform entry in shelf.transform) if (entry.name == "Brant") brants++;
		Assert.Equal(2, brants);
		// After one scroll the sixth window holds Fenn, the last idle ship, and loading it makes
		// Fenn current.
		Click(Entry("next"));
		Click(Entry("Frame6"));
		Host.Step();
		Assert.Equal("Fenn", GameObject.FindWithTag("current_ship").name);
		NoErrors();
	}

	[Fact]
	public void APartFromStockIsDraggedIntoASocketAttachedAndPowered()
	{
		Level("shipyard_at_Levo");
		Click(Entry("Component Button"));
		// The generator is dropped on Aster's left socket.
		Drag(Entry("supsystem_Generator"), At(Camera.main, left.transform.position));
		GameObject part = GameObject.Find("supsystem_Generator(Clone)");
		// Its one unit has left stock; the clone is parented to the hull, holds the socket, is
		// switched on and moved to layer 9.
		Assert.Equal("0", Stock("supsystem_Generator"));
		Assert.Same(aster.hull, part.transform.parent);
		Assert.Same(part.GetComponent<Supersystem>(), left.GetSupersystem());
		Assert.True(left.IsAlreadyFull() && part.GetComponent<Supersystem>().IsAttached());
		Assert.True(part.GetComponent<component_generator>().enabled);
		Assert.Equal(9, part.layer);
		// It settles at x -2, half a unit further out than the socket at -1.5.
		Assert.Equal(-2f, part.transform.position.x, 3);
		Assert.Same(aster.gameObject, ProjectInfo.targetCamera.CurrentTarget());
		NoErrors();
	}

	[Fact]
	public void SocketsTooSmallOnTheWrongSideOrTakenRefuseAPartOnTheConsole()
	{
		Level("shipyard_at_Levo");
		Click(Entry("Component Button"));
		// In order: an engine to the right socket, which takes left-only parts no, then the
		// generator to the left socket, then the second engine to the now full left socket.
		Drag(Entry("supsystem_Light Engine"), At(Camera.main, right.transform.position));
		Drag(Entry("supsystem_Generator"), At(Camera.main, left.transform.position));
		Drag(Entry("supsystem_Light Engine"), At(Camera.main, left.transform.position + new Vector3(0.3f, 0, 0)));
		// The refused part leaves the socket full: tried again, it is refused again.
		Assert.True(left.IsAlreadyFull());
		Drag(At(Camera.main, GameObject.Find("supsystem_Light Engine(Clone)").transform.position), At(Camera.main, left.transform.position + new Vector3(0.3f, 0, 0)));
		Drag(Entry("supsystem_Spare 1"), At(Camera.main, right.transform.position));
		List<string> said = new List<string>();
		foreach (TimedText line in hub.consoleObject.messages) said.Add(line.GetComponent<TextMesh>().text);
		// One console line per refusal in the order tried, the retry giving the occupied message
		// again.
		Assert.Equal(new string[] { "The Light Engine only fits into sockets on the left", "The socket you are attempting to use is already occupied", "The socket you are attempting to use is already occupied", "The Spare 1 can't fit into a socket this small" }, said);
		foreach (Supersystem part in (Supersystem[])Object.FindObjectsOfType(typeof(Supersystem)))
			if (!part.name.StartsWith("supsystem_Generator")) Assert.True(!part.IsAttached() && part.transform.parent == null && part.gameObject.layer == 10);
		// Both engines were taken from stock, and neither went back when refused.
		Assert.Equal("0", Stock("supsystem_Light Engine"));
		NoErrors();
	}

	[Fact]
	public void AShortClickOrADropOnTheShelfSendsAPartBackToStock()
	{
		Level("shipyard_at_Levo", 2);
		Click(Entry("Component Button"));
		Click(Entry("Frame6")); // five parts: the last window is empty and loads nothing
		// A short click on an entry is no drag: no clone stays and the generator's count is
		// unchanged.
		Click(Entry("supsystem_Generator"));
		Host.Run(0.2f);
		Assert.Null(GameObject.Find("supsystem_Generator(Clone)"));
		Assert.Equal("1", Stock("supsystem_Generator"));
		// Dropped on the shelf's empty window, the part is returned the same way.
		Drag(Entry("supsystem_Generator"), Entry("Frame6"));
		Assert.Null(GameObject.Find("supsystem_Generator(Clone)"));
		Assert.Equal("1", Stock("supsystem_Generator"));
		NoErrors();
	}

	[Fact]
	public void ASubsystemAttachesOnlyWithAllFourCornersOverTheHull()
	{
		Level("shipyard_at_Levo");
		Click(Entry("Component Button"));
		// At (0, 1) the plate lies inside the 4 by 4 hull box, whose edges are at ±2, so it
		// attaches under the hull.
		Drag(Entry("Armor Plate"), At(Camera.main, new Vector3(0, 1, 0)));
		Transform part = GameObject.Find("Armor Plate(Clone)").transform;
		Assert.Same(aster.hull, part.parent);
		Assert.True(part.GetComponent<Subsystem>().IsAttached());
		// Moved to x 1.8 it reaches past the hull's edge at x 2 and is let go: unparented,
		// detached and on layer 0.
		Drag(At(Camera.main, part.position), At(Camera.main, new Vector3(1.8f, 1, 0)));
		Assert.Null(part.parent);
		Assert.False(part.GetComponent<Subsystem>().IsAttached());
		Assert.Equal(0, part.gameObject.layer);
		NoErrors();
	}

	[Fact]
	public void ChoosingAShipSwapsItInAndSendsTheOldShipsPartsBackToStock()
	{
		Level("shipyard_at_Levo");
		// A generator is fitted to Aster so the swap has a part to send back.
		using (Host.Scene()) Build.Part<component_generator>(aster, "supsystem_Generator(Clone)");
		Click(Entry("Ship Choice"));
		Host.Step();
		GameObject current = GameObject.FindWithTag("current_ship");
		Assert.Equal("Brant", current.name);
		// A fresh copy of Brant, not the idle one, is made current at the origin, and Aster is
		// destroyed.
		Assert.NotSame(brant.gameObject, current);
		Assert.True(current.transform.Find("hull").gameObject.active);
		Assert.Equal(Vector3.zero, current.transform.position);
		Assert.True(aster == null);
		// Aster's generator is counted back in: 1 in stock plus 1 returned is 2.
		Assert.Equal(2, ShipyardInfo.allAvailableComponents[generator]);
		Assert.Same(current, ProjectInfo.targetCamera.CurrentTarget());
		NoErrors();
	}

	[Fact]
	public void SavingAsksThenNeedsAGeneratorAndASensorThenANameAndKeepsTheShip()
	{
		Level("shipyard_at_Levo");
		List<string> printed = new List<string>();
		// Captures printed output so the refusal message can be checked.
		Host.Output = printed.Add;
		component_sensor fitted;
		using (Host.Scene())
		{
			Build.Part<component_generator>(aster, "supsystem_Generator(Clone)");
			fitted = Build.Sensor(aster.hull, new Vector3(0, -1, 0), 10);
		}
		Host.Run(0.1f);
		// Its sensor dragged off the hull, powered down while its field stays hidden.
		Drag(At(Camera.main, fitted.transform.position), At(Camera.main, new Vector3(20, 20, 0)));
		Assert.Null(fitted.transform.parent);
		Click(Entry("Save Button"));
		Assert.Equal("SaveShip", Asking());
		Tap("yes");
		// With its sensor off the hull, saving is refused: the message prints, the dialog closes
		// and Aster stays current.
		Assert.Contains("This ship doesn't have the necessary components to be spaceworthy.", printed);
		Assert.Null(Object.FindObjectOfType(typeof(SpawnDialog)));
		Assert.Equal("current_ship", aster.tag);

		using (Host.Scene())
		{
			component_sensor sensor = Build.Part<component_sensor>(aster, "supsystem_Sensor(Clone)");
			// The new sensor gets a field that points back to it.
			sensor.sensorField = Build.Object("field", sensor.transform, typeof(SensorField)).GetComponent<SensorField>();
			sensor.sensorField.sensor = sensor;
		}
		Click(Entry("Save Button"));
		Tap("yes");
		DialogInput input = (DialogInput)Object.FindObjectOfType(typeof(DialogInput));
		Assert.Equal("Aster", input.GetComponent<TextMesh>().text);
		// Five backspaces clear the five letters of the default name before the new one is typed.
		Host.Type("\b\b\b\b\bNimbus");
		Host.Step();
		Tap("accept");
		Host.Run(0.1f);
		Assert.Equal("Nimbus", aster.name);
		Assert.Equal("provenance", aster.tag);
		// Once saved, the ship is renamed and given back to provenance with its hull hidden, and
		// it is kept across the level load.
		Assert.False(aster.hull.gameObject.active);
		Host.LoadLevel("shipyard_at_Calendula");
		Assert.True(aster != null);
		NoErrors();
	}

	[Fact]
	public void LeavingAfterTheExitMessageSavesTheShipReturnsStrayPartsAndFadesToTheNextLevel()
	{
		Level("shipyard_at_Levo");
		ShipyardLoadLevel exit;
		PreExitMessage message;
		using (Host.Scene())
		{
			exit = Build.Solid("Launch", shelf.transform, 12, 5, 1, 8, typeof(ShipyardLoadLevel)).GetComponent<ShipyardLoadLevel>();
			exit.level = "shipyard_at_Calendula";
			exit.guiCamera = gui;
			message = Build.Solid("Exit Message", shelf.transform, 12, 3, 1, 8, typeof(PreExitMessage)).GetComponent<PreExitMessage>();
			message.exitButton = exit;
		}
		Click(Entry("Component Button"));
		// Dropped in open space, the engine stays loose, leaving one of two in stock.
		Drag(Entry("supsystem_Light Engine"), At(Camera.main, new Vector3(20, 20, 0)));
		Assert.Equal("1", Stock("supsystem_Light Engine"));
		Click(Entry("Exit Message"));
		// The exit message opens a dismissible dialog and does not leave the level yet.
		Assert.True(((SpawnDialog)Object.FindObjectOfType(typeof(SpawnDialog))).dismissible);
		Assert.Equal("shipyard_at_Levo", Application.loadedLevelName);
		Tap("msgwindow(Clone)");
		// Dismissing it removes the message, saves Aster and returns the stray engine, bringing
		// its count back to 2.
		Assert.True(message == null);
		Assert.Equal("provenance", aster.tag);
		Assert.Equal(2, ShipyardInfo.allAvailableComponents[engine]);
		Host.Run(6f);
		// Six seconds on, the next shipyard is in: Aster came along, Brant did not, and no loose
		// engine is left.
		Assert.Equal("shipyard_at_Calendula", Application.loadedLevelName);
		Assert.True(aster != null && brant == null);
		Assert.Null(GameObject.Find("supsystem_Light Engine(Clone)"));
		NoErrors();
	}

	[Fact]
	public void AnIdleShipPickedInSpaceBecomesAGhostWithAHeadingAndJumpsInWhereItStood()
	{
		Level("space_deploy", 3, "Cole");
		Vector3 stand = new Vector3(-20, 10, 0);
		// Dragging Brant's window into space places a ghost where it is dropped and shows the save
		// button.
		Drag(Entry("Frame2"), At(Camera.main, stand));
		GameObject ghost = GameObject.Find("Brant(Clone)");
		Assert.True(Vector3.Distance(stand, ghost.transform.position) < 0.01f);
		Assert.True(shelf.saveButton.gameObject.active);
		GhostlineManager heading = (GhostlineManager)ghost.GetComponentInChildren(typeof(GhostlineManager));
		// The heading handle dropped on Aster's hull makes the heading follow that hull.
		Drag(At(Camera.main, heading.transform.position), At(Camera.main, aster.hull.position));
		Assert.Same(aster.hull, heading.FollowTarget());
		Vector3 handle = heading.transform.position;
		Click(Entry("Save Button"));
		// Saving puts Brant's nav target where the handle was; a second later the ghost is gone
		// and Brant stands at the drop point with its hull shown.
		Assert.True(Vector3.Distance(handle, brant.transform.Find("navTarget(Clone)").position) < 0.01f);
		Host.Run(1f);
		Assert.True(ghost == null);
		Assert.True(brant.hull.gameObject.active);
		Assert.True(Vector3.Distance(stand, brant.hull.position) < 0.01f);
		Assert.False(shelf.saveButton.gameObject.active);
		// Rebuilt, as the ship chooser rebuilds it, the shelf ghosts and jumps in the next idle ship.
		shelf.StartCoroutine(shelf.Start());
		Host.Run(0.1f);
		// Frame3 now holds Cole, the next idle ship.
		Drag(Entry("Frame3"), At(Camera.main, -stand));
		Click(Entry("Save Button"));
		Host.Run(1f);
		Assert.True(GameObject.Find("Cole").GetComponent<ShipInfo>().hull.gameObject.active);
		// Empty windows of the ships and of a listed ship's parts select nothing.
		using (Host.Scene()) Build.Part<Supersystem>(aster, "supsystem_Generator(Clone)");
		Click(Entry("Frame4"));
		Click(Entry("Frame1"));
		Click(Entry("Component Button"));
		Click(Entry("Frame2"));
		NoErrors();
	}

	[Fact]
	public void TheLevoTutorialLeadsFromTheGearButtonToTheEngineAndCountsTheRest()
	{
		Level("shipyard_at_Levo");
		ShipyardTutorial tutorial;
		using (Host.Scene())
		{
			tutorial = Build.Solid("Tutorial", shelf.transform, 0, 5, 1, 8, typeof(ShipyardTutorial)).GetComponent<ShipyardTutorial>();
			tutorial.gearButton = shelf.transform.Find("Component Button").GetComponent<ToggleButton>();
			tutorial.componentFrame = shelf.transform;
			tutorial.panePointer = Pointer(true);
			tutorial.enginePointer = Pointer();
			tutorial.infoPointer = Pointer();
			tutorial.infoPointer2 = Pointer();
			tutorial.dragPointer = Pointer();
			tutorial.remainingPointer = Pointer();
		}
		Host.Step();
		// Clicking the tutorial removes the pane pointer and opens the first step.
		Click(Entry("Tutorial"));
		Assert.True(tutorial.panePointer == null);
		Assert.Equal("Tutorial1", Asking());
		Tap("msgwindow(Clone)");
		// After the first message the gear button flashes, and the objective then points at it.
		Assert.True(tutorial.gearButton.IsFlashing());
		Host.Run(1.5f);
		Assert.Equal("OBJECTIVE: Click on the gear icon next to the ship list", hub.consoleObject.objectiveText.text);
		Click(Entry("Component Button"));
		Host.Run(0.2f);
		Assert.Equal("Tutorial2", Asking());
		Tap("msgwindow(Clone)");
		Assert.True(tutorial.enginePointer.active);
		// Drawing the engine off the shelf ends step two's pointer and opens the third message.
		Drag(Entry("supsystem_Light Engine"), At(Camera.main, new Vector3(20, 20, 0)));
		Host.Run(1f);
		Assert.True(tutorial.enginePointer == null);
		Assert.Equal("Tutorial3", Asking());
		Tap("msgwindow(Clone)");
		Assert.True(tutorial.dragPointer.active);
		// Dropped back on the shelf and drawn out again, the engine is still waited for.
		Drag(At(Camera.main, new Vector3(20, 20, 0)), Entry("Frame6"));
		Host.Run(0.2f);
		Drag(Entry("supsystem_Light Engine"), At(Camera.main, new Vector3(20, 20, 0)));
		// Only fitting the engine into the left socket ends the drag step and opens the fourth
		// message.
		Drag(At(Camera.main, new Vector3(20, 20, 0)), At(Camera.main, left.transform.position));
		Host.Run(0.2f);
		Assert.True(tutorial.dragPointer == null);
		Assert.Equal("Tutorial4", Asking());
		Tap("msgwindow(Clone)");
		Assert.True(tutorial.remainingPointer.active);
		// Fitting the generator moves on to the fifth message and hides the remaining pointer.
		Drag(Entry("supsystem_Generator"), At(Camera.main, right.transform.position));
		Host.Run(0.2f);
		Assert.Equal("Tutorial5", Asking());
		Assert.False(tutorial.remainingPointer.active);
		NoErrors();
	}

	[Fact]
	public void ElsewhereTheTutorialGoesAndCalendulaCallsItsCommanderAfterFourSeconds()
	{
		Level("shipyard_at_Calendula");
		ShipyardTutorial tutorial;
		using (Host.Scene())
		{
			tutorial = Build.Object("Tutorial", null, typeof(ShipyardTutorial)).GetComponent<ShipyardTutorial>();
			Build.Object("Calendula", null, typeof(CalendulaShipyard));
		}
		// At 3.8 s the tutorial has removed itself outside Levo and nothing is open; by 4.2 s the
		// commander's dialog is up with its pages.
		Host.Run(3.8f);
		Assert.True(tutorial == null);
		Assert.Null(Object.FindObjectOfType(typeof(SpawnDialog)));
		Host.Run(0.4f);
		Assert.Equal("Commander", Asking());
		Assert.NotEmpty(((SpawnDialog)Object.FindObjectOfType(typeof(SpawnDialog))).pages);
		// Dismissing it leaves no dialog open.
		Tap("msgwindow(Clone)");
		Assert.Null(Object.FindObjectOfType(typeof(SpawnDialog)));
		NoErrors();
	}
}
