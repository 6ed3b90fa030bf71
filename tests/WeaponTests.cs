/*
 * Exercises each weapon, munition and targeting system in small scenes and checks energy drawn,
 * hit points lost and munitions spawned or destroyed. Each test first loads a level
 * (Build.NewLevel or Space), then builds fleets, ships and parts inside a Host.Scene block, then
 * advances time with Host.Step or Host.Run before asserting. The static helpers share one ship
 * layout: a root ShipInfo and ShipAI under a fleet, and a "hull" child that carries the collider,
 * rigidbody and Damageable that Health reads. Spot, Select and SecondaryClick put fleets, parts
 * and input into the states the weapons react to. Every test ends by asserting that Host.errors is
 * empty, so a logged error fails it.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Weapons, munitions and targeting (PLAN.md jobs 6-10): ships in fleets as a level holds them, the player's faction
// provenance, the enemy's providence.
public class WeaponTests
{
	/// <summary>
	/// The fleet's tag is the faction's name, and Ship copies that tag onto every ship built under
	/// it, so both sides are told apart by tag.
	/// </summary>
	static FleetAI Fleet(Faction faction) { return (FleetAI)Build.Fleet(faction + " fleet", faction.ToString()).GetComponent(typeof(FleetAI)); }

	// ShipInfo and ShipAI on the root under its fleet, SelectShip on a hull of 50 mass (its collider fitted to its mesh),
	// a generator holding that energy.
	static ShipInfo Ship(FleetAI fleet, string name, Vector3 position, float energy)
	{
		// The ship is built at the origin and only placed at the end, after parenting, so the
		// given world position holds whatever the fleet's transform is.
		ShipInfo ship = Build.Ship(name, fleet.tag, Vector3.zero);
		ship.gameObject.AddComponent(typeof(ShipAI));
		ship.transform.parent = fleet.transform;
		ship.transform.Find("hull").gameObject.AddComponent(typeof(SelectShip));
		// The hull's mass is 50, and its box collider (next line) is 4 by 4, so a hull at the
		// origin spans x from -2 to 2.
		ship.transform.Find("hull").rigidbody.mass = 50;
		((BoxCollider)ship.transform.Find("hull").collider).size = new Vector3(4, 4, 1);
		// With energy 0 no generator is fitted, so Energy() and Generators()[0] are only called on
		// ships built with a positive energy.
		if (energy > 0) Build.Part<component_generator>(ship, "supsystem_generator").energyBankCapacity = energy;
		ship.transform.position = position;
		return ship;
	}

	/// <summary>
	/// Health, the weapons' hull fields and the marker lookups all go through this child.
	/// </summary>
	static Transform Hull(ShipInfo ship) { return ship.transform.Find("hull"); }

	// A weapon on the hull at a local point, with its targeting system child (one target line).
	static T Weapon<T>(ShipInfo ship, string name, Vector3 local, Type targeting) where T : component_weapon
	{
		// Without a targeting type no targeting child is built, so the weapon acts only on
		// ForceFire or on clicks.
		T weapon = Build.Part<T>(ship, name);
		weapon.transform.localPosition = local;
		if (targeting != null) Build.Targeting(weapon, targeting);
		return weapon;
	}

	// What a sensor's first sight of an enemy ship does (sensors are another job): its fleet learns of it and it shows.
	static void Spot(FleetAI fleet, ShipInfo enemy)
	{
		// The fleet learns of the enemy first; the broadcast then shows every child, and
		// DontRequireReceiver keeps children without a ToggleVisibility handler from logging an
		// error.
		fleet.RegisterEnemyShip(enemy.shipAI);
		enemy.gameObject.BroadcastMessage("ToggleVisibility", true, SendMessageOptions.DontRequireReceiver);
	}

	// What the selector's click leaves on the part the player picked (the click path itself is the HUD's job).
	static void Select(SelectableObject part)
	{
		// The private field is looked up on SelectableObject itself, so this works for every
		// subclass; if the field is renamed, GetField returns null and this line throws.
		typeof(SelectableObject).GetField("selected", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(part, true);
	}

	// A Secondary click at the screen point over that world point.
	static void SecondaryClick(Vector3 world)
	{
		// Camera.main must exist, so a scene without a main camera fails here.
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(world));
		Host.SetButton("Secondary", true);
		// Press and release fall in separate frames, so the input is seen going down and then up.
		Host.Step();
		Host.SetButton("Secondary", false);
		Host.Step();
	}

	// A missile munition prefab of that kind, with its trail child.
	static GameObject MissilePrefab(Type kind)
	{
		// The munition goes on layer 11, the same layer the mine and the target marker use in the
		// tests below.
		GameObject prefab = Build.Prefab("missile", 11, typeof(Rigidbody), typeof(SphereCollider), kind);
		// A trigger collider lets the missile pass through bodies and detect overlaps instead of
		// colliding.
		prefab.collider.isTrigger = true;
		Missile missile = (Missile)prefab.GetComponent(kind);
		missile.explosion = Build.Prefab("missile explosion", 0, typeof(ParticleEmitter));
		missile.volatility = 1;
		missile.speed = 10;
		missile.rotationSpeed = 4;
		missile.power = 15;
		// The trail is built inside the Host.Prefabs scope as a child of the prefab, so every
		// instantiated missile carries its own trail.
		using (Host.Prefabs()) missile.trail = (Trail)Build.Child("trail", missile, typeof(TrailRenderer), typeof(Trail)).GetComponent(typeof(Trail));
		// A half-second trail outlives its missile briefly; the pulse test sees it detached after
		// the missile is destroyed and gone 1.5 s later.
		missile.trail.GetComponent<TrailRenderer>().time = 0.5f;
		return prefab;
	}

	static T Cannon<T>(ShipInfo ship, Vector3 local, Type targeting) where T : component_pulsecannon
	{
		// Build.Cannon finishes the weapon built by Weapon, so T must be a pulse cannon or a
		// subclass such as the pulse turret.
		return Build.Cannon(Weapon<T>(ship, "supsystem_pulsecannon", local, targeting));
	}

	static component_missilebank Bank(ShipInfo ship, GameObject missile, int ammunition)
	{
		// The bank always sits one unit to the hull's right and picks its targets through a
		// MissileTargetingSystem.
		component_missilebank bank = Weapon<component_missilebank>(ship, "supsystem_missilebank", new Vector3(1, 0, 0), typeof(MissileTargetingSystem));
		bank.missileType = missile;
		bank.ammunition = ammunition;
		// A launch rate of 0.5 s shows in the bank test: two rounds drop to 1 by 1.1 s and to 0 by
		// 1.6 s.
		bank.launchRate = 0.5f;
		bank.gunPorts = Build.Ports(bank);
		return bank;
	}

	// A space level: ships get their nav lines there, and fleets their members.
	static void Space()
	{
		// Tests that need nav lines or fleet membership load this level; the others load
		// "battle_test".
		Build.NewLevel("space_test");
		Build.NavTargetPrefabs();
	}

	// A loose body (an asteroid, debris) with a Damageable, on that layer.
	static Damageable Body(string name, int layer, Vector3 position)
	{
		GameObject body = Build.Object(name, null, typeof(Rigidbody), typeof(BoxCollider), typeof(Damageable));
		// The layer decides whether explosions harm the body: the splash test finds layers 14 and
		// 15 harmed and layer 0 not.
		body.layer = layer;
		body.transform.position = position;
		return (Damageable)body.GetComponent(typeof(Damageable));
	}

	// A munition (or burst) instantiated from its prefab, as a launcher does.
	static T Spawn<T>(Component prefab, Vector3 at, float angle = 0) where T : Component
	{
		// The rotation is about z only, since everything lies in the x-y plane; at angle 90 a
		// munition's right axis points along +y.
		return ((GameObject)Object.Instantiate(prefab.gameObject, at, Quaternion.Euler(0, 0, angle))).GetComponent<T>();
	}

	static int Count(string name)
	{
		// Instantiated objects are named with "(Clone)" appended, so munitions and explosions are
		// counted by that name; FindObjectsOfType returns active objects only.
		return Array.FindAll((Transform[])Object.FindObjectsOfType(typeof(Transform)), t => t.name == name).Length;
	}

	// A laser battery with its flare, beam and explosion: half a second's warm-up for 60 power, then 40 damage a second
	// for a second.
	static component_laserbattery Battery(ShipInfo ship, Vector3 local, Type targeting)
	{
		// From 100 energy, one 60-power shot leaves 40, and one second at 40 damage a second takes
		// a 100 hit-point target to about 60.
		component_laserbattery battery = Weapon<component_laserbattery>(ship, "supsystem_laserbattery", local, targeting);
		battery.gameObject.AddComponent(typeof(AudioSource));
		battery.flare = Build.Child("flare", battery);
		battery.laser = (LineRenderer)Build.Child("laser", battery, typeof(LineRenderer)).GetComponent(typeof(LineRenderer));
		battery.explosion = Build.Prefab("laser explosion", 0, typeof(ParticleEmitter));
		battery.warmUpPeriod = 0.5f;
		battery.powerUse = 60;
		battery.beamDuration = 1;
		battery.damagePerSecond = 40;
		return battery;
	}

	/// <summary>
	/// This throws on a ship built with energy 0, which has no generator.
	/// </summary>
	static float Energy(ShipInfo ship) { return ship.Generators()[0].EnergyLevel(); }

	/// <summary>
	/// Reads the hull's Damageable, so damage dealt to parts such as a generator does not show
	/// here.
	/// </summary>
	static float Health(ShipInfo ship) { return ((Damageable)Hull(ship).GetComponent(typeof(Damageable))).hitPoints; }

	[Fact]
	public void LaserBatteryWarmsUpDrawsPowerAndBurnsTheFirstHitPastItsOwnHull()
	{
		Build.NewLevel("battle_test");
		component_laserbattery battery;
		ShipInfo lancer, target;
		using (Host.Scene())
		{
			Build.Hub();
			lancer = Ship(Fleet(Faction.provenance), "Lancer", Vector3.zero, 100);
			target = Ship(Fleet(Faction.providence), "Target", new Vector3(20, 0, 0), 0);
			Body("debris", 0, new Vector3(10, 0, 0));
			// Behind its own hull: the beam and the cannon's ray must pass it, and the debris on layer 0.
			battery = Battery(lancer, new Vector3(-3, 0, 0), typeof(CannonTargetingSystem));
		}
		// Two seconds covers target acquisition and the half-second warm-up, so the beam is still
		// running when these asserts read it.
		Host.Run(2f);
		Assert.True(battery.IsFiring());
		Assert.True(battery.laser.enabled && battery.flare.active);
		// 100 less the 60 drawn for the shot leaves 40.
		Assert.Equal(40f, Energy(lancer));
		// The beam starts at the battery's x of -3, which is behind the hull spanning -2 to 2, and
		// still reaches the target at x 20, so neither its own hull nor the debris at x 10 stops
		// it.
		Assert.InRange(battery.laser.bounds.min.x, -3.01f, -2.99f);
		Assert.InRange(battery.laser.bounds.max.x, 19.9f, 21f);
		Assert.Equal(1, Count("laser explosion(Clone)"));
		Assert.InRange(Health(target), 70f, 95f);
		// By 3.7 s the one-second beam has ended, so its explosion is gone and the target has lost
		// about 40 of its 100.
		Host.Run(1.7f);
		Assert.False(battery.laser.enabled || battery.flare.active);
		Assert.Equal(0, Count("laser explosion(Clone)"));
		Assert.InRange(Health(target), 58.5f, 61.5f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LaserBatteryOnForcedFireBurnsABodyReachingPastItsRangeUpToThatRange()
	{
		Build.NewLevel("battle_test");
		component_laserbattery battery;
		Damageable asteroid;
		using (Host.Scene())
		{
			Build.Hub();
			// With a null targeting type the battery has no target of its own and fires only
			// because of ForceFire.
			battery = Battery(Ship(Fleet(Faction.provenance), "Lancer", Vector3.zero, 100), new Vector3(3, 0, 0), null);
			asteroid = Body("asteroid", 14, new Vector3(50, 0, 0));
			((BoxCollider)asteroid.collider).size = new Vector3(20, 4, 1);
		}
		battery.ForceFire(true);
		Host.Run(1f);
		Assert.True(battery.laser.enabled);
		// The asteroid's box is 20 wide about x 50, so it spans x 40 to 60; the beam's end must
		// lie in 40 to 53 and not at the body's far side.
		Assert.InRange(battery.laser.bounds.max.x, 40f, 53f);
		Host.Run(0.8f);
		Assert.False(battery.laser.enabled);
		// One second at 40 damage a second takes the asteroid from 100 to about 60.
		Assert.InRange(asteroid.hitPoints, 58.5f, 61.5f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LaserTurretChargesFromTheShipAndBurnsTheClickedTarget()
	{
		Build.NewLevel("battle_test");
		component_laserturret turret;
		ShipInfo winter, target;
		component_generator part;
		GameObject shape = Build.Prefab("targetShape", 0);
		using (Host.Scene())
		{
			Build.Hub();
			winter = Ship(Fleet(Faction.provenance), "Winter", Vector3.zero, 100);
			target = Ship(Fleet(Faction.providence), "Target", new Vector3(20, 5, 0), 0);
			// A one-pixel white texture gives the target hull an opaque surface; it is removed
			// later to check a hull with no texture.
			Texture2D opaque = new Texture2D(1, 1);
			opaque.SetPixel(0, 0, Color.white);
			Hull(target).renderer.sharedMaterial = new Material();
			Hull(target).renderer.sharedMaterial.mainTexture = opaque;
			part = Build.Part<component_generator>(target, "supsystem_generator");
			// The generator sits 1.2 units off the target's centre, inside the hull, so the burn
			// also reaches it.
			part.transform.localPosition = new Vector3(1.2f, 0, 0);
			// In front of its hull, as fitting places a part.
			turret = Weapon<component_laserturret>(winter, "supsystem_laserturret", new Vector3(0, 0, -2), null);
			// Its sensor field covers the blast, as every ship's does in a level; the field is not the ship.
			Build.Sensor(winter, "supsystem_sensor", 40);
			((LineRenderer)Build.Child("TargetEmitter", turret, typeof(LineRenderer)).GetComponent(typeof(LineRenderer))).useWorldSpace = false;
			((LineRenderer)Build.Child("LaserEmitter", turret, typeof(LineRenderer)).GetComponent(typeof(LineRenderer))).useWorldSpace = false;
			turret.targetShape = shape;
			turret.hull = Hull(winter);
			turret.accuracy = 20;
			turret.bufferSize = 20;
			turret.powerUse = 10;
			turret.powerDrainRate = 10;
			turret.bufferDrainRate = 100;
			turret.laserSpeed = 10;
			turret.damage = 100;
			turret.rechargeTime = 5;
			// A weapon range of 30 from the origin is what the move of the target to x 36 steps
			// outside.
			turret.weaponRange = 30;
		}
		// One step lets the scene start before the part is selected and clicked.
		Host.Step();
		Select(turret);
		SecondaryClick(new Vector3(20, 5, 0));
		Transform marker = Hull(target).Find("targetShape(Clone)");
		// The marker takes the click's x and y and the turret's local z of -2.
		Assert.True(marker.position == new Vector3(20, 5, -2));
		// While the turret holds its selection, the selector is disabled.
		Assert.False(ProjectInfo.selector.enabled);
		// Not selected, it holds its forced fire while the marked target is out of range.
		turret.Deselect(ProjectInfo.selector);
		// At x 36 the target lies beyond the 30 range, so forced fire draws nothing: energy stays
		// 100 after 0.6 s.
		target.transform.position = new Vector3(36, 5, 0);
		turret.ForceFire(true);
		Host.Run(0.6f);
		Assert.Equal(100f, Energy(winter));
		target.transform.position = new Vector3(20, 5, 0);
		Host.Step();
		// Its target cancelled and marked again while charging, it fires one beam on the charge drawn.
		Select(turret);
		// A click on empty space cancels the mark, and the next click marks the target again while
		// the turret is charging.
		SecondaryClick(new Vector3(-20, -20, 0));
		Select(turret);
		SecondaryClick(new Vector3(20, 5, 0));
		marker = Hull(target).Find("targetShape(Clone)");
		Host.Run(0.6f);
		Assert.Equal(1, Count("LaserEmission"));
		// The one beam drew 20 of the ship's 100.
		Assert.Equal(80f, Energy(winter));
		Host.Run(1.5f);
		Assert.Equal(0, Count("LaserEmission"));
		Assert.InRange(Health(target), 76f, 82f);
		// Both the hull and the generator inside it lose about 20.
		Assert.InRange(part.GetComponent<Damageable>().hitPoints, 76f, 82f);
		// The firing ship's own hull is never hit.
		Assert.Equal(100f, Health(winter));
		// Recharged, it burns a hull with no texture as a full hit.
		Hull(target).renderer.sharedMaterial.mainTexture = null;
		// Six seconds is longer than the 5 s recharge, so a second beam fires and takes the hull
		// to about 60.
		Host.Run(6f);
		Assert.InRange(Health(target), 56f, 64f);
		SecondaryClick(new Vector3(-20, -20, 0));
		// A destroyed Unity object compares as false, so this asserts that the marker was
		// destroyed by the click on empty space.
		Assert.False(marker);
		Assert.True(ProjectInfo.selector.enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PulseCannonFiresAPoweredVolleyFromEachPortAndSkipsOnAShortSupply()
	{
		Build.NewLevel("battle_test");
		ShipInfo winter, target;
		component_pulsecannon cannon;
		using (Host.Scene())
		{
			Build.Hub();
			winter = Ship(Fleet(Faction.provenance), "Winter", Vector3.zero, 100);
			target = Ship(Fleet(Faction.providence), "Target", new Vector3(15, 0, 0), 0);
			cannon = Cannon<component_pulsecannon>(winter, new Vector3(1, 0, 0), typeof(CannonTargetingSystem));
		}
		// After 1.1 s the first volley is in flight; the pulse carries the firing hull and the
		// faction tag, which is how munitions avoid their own side.
		Host.Run(1.1f);
		Pulse pulse = (Pulse)Object.FindObjectOfType(typeof(Pulse));
		Assert.Equal(Hull(winter), pulse.hull);
		Assert.Equal("provenance", pulse.tag);
		// The volley drew 60 of the 100.
		Assert.Equal(40f, Energy(winter));
		Host.Run(0.8f);
		Assert.Equal(90f, Health(target));
		Assert.Equal(1, Count("pulse explosion(Clone)"));
		Host.Run(3f);
		// A second hit takes 10 more, leaving 80, with the energy spent and no pulse left in
		// flight.
		Assert.Equal(80f, Health(target));
		Assert.Equal(0f, Energy(winter));
		Assert.Equal(0, Count("pulse(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PulseTurretSlewsToItsTargetInArcAndHoldsFireWhileAFriendIsInTheLine()
	{
		Build.NewLevel("battle_test");
		FleetAI fleet;
		ShipInfo winter, friend, target;
		component_pulseturret turret;
		using (Host.Scene())
		{
			Build.Hub();
			fleet = Fleet(Faction.provenance);
			winter = Ship(fleet, "Winter", Vector3.zero, 100);
			// The friend sits almost on the line from the turret to the target, so it blocks the
			// shot until it is moved.
			friend = Ship(fleet, "Friend", new Vector3(4, -8.65f, 0), 0);
			// The target is given energy so that it has a generator for the turret to choose.
			target = Ship(Fleet(Faction.providence), "Target", new Vector3(9, -17.3f, 0), 10);
			// A level's turret, whose 360 degree arc reaches a target 120 degrees off its resting direction.
			turret = Build.Turret(Hull(winter), new Vector3(1, 0, 0));
			// The turret is set in the lines below, and the ship is turned 180 degrees about z
			// afterwards.
			turret.aiFiringRadius = 0.999f;
			// Turned about: the turret's arc is taken about the hull's heading.
			winter.transform.rotation = Quaternion.Euler(0, 0, 180);
		}
		Host.Step();
		Spot(fleet, target);
		Host.Run(3f);
		Assert.Equal(target.Generators()[0].gameObject, turret.GetTarget());
		// With the ship turned, the turret sits at world (-1,0,0), so the line to the target at
		// (9,-17.3) is (10,-17.3), about 62 degrees below +x.
		Assert.InRange(Vector3.Angle(turret.transform.right, new Vector3(10, -17.3f, 0)), 0f, 2f);
		// While the friend is in the line nothing is drawn.
		Assert.Equal(100f, Energy(winter));
		Assert.False(turret.IsFiring());
		friend.transform.position = new Vector3(0, 20, 0);
		Host.Run(1.2f);
		Assert.True(turret.IsFiring());
		// Once the friend has moved, the shot draws 60 of the 100.
		Assert.Equal(40f, Energy(winter));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MunitionExplosionHarmsLayers9_14And15OnlyAndNeverItsOwnShip()
	{
		Build.NewLevel("battle_test");
		ShipInfo winter, target;
		Damageable asteroid, hidden, plain;
		Pulse prefab = Build.PulsePrefab();
		// The pulse explodes at (3,0,0): the own hull at 3 units, the target's hull face about 2
		// units away, and the three bodies 2.5 units away all lie within a splash of 3.
		prefab.splash = 3;
		using (Host.Scene())
		{
			Build.Hub();
			winter = Ship(Fleet(Faction.provenance), "Winter", Vector3.zero, 0);
			target = Ship(Fleet(Faction.providence), "Target", new Vector3(7, 0, 0), 0);
			asteroid = Body("asteroid", 14, new Vector3(3, 2.5f, 0));
			hidden = Body("hidden", 15, new Vector3(3, -2.5f, 0));
			plain = Body("plain", 0, new Vector3(3, 0, 2.5f));
		}
		Host.Step();
		Pulse pulse = Spawn<Pulse>(prefab, new Vector3(3, 0, 0));
		// Initialize ties the pulse to Winter's hull, which the explosion then spares.
		pulse.Initialize(Hull(winter));
		pulse.Explode();
		Host.Step();
		Assert.False(pulse);
		Assert.Equal(1, Count("pulse explosion(Clone)"));
		// Own hull untouched at 100; the enemy hull and the layer 14 and 15 bodies lose 10; the
		// layer 0 body stays at 100.
		Assert.Equal(new float[] { 100, 90, 90, 90, 100 }, new float[] { Health(winter), Health(target), asteroid.hitPoints, hidden.hitPoints, plain.hitPoints });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PulseExpiresAfterItsRangeAndCountersAnEnemyMissile()
	{
		Build.NewLevel("battle_test");
		ShipInfo winter, enemy;
		Pulse prefab = Build.PulsePrefab();
		// A range of 2 makes the stray pulse expire without hitting anything.
		prefab.range = 2;
		GameObject missilePrefab = MissilePrefab(typeof(Missile));
		using (Host.Scene())
		{
			Build.Hub();
			winter = Ship(Fleet(Faction.provenance), "Winter", Vector3.zero, 0);
			enemy = Ship(Fleet(Faction.providence), "Enemy", new Vector3(0, 30, 0), 0);
		}
		Host.Step();
		Missile missile = Spawn<Missile>(missilePrefab.transform, new Vector3(-5, 8, 0));
		// Tying the missile to the enemy hull makes it hostile to Winter's pulses.
		missile.Initialize(Hull(enemy), null);
		Pulse stray = Spawn<Pulse>(prefab, new Vector3(5, 0, 0));
		stray.Initialize(Hull(winter));
		// Turned 90 degrees, the counter pulse at (-5,3) flies up toward the missile at (-5,8).
		Pulse counter = Spawn<Pulse>(prefab, new Vector3(-5, 3, 0), 90);
		counter.Initialize(Hull(winter));
		// The trail is taken before the run because the missile will be destroyed.
		Trail trail = missile.trail;
		Host.Run(0.5f);
		Assert.False(missile || counter);
		// The trail outlives its destroyed missile, detached from any parent.
		Assert.True(trail && !trail.transform.parent);
		Assert.Equal(1, Count("missile explosion(Clone)"));
		Assert.Equal(1, Count("pulse explosion(Clone)"));
		// The stray pulse, flying along +x with nothing ahead of it, is still alive at 0.5 s.
		Assert.True(stray);
		Host.Run(1.5f);
		// By 2 s the stray pulse has passed its range and the trail has faded.
		Assert.False(stray || trail);
		Assert.Equal(1, Count("pulse explosion(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MissileBankLaunchesGuidedMissilesInArcFromEachPortWhileAmmunitionLasts()
	{
		Space();
		FleetAI raiders;
		ShipInfo winter;
		component_missilebank bank;
		GameObject prefab = MissilePrefab(typeof(Missile_Guided));
		using (Host.Scene())
		{
			Build.TargetCamera(Build.Hub());
			winter = Ship(Fleet(Faction.provenance), "Winter", new Vector3(15, 4, 0), 10);
			raiders = Fleet(Faction.providence);
			// The raider's bank holds 2 missiles; Winter has a small generator so that it is a
			// ship the bank can target.
			bank = Bank(Ship(raiders, "Raider", Vector3.zero, 0), prefab, 2);
		}
		Host.Step();
		// Only the raiders are told of Winter, so the bank can pick it as a target.
		Spot(raiders, winter);
		Host.Run(1.1f);
		Assert.Equal(1, bank.ammunition);
		Host.Run(0.5f);
		Missile[] missiles = (Missile[])Object.FindObjectsOfType(typeof(Missile));
		Assert.Equal(0, bank.ammunition);
		// The two missiles leave from different ports, one below y 0 and one above 0.3, which
		// shows they launch in an arc from each port.
		Assert.True(missiles[1].transform.position.y < 0 && missiles[0].transform.position.y > 0.3f);
		Assert.Equal(Hull(bank.GetShipInfo()), missiles[0].hull);
		Host.Run(2f);
		Assert.Equal(0, Object.FindObjectsOfType(typeof(Missile)).Length);
		Assert.Equal(2, Count("missile explosion(Clone)"));
		// Two missiles of power 15 take Winter from 100 to 70.
		Assert.Equal(70f, Health(winter));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GuidedMissileRescansAndItsTargetsFleetSetsItsMissileGuardianOnIt()
	{
		Space();
		FleetAI raiders;
		ShipInfo winter;
		component_pulseturret guardian;
		component_missilebank bank;
		GameObject prefab = MissilePrefab(typeof(Missile_Guided));
		// At speed 6 the missile takes about 3 s to come near the guardian, which is when the
		// later asserts look.
		prefab.GetComponent<Missile>().speed = 6;
		using (Host.Scene())
		{
			Build.TargetCamera(Build.Hub());
			winter = Ship(Fleet(Faction.provenance), "Winter", new Vector3(40, 10, 0), 100);
			guardian = Cannon<component_pulseturret>(winter, new Vector3(-1, 0, 0), typeof(TargetingSystem));
			// Turned 180 degrees, the guardian at the hull's left faces -x, toward the raider at
			// the origin.
			guardian.transform.localRotation = Quaternion.Euler(0, 0, 180);
			((TargetingSystem)guardian.GetComponentInChildren(typeof(TargetingSystem))).targetsMissiles = true;
			raiders = Fleet(Faction.providence);
			bank = Bank(Ship(raiders, "Raider", Vector3.zero, 0), prefab, 1);
		}
		Host.Step();
		Spot(raiders, winter);
		Host.Run(2.9f);
		Missile missile = (Missile)Object.FindObjectOfType(typeof(Missile));
		// After 2.9 s the missile's heading is within 2 degrees of the line to the bank's current
		// target.
		Assert.InRange(Vector3.Angle(missile.transform.right, bank.GetTarget().transform.position - missile.transform.position), 0f, 2f);
		// The missile is not yet near enough for the guardian to take it.
		Assert.Null(guardian.GetTarget());
		Host.Run(0.3f);
		Assert.Equal(missile.gameObject, guardian.GetTarget());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CountermeasureCountersFlakDetonatesAndAnUnspentMissileExplodesAtItsLifetime()
	{
		Build.NewLevel("battle_test");
		ShipInfo winter, enemy;
		GameObject missilePrefab = MissilePrefab(typeof(Missile));
		missilePrefab.GetComponent<Missile>().range = 1;
		GameObject countermeasure = Build.Prefab("countermeasure", 11, typeof(Rigidbody), typeof(SphereCollider), typeof(Countermeasure));
		countermeasure.collider.isTrigger = true;
		countermeasure.GetComponent<Countermeasure>().volatility = 1;
		// With speed 0 the decoy stays where it is spawned, on missile 0.
		countermeasure.GetComponent<Countermeasure>().speed = 0;
		GameObject flak = Build.Prefab("flak burst", 2, typeof(SphereCollider), typeof(ParticleEmitter), typeof(FlakExplosion));
		flak.collider.isTrigger = true;
		flak.GetComponent<FlakExplosion>().emitter = flak.GetComponent<ParticleEmitter>();
		flak.GetComponent<FlakExplosion>().volatility = 1;
		// The flak burst emits for 0.3 s; the burst object itself lasts longer, as the 0.6 s
		// assert shows.
		flak.GetComponent<FlakExplosion>().lifeTime = 0.3f;
		using (Host.Scene())
		{
			Build.Hub();
			winter = Ship(Fleet(Faction.provenance), "Winter", Vector3.zero, 0);
			enemy = Ship(Fleet(Faction.providence), "Enemy", new Vector3(0, 30, 0), 0);
		}
		Host.Step();
		Missile[] missiles = new Missile[3];
		for (int i = 0; i < 3; i++)
		{
			// Missiles spawn at x -10, 0 and 10: the first on the decoy, the second on the flak
			// burst, the third clear of both.
			missiles[i] = Spawn<Missile>(missilePrefab.transform, new Vector3(i * 10 - 10, 10, 0));
			missiles[i].Initialize(Hull(enemy), null);
		}
		Countermeasure decoy = Spawn<Countermeasure>(countermeasure.transform, new Vector3(-10, 10, 0));
		decoy.Initialize(Hull(winter));
		FlakExplosion burst = Spawn<FlakExplosion>(flak.transform, new Vector3(0, 10, 0));
		Host.Run(0.1f);
		// The decoy removes missile 0 and the flak removes missile 1 within 0.1 s.
		Assert.False(missiles[0] || missiles[1]);
		Assert.True(missiles[2] && decoy && burst.emitter.emit);
		Host.Run(0.5f);
		Assert.True(burst && !burst.emitter.emit);
		Host.Run(0.5f);
		// Missile 2 has met nothing and explodes at the end of its lifetime.
		Assert.False(missiles[2] || burst);
		// All three missiles leave an explosion, whether countered or expired.
		Assert.Equal(3, Count("missile explosion(Clone)"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void HarpsichordFliesFromAMovingShipToItsTargetAndAMineExplodesOnContact()
	{
		Build.NewLevel("battle_test");
		FleetAI fleet;
		ShipInfo winter, target;
		Mine mine;
		using (Host.Scene())
		{
			Build.Hub();
			fleet = Fleet(Faction.provenance);
			winter = Ship(fleet, "Winter", Vector3.zero, 0);
			Bank(winter, MissilePrefab(typeof(Missile_Harpsichord)), 1);
			// Winter moves at 8 units a second along +x, so after 5 s it reaches the mine at x 40.
			Hull(winter).rigidbody.velocity = new Vector3(8, 0, 0);
			target = Ship(Fleet(Faction.providence), "Target", new Vector3(24, 8, 0), 10);
			GameObject mineObject = Build.Object("mine", null, typeof(SphereCollider), typeof(Mine));
			mineObject.layer = 11;
			mineObject.collider.isTrigger = true;
			mineObject.transform.position = new Vector3(40, 0, 0);
			mine = (Mine)mineObject.GetComponent(typeof(Mine));
			mine.volatility = 1;
			mine.explosion = Build.Prefab("mine explosion", 0, typeof(ParticleEmitter));
		}
		Host.Step();
		Spot(fleet, target);
		Host.Run(3f);
		// One harpsichord of power 15 takes the target from 100 to 85, and Winter is unharmed.
		Assert.Equal(85f, Health(target));
		Assert.Equal(100f, Health(winter));
		Assert.True(mine);
		Host.Run(2f);
		// At 5 s Winter has reached the mine, which is destroyed on contact and takes 10 off
		// Winter's hull.
		Assert.False(mine);
		Assert.Equal(90f, Health(winter));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TargetingPicksTheNearestEnabledEnemyPartInArcAndRangeAndTakesManualTargetsFromClicks()
	{
		Build.NewLevel("battle_test");
		Build.TargetMarkerPrefab();
		FleetAI fleet;
		ShipInfo[] enemies = new ShipInfo[4];
		component_generator disabled;
		component_pulsecannon cannon;
		using (Host.Scene())
		{
			Build.Hub();
			fleet = Fleet(Faction.provenance);
			cannon = Cannon<component_pulsecannon>(Ship(fleet, "Winter", Vector3.zero, 0), new Vector3(1, 0, 0), typeof(TargetingSystem));
			// The arc of 90 degrees is taken about the cannon's facing, and the range is 30.
			cannon.arcLength = 90;
			cannon.weaponRange = 30;
			FleetAI enemy = Fleet(Faction.providence);
			// From the cannon at (1,0,0): enemy 0 is about 20 degrees off and 15 away; enemy 1 is
			// about 50 degrees off, so outside the arc though nearer; enemy 2 is behind; enemy 3
			// is 44 away, past the range.
			Vector3[] at = { new Vector3(15, 5, 0), new Vector3(6, -6, 0), new Vector3(-12, 0, 0), new Vector3(45, 0, 0) };
			for (int i = 0; i < 4; i++) enemies[i] = Ship(enemy, "Enemy" + i, at[i], 10);
			disabled = Build.Part<component_generator>(enemies[0], "supsystem_generator2");
			disabled.transform.localPosition = new Vector3(-1.5f, 0, 0);
			// A disabled generator on enemy 0 must never be offered as a target.
			disabled.enabled = false;
		}
		Host.Step();
		foreach (ShipInfo enemy in enemies) Spot(fleet, enemy);
		Host.Run(1.1f);
		Assert.Equal(enemies[0].Generators()[0].gameObject, cannon.GetTarget());
		Assert.DoesNotContain(disabled, fleet.GetNearbyComponents());
		Select(cannon);
		SecondaryClick(new Vector3(45, 0, 0));
		Transform marker = Hull(enemies[3]).Find("targetX(Clone)");
		// A manual click marks enemy 3 even though it is out of range, and the cannon takes the
		// marker as its target.
		Assert.Equal(marker.gameObject, cannon.GetTarget());
		Assert.Equal(11, marker.gameObject.layer);
		Host.Run(0.6f);
		// A click on empty space removes the marker and leaves an unparented target at the clicked
		// point.
		SecondaryClick(new Vector3(0, 60, 0));
		Assert.False(marker);
		Assert.True(cannon.GetTarget().transform.position == new Vector3(0, 60, 0) && !cannon.GetTarget().transform.parent);
		// A double click hands targeting back to the fleet's list; a click after its next pick marks by hand again.
		SecondaryClick(new Vector3(45, 0, 0));
		SecondaryClick(new Vector3(45, 0, 0));
		Host.Run(1.1f);
		// After the double click the cannon's own pick returns to enemy 0's generator.
		Assert.Equal(enemies[0].Generators()[0].gameObject, cannon.GetTarget());
		SecondaryClick(new Vector3(45, 0, 0));
		Assert.Equal(Hull(enemies[3]).Find("targetX(Clone)").gameObject, cannon.GetTarget());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CannonMissileAndFighterTargetingHoldForAFriendInTheWayAndHandOnTheirTargets()
	{
		Space();
		FleetAI fleet;
		ShipInfo winter, escort, target;
		component_pulsecannon cannon;
		component_missilebank bank;
		component_fighterbay bay;
		using (Host.Scene())
		{
			Build.TargetCamera(Build.Hub());
			fleet = Fleet(Faction.provenance);
			winter = Ship(fleet, "Winter", Vector3.zero, 100);
			// The escort at (18,1) lies between Winter and the target at x 28.
			escort = Ship(fleet, "Escort", new Vector3(18, 1, 0), 0);
			target = Ship(Fleet(Faction.providence), "Target", new Vector3(28, 0, 0), 10);
			// The target's cannon is turned 180 degrees to face Winter; with a null targeting type
			// it has no targeting system.
			Cannon<component_pulsecannon>(target, Vector3.zero, null).transform.localRotation = Quaternion.Euler(0, 0, 180);
			cannon = Cannon<component_pulsecannon>(winter, new Vector3(1, 0, 0), typeof(CannonTargetingSystem));
			// The bank is fitted with no ammunition.
			bank = Bank(winter, MissilePrefab(typeof(Missile_Guided)), 0);
			bay = Weapon<component_fighterbay>(winter, "supsystem_fighterbay", new Vector3(1, 1, 0), typeof(FighterTargetingSystem));
			bay.fighterShape = Build.Child("fighterShape", bay, typeof(MeshFilter), typeof(MeshRenderer)).transform;
			bay.fighterShape.GetComponent<MeshFilter>().sharedMesh = Build.Quad(0.5f);
			bay.numberOfFighters = 0; // its hangar empty: launches are the fighters' job
		}
		Host.Step();
		Spot(fleet, target);
		Host.Run(1.1f);
		CannonTargetingSystem cannonTargeting = (CannonTargetingSystem)cannon.GetComponentInChildren(typeof(CannonTargetingSystem));
		GameObject generator = target.Generators()[0].gameObject;
		// With the escort in the way, the cannon holds fire and the bank takes no target, while
		// the fighter bay still holds the generator.
		Assert.False(cannonTargeting.shouldFire);
		Assert.Null(bank.GetTarget());
		Assert.Equal(generator, bay.GetTarget());
		escort.transform.position = new Vector3(0, -30, 0);
		Host.Run(1f);
		// Once the escort has moved, the cannon fires and the bank takes the same generator.
		Assert.True(cannonTargeting.shouldFire);
		Assert.Equal(generator, bank.GetTarget());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TargetingEnhancerRaisesTheShipsWeaponsAccuracyWhilePoweredAndDrawsPower()
	{
		Build.NewLevel("battle_test");
		ShipInfo winter;
		component_pulsecannon first, second;
		component_targetingenhancer enhancer;
		using (Host.Scene())
		{
			Build.Hub();
			winter = Ship(Fleet(Faction.provenance), "Winter", Vector3.zero, 100);
			first = Cannon<component_pulsecannon>(winter, new Vector3(1, 1, 0), null);
			first.accuracy = 0.8f;
			second = Cannon<component_pulsecannon>(winter, new Vector3(1, -1, 0), null);
			enhancer = Build.Part<component_targetingenhancer>(winter, "supsystem_targetingenhancer");
			enhancer.powerUse = 10;
		}
		Host.Step();
		// While powered, a cannon at 0.8 reads 0.9 and one at 1 stays at 1.
		Assert.Equal(0.9f, first.accuracy, 4);
		Assert.Equal(1f, second.accuracy, 4);
		// Powering up on the first step drew 10 of the 100.
		Assert.Equal(90f, Energy(winter));
		Host.Run(2.1f);
		// Two more seconds drew 20 more, leaving 70.
		Assert.Equal(70f, Energy(winter));
		enhancer.PowerDown();
		Host.Run(2f);
		// Once powered down, the enhancer draws nothing more and both accuracies return to their
		// set values.
		Assert.Equal(70f, Energy(winter));
		Assert.Equal(0.8f, first.accuracy, 4);
		Assert.Equal(1f, second.accuracy, 4);
		Assert.Empty(Host.errors);
	}
}
