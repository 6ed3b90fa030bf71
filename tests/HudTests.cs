/*
 * Exercises selection, the detail scanner, the target camera, the fleet panel, the time button,
 * the console and the selection box by building HUD objects around a hub inside Host.Scene() and
 * then driving mouse and key input frame by frame. Hud fills the static selector, scanner,
 * targetCamera and gui fields, which Click, Shown and Rows read, so any fact that uses them must
 * call Hud inside its scene scope first. Click spreads one press over three frames; Corners, Rows
 * and Shown turn the resulting state into plain values for the assertions. Facts that build only a
 * hub never touch these statics.
 */
using System;
using UnityEngine;
using Xunit;

// Selection and the HUD (PLAN.md jobs 19-22, 24, 25), built as a level holds them around the shared hub, clicked
// through the Selector's cameras. The level is not named space_*, so ships get no nav line and hide from no sensors.
public class HudTests
{
	const string Level = "hud_test";
	static Selector selector;
	static DetailScanner scanner;
	static TargetCamera targetCamera;
	static Camera gui;

	// The hub plus the HUD (Build.Hud) with a scanner of two rows a page, and the shelf of the player's ships. Call inside
	// Host.Scene().
	static ProjectInfo Hud()
	{
		ProjectInfo hub = Build.Hub();
		gui = hub.guiCameraObject;
		selector = hub.selectorObject;
		targetCamera = Build.Hud(hub);
		scanner = selector.detailScanner;
		// Two rows a page: with three parts, the first page shows two and the down button leads to
		// the third.
		scanner.maxNumberOfRows = 2;
		Build.Shelf(hub, false);
		return hub;
	}

	// A ship as a space level holds it: ShipAI beside ShipInfo, SelectShip on the hull (put back at the root's origin).
	static ShipInfo Ship(string name, string faction, float x, float y)
	{
		ShipInfo ship = Build.Ship(name, faction, new Vector3(x, y, 0));
		ship.gameObject.AddComponent(typeof(ShipAI));
		Transform hull = ship.transform.Find("hull");
		hull.localPosition = Vector3.zero;
		hull.gameObject.AddComponent(typeof(SelectShip));
		return ship;
	}

	// A large part (Supersystem) of the hull at a local position, with its controls prefab.
	static T Part<T>(ShipInfo ship, string name, float x, float y, GameObject controls = null) where T : ship_component
	{
		T part = Build.Part<T>(ship, name);
		part.gameObject.AddComponent(typeof(Supersystem));
		part.transform.localPosition = new Vector3(x, y, 0);
		part.controls = controls;
		return part;
	}

	/// <summary>
	/// Returns the first such component under the scanner, or null when the scanner shows none.
	/// </summary>
	static T Shown<T>() where T : Component { return (T)scanner.GetComponentInChildren(typeof(T)); }

	/// <summary>
	/// Sets both the Primary button and the raw mouse key, so code reading either one sees the
	/// press.
	/// </summary>
	static void Press(bool down) { Host.SetButton("Primary", down); Host.SetKey("mouse 0", down); }

	// A Primary click at the screen point of a world point in that camera's view; Shift held from the frame before.
	static void Click(Camera camera, Vector3 world, bool shift = false)
	{
		// The first frame only moves the mouse and sets Shift, so Shift is already held when the
		// press arrives; the press lasts one frame and is then released.
		Host.SetMousePosition(camera.WorldToScreenPoint(world));
		Host.SetKey(KeyCode.LeftShift, shift);
		Host.Step();
		Press(true);
		Host.Step();
		Press(false);
		Host.Step();
		Host.SetKey(KeyCode.LeftShift, false);
	}

	static Transform[] Corners(Transform parent)
	{
		// Only direct children named selection(Clone) count; a selected object gets four of them,
		// one per corner.
		return Array.FindAll((Transform[])parent.GetComponentsInChildren(typeof(Transform)), t => t.parent == parent && t.name == "selection(Clone)");
	}

	static string[] Rows()
	{
		// Each scanner row as "left:right", in child order.
		return Array.ConvertAll((RowControls[])scanner.GetComponentsInChildren(typeof(RowControls)), r => r.leftColumn.text + ":" + r.rightColumn.text);
	}

	[Fact]
	public void ClickingAShipSelectsItAndItsPartsGetTheirControls()
	{
		Build.NewLevel(Level);
		ShipInfo ship;
		component_engine left, right;
		component_generator generator;
		using (Host.Scene())
		{
			Hud();
			ship = Ship("Winter", "provenance", -40, -20);
			GameObject controls = Build.EngineControls();
			left = Part<component_engine>(ship, "supsystem_engine", -1.5f, 2.5f, controls);
			right = Part<component_engine>(ship, "supsystem_engine", 1.5f, 2.5f, controls);
			generator = Part<component_generator>(ship, "supsystem_generator", 0, -2.5f);
		}
		Host.Run(0.1f);
		// Clicking the hull at (-40, -20) gives corners 2 units out in x and 3 in y.
		Click(Camera.main, ship.hull.position);
		Assert.Equal(new[] { new Vector3(-42, -23, 0), new Vector3(-42, -17, 0), new Vector3(-38, -17, 0), new Vector3(-38, -23, 0) }, Array.ConvertAll(Corners(ship.hull), c => c.position));
		// Only two rows fit on a page, so the generator, the third part, falls to the second page.
		Assert.Equal(new[] { "engine:Online", "engine:Online" }, Rows());
		Assert.Equal("Winter", targetCamera.targetLabel.text);
		Assert.True(selector.superSelectionActive);
		// The wait between clicks keeps two clicks on the same view from counting as a
		// double-click, which would recentre the main camera.
		Host.Run(0.6f);
		Click(Camera.main, left.transform.position);
		Assert.Equal(4, Corners(left.transform).Length);
		GenericControls shown = Shown<GenericControls>();
		Assert.Equal("engine", shown.componentTitle.text);
		Assert.Equal("100%", shown.armorStatus.text);
		Host.Run(0.6f);
		// Shift-clicking the second engine adds it to the selection, and the armor readout changes
		// to "Multi".
		Click(Camera.main, right.transform.position, true);
		Assert.Equal(4, Corners(right.transform).Length);
		Assert.Equal("Multi", Shown<GenericControls>().armorStatus.text);
		Host.Run(0.6f);
		// Adding the generator makes three sub-targets. No GenericControls are shown, and the hull
		// stays selected.
		Click(Camera.main, generator.transform.position, true);
		Assert.Null(Shown<GenericControls>());
		Assert.Equal(3, selector.GetSubTargets().Count);
		Assert.Equal(4, Corners(ship.hull).Length);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ScannerPagesThePartsAndTheControlsDriveTheSelectedPart()
	{
		Build.NewLevel(Level);
		ShipInfo ship;
		component_engine engine;
		component_generator generator;
		using (Host.Scene())
		{
			Hud();
			ship = Ship("Winter", "provenance", -40, -20);
			engine = Part<component_engine>(ship, "supsystem_engine", 0, 2.5f, Build.EngineControls());
			engine.thrust = 10;
			generator = Part<component_generator>(ship, "supsystem_generator", 0, -2.5f);
			Part<component_weapon>(ship, "supsystem_cannon", 2.5f, 0);
		}
		Host.Run(0.1f);
		Click(Camera.main, ship.hull.position);
		Assert.Equal(new[] { "engine:Online", "generator:Online" }, Rows());
		Assert.Equal("100%", scanner.rightColumn.text);
		Assert.False(scanner.upButton.gameObject.active);
		// The down button leads to the last part; on that page the down button hides.
		Click(gui, scanner.downButton.transform.position);
		Assert.Equal(new[] { "cannon:Online" }, Rows());
		Assert.False(scanner.downButton.gameObject.active);
		Click(gui, scanner.upButton.transform.position);
		// A new status (the ship clicked again) starts on the first page, with no page above it.
		Click(gui, scanner.downButton.transform.position);
		Host.Run(0.6f);
		Click(Camera.main, ship.hull.position);
		Assert.False(scanner.upButton.gameObject.active);
		RowControls[] rows = (RowControls[])scanner.GetComponentsInChildren(typeof(RowControls));
		// Clicking a row's right column powers its part down; the row then reads Offline on a
		// yellow background.
		Click(gui, rows[1].rightColumn.transform.position);
		Assert.False(generator.enabled);
		Assert.Equal("Offline", rows[1].rightColumn.text);
		Assert.Equal(Color.yellow.g, VERTEXCOLORSET.Get(rows[1].background).g);
		// Clicking a row's left column selects that part and shows its controls.
		Click(gui, rows[0].leftColumn.transform.position);
		Assert.Equal(4, Corners(engine.transform).Length);
		Transform controls = Shown<GenericControls>().transform;
		Click(gui, controls.Find("half").position);
		Assert.Equal(0.5f, engine.GetThrottle());
		Click(gui, controls.Find("reverse").position);
		// Reverse negates the engine's thrust of 10.
		Assert.Equal(-10f, engine.GetThrust());
		Click(gui, controls.Find("afterburner").position);
		Assert.True(engine.IsAfterburning());
		Click(gui, controls.Find("power").position);
		Assert.False(engine.enabled);
		UnityEngine.Object.Destroy(engine.GetComponent(typeof(Damageable))); // a part with no damage model powers up too
		Click(gui, controls.Find("power").position);
		Assert.True(engine.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void EachControlGetsItsPartFromTheScannersInitialize()
	{
		Build.NewLevel(Level);
		Build.MessageWindowPrefab();
		ShipInfo ship;
		component_generator generator;
		component_weapon cannon;
		using (Host.Scene())
		{
			Hud();
			ship = Ship("Winter", "provenance", -40, -20);
			generator = Part<component_generator>(ship, "supsystem_generator", 0, 2.5f, Build.GeneratorControls());
			// 50 requested from a bank of 200 leaves 150, the 75% that both readouts and the bar's
			// height show.
			generator.energyBankCapacity = 200;
			cannon = Part<component_weapon>(ship, "supsystem_cannon", 0, -2.5f, Build.WeaponControls());
		}
		Host.Run(0.1f);
		Click(Camera.main, ship.hull.position);
		Host.Run(0.6f);
		Click(Camera.main, cannon.transform.position);
		Click(gui, Shown<FireButton>().transform.position);
		Assert.True(cannon.ForcingFire());
		Click(gui, Shown<FireButton>().transform.position);
		Assert.False(cannon.ForcingFire());
		Host.Run(0.6f);
		Click(Camera.main, generator.transform.position);
		ship.RequestPower(50);
		Host.Run(1.1f);
		Assert.Equal("75%", Shown<GeneratorControls>().energyText.text);
		EnergyBar bar = Shown<EnergyBar>();
		Assert.Equal("75%", bar.subText.text);
		Assert.Equal(0.75f, bar.transform.localScale.y, 3);
		Assert.Equal("Yes", Shown<PowerButtonForText>().textReadout.text);
		Assert.Equal("Generic", Shown<GenericButton>().info.text);
		// The generic button powers the generator down.
		Click(gui, Shown<GenericButton>().transform.position);
		Assert.False(generator.enabled);
		// The info button opens a dialog titled after the part.
		Click(gui, Shown<ComponentInfoButton>().transform.position);
		SpawnDialog dialog = (SpawnDialog)UnityEngine.Object.FindObjectOfType(typeof(SpawnDialog));
		Assert.EndsWith("GENERATOR", dialog.transform.Find("title").guiText.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FleetPanelShowsEachPlayerShipsAlertAndEnergy()
	{
		Build.NewLevel(Level);
		FleetManager panel;
		ShipInfo winter;
		using (Host.Scene())
		{
			ProjectInfo hub = Build.Hub();
			winter = Ship("Winter", "provenance", -40, -20);
			component_generator generator = Part<component_generator>(winter, "supsystem_generator", 0, 2.5f);
			// With a 100-unit bank, requesting 70 leaves 30%, which the row reports as Low Energy.
			generator.energyBankCapacity = 100;
			generator.energyRefresh = 5;
			// The enemy ship gets no row; only the player's two ships are listed.
			Ship("Raider", "providence", 40, 20);
			Ship("Autumn", "provenance", 0, -40);
			panel = Build.Gui(hub.guiCameraObject.transform, "Fleet", 8, 8, typeof(MeshFilter), typeof(FleetManager)).GetComponent<FleetManager>();
			panel.leftColumn = Build.Text(panel.transform, "ships", 0, 0);
			panel.centerColumn = Build.Text(panel.transform, "energy", 2, 0);
			panel.rightColumn = Build.Text(panel.transform, "status", 4, 0);
			using (Host.Prefabs())
			{
				ShipStatus row = Build.Gui(null, "row", 0, 0, typeof(MeshFilter), typeof(ShipStatus)).GetComponent<ShipStatus>();
				row.background = row.GetComponent<MeshFilter>();
				row.leftColumn = Build.Text(row.transform, "name", 0, 0);
				row.centerColumn = Build.Text(row.transform, "energy", 2, 0);
				row.rightColumn = Build.Text(row.transform, "status", 4, 0);
				panel.shipStatusObject = row;
			}
		}
		Host.Run(0.1f);
		ShipStatus[] rows = (ShipStatus[])panel.GetComponentsInChildren(typeof(ShipStatus));
		Func<ShipStatus, string> line = r => r.leftColumn.text + ":" + r.centerColumn.text + ":" + r.rightColumn.text;
		Assert.Equal(new[] { "Winter:100%:All Clear", "Autumn:100%:All Clear" }, Array.ConvertAll(rows, r => line(r)));
		// The first row sits 0.75 units below the header column.
		Assert.Equal(panel.leftColumn.transform.position.y - 0.75f, rows[0].transform.position.y, 3);
		winter.RequestPower(70);
		Host.Run(0.6f);
		Assert.Equal("Winter:30%:Low Energy", line(rows[0]));
		// After a further 2.5 seconds of refresh, Winter's status reads Online again.
		Host.Run(2.5f);
		Assert.Equal("Online", rows[0].rightColumn.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TargetCameraFramesTheSelectedShipAndClicksInsideItSelect()
	{
		Build.NewLevel(Level);
		Build.MessageWindowPrefab();
		ShipInfo ship;
		component_engine engine;
		using (Host.Scene())
		{
			Hud();
			ship = Ship("Winter", "provenance", -40, -20);
			ship.shipClass = "Corvette";
			engine = Part<component_engine>(ship, "supsystem_engine", 0, 2.5f, Build.EngineControls());
		}
		Host.Run(0.1f);
		Click(Camera.main, ship.hull.position);
		Camera view = targetCamera.camera;
		Assert.True(view.enabled);
		// The target camera frames the hull with the engine part at an orthographic size of 2.75.
		Assert.Equal(2.75f, view.orthographicSize, 3);
		Assert.Equal(new Vector3(-40, -19.5f, -6), targetCamera.transform.position);
		Assert.Equal("Winter", targetCamera.targetLabel.text);
		Host.Run(0.6f);
		// Clicks inside the target camera's view select the parts it shows.
		Click(view, engine.transform.position);
		Assert.Equal(4, Corners(engine.transform).Length);
		Assert.NotNull(Shown<GenericControls>());
		Host.Run(0.6f);
		Click(view, ship.hull.position);
		Assert.Empty(Corners(engine.transform));
		Assert.Equal(4, Corners(ship.hull).Length);
		Assert.Equal("Winter", targetCamera.targetLabel.text);
		Vector3 info = targetCamera.scannerFrame.Find("TopScanner/Info Button").position;
		Click(gui, info);
		SpawnDialog dialog = (SpawnDialog)UnityEngine.Object.FindObjectOfType(typeof(SpawnDialog));
		Assert.EndsWith("CORVETTE", dialog.transform.Find("title").guiText.text);
		// A ship with a text of its own shows it: looked up as a resource, its name matched without regard to case.
		DialogTests.Click(dialog.gameObject);
		ship.name = "Charger";
		Click(gui, info);
		Assert.EndsWith("CHARGER", DialogTests.Open().transform.Find("title").guiText.text);
		// Jumping out a ship that is not the selected one leaves the view on; jumping out the
		// selected ship turns the view off and clears the label.
		targetCamera.JumpShip(Build.Object("Raider"));
		Assert.True(view.enabled);
		targetCamera.JumpShip(ship.gameObject);
		Assert.False(view.enabled);
		Assert.Equal("", targetCamera.targetLabel.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TimeButtonCyclesTheGameSpeedAndSpacePauses()
	{
		Build.NewLevel(Level);
		using (Host.Scene()) Hud();
		Host.Step();
		TimeButton time = ProjectInfo.timeButton;
		// Each click moves the speed through 1 → 2 → 4 → 0 → 1. The fixed step is 0.02 divided by
		// the scale, for example 0.02 / 4 = 0.005, and stays at 0.02 when paused.
		float[] scales = { 2, 4, 0, 1 }, steps = { 0.01f, 0.005f, 0.02f, 0.02f };
		GameObject[] shown = { time.twoXButton, time.fourXButton, time.zeroXButton, time.oneXButton };
		for (int i = 0; i < 4; i++)
		{
			Click(gui, time.transform.position);
			Assert.Equal(scales[i], Time.timeScale);
			Assert.Equal(steps[i], Time.fixedDeltaTime);
			// The button for the new speed shows, and the one for the next speed is hidden.
			Assert.True(shown[i].active && !shown[(i + 1) % 4].active);
		}
		// This click brings the speed back to 2×; space then pauses, and a second press after
		// release restores 2×.
		Click(gui, time.transform.position);
		Host.SetKey("space", true);
		Host.Step();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(time.zeroXButton.active && !time.twoXButton.active);
		Host.SetKey("space", false);
		Host.Step();
		Host.SetKey("space", true);
		Host.Step();
		Assert.Equal(2f, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ConsoleStacksAndExpiresMessagesAndTypesTheObjective()
	{
		Build.NewLevel(Level);
		TooltipPointer pointer;
		using (Host.Scene())
		{
			ProjectInfo hub = Build.Hub();
			pointer = Build.Gui(hub.guiCameraObject.transform, "pointer", 0, 0, typeof(MeshFilter), typeof(TooltipPointer)).GetComponent<TooltipPointer>();
			pointer.filter = pointer.GetComponent<MeshFilter>();
			pointer.arrowfilter = Build.Gui(pointer.transform, "arrow", 1, 0, typeof(MeshFilter)).GetComponent<MeshFilter>();
			pointer.tooltip = Build.Text(pointer.transform, "tip", 0, 1);
			pointer.tooltip.text = "Drag the line";
		}
		Host.Step();
		Assert.False(pointer.tooltip.gameObject.active);
		// Six notes go in, but the console keeps only the five newest, so note 1 is gone.
		for (int i = 1; i <= 6; i++) ProjectInfo.Log("note " + i);
		Console console = ProjectInfo.console;
		Assert.Equal(new[] { "note 2", "note 3", "note 4", "note 5", "note 6" }, Array.ConvertAll(console.messages.ToArray(), m => ((TimedText)m).GetComponent<TextMesh>().text));
		// The fifth message sits 2 units below the console's original text.
		Assert.Equal(-2f, ((TimedText)console.messages[4]).transform.position.y - console.originalText.transform.position.y, 3);
		ProjectInfo.NewObjective("Hold the gate");
		Host.Run(0.1f);
		// The objective is typed out over time: after 0.1 seconds only "OBJEC" is shown.
		Assert.Equal("OBJEC", console.objectiveText.text);
		Host.Run(1f);
		Assert.Equal("OBJECTIVE: Hold the gate", console.objectiveText.text);
		Assert.Equal("Drag the line", pointer.tooltip.text);
		// The pointer's alpha is only checked to lie between 0.05 and 0.55.
		Assert.InRange(VERTEXCOLORSET.Get(pointer.filter).a, 0.05f, 0.55f);
		ProjectInfo.ClearObjective();
		Assert.False(console.objectiveText.gameObject.active);
		// Four seconds later every message has expired.
		Host.Run(4f);
		Assert.Empty(console.messages);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SelectionFollowsTheFactionMarkersDoubleClicksAndEmptySpace()
	{
		Build.NewLevel(Level);
		ShipInfo mine, theirs;
		component_engine part;
		Transform friendly, hostile;
		using (Host.Scene())
		{
			Hud();
			mine = Ship("Winter", "provenance", -40, -20);
			theirs = Ship("Raider", "providence", 40, 20);
			part = Part<component_engine>(theirs, "supsystem_engine", 0, 2.5f, Build.EngineControls());
			friendly = Build.Gui(mine.transform.Find("hull"), "friendly", 0, 6, typeof(BoxCollider), typeof(FriendlySelect)).transform;
			hostile = Build.Gui(theirs.transform.Find("hull"), "hostile", 0, -6, typeof(BoxCollider), typeof(HostileSelect)).transform;
			friendly.gameObject.layer = hostile.gameObject.layer = 0;
		}
		Host.Run(0.1f);
		// Clicking an enemy hull lists its part but leaves super selection off.
		Click(Camera.main, theirs.hull.position);
		Assert.False(selector.superSelectionActive);
		Assert.Equal(new[] { "engine:Online" }, Rows());
		Host.Run(0.6f);
		// An enemy part can be selected, and that drops the hull's corners, but its controls are
		// not shown.
		Click(Camera.main, part.transform.position);
		Assert.Equal(4, Corners(part.transform).Length);
		Assert.Empty(Corners(theirs.hull));
		Assert.Null(Shown<GenericControls>());
		Host.Run(0.6f);
		// Clicking the friendly marker above Winter's hull selects Winter.
		Click(Camera.main, friendly.position);
		Assert.Equal(4, Corners(mine.hull).Length);
		Assert.Equal("Winter", targetCamera.targetLabel.text);
		// Once the hostile marker is hidden, clicking it changes nothing, so the label still reads
		// Winter.
		hostile.SendMessage("ToggleVisibility", false);
		Host.Run(0.6f);
		Click(Camera.main, hostile.position);
		Assert.Equal("Winter", targetCamera.targetLabel.text);
		Host.Run(0.6f);
		// Two clicks without a wait make a double-click; 2.5 seconds later the main camera is
		// centred on the ship at z = -100.
		Click(Camera.main, mine.hull.position);
		Click(Camera.main, mine.hull.position);
		Host.Run(2.5f);
		Assert.Equal(new Vector3(-40, -20, -100), Camera.main.transform.position);
		CameraControl control = selector.mainCameraControl;
		// Holding the press over empty space pans; releasing it stops the pan.
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(0, 60, 0)));
		Press(true);
		Host.Step();
		Assert.True(control.IsPanning());
		Press(false);
		Host.Step();
		Assert.False(control.IsPanning());
		// With alternative selection (the target camera's, its Update off here), empty space deselects after a delay.
		targetCamera.enabled = false;
		selector.AlternativeSelectionPossible(true);
		Click(Camera.main, new Vector3(0, 60, 0));
		Assert.Equal(4, Corners(mine.hull).Length);
		Host.Run(0.2f);
		Assert.Empty(Corners(mine.hull));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ButtonsForwardClicksAndTheSelectionBoxCollectsShipColliders()
	{
		Build.NewLevel(Level);
		SendMessageToTarget button;
		ToggleVis field;
		SelectionBox box;
		ShipInfo ship;
		using (Host.Scene())
		{
			ProjectInfo hub = Build.Hub();
			ship = Ship("Winter", "provenance", -40, -20);
			button = Build.Button<SendMessageToTarget>(hub.guiCameraObject.transform, "stop", 0, 0);
			// The button is pushed 10 units forward along z.
			button.transform.localPosition += Vector3.forward * 10;
			button.target = Part<component_engine>(ship, "supsystem_engine", 0, 2.5f).gameObject;
			// Clicking the button sends PowerDown to the engine part.
			button.message = "PowerDown";
			field = Build.Gui(ship.transform.Find("hull"), "field", 0, 0, typeof(ToggleVis)).GetComponent<ToggleVis>();
			field.gameObject.layer = 12;
			// A plain collider that is not a ship, which the box must leave out.
			Build.Object("rock", null, typeof(BoxCollider)).transform.position = new Vector3(-38, -22, 0);
			box = Build.Object("selection box", null, typeof(BoxCollider), typeof(SelectionBox)).GetComponent<SelectionBox>();
			box.collider.isTrigger = true;
			((BoxCollider)box.collider).center = new Vector3(0.5f, -0.5f, 0);
			box.transform.position = new Vector3(-45, -15, 0);
		}
		// Mouse at (-35, -25) and box at (-45, -15): a difference of 10 in x and -10 in y gives
		// the (10, 10, 1) scale.
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(-35, -25, 0)));
		Host.Run(0.1f);
		Assert.Equal(new Vector3(10, 10, 1), box.transform.localScale);
		string found = "";
		foreach (Collider c in box.GetOverlappingObjects()) found += c.name + " ";
		// Only the hull and the engine part are collected; the rock is left out.
		Assert.Equal("hull supsystem_engine ", found);
		Click(ProjectInfo.guiCamera, button.transform.position);
		Assert.False(button.target.GetComponent<component_engine>().enabled);
		// Hiding moves the field from layer 12 to 15, and showing it puts it back on 12.
		ship.hull.BroadcastMessage("ToggleVisibility", false);
		Assert.Equal(15, field.gameObject.layer);
		ship.hull.BroadcastMessage("ToggleVisibility", true);
		Assert.Equal(12, field.gameObject.layer);
		Assert.Empty(Host.errors);
	}
}
