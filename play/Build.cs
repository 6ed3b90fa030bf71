using System;
using UnityEngine;

// Builds what a level's scene file holds, in code: objects, ships and their parts, the HUD, the prefabs the scripts
// load by name. play/ builds its levels with it; the tests compile it too (tests/Build.cs adds their part).
static partial class Build
{
	public static GameObject Object(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) { go.transform.parent = parent; go.transform.localPosition = Vector3.zero; }
		return go;
	}

	public static Mesh Quad(float size)
	{
		Mesh mesh = new Mesh();
		float h = size / 2;
		mesh.vertices = new Vector3[] { new Vector3(-h, -h, 0), new Vector3(h, -h, 0), new Vector3(h, h, 0), new Vector3(-h, h, 0) };
		mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
		return mesh;
	}

	public static GameObject Prefab(string name, int layer, params Type[] components)
	{
		using (Host.Prefabs())
		{
			GameObject prefab = Object(name, null, components);
			prefab.layer = layer;
			return prefab;
		}
	}

	// A child at its parent's origin, as the prefab holds it.
	public static GameObject Child(string name, Component parent, params Type[] components)
	{
		GameObject child = Object(name, parent.transform, components);
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		return child;
	}

	// A quad with a box collider of its size, on a layer, at a local position.
	public static GameObject Solid(string name, Transform parent, float x, float y, float size, int layer, params Type[] types)
	{
		GameObject go = Object(name, parent, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
		foreach (Type t in types) go.AddComponent(t);
		go.GetComponent<MeshFilter>().sharedMesh = Quad(size);
		go.GetComponent<BoxCollider>().size = new Vector3(size, size, 1);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.layer = layer;
		return go;
	}

	// A GUI piece on layer 8 at a local position; a MeshFilter gets a unit quad.
	public static GameObject Gui(Transform parent, string name, float x, float y, params Type[] types)
	{
		GameObject go = Object(name, parent, types);
		go.layer = 8;
		go.transform.localPosition = new Vector3(x, y, 0);
		MeshFilter filter = go.GetComponent<MeshFilter>();
		if (filter) { filter.sharedMesh = Quad(1f); VERTEXCOLORSET.Set(filter, Color.white); }
		return go;
	}

	public static T Button<T>(Transform parent, string name, float x, float y) where T : Component
	{
		return Gui(parent, name, x, y, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(T)).GetComponent<T>();
	}

	public static TextMesh Text(Transform parent, string name, float x, float y) { return Gui(parent, name, x, y, typeof(TextMesh)).GetComponent<TextMesh>(); }

	// A w x h quad on the GUI layer (8) with a collider that the Selector's GUI ray hits, at a local position.
	public static GameObject GuiPanel(string name, Transform parent, Vector3 localPosition, float w, float h, params Type[] components)
	{
		Type[] all = new Type[components.Length + 3];
		all[0] = typeof(MeshFilter); all[1] = typeof(MeshRenderer); all[2] = typeof(BoxCollider);
		components.CopyTo(all, 3);
		GameObject panel = Object(name, parent, all);
		panel.layer = 8;
		panel.transform.localPosition = localPosition;
		Mesh mesh = Quad(1f);
		Vector3[] vertices = mesh.vertices;
		for (int i = 0; i < vertices.Length; i++) vertices[i] = Vector3.Scale(vertices[i], new Vector3(w, h, 1));
		mesh.vertices = vertices;
		((MeshFilter)panel.GetComponent(typeof(MeshFilter))).sharedMesh = mesh;
		((BoxCollider)panel.GetComponent(typeof(BoxCollider))).size = new Vector3(w, h, 0.1f);
		return panel;
	}

	// A ship as a level holds it: a ShipInfo root with a "hull" (rigidbody, collider, Damageable) and its parts under the hull.
	public static ShipInfo Ship(string name, string faction, Vector3 position)
	{
		GameObject root = Object(name, null, typeof(ShipInfo));
		root.tag = faction;
		root.transform.position = position;
		GameObject hull = Object("hull", root.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(Damageable));
		((MeshFilter)hull.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(4f);
		hull.layer = 9;
		return (ShipInfo)root.GetComponent(typeof(ShipInfo));
	}

	public static T Part<T>(ShipInfo ship, string name) where T : Component
	{
		GameObject part = Object(name, ship.transform.Find("hull"), typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(Damageable), typeof(T));
		((MeshFilter)part.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(1f);
		part.layer = 9;
		return (T)part.GetComponent(typeof(T));
	}

	// A fleet: FleetAI on an object tagged with its faction, its ships under it.
	public static GameObject Fleet(string name, string faction)
	{
		GameObject fleet = Object(name, null, typeof(FleetAI));
		fleet.tag = faction;
		return fleet;
	}

	// A fleet's ship: ShipInfo and its AI at the root, the hull (damped) handled by SelectShip; parts added by the caller.
	public static ShipAI FleetShip(string name, GameObject fleet, Vector3 position)
	{
		ShipInfo info = Ship(name, fleet.tag, position);
		info.transform.parent = fleet.transform;
		info.turnRate = 5;
		GameObject hull = info.transform.Find("hull").gameObject;
		hull.transform.localPosition = Vector3.zero;
		hull.rigidbody.drag = 1;
		hull.rigidbody.angularDrag = 2;
		hull.AddComponent(typeof(SelectShip));
		return (ShipAI)info.gameObject.AddComponent(typeof(ShipAI));
	}

	// A sensor part with its field: a trigger sphere of that radius (SensorField) under it, on the layer rays ignore (2),
	// moving with the ship on a kinematic rigidbody of its own, as a moving trigger does in a prefab.
	public static component_sensor Sensor(ShipInfo ship, string name, float radius)
	{
		return SensorField(Part<component_sensor>(ship, name), radius);
	}

	public static component_sensor SensorField(component_sensor sensor, float radius)
	{
		GameObject field = Object("sensor field", sensor.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(SphereCollider), typeof(Rigidbody), typeof(SensorField));
		field.layer = 2;
		field.rigidbody.isKinematic = true;
		((MeshFilter)field.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(2 * radius);
		((SphereCollider)field.collider).radius = radius;
		field.collider.isTrigger = true;
		sensor.sensorField = (SensorField)field.GetComponent(typeof(SensorField));
		sensor.sensorField.sensor = sensor;
		return sensor;
	}

	// A weapon's targeting system child (one target line).
	public static TargetingSystem Targeting(Component weapon, Type targeting)
	{
		GameObject system = Child("targeting", weapon, targeting);
		LineRenderer line = (LineRenderer)Child("target line", system.transform, typeof(LineRenderer)).GetComponent(typeof(LineRenderer));
		TargetingSystem targetingSystem = (TargetingSystem)system.GetComponent(targeting);
		targetingSystem.targetEmitters = new LineRenderer[] { line };
		return targetingSystem;
	}

	// The pulse munition prefab: a trigger sphere on the munitions layer (11), flying on its rigidbody.
	public static Pulse PulsePrefab()
	{
		GameObject prefab = Prefab("pulse", 11, typeof(Rigidbody), typeof(SphereCollider), typeof(Pulse));
		prefab.collider.isTrigger = true;
		Pulse pulse = (Pulse)prefab.GetComponent(typeof(Pulse));
		pulse.explosion = Prefab("pulse explosion", 0, typeof(ParticleEmitter));
		pulse.startingSpeed = 20;
		pulse.speed = 0;
		pulse.volatility = pulse.countervolatility = 1;
		return pulse;
	}

	// A pulse cannon's munition, volleys and its two gun ports.
	public static T Cannon<T>(T cannon) where T : component_pulsecannon
	{
		cannon.pulse = PulsePrefab();
		cannon.accuracy = 1;
		cannon.gapBetweenPulses = 0.1f;
		cannon.gapBetweenBursts = 1;
		cannon.ports = Ports(cannon);
		return cannon;
	}

	public static Transform[] Ports(Component weapon)
	{
		Transform[] ports = { Child("port", weapon).transform, Child("port", weapon).transform };
		ports[0].localPosition = new Vector3(0.5f, 0.3f, 0);
		ports[1].localPosition = new Vector3(0.5f, -0.3f, 0);
		return ports;
	}

	// A part's controls prefab, which the detail scanner shows for the selected part: its title and hull status; the
	// engine's power, half-thrust, reverse and afterburner buttons; the generator's health and energy bars, installed
	// readout, off and info buttons; a weapon's fire button.
	public static GenericControls Controls<T>(string name) where T : GenericControls
	{
		using (Host.Prefabs())
		{
			GenericControls controls = Object(name, null, typeof(T)).GetComponent<T>();
			controls.componentTitle = Text(controls.transform, "title", 0, 4);
			controls.armorStatus = Text(controls.transform, "armor", 4, 4);
			controls.buttonsToHide = new GameObject[0];
			return controls;
		}
	}

	public static GameObject EngineControls()
	{
		GenericControls controls = Controls<GenericControls>("engine controls");
		using (Host.Prefabs())
		{
			PowerButton power = Button<PowerButton>(controls.transform, "power", -2, -2);
			power.controls = controls;
			power.meshFilter = power.GetComponent<MeshFilter>();
			power.disableOtherScripts = new MonoBehaviour[0];
			Button<SetThrust>(controls.transform, "half", 0, -2).percentThrust = 50;
			ReverseThrust reverse = Button<ReverseThrust>(controls.transform, "reverse", 2, -2);
			reverse.controls = controls;
			reverse.filter = reverse.GetComponent<MeshFilter>();
			reverse.activeColor = Color.green;
			AfterburnerControl burner = Button<AfterburnerControl>(controls.transform, "afterburner", 4, -2);
			burner.controls = controls;
			burner.filter = burner.GetComponent<MeshFilter>();
			burner.activeColor = Color.green;
		}
		return controls.gameObject;
	}

	public static GameObject GeneratorControls()
	{
		GeneratorControls controls = (GeneratorControls)Controls<GeneratorControls>("generator controls");
		using (Host.Prefabs())
		{
			controls.healthBar = Gui(controls.transform, "health", -4, 0).transform;
			controls.energyBar = Gui(controls.transform, "energy", -3, 0).transform;
			controls.energyText = Text(controls.energyBar, "percent", 0, 0);
			EnergyBar bar = Gui(controls.transform, "bar", -1, 0, typeof(EnergyBar)).GetComponent<EnergyBar>();
			bar.subText = Text(bar.transform, "percent", 0, 0);
			PowerButtonForText installed = Gui(controls.transform, "installed", 1, 0, typeof(PowerButtonForText)).GetComponent<PowerButtonForText>();
			installed.textReadout = Text(installed.transform, "readout", 0, 0);
			GenericButton off = Button<GenericButton>(controls.transform, "off", 3, 0);
			off.message = "PowerDown";
			off.info = Text(off.transform, "label", 0, 0);
			Button<ComponentInfoButton>(controls.transform, "info", 5, 0).controls = controls;
		}
		return controls.gameObject;
	}

	public static GameObject WeaponControls()
	{
		GenericControls controls = Controls<GenericControls>("weapon controls");
		using (Host.Prefabs())
		{
			FireButton fire = Button<FireButton>(controls.transform, "fire", 0, -2);
			fire.controls = controls;
			fire.meshFilter = fire.GetComponent<MeshFilter>();
		}
		return controls.gameObject;
	}

	// A part as the shipyard stocks and fits it, a Supersystem named "supsystem_<kind>" (its Supersystem first, as the
	// prefab holds it) with its controls: under a hull at a local point (layer 9), or with no hull a stock prefab (call
	// inside Host.Prefabs()).
	public static T Fitting<T>(Transform hull, string kind, Vector3 at, GameObject controls) where T : ship_component
	{
		T part = Solid("supsystem_" + kind, hull, at.x, at.y, 1, hull != null ? 9 : 0, typeof(Supersystem), typeof(Damageable), typeof(T)).GetComponent<T>();
		part.controls = controls;
		return part;
	}

	public static component_generator Generator(Transform hull, Vector3 at)
	{
		component_generator generator = Fitting<component_generator>(hull, "Generator", at, GeneratorControls());
		generator.energyBankCapacity = 400;
		generator.energyRefresh = 100;
		return generator;
	}

	public static component_engine Engine(Transform hull, Vector3 at)
	{
		component_engine engine = Fitting<component_engine>(hull, "Engine", at, EngineControls());
		engine.thrust = 20;
		return engine;
	}

	public static component_sensor Sensor(Transform hull, Vector3 at, float radius)
	{
		return SensorField(Fitting<component_sensor>(hull, "Sensor", at, Controls<GenericControls>("sensor controls").gameObject), radius);
	}

	// A pulse turret: a pulse cannon that slews to the target its targeting system picks; it fits a socket turned any way.
	public static component_pulseturret Turret(Transform hull, Vector3 at)
	{
		component_pulseturret turret = Cannon(Fitting<component_pulseturret>(hull, "Pulse Turret", at, WeaponControls()));
		Targeting(turret, typeof(TargetingSystem));
		turret.GetComponent<Supersystem>().rotatable = true;
		turret.rotationSpeed = 60;
		turret.arcLength = 360;
		return turret;
	}

	// A socket of the ship's hull at a local x.
	public static Socket Socket(ShipInfo ship, float x)
	{
		return Solid("socket", ship.transform.Find("hull"), x, 0, 1, 9, typeof(AudioSource), typeof(Socket)).GetComponent<Socket>();
	}

	// A fleet's ship as the levels hold it, a corvette: on a 4 x 4 hull, a generator, an engine, a sensor of that range
	// and a pulse turret, or in the shipyard an empty socket that fits a turret there, facing ahead.
	public static ShipAI Warship(string name, GameObject fleet, Vector3 position, float sensorRange, bool armed = true)
	{
		ShipAI ship = FleetShip(name, fleet, position);
		ship.GetComponent<ShipInfo>().shipClass = "Corvette";
		Transform hull = ship.transform.Find("hull");
		((BoxCollider)hull.collider).size = new Vector3(4, 4, 1);
		hull.rigidbody.drag = 2;
		Generator(hull, new Vector3(-0.5f, 1.2f, 0));
		Engine(hull, new Vector3(-1.5f, 0, 0));
		Sensor(hull, new Vector3(-0.5f, -1.2f, 0), sensorRange);
		if (armed) Turret(hull, new Vector3(1, 0, 0));
		else Socket(ship.GetComponent<ShipInfo>(), 0.5f).transform.localRotation = Quaternion.Euler(0, 0, 180);
		return ship;
	}

	// The scene hub every level holds, the least that the HUD scripts look up: a ProjectInfo (player faction, interface
	// sound source, materials; Escape's UniversalKeystrokes beside it) pointing at the main camera (tagged, CameraControl and its two grids), the GUI camera (layer 8, far from the
	// world), the Selector, the Console (its message template is a prefab, its objective text in the scene), the time
	// buttons and the fader. Built in a scene scope of its own (nested in the caller's, if any); set more fields (target
	// camera, shelf) on the result inside the caller's Host.Scene() before it ends.
	public static ProjectInfo Hub(Faction faction = Faction.provenance)
	{
		using (Host.Scene())
		{
			GameObject main = Object("Main Camera", null, typeof(Camera), typeof(CameraControl));
			main.tag = "MainCamera";
			main.transform.position = new Vector3(0, 0, -100);
			main.camera.orthographicSize = 100;
			CameraControl control = (CameraControl)main.GetComponent(typeof(CameraControl));
			control.grid1 = (GridManager)Object("Grid", null, typeof(GridManager)).GetComponent(typeof(GridManager));
			control.grid2 = (GridManager)Object("Grid 2", null, typeof(GridManager)).GetComponent(typeof(GridManager));
			control.grid1.gridExtents = control.grid2.gridExtents = 200;
			control.grid1.gridSpacing = 10;
			control.grid2.gridSpacing = 50;
			control.grid1.gridMaterial = new Material();
			control.grid2.gridMaterial = new Material();
			GameObject gui = Object("GUI Camera", null, typeof(Camera));
			gui.layer = 8;
			gui.transform.position = new Vector3(5000, 5000, 0);
			gui.camera.orthographicSize = 10;
			gui.camera.depth = 1;
			Selector selector = (Selector)Object("Selector", null, typeof(Selector)).GetComponent(typeof(Selector));
			selector.mainCameraControl = (CameraControl)main.GetComponent(typeof(CameraControl));
			Console console = (Console)Object("Console", gui.transform, typeof(Console)).GetComponent(typeof(Console));
			using (Host.Prefabs())
				console.originalText = (TimedText)Object("message", null, typeof(TextMesh), typeof(TimedText)).GetComponent(typeof(TimedText));
			console.objectiveText = (TextMesh)Object("objective", console.transform, typeof(TextMesh), typeof(AudioSource)).GetComponent(typeof(TextMesh));
			console.maxNumberOfMessages = 5;
			console.verticalSeparation = 0.5f;
			TimeButton time = (TimeButton)Object("TimeButtons", gui.transform, typeof(TimeButton)).GetComponent(typeof(TimeButton));
			time.guiCamera = gui.camera;
			GameObject[] buttons = new GameObject[4];
			string[] names = { "0x", "1x", "2x", "4x" };
			for (int i = 0; i < 4; i++)
			{
				buttons[i] = Object(names[i], time.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
				buttons[i].layer = 8;
				((MeshFilter)buttons[i].GetComponent(typeof(MeshFilter))).sharedMesh = Quad(0.5f);
			}
			time.zeroXButton = buttons[0]; time.oneXButton = buttons[1]; time.twoXButton = buttons[2]; time.fourXButton = buttons[3];
			FadeGUITexture fader = (FadeGUITexture)Object("Fader", null, typeof(GUITexture), typeof(AudioSource), typeof(FadeGUITexture)).GetComponent(typeof(FadeGUITexture));
			ProjectInfo hub = (ProjectInfo)Object("ProjectInfo", null, typeof(AudioSource), typeof(ProjectInfo), typeof(UniversalKeystrokes)).GetComponent(typeof(ProjectInfo));
			hub.faction = faction;
			hub.selectorObject = selector;
			hub.guiCameraObject = gui.camera;
			hub.consoleObject = console;
			hub.timeButtons = time;
			hub.faderObject = fader;
			hub.thisAudioSourceObject = hub.audio;
			hub.solidMaterial = new Material();
			hub.transparentMaterial = new Material();
			return hub;
		}
	}

	// The space HUD's target camera and the selector's detail scanner (columns, scroll buttons, empty message), the least
	// TargetCamera and DetailScanner look up, on the hub. Call inside the caller's Host.Scene(), after Hub().
	public static TargetCamera TargetCamera(ProjectInfo hub)
	{
		Transform gui = hub.guiCameraObject.transform;
		DetailScanner scanner = (DetailScanner)Object("DetailScanner", gui, typeof(MeshFilter), typeof(MeshRenderer), typeof(DetailScanner)).GetComponent(typeof(DetailScanner));
		((MeshFilter)scanner.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(4f);
		scanner.leftColumn = (TextMesh)Object("leftColumn", scanner.transform, typeof(TextMesh)).GetComponent(typeof(TextMesh));
		scanner.rightColumn = (TextMesh)Object("rightColumn", scanner.transform, typeof(TextMesh)).GetComponent(typeof(TextMesh));
		scanner.upButton = (ScrollButton)Object("up", scanner.transform, typeof(MeshFilter), typeof(ScrollButton)).GetComponent(typeof(ScrollButton));
		scanner.downButton = (ScrollButton)Object("down", scanner.transform, typeof(MeshFilter), typeof(ScrollButton)).GetComponent(typeof(ScrollButton));
		scanner.leftButton = Object("leftButton", scanner.transform);
		scanner.emptyMessage = Object("Empty", scanner.transform, typeof(TextMesh));
		hub.selectorObject.detailScanner = scanner;
		Transform frame = Object("Scanner Frame", gui).transform;
		frame.localPosition = new Vector3(-13, 10, 5);
		frame.localScale = new Vector3(4, 3, 1);
		GameObject top = Object("TopScanner", frame, typeof(MeshFilter), typeof(MeshRenderer));
		Object("Empty Scanner", top.transform, typeof(MeshRenderer));
		Object("Info Button", top.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
		TargetCamera camera = (TargetCamera)Object("Target Camera", null, typeof(Camera), typeof(TargetCamera)).GetComponent(typeof(TargetCamera));
		camera.scannerFrame = frame;
		camera.targetLabel = (TextMesh)Object("Target Label", frame, typeof(TextMesh)).GetComponent(typeof(TextMesh));
		camera.mainSelector = hub.selectorObject;
		hub.targetCameraObject = camera;
		return camera;
	}

	// The HUD around the hub: the target camera and detail scanner (TargetCamera()), the target camera over the GUI camera
	// and as wide, so that its viewport (up to the scanner frame) keeps to the screen's top left; the scanner's rows (a row
	// prefab whose name and status columns select and toggle the part), scroll buttons and info button; the time
	// buttons' collider and the selection corners. Call inside Host.Scene(), after Hub().
	public static TargetCamera Hud(ProjectInfo hub)
	{
		Camera gui = hub.guiCameraObject;
		Selector selector = hub.selectorObject;
		TargetCamera targetCamera = TargetCamera(hub);
		targetCamera.transform.position = gui.transform.position;
		targetCamera.camera.orthographicSize = gui.orthographicSize;
		Transform time = hub.timeButtons.transform;
		time.localPosition += Vector3.forward * 10;
		time.gameObject.layer = 8;
		((BoxCollider)time.gameObject.AddComponent(typeof(BoxCollider))).size = new Vector3(1, 1, 2);
		DetailScanner scanner = selector.detailScanner;
		scanner.transform.localPosition = new Vector3(-11, 6, 10);
		scanner.verticalSeparation = 1.5f;
		foreach (ScrollButton button in new[] { scanner.upButton, scanner.downButton })
		{
			button.gameObject.AddComponent(typeof(BoxCollider));
			button.gameObject.layer = 8;
			button.scrollableObject = scanner.gameObject;
		}
		scanner.upButton.transform.localPosition = new Vector3(6, 3, 0);
		scanner.downButton.transform.localPosition = new Vector3(6, -5, 0);
		scanner.upButton.scrollBackward = scanner.downButton.scrollForward = true;
		GameObject info = targetCamera.scannerFrame.Find("TopScanner/Info Button").gameObject;
		((ShipInfoButton)info.AddComponent(typeof(ShipInfoButton))).targetCamera = targetCamera;
		info.layer = 8;
		info.transform.position = new Vector3(5005, 5003, 10);
		using (Host.Prefabs())
		{
			selector.selectionShape = Object("selection", null, typeof(MeshFilter));
			RowControls row = Gui(null, "row", 0, 0, typeof(MeshFilter), typeof(RowControls)).GetComponent<RowControls>();
			row.background = row.GetComponent<MeshFilter>();
			row.leftColumn = Button<TextMesh>(row.transform, "name", 0, 0);
			row.rightColumn = Button<TextMesh>(row.transform, "status", 3, 0);
			row.leftColumn.gameObject.AddComponent<SendMessageUp>().message = "SelectThisComponent";
			row.rightColumn.gameObject.AddComponent<SendMessageUp>().message = "ToggleThisComponent";
			scanner.defaultRowControls = row;
		}
		return targetCamera;
	}

	// The shelf under the GUI camera, on the hub: frames Frame1..Frame6 (ShelfLoader), labels, scroll buttons, the ship and
	// component view toggles and the save button (in space, sending JumpInAll, shown once a ghost waits); docked, the ship
	// chooser (SelectShipFromShipyard), which answers the save button's question.
	public static ShipyardShelf Shelf(ProjectInfo hub, bool docked)
	{
		ShipyardShelf shelf = Object("Shelf", hub.guiCameraObject.transform, typeof(ShipyardShelf)).GetComponent<ShipyardShelf>();
		shelf.transform.localPosition = new Vector3(0, -6, 10);
		hub.shipyardShelfObject = shelf;
		for (int i = 1; i <= 6; i++) Solid("Frame" + i, shelf.transform, 2 * i - 7, 0, 2, 8, typeof(ShelfLoader));
		using (Host.Prefabs()) shelf.labelPrefab = Object("label", null, typeof(TextMesh));
		shelf.labelLineLength = 12;
		shelf.nextButton = Solid("next", shelf.transform, 8, 0, 1, 8, typeof(ScrollButton));
		shelf.prevButton = Solid("prev", shelf.transform, -8, 0, 1, 8, typeof(ScrollButton));
		shelf.nextButton.GetComponent<ScrollButton>().scrollableObject = shelf.gameObject;
		shelf.nextButton.GetComponent<ScrollButton>().scrollForward = true;
		shelf.prevButton.GetComponent<ScrollButton>().scrollableObject = shelf.gameObject;
		shelf.prevButton.GetComponent<ScrollButton>().scrollBackward = true;
		Solid("Ship Selection Button", shelf.transform, -10, 3, 1, 8, typeof(ToggleButton));
		Solid("Component Button", shelf.transform, -8, 3, 1, 8, typeof(ToggleButton));
		shelf.saveButton = Solid("Save Button", shelf.transform, 10, 3, 1, 8, typeof(ToggleButton)).GetComponent<ToggleButton>();
		if (docked) Solid("Ship Choice", shelf.transform, 10, 5, 1, 8, typeof(SelectShipFromShipyard));
		else
		{
			shelf.saveButton.messageToSendUp = "JumpInAll";
			shelf.saveButton.gameObject.active = false;
		}
		return shelf;
	}

	// The "msgwindow" prefab every dialog is built from, registered under that name: a 13 x 8 window quad on layer 12,
	// which the Selector's GUI ray hits even while a dialog has the GUI (layer 8) switched off (SpawnDialog,
	// DialogDestroy closing it on a click, its typing sound, a collider), the "title" and "text"
	// GUITexts, the "next", "prev", "yes" and "no" buttons, and the "input" field (DialogInput, its "cursor", an "accept"
	// button sending it Accept).
	public static GameObject MessageWindowPrefab()
	{
		using (Host.Prefabs())
		{
			GameObject window = GuiPanel("msgwindow", null, new Vector3(0, 0, 0), 13f, 8f, typeof(AudioSource), typeof(SpawnDialog), typeof(DialogDestroy));
			SpawnDialog dialog = (SpawnDialog)window.GetComponent(typeof(SpawnDialog));
			dialog.destroyButton = (DialogDestroy)window.GetComponent(typeof(DialogDestroy));
			((GUIText)Object("title", window.transform, typeof(GUIText)).GetComponent(typeof(GUIText))).text = " ";
			Object("text", window.transform, typeof(GUIText));
			dialog.nextButton = (DialogNext)GuiPanel("next", window.transform, new Vector3(5.5f, -3.5f, -0.1f), 1f, 0.6f, typeof(DialogNext)).GetComponent(typeof(DialogNext));
			dialog.prevButton = (DialogPrev)GuiPanel("prev", window.transform, new Vector3(-5.5f, -3.5f, -0.1f), 1f, 0.6f, typeof(DialogPrev)).GetComponent(typeof(DialogPrev));
			dialog.yesButton = (DialogChoice)GuiPanel("yes", window.transform, new Vector3(2.5f, -3.5f, -0.1f), 1f, 0.6f, typeof(DialogChoice)).GetComponent(typeof(DialogChoice));
			dialog.yesButton.isYes = true;
			dialog.noButton = (DialogChoice)GuiPanel("no", window.transform, new Vector3(4f, -3.5f, -0.1f), 1f, 0.6f, typeof(DialogChoice)).GetComponent(typeof(DialogChoice));
			GameObject input = Object("input", window.transform, typeof(TextMesh), typeof(MeshRenderer), typeof(DialogInput));
			input.transform.localPosition = new Vector3(-5f, -2.5f, -0.1f);
			dialog.inputField = (DialogInput)input.GetComponent(typeof(DialogInput));
			dialog.inputField.dialog = dialog;
			dialog.inputField.inputCursor = Object("cursor", input.transform).transform;
			SendMessageToTarget accept = (SendMessageToTarget)GuiPanel("accept", input.transform, new Vector3(5f, -1f, 0), 1f, 0.6f, typeof(SendMessageToTarget)).GetComponent(typeof(SendMessageToTarget));
			accept.target = input;
			accept.message = "Accept";
			foreach (Component part in window.GetComponentsInChildren(typeof(Transform))) part.gameObject.layer = 12;
			Host.RegisterPrefab("msgwindow", window);
			return window;
		}
	}

	// The prefabs a ship in a space level loads by name: "navTarget", its nav line (NavlineManager drawing through its
	// LineRenderer, a MeshFilter for the target triangle; on layer 10, which clicks reach and munitions and sensors
	// pass), and each faction's nav symbol "<faction>_symbol".
	public static void NavTargetPrefabs()
	{
		using (Host.Prefabs())
		{
			GameObject nav = Object("navTarget", null, typeof(MeshFilter), typeof(LineRenderer), typeof(NavlineManager));
			((MeshFilter)nav.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(1f);
			nav.layer = 10;
			Host.RegisterPrefab("navTarget", nav);
			foreach (string faction in Enum.GetNames(typeof(Faction)))
			{
				GameObject symbol = Object(faction + "_symbol", null, typeof(MeshFilter), typeof(MeshRenderer));
				((MeshFilter)symbol.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(1f);
				Host.RegisterPrefab(faction + "_symbol", symbol);
			}
		}
	}

	// The two jump flares SpaceInfo.JumpIn loads by name ("Jump Flare 1", "Jump Flare 2"): a quad growing and shrinking
	// over the hull through ScaleAtRate.
	public static void JumpFlarePrefabs()
	{
		using (Host.Prefabs())
			for (int i = 1; i <= 2; i++)
			{
				GameObject flare = Object("Jump Flare " + i, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(ScaleAtRate));
				((MeshFilter)flare.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(1f);
				Host.RegisterPrefab(flare.name, flare);
			}
	}

	// The marker a player's weapon leaves where it is told to fire, "targetX".
	public static void TargetMarkerPrefab()
	{
		GameObject marker = Prefab("targetX", 0, typeof(MeshFilter), typeof(MeshRenderer));
		marker.GetComponent<MeshFilter>().sharedMesh = Quad(1);
		Host.RegisterPrefab("targetX", marker);
	}

	// The heading handle of a ghost ship in space, "ghostTarget" (GhostlineManager drawing through its LineRenderer).
	public static void GhostTargetPrefab()
	{
		using (Host.Prefabs())
		{
			GameObject heading = Object("ghostTarget", null, typeof(MeshFilter), typeof(LineRenderer), typeof(GhostlineManager));
			heading.GetComponent<MeshFilter>().sharedMesh = Quad(1);
			Host.RegisterPrefab("ghostTarget", heading);
		}
	}

	// The title screen, where leaving a level leads: a main camera, the fader, "Quit" (2 units below the centre) and
	// "Continue" (2 above, its flare starting the saved level, or the first), each with its label.
	public static FlareAntifog Title(string firstLevel)
	{
		using (Host.Scene())
		{
			Object("Main Camera", null, typeof(Camera)).tag = "MainCamera";
			Camera.main.transform.position = new Vector3(0, 0, -10);
			Solid("Quit", null, 0, -2, 1, 0, typeof(Quit), typeof(TextMesh)).GetComponent<TextMesh>().text = "QUIT";
			FlareAntifog flare = Solid("Continue", null, 0, 2, 1, 0, typeof(FlareAntifog), typeof(TextMesh)).GetComponent<FlareAntifog>();
			flare.GetComponent<TextMesh>().text = "CONTINUE";
			flare.antiFog = Object("Fog", null, typeof(ParticleAnimator)).GetComponent<ParticleAnimator>();
			flare.firstLevel = firstLevel;
			flare.fader = Object("Fader", null, typeof(GUITexture), typeof(FadeGUITexture)).GetComponent<FadeGUITexture>();
			return flare;
		}
	}

	// The ship explosion prefab (ProjectInfo.shipExplosionObject): a quad scaled to the lost hull.
	public static GameObject ShipExplosion()
	{
		using (Host.Prefabs())
		{
			GameObject explosion = Object("Ship Explosion", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(EnergyImpact));
			((MeshFilter)explosion.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(1f);
			return explosion;
		}
	}
}
