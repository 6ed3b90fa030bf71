/*
 * Builds camera scenes in code and drives them through the host's frame loop. Each test makes a
 * level, then creates and wires objects inside a Host.Scene block. It advances frames with
 * Host.Step or Host.Run while feeding mouse, button and axis input. It checks transforms,
 * orthographic sizes, grid colours and mesh widths. Every test ends by requiring that nothing was
 * logged as an error.
 */
using UnityEngine;
using Xunit;

// The main camera's control and grids, and the objects placed by cameras (PLAN.md job 23).
public class CameraTests
{
	/// <summary>
	/// Makes a grid with extents 10 and a material of its own in the given colour, so a test can
	/// read back how that colour is changed later.
	/// </summary>
	static GridManager Grid(string name, Color color)
	{
		GridManager grid = (GridManager)Build.Object(name, null, typeof(GridManager)).GetComponent(typeof(GridManager));
		grid.gridExtents = 10;
		grid.gridMaterial = new Material();
		grid.gridMaterial.color = color;
		return grid;
	}

	/// <summary>
	/// Takes the width of one grid line as the x gap between the first two vertices of the mesh the
	/// grid built. It relies on those two vertices being the two sides of one line.
	/// </summary>
	static float LineWidth(GridManager grid)
	{
		Vector3[] vertices = ((MeshFilter)grid.GetComponent(typeof(MeshFilter))).sharedMesh.vertices;
		return vertices[1].x - vertices[0].x;
	}

	/// <summary>
	/// Fails and lists every message in Host.errors, so a test also fails when the code under test
	/// only logs an error.
	/// </summary>
	static void NoErrors() { Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors)); }

	[Fact]
	public void CameraPansOnEmptySpaceZoomsWithinLimitsSwitchesGridsAndPansToAShip()
	{
		CameraControl control;
		GridManager near, far;
		Transform ship;
		Build.NewLevel("space_camera");
		using (Host.Scene())
		{
			// The control comes from the faction hub's selector, and both grids are handed to it
			// before the first frame runs.
			control = (CameraControl)Build.Hub(Faction.providence).selectorObject.mainCameraControl;
			control.grid1 = near = Grid("Grid 1", Color.green);
			control.grid2 = far = Grid("Grid 2", Color.green);
			ship = Build.Object("ship").transform;
			ship.position = new Vector3(300, -200, 0);
		}
		Camera camera = control.camera;
		Host.Step();
		// Dragged an eighth of the screen's height right on empty space, the view (200 units high) moves 25 units left.
		Host.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		Host.SetButton("Primary", true);
		Host.Step();
		Host.SetMousePosition(new Vector3(Screen.width / 2 + Screen.height / 8f, Screen.height / 2, 0));
		Host.Step();
		Host.SetButton("Primary", false);
		Host.Step();
		// Only x moved: y stays 0 and z stays at -100, the depth that later assertions pair with a
		// size of 100 (z is -1300 at size 1300).
		Assert.True(new Vector3(-25, 0, -100) == control.transform.position, control.transform.position.ToString());
		Host.SetButton("Zoom In", true);
		Host.Run(0.5f);
		Host.SetButton("Zoom In", false);
		Host.Run(1f);
		float size = camera.orthographicSize;
		// Zoom In is held for half a second and the view is then left to settle for a second. This
		// takes the size from 100 into the band from 90 to 99, and the camera comes nearer than
		// -100 with it.
		Assert.InRange(size, 90f, 99f);
		Assert.True(control.transform.position.z > -100f);
		// Grid one fades as the view grows towards the switch at 1000, grid two takes what it loses; lines keep their width on screen.
		Assert.True(Color.green * (1 - size / 900f) == near.renderer.material.color);
		Assert.True(Color.green * (size / 900f) == far.renderer.material.color);
		Assert.Equal(0.5f * size / 100f, LineWidth(near), 3);
		// The wheel is held at -1 for 0.2 seconds. The size goes past the switch at 1000 and ends
		// at exactly 1300, with z at -1300 and grid one switched off.
		Host.SetAxis("Mouse ScrollWheel", -1);
		Host.Run(0.2f);
		Host.SetAxis("Mouse ScrollWheel", 0);
		Host.Step();
		Assert.Equal(1300f, camera.orthographicSize);
		Assert.Equal(-1300f, control.transform.position.z);
		Assert.False(near.gameObject.active);
		// Within 2.5 seconds, PanTo brings x and y onto the ship's (300, -200) and leaves the
		// depth of -1300 unchanged.
		control.PanTo(ship);
		Host.Run(2.5f);
		Assert.Equal(new Vector3(300, -200, -1300), control.transform.position);
		NoErrors();
	}

	[Fact]
	public void PositionersHoldTheirPlacesByTheirCameras()
	{
		Camera main, background;
		Transform nebula, panel, pointer, label, marker, ship;
		Build.NewLevel("space_camera");
		using (Host.Scene())
		{
			// The main camera sits 100 units back with a size of 30, so its view is 60 units high.
			main = Build.Object("Main Camera", null, typeof(Camera)).camera;
			main.tag = "MainCamera";
			main.transform.position = new Vector3(0, 0, -100);
			main.orthographicSize = 30;
			background = Build.Object("Background Camera", null, typeof(Camera), typeof(BackgroundCamera)).camera;
			((BackgroundCamera)background.GetComponent(typeof(BackgroundCamera))).matchCamerasSize = main;
			nebula = Build.Object("nebula", null, typeof(NebulaPositioner)).transform;
			nebula.position = new Vector3(0, 0, 500);
			((NebulaPositioner)nebula.GetComponent(typeof(NebulaPositioner))).referenceCamera = main;
			panel = Build.Object("left panel", main.transform, typeof(ShipyardLeftPositioner)).transform;
			Transform pointers = Build.Object("pointers").transform;
			pointer = Build.Object("pointer", pointers).transform;
			pointer.gameObject.layer = 8;
			pointer.position = new Vector3(1, 2, 3);
			((ShipyardLeftPositioner)panel.GetComponent(typeof(ShipyardLeftPositioner))).tutorialPointers = pointers;
			ship = Build.Object("ship").transform;
			label = Build.Object("label", null, typeof(MatchPositionToTarget)).transform;
			label.position = new Vector3(0, 0, -7);
			((MatchPositionToTarget)label.GetComponent(typeof(MatchPositionToTarget))).target = ship;
			marker = Build.Object("marker", null, typeof(Constrain2D)).transform;
			marker.position = new Vector3(0, 0, 4);
		}
		// Top left of a view 30 units high by the screen's aspect.
		float left = -30f * Screen.width / Screen.height;
		// The nebula takes the view's top left corner but keeps its own depth of 500. The panel, a
		// child of the camera, goes to the same corner at depth 10.
		Assert.True(new Vector3(left, 30, 500) == nebula.position);
		Assert.True(new Vector3(left, 30, 10) == panel.position);
		// The pointer moves as the panel did, from the camera's place.
		Assert.True(new Vector3(left + 1, 32, 113) == pointer.position);
		Host.Step();
		// These changes are made after the first frame, so the next step shows which positioners
		// keep following.
		main.orthographicSize = 50;
		ship.position = new Vector3(5, 6, 0);
		marker.position = new Vector3(8, 9, 20);
		marker.rotation = Quaternion.Euler(30, 40, 50);
		Host.Step();
		// The background camera copies the new size of 50, and the label follows the ship's x and
		// y but keeps its z of -7. The marker takes its new x and y but keeps its first z of 4,
		// and it is turned back to face along world forward.
		Assert.Equal(50f, background.orthographicSize);
		Assert.Equal(new Vector3(5, 6, -7), label.position);
		Assert.Equal(new Vector3(8, 9, 4), marker.position);
		Assert.Equal(0f, Vector3.Angle(marker.forward, Vector3.forward), 2);
		NoErrors();
	}
}
