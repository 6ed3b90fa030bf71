using System.Collections;
using UnityEngine;
using Xunit;

// play/'s levels (issue 9), loaded by name through Levels.Load as play/ loads them: the shipyard's launch button leads
// to the space level, which takes the player's ship into its fleet (fitting and fighting are the shipyard's and the
// weapons' tests).
public class PlayTests
{
	static void Load(string level)
	{
		Host.Reset();
		Host.Output = null;
		SpaceInfo.shipsList = new ArrayList();
		SpaceInfo.sceneShips = new ShipInfo[0];
		SpaceInfo.numberOfActiveFriendlies = 0;
		Host.LevelLoader = Levels.Load;
		Host.LoadLevel(level);
		Host.Run(0.1f);
	}

	[Fact]
	public void TheShipyardsShipIsCarriedIntoTheSpaceLevelsFleet()
	{
		Load("shipyard_level_1");
		ShipInfo aster = GameObject.FindWithTag("current_ship").GetComponent<ShipInfo>();
		DialogTests.Click(ProjectInfo.shipyardShelf.transform.Find("Launch").gameObject);
		for (int i = 0; i < 500 && Application.loadedLevelName != "space_level_1"; i++) Host.Step();
		Assert.Equal("space_level_1", Application.loadedLevelName);
		// As the space level loads, SaveChildren hands the kept ship to its fleet in the place of its standby Aster; it is
		// the player's now, so its AI doesn't jump it out for want of a weapon.
		Assert.Same(GameObject.Find("Winter").transform.parent, aster.transform.parent);
		Assert.Equal(new Vector3(-40, -5, 0), aster.hull.position);
		Host.Run(2f);
		Assert.True(aster != null);
		Assert.Contains(aster, SpaceInfo.FindShipsInScene(Faction.provenance));
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}

	// The space level's ships as their prefabs hold them: parts with their controls, a ship class with its info text, and
	// a part's Supersystem before its script, so that a double click keeps the part selected with its same-named siblings.
	[Fact]
	public void PartsShowTheirControlsTheShipItsClassAndADoubleClickKeepsThePartSelected()
	{
		Load("space_level_1");
		ShipInfo winter = GameObject.Find("Winter").GetComponent<ShipInfo>();
		component_engine engine = (component_engine)winter.hull.GetComponentInChildren(typeof(component_engine));
		DialogTests.Click(winter.hull.gameObject);
		Host.Run(0.6f);
		DialogTests.Click(engine.gameObject);
		Transform controls = ((GenericControls)ProjectInfo.selector.detailScanner.GetComponentInChildren(typeof(GenericControls))).transform;
		Assert.Equal("Engine", controls.Find("title").GetComponent<TextMesh>().text);
		DialogTests.Click(controls.Find("half").gameObject);
		Assert.Equal(0.5f, engine.GetThrottle());
		DialogTests.Click(controls.Find("power").gameObject);
		Assert.False(engine.enabled);

		DialogTests.Click(ProjectInfo.targetCamera.scannerFrame.Find("TopScanner/Info Button").gameObject);
		SpawnDialog info = DialogTests.Open();
		Assert.Contains("escort", DialogTests.Shown(info));
		Assert.Equal(0f, Time.timeScale);
		DialogTests.Click(info.gameObject);
		Host.Run(0.1f);
		Assert.Null(DialogTests.Open());
		Assert.Equal(1f, Time.timeScale);

		Host.Run(0.6f);
		DialogTests.Click(engine.gameObject);
		DialogTests.Click(engine.gameObject);
		Host.Run(0.6f);
		Assert.True(engine.IsSelected());
		Assert.Equal(new object[] { engine }, ProjectInfo.selector.GetSubTargets().ToArray());
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}
}
