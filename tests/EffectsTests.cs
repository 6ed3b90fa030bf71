/*
 * Builds scenes for effect components, steps the host frame loop and checks what the effects do
 * over time. The checks are read from transforms, velocities, vertex colours and light colours. A
 * destroyed object is detected by comparing it equal to null. Templates are built inside
 * Host.Prefabs and scene objects inside Host.Scene. One test swaps in its own level loader so the
 * same level can be loaded twice and compared. Each test ends by requiring that no error was
 * logged.
 */
using UnityEngine;
using Xunit;

// Effects (PLAN.md job 29).
public class EffectsTests
{
	static void NoErrors() { Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors)); }

	/// <summary>
	/// Makes a 2 by 2 quad body with a rigidbody and a 2 by 2 by 1 box collider. It adds any extra
	/// component types after those four, then places the body.
	/// </summary>
	static GameObject Body(string name, Vector3 position, params System.Type[] more)
	{
		GameObject go = Build.Object(name, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(Rigidbody), typeof(BoxCollider));
		foreach (System.Type t in more) go.AddComponent(t);
		((MeshFilter)go.GetComponent(typeof(MeshFilter))).sharedMesh = Build.Quad(2f);
		((BoxCollider)go.collider).size = new Vector3(2, 2, 1);
		go.transform.position = position;
		return go;
	}

	[Fact]
	public void ExplosionPushesBodiesInItsRadiusAndAnAsteroidAtZeroHealthLeavesAShrinkingImpact()
	{
		Rigidbody near, far, trigger;
		GameObject asteroid;
		Build.NewLevel("space_effects");
		using (Host.Scene())
		{
			GameObject impact;
			// The impact is built as a prefab template and handed to the hub as its ship explosion
			// object, so the asteroid's destruction has an effect to use.
			using (Host.Prefabs())
				impact = Build.Object("Ship Explosion", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(EnergyImpact));
			Build.Hub(Faction.providence).shipExplosionObject = impact;
			Build.Object("explosion", null, typeof(Explosion));
			// Near's edge is 3 units from the origin and far's is 8, outside the radius of 5. The
			// trigger is 3 below, and the asteroid is well out of range at 50.
			near = Body("near", new Vector3(4, 0, 0)).rigidbody;
			far = Body("far", new Vector3(9, 0, 0)).rigidbody;
			trigger = Body("trigger", new Vector3(0, -4, 0)).rigidbody;
			trigger.collider.isTrigger = true;
			asteroid = Body("asteroid", new Vector3(50, 0, 0), typeof(Damageable), typeof(AsteroidDestructor));
			asteroid.transform.localScale = new Vector3(3, 1, 1);
		}
		Host.Run(0.06f);
		// 10 at 3 units from the near edge in a radius of 5 is 4, pushing away from 3 below the centre.
		Vector3 push = new Vector3(4, 3, 0).normalized * 4f * 0.02f;
		Assert.True(push == near.velocity, near.velocity.ToString());
		// Far lies beyond the radius, and the trigger is skipped though it is as close, so neither
		// body moves.
		Assert.True(Vector3.zero == far.velocity && Vector3.zero == trigger.velocity);
		((Damageable)asteroid.GetComponent(typeof(Damageable))).ApplyRawDamage(1000, new Vector3(51, 0, 0), near.gameObject);
		Host.Step();
		Assert.True(asteroid == null);
		EnergyImpact effect = (EnergyImpact)Object.FindObjectOfType(typeof(EnergyImpact));
		// As large as the asteroid's wider side (6) and a fifth.
		Assert.Equal(7.2f, effect.transform.localScale.x, 1);
		Host.Run(1f);
		Assert.Equal(6.2f, effect.transform.localScale.x, 1);
		Assert.True(effect.renderer.material.GetColor("_TintColor").a < -0.9f);
		// After 6.5 more seconds the effect has destroyed itself.
		Host.Run(6.5f);
		Assert.True(effect == null);
		NoErrors();
	}

	[Fact]
	public void JumpFlareGrowsToTheHullThenShrinksAndGoesAndATrailGoesAfterItsTime()
	{
		ScaleAtRate flare;
		Trail trail;
		GameObject hull;
		Build.NewLevel("space_effects");
		using (Host.Scene())
		{
			hull = Build.Object("hull", null, typeof(MeshFilter), typeof(MeshRenderer));
			((MeshFilter)hull.GetComponent(typeof(MeshFilter))).sharedMesh = Build.Quad(2f);
			flare = (ScaleAtRate)Build.Object("Jump Flare 1", null, typeof(ScaleAtRate)).GetComponent(typeof(ScaleAtRate));
			flare.travelDistance = 0;
			trail = (Trail)Build.Object("trail", null, typeof(TrailRenderer), typeof(Trail)).GetComponent(typeof(Trail));
			((TrailRenderer)trail.GetComponent(typeof(TrailRenderer))).time = 1;
		}
		Host.Step();
		// FadeOut is started by hand after the first frame, and the trail is checked at 0.9 and
		// 1.1 seconds, either side of its time.
		trail.StartCoroutine(trail.FadeOut());
		// The trail stays its time (1 second) while it fades, then goes.
		Host.Run(0.9f);
		Assert.True(trail != null);
		Host.Run(0.2f);
		Assert.True(trail == null);
		flare.StartCoroutine(flare.Scale(hull.transform, 1));
		float largest = 0;
		// Records the largest x scale each frame until the flare destroys itself. The cap of 200
		// frames makes a flare that never goes fail the last assertion instead of looping forever.
		for (int i = 0; i < 200 && flare != null; i++)
		{
			largest = Mathf.Max(largest, flare.transform.localScale.x);
			Host.Step();
		}
		// 3.5 times the hull's diagonal of 2.83.
		Assert.InRange(largest, 9.9f, 10.1f);
		Assert.True(flare == null);
		NoErrors();
	}

	[Fact]
	public void NoiseWandersWithinItsRangesAndRotatorsTurnEvenWhilePaused()
	{
		NoiseMove mover;
		NoiseRotation turner;
		NoiseLightIntensity glow;
		Transform spinner, slow;
		Build.NewLevel("space_effects");
		using (Host.Scene())
		{
			mover = (NoiseMove)Build.Object("mover", null, typeof(NoiseMove)).GetComponent(typeof(NoiseMove));
			mover.transform.position = new Vector3(10, 0, 0);
			mover.moveSize = new Vector3(2, 4, 0);
			turner = (NoiseRotation)Build.Object("turner", null, typeof(NoiseRotation)).GetComponent(typeof(NoiseRotation));
			turner.angularRange = new Vector3(0, 0, 20);
			glow = (NoiseLightIntensity)Build.Object("glow", null, typeof(NoiseLightIntensity)).GetComponent(typeof(NoiseLightIntensity));
			spinner = Build.Object("spinner", null, typeof(Rotate)).transform;
			RotateSlowly rotator = (RotateSlowly)Build.Object("slow", null, typeof(RotateSlowly)).GetComponent(typeof(RotateSlowly));
			rotator.rotationSpeed = 30;
			rotator.rotationAxis = Vector3.forward;
			rotator.randomness = 1;
			slow = rotator.transform;
		}
		// The first step runs with the time scale at zero, and each pass of the loop sets it back
		// to 1 before stepping.
		Time.timeScale = 0;
		Host.Step();
		// Mover x must stay within 10 ± 1 and y within ± 2, half of moveSize each way. Turner z
		// must stay within ± 20, and the light's red between 0.5 and 1. The low and high trackers
		// start beyond all of these.
		float[] min = { 9, -2, -20, 0.5f }, max = { 11, 2, 20, 1 }, low = { 99, 99, 99, 99 }, high = { -99, -99, -99, -99 };
		for (int i = 0; i < 100; i++)
		{
			Time.timeScale = 1;
			Host.Step();
			Vector3 p = mover.transform.position;
			Assert.Equal(0f, p.z);
			// DeltaAngle maps the z euler angle, read from 0 to 360, into -180 to 180, so a turn
			// of -5 shows as -5 and not 355.
			float[] now = { p.x, p.y, Mathf.DeltaAngle(0, turner.transform.eulerAngles.z), glow.light.color.r };
			for (int k = 0; k < 4; k++) { low[k] = Mathf.Min(low[k], now[k]); high[k] = Mathf.Max(high[k], now[k]); }
		}
		// Each wanders over time, over an eighth of its range or more and never past it.
		for (int k = 0; k < 4; k++)
			Assert.True(min[k] <= low[k] && high[k] <= max[k] && high[k] - low[k] > (max[k] - min[k]) / 8, k + ": " + low[k] + " to " + high[k]);
		Time.timeScale = 0;
		Host.Run(1f);
		// 3 seconds of real time, the last one paused, at -10 and 30 degrees a second.
		Assert.Equal(330f, spinner.eulerAngles.z, 1);
		Assert.Equal(90f, slow.eulerAngles.z, 1);
		NoErrors();
	}

	[Fact]
	public void AsteroidFieldIsTheSameEachTimeTheLevelLoads()
	{
		Build.NewLevel("space_rocks");
		GameObject rock;
		using (Host.Prefabs())
			rock = Build.Object("asteroid", null, typeof(MeshFilter));
		// Stands in for loading the level: each load builds a fresh generator of 6 asteroids, in
		// clumps of 2, around its own transform.
		Host.LevelLoader = delegate (string level)
		{
			AsteroidFieldGenerator field = (AsteroidFieldGenerator)Build.Object("field", null, typeof(AsteroidFieldGenerator)).GetComponent(typeof(AsteroidFieldGenerator));
			field.asteroidPrefabs = new GameObject[] { rock };
			field.numberOfAsteroids = 6;
			field.clumpCapacity = 2;
			field.center = field.transform;
			return true;
		};
		string[] fields = new string[2];
		for (int i = 0; i < 2; i++)
		{
			Host.LoadLevel("space_rocks");
			// Draws are made from the shared random stream between the two rounds. Equal fields on
			// both rounds therefore require the generator not to depend on where that stream
			// stands.
			Random.Range(0, 100);
			Host.Step();
			foreach (MeshFilter asteroid in (MeshFilter[])Object.FindObjectsOfType(typeof(MeshFilter)))
			{
				// Each asteroid must lie between 10 and 20 + 2 × 15 × 1.5 = 65 units from the
				// origin.
				Assert.InRange(Vector3.Distance(asteroid.transform.position, Vector3.zero), 10f, 20f + 2 * 15 * 1.5f);
				fields[i] += asteroid.transform.position + " ";
			}
		}
		// Each Vector3 string ends in ')', so counting those counts the asteroids: six instances
		// and not the prefab template. fields[i] starts null, which concatenates as empty.
		Assert.Equal(6, fields[0].Split(')').Length - 1);
		Assert.Equal(fields[0], fields[1]);
		NoErrors();
	}

	[Fact]
	public void PresetColoursAClipAndCombinedShipMeshes()
	{
		Mesh salmon;
		AudioSource sound;
		AudioClip[] clips = { new AudioClip(), new AudioClip() };
		ShipInfo ship;
		Build.NewLevel("test_level");
		using (Host.Scene())
		{
			Build.Hub(Faction.providence);
			GameObject a = Build.Object("a", null, typeof(MeshFilter), typeof(VERTEXCOLORSET));
			salmon = ((MeshFilter)a.GetComponent(typeof(MeshFilter))).sharedMesh = Build.Quad(1f);
			((VERTEXCOLORSET)a.GetComponent(typeof(VERTEXCOLORSET))).preset = PresetColor.salmon;
			GameObject b = Build.Object("b", null, typeof(MeshFilter), typeof(VERTEXCOLORSET));
			((MeshFilter)b.GetComponent(typeof(MeshFilter))).sharedMesh = Build.Quad(1f);
			((VERTEXCOLORSET)b.GetComponent(typeof(VERTEXCOLORSET))).preset = PresetColor.halfPlayer;
			GameObject speaker = Build.Object("speaker", null, typeof(AudioSource));
			sound = speaker.audio;
			((AudioSources)speaker.AddComponent(typeof(AudioSources))).soundEffects = clips;
			ship = Build.Ship("Winter", "providence", Vector3.zero);
			Build.Part<component_shield>(ship, "supsystem_shield").transform.localPosition = new Vector3(2, 0, 0);
			Build.Object("label", ship.transform.Find("hull"), typeof(MeshFilter)).GetComponent<MeshFilter>().sharedMesh = Build.Quad(9f);
			ship.transform.position = new Vector3(5, 5, 0);
			ship.transform.rotation = Quaternion.Euler(0, 0, 30);
		}
		// Each object paints its own copy of the mesh, every vertex.
		Color[] colours = ((MeshFilter)GameObject.Find("a").GetComponent(typeof(MeshFilter))).sharedMesh.colors;
		Assert.Equal(4, colours.Length);
		// Vertex 3 carries the salmon preset, while the original mesh keeps no colours, so a's
		// filter painted a copy.
		Assert.True(colours[3] == new Color(1f, 0.38f, 0.39f, 1f));
		Assert.Empty(salmon.colors);
		// The halfPlayer preset is the providence colour halved.
		Assert.True(((MeshFilter)GameObject.Find("b").GetComponent(typeof(MeshFilter))).sharedMesh.colors[0] == ProjectInfo.providenceColor / 2);
		// AudioSources gives the source one of the two clips and a pitch within 5% of 1.
		Assert.Contains(sound.clip, clips);
		Assert.InRange(sound.pitch, 0.95f, 1.05f);
		// The hull (4 across) and its part, not the label, in the hull's own space; the hull keeps its place.
		Mesh combined = Combiner.Combine(ship.hull.gameObject).sharedMesh;
		// The 8 vertices are the hull's 4 and the shield's 4. The label's quad of 9 would reach
		// ±4.5, and it is left out. The bounds stay around the hull's origin even though the ship
		// sits at (5, 5), turned 30 degrees.
		Assert.Equal(8, combined.vertices.Length);
		Assert.True(new Vector3(-2, -2, 0) == combined.bounds.min && new Vector3(2.5f, 2, 0) == combined.bounds.max);
		Assert.True(new Vector3(5, 5, 0) == ship.hull.position);
		NoErrors();
	}

	[Fact]
	public void IgnoringCollisionsAndDestroyingOnDisable()
	{
		Damageable loner, late;
		GameObject keeper, escort, ship, navline;
		Build.NewLevel("test_level");
		using (Host.Scene())
		{
			// The loner is 1 above the origin and the other body 1 to the right. The late body, 1
			// below, is added only after the first step.
			loner = (Damageable)Body("loner", new Vector3(0, 1, 0), typeof(Damageable), typeof(DontCollideWithMe)).GetComponent(typeof(Damageable));
			Body("other", new Vector3(1, 0, 0), typeof(Damageable));
			keeper = Build.Object("keeper");
			escort = Build.Object("escort", keeper.transform, typeof(DestroyIfDisabled));
			ship = Build.Object("ship", null, typeof(DestroyNavtargetIfDisabled));
		}
		using (Host.Prefabs())
			navline = Build.Object("navTarget");
		((GameObject)Object.Instantiate(navline)).transform.parent = ship.transform;
		Host.Step();
		using (Host.Scene())
			late = (Damageable)Body("late", new Vector3(0, -1, 0), typeof(Damageable)).GetComponent(typeof(Damageable));
		Host.Run(0.1f);
		// The loner ignores the other, there at its Start, and is hit (10 at 1 from its centre) by the one made after.
		Assert.Equal(90f, loner.hitPoints);
		Assert.True(late.hitPoints < 100f);
		// Deactivating the keeper and its children destroys the escort, which has
		// DestroyIfDisabled, but not the keeper. Switching the ship off removes the navTarget copy
		// parented under it.
		keeper.SetActiveRecursively(false);
		ship.active = false;
		Host.Step();
		Assert.True(escort == null && keeper != null);
		Assert.Equal(0, ship.transform.childCount);
		NoErrors();
	}
}
