using System.Collections;
using UnityEngine;
using Xunit;

// play/'s levels (issue 9), loaded by name through Levels.Load as play/ loads them and played through clicks at the
// screen points the cameras show things at.
public class PlayTests
{
	static Vector3 At(Camera camera, Transform shown) { return ShipyardTests.At(camera, shown.position); }

	[Fact]
	public void TheShipFittedInTheShipyardIsLaunchedIntoTheSpaceLevelsFleetAndHitsTheEnemyThere()
	{
		Host.Reset();
		Host.Output = null;
		SpaceInfo.shipsList = new ArrayList();
		SpaceInfo.sceneShips = new ShipInfo[0];
		SpaceInfo.numberOfActiveFriendlies = 0;
		Host.LevelLoader = Levels.Load;
		Host.LoadLevel("shipyard_level_1");
		Host.Run(0.1f);
		Transform shelf = ProjectInfo.shipyardShelf.transform;
		ShipInfo aster = GameObject.FindWithTag("current_ship").GetComponent<ShipInfo>();
		DialogTests.Click(shelf.Find("Component Button").gameObject);
		ShipyardTests.Drag(At(ProjectInfo.guiCamera, shelf.Find("supsystem_Pulse Turret")), At(Camera.main, aster.hull.Find("socket")));
		DialogTests.Click(shelf.Find("Launch").gameObject);
		Host.Run(6f);
		// SaveChildren hands the kept ship to the space level's fleet, in the place of its standby Aster.
		Assert.Equal("space_level_1", Application.loadedLevelName);
		Assert.Same(GameObject.Find("Winter").transform.parent, aster.transform.parent);
		Assert.Equal(new Vector3(-40, -5, 0), aster.hull.position);
		Assert.Contains(aster, SpaceInfo.FindShipsInScene(Faction.provenance));
		Assert.NotNull(aster.hull.GetComponentInChildren(typeof(component_pulseturret)));
		// Its nav line dragged toward the enemy, it closes in until its sensor sees the Raider, and its turret hits it.
		ShipyardTests.Drag(At(Camera.main, aster.navline.transform), ShipyardTests.At(Camera.main, new Vector3(5, 3, 0)));
		Host.Run(10f);
		Damageable raider = GameObject.Find("Raider").GetComponent<ShipInfo>().Damage();
		Assert.Equal(9, raider.gameObject.layer);
		Assert.True(raider.hitPoints < 100);
		Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors));
	}
}
