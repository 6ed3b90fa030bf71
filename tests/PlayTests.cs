using System.Collections;
using UnityEngine;
using Xunit;

// play/'s levels (issue 9), loaded by name through Levels.Load as play/ loads them: the shipyard's launch button leads
// to the space level, which takes the player's ship into its fleet (fitting and fighting are the shipyard's and the
// weapons' tests).
public class PlayTests
{
	[Fact]
	public void TheShipyardsShipIsCarriedIntoTheSpaceLevelsFleet()
	{
		Host.Reset();
		Host.Output = null;
		SpaceInfo.shipsList = new ArrayList();
		SpaceInfo.sceneShips = new ShipInfo[0];
		SpaceInfo.numberOfActiveFriendlies = 0;
		Host.LevelLoader = Levels.Load;
		Host.LoadLevel("shipyard_level_1");
		Host.Run(0.1f);
		ShipInfo aster = GameObject.FindWithTag("current_ship").GetComponent<ShipInfo>();
		DialogTests.Click(ProjectInfo.shipyardShelf.transform.Find("Launch").gameObject);
		for (int i = 0; i < 500 && Application.loadedLevelName != "space_level_1"; i++) Host.Step();
		Assert.Equal("space_level_1", Application.loadedLevelName);
		// As the space level loads, SaveChildren hands the kept ship to its fleet in the place of its standby Aster (with
		// no weapon fitted, its AI jumps it out half a second later).
		Assert.Same(GameObject.Find("Winter").transform.parent, aster.transform.parent);
		Assert.Equal(new Vector3(-40, -5, 0), aster.hull.position);
		Assert.Contains(aster, SpaceInfo.FindShipsInScene(Faction.provenance));
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}
}
