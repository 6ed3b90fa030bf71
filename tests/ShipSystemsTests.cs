using System.Collections;
using UnityEngine;
using Xunit;

// Helm, damage and shields, sensors and visibility in a space level (PLAN.md jobs 2, 3, 5).
public class ShipSystemsTests
{
	// A space level as its scene holds it: the hub (player faction providence), SpaceInfo and the nav line prefabs. The
	// caller adds its objects inside the returned scene scope.
	static System.IDisposable Space(string level)
	{
		Build.NewLevel(level);
		SpaceInfo.shipsList = new ArrayList();
		SpaceInfo.sceneShips = new ShipInfo[0];
		SpaceInfo.numberOfActiveFriendlies = 0;
		Build.NavTargetPrefabs();
		System.IDisposable scene = Host.Scene();
		ProjectInfo hub = Build.Hub(Faction.providence);
		Build.Hud(hub);
		Build.Object("SpaceInfo", null, typeof(SpaceInfo));
		return scene;
	}

	// A ship with its AI, the hull handled by SelectShip, damped as the ship prefabs are, and a generator to power parts.
	static ShipInfo Ship(string name, string faction, Vector3 position, Transform fleet = null)
	{
		ShipInfo ship = Build.Ship(name, faction, position);
		ship.transform.parent = fleet;
		ship.turnRate = 5;
		ship.gameObject.AddComponent(typeof(ShipAI));
		GameObject hull = ship.transform.Find("hull").gameObject;
		hull.AddComponent(typeof(SelectShip));
		((BoxCollider)hull.collider).size = new Vector3(4, 4, 1);
		hull.rigidbody.drag = 1;
		hull.rigidbody.angularDrag = 4;
		component_generator generator = Build.Part<component_generator>(ship, "supsystem_generator");
		generator.energyBankCapacity = 1000;
		generator.energyRefresh = 1000;
		return ship;
	}

	static void NoErrors() { Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors)); }

	// The mouse over a world point, as the main camera shows it.
	static void MouseAt(Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		Host.SetMousePosition(new Vector3(screen.x, screen.y, 0));
	}

	// Presses Primary at one world point, moves the mouse to another over a few frames and lets go.
	static void Drag(Vector3 from, Vector3 to)
	{
		MouseAt(from);
		Host.SetButton("Primary", true);
		Host.Step();
		for (int i = 1; i <= 5; i++)
		{
			MouseAt(Vector3.Lerp(from, to, i / 5f));
			Host.Step();
		}
		Host.SetButton("Primary", false);
		Host.Step();
	}

	[Fact]
	public void DraggingTheNavLineSteersTheHullThereAndDroppingItOnAShipFollowsIt()
	{
		ShipInfo winter, autumn;
		component_engine engine;
		component_thruster thruster;
		using (Space("space_helm"))
		{
			winter = Ship("Winter", "providence", Vector3.zero);
			engine = Build.Part<component_engine>(winter, "supsystem_engine");
			engine.thrust = 20;
			// A second engine, its throttle at zero, adds nothing.
			Build.Part<component_engine>(winter, "supsystem_engine2").SetThrottle(0);
			thruster = Build.Part<component_thruster>(winter, "supsystem_thruster");
			thruster.transform.localPosition = new Vector3(-1, 1, 0);
			autumn = Ship("Autumn", "providence", new Vector3(60, 60, 0));
		}
		Host.Run(0.1f);
		NavlineManager line = winter.navline;
		Assert.Equal(line, engine.navTarget);
		Assert.Equal(line, thruster.navTarget);
		// Powered down and up again, the engine pushes as before.
		engine.PowerDown();
		engine.PowerUp();
		Drag(line.transform.position, new Vector3(0, -40, 0));
		Assert.Null(line.FollowTarget());
		Host.Run(4f);
		Assert.True(winter.hull.position.y < -35f && Mathf.Abs(winter.hull.position.x) < 3f, winter.hull.position.ToString());
		// Stopped, the hull coasts down under its drag.
		line.Stop();
		Drag(line.transform.position, new Vector3(0, 40, 0));
		Host.Run(2f);
		Assert.True(winter.hull.rigidbody.velocity.magnitude < 1f && winter.hull.position.y < -50f, winter.hull.position + " " + winter.hull.rigidbody.velocity);
		line.Startup();
		Drag(line.transform.position, autumn.hull.position);
		Assert.Same(autumn.hull, line.FollowTarget());
		// It closes in, the line's end placed again each aiPersistence seconds on its side of the followed ship.
		Host.Run(11f);
		Assert.True(Vector3.Distance(winter.hull.position, autumn.hull.position) < 100f, winter.hull.position.ToString());
		Assert.True(Vector3.Distance(line.transform.position, autumn.hull.position) > 29f, line.transform.position.ToString());
		Assert.Same(autumn.hull, line.FollowTarget());
		NoErrors();
	}

	[Fact]
	public void PoweredShieldCutsDirectedRawImpactAndCollisionDamage()
	{
		ShipInfo winter;
		component_shield shield;
		Rigidbody rock;
		using (Space("space_damage"))
		{
			winter = Ship("Winter", "providence", Vector3.zero);
			shield = Build.Part<component_shield>(winter, "supsystem_shield");
			GameObject asteroid = Build.Object("asteroid", null, typeof(Rigidbody), typeof(BoxCollider), typeof(Damageable));
			asteroid.transform.position = new Vector3(30, 0, 0);
			((BoxCollider)asteroid.collider).size = new Vector3(2, 2, 1);
			rock = asteroid.rigidbody;
			rock.mass = 2;
		}
		Host.Step();
		// Powered by its control row's button, the shield tells the colliders in its radius, the hull's among them.
		shield.PowerUp();
		Damageable hull = winter.Damage();
		hull.ApplyDirectedDamage(10, 1, new Vector3(5, 0, 0), Vector3.left, rock.gameObject);
		Assert.Equal(98f, hull.hitPoints);
		Host.Step();
		Assert.True(winter.hull.rigidbody.velocity.x < 0f);
		hull.ApplyRawDamage(20, new Vector3(0, 2, 0), rock.gameObject);
		Host.Step();
		hull.ApplyImpactDamage(40, new Vector3(0, 4, 0), rock.gameObject);
		Assert.Equal(94f, hull.hitPoints, 3);
		// The asteroid (mass 2) runs into the hull: 20 cut to 4, over the contact's distance of about 2 from its centre.
		rock.velocity = new Vector3(-20, 0, 0);
		Host.Run(1.5f);
		Assert.InRange(hull.hitPoints, 91.5f, 92.5f);
		Assert.Equal(70f, hull.DPS(), 3);
		NoErrors();
	}

	public class ZeroHealthCount : MonoBehaviour
	{
		public int count;
		void ZeroHealth() { count++; }
	}

	[Fact]
	public void APartAtZeroHealthGoesOfflineOnceAndResetHealthBringsItBack()
	{
		component_engine engine;
		using (Space("space_damage"))
		{
			engine = Build.Part<component_engine>(Ship("Winter", "providence", Vector3.zero), "supsystem_engine");
			engine.gameObject.AddComponent(typeof(ZeroHealthCount));
			((Damageable)engine.GetComponent(typeof(Damageable))).hitPoints = 10;
		}
		Host.Step();
		Damageable part = (Damageable)engine.GetComponent(typeof(Damageable));
		for (int i = 0; i < 2; i++)
		{
			part.ApplyDirectedDamage(30, 1, Vector3.right, Vector3.left, engine.gameObject);
			Host.Step();
		}
		Assert.Equal(0f, part.hitPoints);
		Assert.Equal(1, ((ZeroHealthCount)engine.GetComponent(typeof(ZeroHealthCount))).count);
		Assert.False(engine.enabled);
		Assert.Equal("Offline", engine.GetAlertStatus());
		// The hull took the full damage of both hits.
		Assert.Equal(40f, engine.GetShipInfo().Damage().hitPoints);
		engine.SendMessage("ResetHealth");
		Assert.Equal(10f, part.hitPoints);
		Assert.True(engine.enabled);
		NoErrors();
	}

	// A sensor part and its field: a trigger sphere of radius 50 under it, tinted by faction.
	static component_sensor Sensor(ShipInfo ship) { return Build.Sensor(ship, "supsystem_sensor", 50); }

	[Fact]
	public void SensorFieldWatchesOtherShipsAndAsteroidsWhileTheyAreInIt()
	{
		ShipInfo raider;
		component_sensor sensor;
		FleetAI fleet;
		Renderer asteroid;
		using (Space("space_sensors"))
		{
			GameObject players = Build.Object("Active Fleet", null, typeof(FleetAI));
			players.tag = "providence";
			fleet = (FleetAI)players.GetComponent(typeof(FleetAI));
			ShipInfo winter = Ship("Winter", "providence", Vector3.zero, players.transform);
			sensor = Sensor(winter);
			raider = Ship("Raider", "provenance", new Vector3(200, 0, 0));
			GameObject rock = Build.Object("asteroid", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(AsteroidDestructor));
			rock.layer = 14;
			rock.transform.position = new Vector3(0, 30, 0);
			asteroid = rock.renderer;
			asteroid.enabled = false;
		}
		Host.Run(0.5f);
		Assert.True(asteroid.enabled);
		Assert.Equal(15, raider.hull.gameObject.layer);
		Assert.Equal(15, raider.hull.Find("supsystem_generator").gameObject.layer);
		raider.transform.position = new Vector3(30, 0, 0);
		Host.Step();
		Assert.True(raider.GetWatchers().Contains(sensor));
		Assert.Contains(raider.shipAI, fleet.GetNearbyShips());
		Assert.Equal(9, raider.hull.gameObject.layer);
		Assert.Equal(9, raider.hull.Find("supsystem_generator").gameObject.layer);
		raider.transform.position = new Vector3(200, 0, 0);
		Host.Step();
		Assert.Equal(0, raider.GetWatchers().Count);
		Assert.DoesNotContain(raider.shipAI, fleet.GetNearbyShips());
		Assert.Equal(15, raider.hull.gameObject.layer);
		asteroid.transform.position = new Vector3(0, 300, 0);
		Host.Step();
		Assert.False(asteroid.enabled);
		NoErrors();
		sensor.PowerDown();
		Host.Run(1f);
		Assert.False(sensor.sensorField.gameObject.active);
		NoErrors();
	}

	[Fact]
	public void DockedASensorPoweredUpAfterItWasDestroyedKeepsItsFieldHidden()
	{
		component_sensor sensor;
		using (Space("shipyard_sensors")) sensor = Sensor(Ship("Aster", "providence", Vector3.zero));
		Host.Run(0.5f);
		Assert.False(sensor.sensorField.gameObject.active);
		Damageable part = (Damageable)sensor.GetComponent(typeof(Damageable));
		part.hitPoints = 10;
		part.ApplyDirectedDamage(30, 1, Vector3.right, Vector3.left, sensor.gameObject);
		Assert.False(sensor.enabled);
		sensor.PowerUp();
		Host.Run(0.5f);
		Assert.False(sensor.sensorField.gameObject.active);
		NoErrors();
	}

	[Fact]
	public void SensorFieldFadesOutWhileItsShipIsHiddenAndInWhenItShows()
	{
		ShipInfo raider;
		Renderer field;
		using (Space("space_sensors"))
		{
			raider = Ship("Raider", "provenance", Vector3.zero);
			field = Sensor(raider).sensorField.renderer;
		}
		Host.Run(1f);
		Assert.Equal(15, raider.hull.Find("supsystem_sensor").gameObject.layer);
		Assert.False(field.enabled);
		raider.BroadcastMessage("ToggleVisibility", true);
		Host.Run(1f);
		Assert.True(field.enabled);
		Assert.Equal(0.2f, VERTEXCOLORSET.Get((MeshFilter)field.GetComponent(typeof(MeshFilter))).a, 1);
		NoErrors();
	}
}
