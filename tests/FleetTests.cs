/*
 * Runs the ship AI, fleet AI, carrier fighters and ship loss through xUnit facts that each rebuild
 * a space level with Space, add fleets and ships inside a Host.Scene() scope, and then advance
 * simulated time with Host.Step and Host.Run before asserting. The helpers build on each other:
 * Ship and Raider put hulls under fleet objects, Part moves a component onto its hull, and Carrier
 * chains Space, FighterPrefab and Part into a bay that already has a target. The SpaceInfo
 * registry and the hub field are static and shared between facts, so each fact must call Space
 * before anything reads them. Every fact ends with NoErrors, so any error logged during the run
 * fails it.
 */
using System.Collections;
using UnityEngine;
using Xunit;

// Ship AI, fleet AI, fighters and ship loss in a space level (PLAN.md jobs 4, 11, 12, 13).
public class FleetTests
{
	/// <summary>
	/// Set only by Space. Hit uses it as the damage source, and the loss test reads its target
	/// camera, so neither works before Space has run.
	/// </summary>
	static ProjectInfo hub;

	// A space level as its scene holds it: the hub with its target camera, SpaceInfo, and the prefabs loaded by name (nav
	// lines, jump flares, the ship explosion).
	static SpaceInfo Space(string level)
	{
		Build.NewLevel(level);
		// The registry fields are static, so without these resets ships and the friendly count
		// from the previous fact would carry into this level.
		SpaceInfo.shipsList = new ArrayList();
		SpaceInfo.sceneShips = new ShipInfo[0];
		SpaceInfo.numberOfActiveFriendlies = 0;
		// The prefabs and the explosion are built before the scene scope opens; the explosion is
		// handed to the hub once the hub exists.
		Build.NavTargetPrefabs();
		Build.JumpFlarePrefabs();
		GameObject explosion = Build.ShipExplosion();
		using (Host.Scene())
		{
			hub = Build.Hub();
			Build.TargetCamera(hub);
			hub.shipExplosionObject = explosion;
			// Returning inside the using still disposes the scene scope, after the SpaceInfo
			// object has been built.
			return (SpaceInfo)Build.Object("SpaceInfo", null, typeof(SpaceInfo)).GetComponent(typeof(SpaceInfo));
		}
	}

	/// <summary>
	/// Replaces the mesh with a square of the given size and returns the same object, so calls can
	/// be chained inside Build.Object expressions.
	/// </summary>
	static GameObject Quad(GameObject go, float size)
	{
		((MeshFilter)go.GetComponent(typeof(MeshFilter))).sharedMesh = Build.Quad(size);
		return go;
	}

	/// <summary>
	/// The failure message lists every logged error, one per line.
	/// </summary>
	static void NoErrors() { Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors)); }

	static GameObject Fleet(string name, string faction) { return Build.Fleet(name, faction); }

	static ShipAI Ship(string name, GameObject fleet, Vector3 position) { return Build.FleetShip(name, fleet, position); }

	// A part under the hull, at the hull (Build.Part leaves it at the world's origin).
	static T Part<T>(ShipAI ship, string name) where T : Component
	{
		T part = Build.Part<T>((ShipInfo)ship.GetComponent(typeof(ShipInfo)), name);
		part.transform.localPosition = Vector3.zero;
		return part;
	}

	// An AI ship fit to fight: a pulse cannon and an engine that needs no power.
	static ShipAI Raider(string name, GameObject fleet, Vector3 position)
	{
		ShipAI raider = Ship(name, fleet, position);
		Part<component_pulsecannon>(raider, "pulse cannon");
		component_engine engine = Part<component_engine>(raider, "engine");
		// A thrust of 10 lets raiders move; the infront fact relies on this to travel more than
		// one unit in 12 seconds.
		engine.thrust = 10;
		engine.powerUse = 0;
		return raider;
	}

	// The fighter prefab a bay launches: FighterInfo and FighterAI at the root; under the hull an engine and a missile bank
	// with two rounds and one gun port.
	static GameObject FighterPrefab()
	{
		// Objects built in this scope act as templates that the bay, or Object.Instantiate in a
		// fact, copies into the scene.
		using (Host.Prefabs())
		{
			GameObject missile = Build.Object("Missile", null, typeof(Rigidbody), typeof(SphereCollider), typeof(Missile));
			// The missile's collider is a trigger, and its range is one.
			missile.collider.isTrigger = true;
			((Missile)missile.GetComponent(typeof(Missile))).range = 1;
			GameObject fighter = Build.Object("Fighter", null, typeof(FighterInfo), typeof(FighterAI));
			((ShipInfo)fighter.GetComponent(typeof(ShipInfo))).turnRate = 5;
			((FighterAI)fighter.GetComponent(typeof(FighterAI))).timeBeforeAttack = 5;
			GameObject hull = Quad(Build.Object("hull", fighter.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(Damageable), typeof(SelectShip), typeof(DontCollideWithMe)), 2f);
			hull.layer = 9;
			hull.rigidbody.drag = 1;
			hull.rigidbody.angularDrag = 2;
			((Damageable)hull.GetComponent(typeof(Damageable))).hitPoints = 20;
			component_engine engine = (component_engine)Quad(Build.Object("engine", hull.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(Damageable), typeof(component_engine)), 0.5f).GetComponent(typeof(component_engine));
			engine.thrust = 2;
			engine.powerUse = 0;
			GameObject bank = Quad(Build.Object("missile bank", hull.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(Damageable), typeof(component_missilebank)), 0.5f);
			component_missilebank missiles = (component_missilebank)bank.GetComponent(typeof(component_missilebank));
			// With two rounds, firing the last round but one means a single shot before the
			// fighter docks.
			missiles.ammunition = 2;
			// A 360-degree arc lets the bank fire at any bearing from the fighter.
			missiles.arcLength = 360;
			missiles.missileType = missile;
			// A single gun port under the bank.
			missiles.gunPorts = new Transform[] { Build.Object("port", bank.transform).transform };
			return fighter;
		}
	}

	// A carrier level: an AI carrier whose fighter bay (its hangared fighter shape under it) holds two fighters, given
	// the generator of a player ship 60 units ahead as its target, as its targeting system would.
	static component_fighterbay Carrier(out ship_component target)
	{
		Space("space_carrier");
		GameObject fighter = FighterPrefab();
		component_fighterbay bay;
		using (Host.Scene())
		{
			// The carrier sits at the origin in the enemy fleet; the bay is a part of its hull.
			bay = Part<component_fighterbay>(Ship("Carrier", Fleet("Enemy Fleet", "providence"), Vector3.zero), "fighter bay");
			bay.fighterShape = Quad(Build.Object("fighter shape", bay.transform, typeof(MeshFilter), typeof(MeshRenderer)), 2f).transform;
			// The hangared fighter shape sits 3 units to the right of the bay; the facts read its
			// renderer to see whether any fighter is in the hangar.
			bay.fighterShape.localPosition = new Vector3(3, 0, 0);
			bay.fighter = fighter;
			bay.numberOfFighters = 2;
			// The player ship is 60 units along x, and its generator becomes the target that
			// launched fighters head for.
			target = Part<component_generator>(Ship("Winter", Fleet("Active Fleet", "provenance"), new Vector3(60, 0, 0)), "generator");
		}
		// One frame lets the new objects start up before the bay is given its target.
		Host.Step();
		bay.SetTarget(target.gameObject);
		return bay;
	}

	// Damage to a ship's hull, as a weapon deals it.
	static void Hit(Component ship, float damage)
	{
		// The ship must have a child named "hull"; damage is dealt from the hull's own position in
		// the +x direction, with the hub as its source.
		Transform hull = ship.transform.Find("hull");
		((Damageable)hull.GetComponent(typeof(Damageable))).ApplyDirectedDamage(damage, 0, hull.position, Vector3.right, hub.gameObject);
	}

	static component_sensor Sensor(ShipAI ship, float radius) { return Build.SensorField(Part<component_sensor>(ship, "sensor"), radius); }

	/// <summary>
	/// Counts only live fighters. Docked or destroyed ones drop out once Unity has destroyed them.
	/// </summary>
	static FighterAI[] Fighters() { return (FighterAI[])Object.FindObjectsOfType(typeof(FighterAI)); }

	static Waypoint Waypoint(string name, Vector3 position)
	{
		GameObject point = Build.Object(name, null, typeof(Waypoint));
		point.tag = "waypoint";
		point.transform.position = position;
		return (Waypoint)point.GetComponent(typeof(Waypoint));
	}

	[Fact]
	public void AIShipFollowsTheNearestKnownEnemyThenMovesOnAlongWaypoints()
	{
		ShipAI raider, winter, autumn;
		Waypoint first, second;
		Space("space_patrol");
		using (Host.Scene())
		{
			GameObject enemies = Fleet("Enemy Fleet", "providence"), players = Fleet("Active Fleet", "provenance");
			raider = Raider("Raider", enemies, Vector3.zero);
			// Winter is 150 units away and Autumn 300, so Winter is the nearest known enemy.
			winter = Ship("Winter", players, new Vector3(150, 0, 0));
			autumn = Ship("Autumn", players, new Vector3(0, 300, 0));
			first = Waypoint("Waypoint A", new Vector3(20, 0, 0));
			second = Waypoint("Waypoint B", new Vector3(-300, 0, 0));
			first.nextWaypoints = new Waypoint[] { second };
			second.nextWaypoints = new Waypoint[0];
			// The first waypoint is 20 units from the raider, inside the 40 units that count as
			// reaching it.
			raider.goal = first.transform;
		}
		Host.Step();
		// Autumn is registered first, so the choice of Winter cannot come from registration order.
		raider.GetFleet().RegisterEnemyShip(autumn);
		raider.GetFleet().RegisterEnemyShip(winter);
		Host.Run(1.1f);
		Assert.Same(winter.GetHull(), raider.GetShipInfo().navline.FollowTarget());
		// With no enemy known, the raider heads for its goal, and being within 40 units of it, on to its link.
		raider.GetFleet().UnregisterEnemyShip(winter);
		raider.GetFleet().UnregisterEnemyShip(autumn);
		Host.Run(1f);
		// The first waypoint's only link is the second, so reaching the first moves the goal on to
		// it.
		Assert.Same(second.transform, raider.GetGoal());
		Assert.Same(second.transform, raider.GetShipInfo().navline.FollowTarget());
		NoErrors();
	}

	/// <summary>
	/// Counts each AI poll and then runs the normal ship behaviour.
	/// </summary>
	public class PolledAI : ShipAI
	{
		public int polls;
		public override void AI() { polls++; base.AI(); }
	}

	[Fact]
	public void AShipKeptIntoTheNextSpaceLevelPollsItsAIOncePerPeriod()
	{
		PolledAI winter;
		Space("space_patrol");
		using (Host.Scene())
		{
			ShipInfo ship = Build.Ship("Winter", "provenance", Vector3.zero);
			ship.transform.parent = Fleet("Active Fleet", "provenance").transform;
			winter = (PolledAI)ship.gameObject.AddComponent(typeof(PolledAI));
		}
		// The fleet object, and the ship under it, survives the level load.
		Object.DontDestroyOnLoad(winter.transform.parent);
		Host.Run(1.5f);
		// The loader builds a hub for the new level and reports success.
		Host.LevelLoader = name => Build.Hub() != null;
		Application.LoadLevel("space_patrol_2");
		Host.Run(1.5f);
		// After 1.5 seconds in the new level the poll count is sampled; three seconds later it
		// must be exactly three higher, one poll per second.
		int polls = winter.polls;
		Host.Run(3f);
		Assert.Equal(polls + 3, winter.polls);
		NoErrors();
	}

	[Fact]
	public void AIShipSkipsFightersDisabledAndFarShipsAndHoldsItsChoiceFourSeconds()
	{
		ShipAI raider, winter, hulk, far, autumn, summer;
		GameObject players;
		Space("space_patrol");
		GameObject fighter = FighterPrefab();
		using (Host.Scene())
		{
			players = Fleet("Active Fleet", "provenance");
			raider = Raider("Raider", Fleet("Enemy Fleet", "providence"), Vector3.zero);
			hulk = Ship("Hulk", players, new Vector3(0, 60, 0));
			far = Ship("Faraway", players, new Vector3(450, 0, 0));
			winter = Ship("Winter", players, new Vector3(200, 0, 0));
			autumn = Ship("Autumn", players, new Vector3(0, -100, 0));
			summer = Ship("Summer", players, new Vector3(-50, 0, 0));
		}
		// The fighter is instantiated from the prefab 30 units away, tagged and parented like a
		// player ship.
		GameObject dart = (GameObject)Object.Instantiate(fighter, new Vector3(30, 0, 0), Quaternion.identity);
		dart.tag = "provenance";
		dart.transform.parent = players.transform;
		Host.Step();
		// The hulk is disabled only after a frame, so it has already started before it is switched
		// off.
		hulk.enabled = false;
		FleetAI fleet = raider.GetFleet();
		// Of the registered enemies, the fighter (30 units) is skipped, the disabled hulk (60) is
		// skipped, and the far ship (450) is out of reach, which leaves Winter at 200.
		foreach (ShipAI enemy in new ShipAI[] { (ShipAI)dart.GetComponent(typeof(FighterAI)), hulk, far, winter }) fleet.RegisterEnemyShip(enemy);
		// Winter is a player ship, so even with the raider registered as an enemy it gets no
		// follow target.
		winter.GetFleet().RegisterEnemyShip(raider);
		Host.Run(1.1f);
		NavlineManager navline = raider.GetShipInfo().navline;
		Assert.Same(winter.GetHull(), navline.FollowTarget());
		// The player's ships are left to the player.
		Assert.Null(winter.GetShipInfo().navline.FollowTarget());
		// A nearer enemy found within four seconds of a choice is not followed; a change after that is.
		fleet.RegisterEnemyShip(autumn);
		Host.Run(4.3f);
		Assert.Same(winter.GetHull(), navline.FollowTarget());
		// Summer is 50 units away, nearer than Winter (200) and Autumn (100), and is registered
		// after the four-second hold has passed.
		fleet.RegisterEnemyShip(summer);
		Host.Run(1f);
		Assert.Same(summer.GetHull(), navline.FollowTarget());
		NoErrors();
	}

	[Fact]
	public void BehindPreferenceHoldsWhileTheTargetIsDeadAhead()
	{
		ShipAI behind, infront;
		Space("space_patrol");
		using (Host.Scene())
		{
			GameObject enemies = Fleet("Enemy Fleet", "providence"), players = Fleet("Active Fleet", "provenance");
			behind = Raider("Behind", enemies, Vector3.zero);
			behind.combatPreference = CombatPreferences.behind;
			infront = Raider("Infront", enemies, new Vector3(0, 300, 0));
			infront.combatPreference = CombatPreferences.infront;
			Ship("Winter", players, new Vector3(60, 0, 0));
			Ship("Autumn", players, new Vector3(60, 300, 0));
		}
		Host.Step();
		// Both raiders share one fleet, so registering every player ship with it gives each raider
		// a target.
		foreach (ShipInfo ship in SpaceInfo.FindShipsInScene(Faction.provenance)) behind.GetFleet().RegisterEnemyShip(ship.shipAI);
		// Each has its target 60 units dead ahead, inside its personal space: the one fighting from behind holds there.
		Host.Run(12f);
		// The position must equal the origin exactly: the behind raider never moves during the 12
		// seconds.
		Assert.Equal(Vector3.zero, behind.GetHull().position);
		Assert.True(infront.GetHull().position.x > 1);
		NoErrors();
	}

	[Fact]
	public void AIShipWithNoWorkingWeaponJumpsOut()
	{
		ShipAI raider;
		component_pulsecannon cannon;
		Space("space_patrol");
		using (Host.Scene())
		{
			// The raider has a cannon but no engine.
			raider = Ship("Raider", Fleet("Enemy Fleet", "providence"), Vector3.zero);
			cannon = Part<component_pulsecannon>(raider, "pulse cannon");
		}
		Host.Run(1.5f);
		FleetAI fleet = raider.GetFleet();
		Assert.Contains(raider, fleet.GetShipsInFleet());
		// Powering down the only weapon leaves the raider with nothing that works.
		cannon.PowerDown();
		Host.Run(1f);
		Assert.DoesNotContain(raider, fleet.GetShipsInFleet());
		// The jump shows as two ScaleAtRate objects in the scene.
		Assert.Equal(2, Object.FindObjectsOfType(typeof(ScaleAtRate)).Length);
		Host.Run(0.5f);
		// Unity's overloaded == makes a destroyed object compare equal to null, which is why the
		// check uses == rather than Assert.Null. The same holds wherever a fighter is checked this
		// way.
		Assert.True(raider == null);
		NoErrors();
	}

	[Fact]
	public void FleetSeesEnemiesBySensorJumpsInTheStandbyShipThatCoversTheGapAndPassesOnMissileAlarms()
	{
		ShipAI picket, reserveA, reserveB, winter;
		component_pulsecannon cannon;
		Space("space_ambush");
		using (Host.Scene())
		{
			GameObject enemies = Fleet("Enemy Fleet", "providence"), players = Fleet("Active Fleet", "provenance");
			((FleetAI)enemies.GetComponent(typeof(FleetAI))).howOftenToPollReinforcements = 5;
			picket = Ship("Picket", enemies, Vector3.zero);
			// Sensor radius 200: Winter at 100 and Autumn at 150 are both inside it.
			Sensor(picket, 200);
			cannon = Part<component_pulsecannon>(picket, "pulse cannon");
			// A targeting system under the cannon that targets missiles makes the cannon one of
			// the fleet's missile guardians.
			TargetingSystem guardian = (TargetingSystem)Build.Object("targeting", cannon.transform, typeof(TargetingSystem)).GetComponent(typeof(TargetingSystem));
			guardian.targetsMissiles = true;
			guardian.targetEmitters = new LineRenderer[0];
			reserveA = Ship("Reserve A", enemies, new Vector3(-500, 0, 0));
			reserveA.threatLevel = 3;
			reserveB = Ship("Reserve B", enemies, new Vector3(-600, 0, 0));
			reserveB.threatLevel = 8;
			foreach (ShipAI reserve in new ShipAI[] { reserveA, reserveB })
			{
				Part<component_pulsecannon>(reserve, "pulse cannon");
				// An inactive hull is how a reserve waits on standby.
				reserve.transform.Find("hull").gameObject.active = false;
			}
			winter = Ship("Winter", players, new Vector3(100, 0, 0));
			// Winter's dangerousness of 16 brings the enemy threat to the 17 named below.
			Part<component_pulsecannon>(winter, "pulse cannon").dangerousness = 16;
			Part<component_generator>(Ship("Autumn", players, new Vector3(0, 150, 0)), "generator");
		}
		Host.Run(0.1f);
		FleetAI fleet = picket.GetFleet();
		// The fleet lists its ships in the order they were built, reserves included.
		Assert.Equal(new ShipAI[] { picket, reserveA, reserveB }, fleet.GetShipsInFleet());
		Assert.Equal(2, fleet.GetNearbyShips().Length);
		Assert.Contains(winter.GetHull().GetComponentInChildren(typeof(component_pulsecannon)), fleet.GetNearbyComponents());
		// Their threat (17) is over the fleet's (2 + 3 + 8): the reserve whose threat best covers the gap jumps in near an
		// enemy, its right side to it, and is switched on half a second later.
		Transform hull = reserveA.GetHull();
		// Steps until reserve A's hull leaves x = -500, for at most 300 frames.
		for (int i = 0; i < 300 && hull.position.x == -500; i++) Host.Step();
		Assert.False(hull.gameObject.active);
		// Whichever enemy the hull landed beside: Winter if it is within 75 units, otherwise the
		// fleet's second nearby ship.
		Transform enemy = Vector3.Distance(hull.position, winter.GetHull().position) < 75 ? winter.GetHull() : fleet.GetNearbyShips()[1].GetHull();
		Assert.True(Vector3.Distance(hull.position, enemy.position) < 75);
		// The hull's -up axis points at the enemy, to within three decimal places.
		Assert.Equal(1f, Vector3.Dot(-hull.up, (enemy.position - hull.position).normalized), 3);
		Host.Run(0.5f);
		Assert.True(hull.gameObject.active);
		// Only one reserve is sent in; reserve B's hull stays inactive.
		Assert.False(reserveB.GetHull().gameObject.active);
		// A missile alarm to a ship reaches its fleet's missile guardians.
		GameObject missile = Build.Object("missile", null, typeof(Missile));
		// The missile is placed 500 units below the picket.
		missile.transform.position = new Vector3(0, -500, 0);
		// The alarm goes to the picket's root object; the assertion checks that the picket's
		// cannon ends up targeting the missile.
		picket.gameObject.SendMessage("IncomingMissile", missile.GetComponent(typeof(Missile)));
		Assert.Same(missile, cannon.GetTarget());
		NoErrors();
	}

	[Fact]
	public void AReserveJumpsInClearOfEveryEnemyButTheOneItTargets()
	{
		ShipAI reserve;
		ShipAI[] enemies;
		Space("space_ambush");
		using (Host.Scene())
		{
			reserve = Ship("Reserve", Fleet("Enemy Fleet", "providence"), new Vector3(-500, 0, 0));
			Part<component_pulsecannon>(reserve, "pulse cannon");
			reserve.transform.Find("hull").gameObject.active = false;
			GameObject players = Fleet("Active Fleet", "provenance");
			// Two ships side by side, a third far off.
			enemies = new ShipAI[] { Ship("Winter", players, new Vector3(100, 0, 0)), Ship("Autumn", players, new Vector3(100, 10, 0)), Ship("Summer", players, new Vector3(600, 0, 0)) };
		}
		Host.Step();
		foreach (ShipAI enemy in enemies)
		{
			enemy.threatLevel = 1;
			reserve.GetFleet().RegisterEnemyShip(enemy);
		}
		Transform hull = reserve.GetHull();
		for (int i = 0; i < 100 && hull.position.x == -500; i++) Host.Step();
		// At most one enemy may be inside the reserve's jump radius. The hull position is printed
		// if the check fails.
		Assert.True(System.Array.FindAll(enemies, enemy => Vector3.Distance(hull.position, enemy.GetHull().position) <= reserve.jumpRadius).Length <= 1, hull.position.ToString());
		NoErrors();
	}

	[Fact]
	public void FleetForgetsEnemiesOutOfSensorRangeAndKeepsItsReserveWhileNotOutgunned()
	{
		ShipAI picket, reserve, winter;
		Space("space_ambush");
		using (Host.Scene())
		{
			GameObject enemies = Fleet("Enemy Fleet", "providence"), players = Fleet("Active Fleet", "provenance");
			((FleetAI)enemies.GetComponent(typeof(FleetAI))).howOftenToPollReinforcements = 5;
			picket = Raider("Picket", enemies, Vector3.zero);
			Sensor(picket, 200);
			reserve = Ship("Reserve", enemies, new Vector3(-500, 0, 0));
			// The reserve adds a threat of 1 to the fleet's total.
			reserve.threatLevel = 1;
			reserve.transform.Find("hull").gameObject.active = false;
			winter = Ship("Winter", players, new Vector3(100, 0, 0));
			Part<component_pulsecannon>(winter, "pulse cannon");
			Part<component_generator>(Ship("Autumn", players, new Vector3(0, 150, 0)), "generator");
		}
		// Their threat (1 + 1) is under the fleet's (3 + 1): the reserve stays; an enemy out of range is forgotten.
		Host.Run(6f);
		FleetAI fleet = picket.GetFleet();
		Assert.Equal(2, fleet.GetNearbyShips().Length);
		Assert.False(reserve.GetHull().gameObject.active);
		// 1000 units puts Winter far outside the picket's 200-unit sensor.
		winter.GetHull().position = new Vector3(1000, 0, 0);
		Host.Run(0.1f);
		// Assert.Single returns the one remaining nearby ship, and it must not be Winter.
		Assert.NotEqual(winter, Assert.Single(fleet.GetNearbyShips()));
		Assert.DoesNotContain(winter.GetHull().GetComponentInChildren(typeof(component_pulsecannon)), fleet.GetNearbyComponents());
		NoErrors();
	}

	[Fact]
	public void FighterBayLaunchesFightersThatAttackThenDockForRepair()
	{
		ship_component target;
		component_fighterbay bay = Carrier(out target);
		Host.Run(1.1f);
		// 1.1 seconds in, exactly one fighter is out. It carries the carrier's faction tag and
		// joins the carrier's fleet.
		FighterAI first = Assert.Single(Fighters());
		Assert.Equal("providence", first.tag);
		Assert.Contains(first, bay.GetShipAI().GetFleet().GetShipsInFleet());
		// The fighter's goal is the generator the bay was given, not the target ship's root.
		Assert.Same(target.transform, first.GetGoal());
		Assert.False(((Behaviour)first.GetComponentInChildren(typeof(component_missilebank))).enabled);
		// One more launch interval: both fighters are out and the hangar shows none.
		Host.Run(4f);
		Assert.Equal(2, Fighters().Length);
		Assert.False(bay.fighterShape.renderer.enabled);
		// The first, its weapons free, fires its last round but one and docks; then the second does.
		Host.Run(2f);
		Assert.True(first == null);
		Assert.Single(Fighters());
		Assert.True(bay.fighterShape.renderer.enabled);
		Host.Run(5f);
		Assert.Empty(Fighters());
		// Repaired, the bay launches again.
		Host.Run(1.5f);
		Assert.Single(Fighters());
		NoErrors();
	}

	[Fact]
	public void FightersDockBelowRetreatHealthAndAllDockWhenTheTargetIsLost()
	{
		ship_component target;
		component_fighterbay bay = Carrier(out target);
		// A one-second repair time lets the bay relaunch within the waits below.
		bay.repairTime = 1;
		Host.Run(5f);
		FighterAI[] fighters = Fighters();
		Assert.Equal(2, fighters.Length);
		// 14 of 20 hit points leaves 6, below the retreat health, so the fighter docks.
		Hit(fighters[0], 14);
		Host.Run(1f);
		Assert.True(fighters[0] == null);
		Assert.Single(Fighters());
		// Repaired, the bay launches into the docked first fighter's place while the second is still out.
		Host.Run(2.5f);
		Assert.Equal(2, Fighters().Length);
		// With the target cleared, every fighter docks within one frame.
		bay.SetTarget(null);
		Host.Step();
		Assert.Empty(Fighters());
		// Repaired, the bay launches nothing more without a target.
		Host.Run(8f);
		Assert.Empty(Fighters());
		NoErrors();
	}

	[Fact]
	public void FightersAtZeroExplodeAndTheLastFighterLostShutsTheBayDown()
	{
		ship_component target;
		component_fighterbay bay = Carrier(out target);
		Host.Run(5f);
		FighterAI[] fighters = Fighters();
		// The position and size are captured before the hit, because the hit destroys the fighter.
		Vector3 at = fighters[1].GetHull().position;
		Vector3 size = fighters[1].GetHull().renderer.bounds.size;
		// 30 damage takes the 20-point hull to zero, so the fighter explodes rather than docking.
		Hit(fighters[1], 30);
		EnergyImpact blast = (EnergyImpact)Object.FindObjectOfType(typeof(EnergyImpact));
		Assert.Equal(at, blast.transform.position);
		// The blast scale is 1.2 times the larger of the hull's x and y bounds.
		Assert.Equal(1.2f * Mathf.Max(size.x, size.y), blast.transform.localScale.x, 4);
		// Destruction takes effect on the next frame, hence the step before the null check.
		Host.Step();
		Assert.True(fighters[1] == null);
		// While one fighter remains, the bay stays enabled.
		Assert.True(bay.enabled);
		Hit(fighters[0], 30);
		Host.Run(0.1f);
		Assert.False(bay.enabled);
		NoErrors();
	}

	[Fact]
	public void AnEnemyFighterOutsideASpaceLevelStartsWithoutANavLineAndChecksItsStatus()
	{
		// test_level is not a space_* level, so the fighter gets no nav line.
		Space("test_level");
		FighterInfo fighter;
		using (Host.Scene())
		{
			fighter = (FighterInfo)Build.Object("Fighter", null, typeof(FighterInfo)).GetComponent(typeof(FighterInfo));
			Quad(Build.Object("hull", fighter.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(Damageable)), 2f);
		}
		Host.Run(0.1f);
		Assert.Null(fighter.navline);
		// 80 damage to a hull whose hit points are left at their default.
		Hit(fighter, 80);
		Host.Run(1.1f);
		Assert.Equal("Damaged", fighter.GetAlertStatus());
		NoErrors();
	}

	[Fact]
	public void LostShipDriftsAndLosingTheLastOneOffersToRetryTheCheckpoint()
	{
		SpaceInfo space = Space("space_loss");
		// With a checkpoint, the retry reloads this level; the last fact shows that without one it
		// goes to the title.
		space.checkpointThisLevel = true;
		// The retry question is shown in a message window, so its prefab must exist.
		Build.MessageWindowPrefab();
		ShipAI winter;
		component_generator generator;
		using (Host.Scene())
		{
			winter = Ship("Winter", Fleet("Active Fleet", "provenance"), Vector3.zero);
			generator = Part<component_generator>(winter, "generator");
		}
		Host.Step();
		Transform hull = winter.GetHull();
		// The hull drifts at 5 units per second along x.
		hull.rigidbody.velocity = new Vector3(5, 0, 0);
		// The hub's target camera follows Winter, so losing it shows that the camera is turned
		// off.
		hub.targetCameraObject.NewTarget(winter.gameObject);
		((Damageable)hull.GetComponent(typeof(Damageable))).ApplyDirectedDamage(150, 0, hull.position, Vector3.right, hub.gameObject);
		Host.Step();
		Assert.False(winter.GetShipInfo().enabled || winter.enabled || generator.enabled);
		Assert.Empty(hull.GetComponentsInChildren(typeof(Collider)));
		// The lost hull keeps a drag of 0.1, so it keeps coasting.
		Assert.Equal(0.1f, hull.rigidbody.drag, 4);
		Assert.False(hub.targetCameraObject.camera.enabled);
		float x = hull.position.x;
		Host.Run(1f);
		// At about 5 units per second, one second must carry the hull more than 4 units further.
		Assert.True(hull.position.x > x + 4);
		// Five seconds after the player's last ship is lost, SpaceInfo asks to retry; yes fades to the checkpoint level.
		Host.Run(4.2f);
		SpawnDialog dialog = (SpawnDialog)Object.FindObjectOfType(typeof(SpawnDialog));
		Assert.EndsWith("RETRY?", ((GUIText)dialog.transform.Find("title").GetComponent(typeof(GUIText))).text);
		string loaded = null;
		// The loader records the level name instead of loading it.
		Host.LevelLoader = name => { loaded = name; return true; };
		// Select is held for exactly one frame, which answers yes.
		Host.SetButton("Select", true);
		Host.Step();
		Host.SetButton("Select", false);
		// Eight seconds covers the fade before the level loads.
		Host.Run(8f);
		Assert.Equal("space_loss", loaded);
		NoErrors();
	}

	[Fact]
	public void SceneRegistryCountsThePlayersShipsOnceAndRetryWithoutACheckpointGoesToTheTitle()
	{
		ShipAI winter, autumn;
		Space("space_loss");
		Build.MessageWindowPrefab();
		using (Host.Scene())
		{
			GameObject players = Fleet("Active Fleet", "provenance");
			winter = Ship("Winter", players, Vector3.zero);
			autumn = Ship("Autumn", players, new Vector3(0, 50, 0));
			Raider("Raider", Fleet("Enemy Fleet", "providence"), new Vector3(300, 0, 0));
		}
		Host.Step();
		// Adding Winter a second time must leave three ships in the scene and two friendlies.
		SpaceInfo.AddShipToScene(winter.GetShipInfo());
		Assert.Equal(3, SpaceInfo.GetShipsInScene().Length);
		Assert.Equal(2, SpaceInfo.numberOfActiveFriendlies);
		Hit(winter, 200);
		// Six seconds after the first loss there is no dialog, because Autumn is still active.
		Host.Run(6f);
		Assert.Equal(1, SpaceInfo.numberOfActiveFriendlies);
		Assert.Null(Object.FindObjectOfType(typeof(SpawnDialog)));
		Hit(autumn, 200);
		// 5.1 seconds after the last friendly is lost, the dialog is up.
		Host.Run(5.1f);
		string loaded = null;
		Host.LevelLoader = name => { loaded = name; return true; };
		Host.SetButton("Select", true);
		Host.Step();
		Host.SetButton("Select", false);
		Host.Run(8f);
		// No checkpoint was set on this level, so yes goes to the title.
		Assert.Equal("title", loaded);
		NoErrors();
	}
}
