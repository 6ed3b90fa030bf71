using System;
using UnityEngine;

// Builds what a level's scene file holds, in code, for the tests.
static class Build
{
	public static void NewLevel(string level)
	{
		Host.Reset();
		Host.Output = null;
		Host.LevelLoader = name => true;
		Host.LoadLevel(level);
	}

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

	// The scene hub every level holds, the least that the HUD scripts look up: a ProjectInfo (player faction, interface
	// sound source, materials) pointing at the main camera (tagged, CameraControl and its two grids), the GUI camera (layer 8, far from the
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
			ProjectInfo hub = (ProjectInfo)Object("ProjectInfo", null, typeof(AudioSource), typeof(ProjectInfo)).GetComponent(typeof(ProjectInfo));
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

	// The prefabs a ship in a space level loads by name: "navTarget", its nav line (NavlineManager drawing through its
	// LineRenderer, a MeshFilter for the target triangle), and each faction's nav symbol "<faction>_symbol".
	public static void NavTargetPrefabs()
	{
		using (Host.Prefabs())
		{
			GameObject nav = Object("navTarget", null, typeof(MeshFilter), typeof(LineRenderer), typeof(NavlineManager));
			((MeshFilter)nav.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(1f);
			Host.RegisterPrefab("navTarget", nav);
			foreach (string faction in Enum.GetNames(typeof(Faction)))
			{
				GameObject symbol = Object(faction + "_symbol", null, typeof(MeshFilter), typeof(MeshRenderer));
				((MeshFilter)symbol.GetComponent(typeof(MeshFilter))).sharedMesh = Quad(1f);
				Host.RegisterPrefab(faction + "_symbol", symbol);
			}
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
}
