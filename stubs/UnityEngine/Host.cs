// The engine stand-in's host API (not a Unity name): what the Unity player does around the game's scripts. play/ and
// the tests build scenes and prefabs, feed input and step frames through it: see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<string> levels = new List<string>();
		static float fixedAccumulator;

		/// <summary>Builds the level of that name (objects created in a scene-building scope); false where it is unknown.</summary>
		public static Func<string, bool> LevelLoader;
		/// <summary>Receives every line the game prints (print, Debug.Log); standard output by default.</summary>
		public static Action<string> Output = Console.WriteLine;
		/// <summary>Every error logged (Debug.LogError, exceptions thrown by scripts, messages with no receiver).</summary>
		public static readonly List<string> errors = new List<string>();
		public static bool quit;

		internal static void Write(string line) { if (Output != null) Output(line); }

		sealed class Scope : IDisposable
		{
			readonly bool assets, wasAssets = World.buildingAssets;
			public Scope(bool assets)
			{
				this.assets = assets;
				if (assets) World.buildingAssets = true;
				else World.loadingDepth++;
			}
			public void Dispose()
			{
				if (assets) World.buildingAssets = wasAssets;
				else World.EndLoading();
			}
		}

		/// <summary>Objects created inside are loaded as a scene: Awake and OnEnable run when the scope ends, after the fields are set.</summary>
		public static IDisposable Scene() { return new Scope(false); }

		/// <summary>Objects created inside are assets (prefabs): outside the scene, they get no messages.</summary>
		public static IDisposable Prefabs() { return new Scope(true); }

		public static void RegisterPrefab(string name, GameObject prefab) { prefabs[name] = prefab; }

		/// <summary>Loads a level now, as at start-up: Application.LoadLevel's work without waiting for the frame's end.</summary>
		public static void LoadLevel(string name) { World.LoadLevel(name); }

		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }

		public static void SetButton(string name, bool pressed) { Set("button:" + name, pressed); }

		public static void SetKey(KeyCode key, bool pressed) { Set(Input.KeyName(key), pressed); }

		public static void SetKey(string name, bool pressed) { Set(name, pressed); }

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		/// <summary>Characters typed during the next frame (Input.inputString), a backspace as '\b'.</summary>
		public static void Type(string text) { Input.typed += text; }

		static void Set(string control, bool pressed)
		{
			if (pressed == Input.held.Contains(control)) return;
			if (pressed) { Input.held.Add(control); Input.pending.Add(control); }
			else { Input.held.Remove(control); Input.pendingUp.Add(control); }
		}

		/// <summary>One frame of realDelta seconds: Start, FixedUpdate and physics steps, Update, Invoke, coroutines, LateUpdate, destruction, level load.</summary>
		public static void Step(float realDelta = 0.02f)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += realDelta;
			float delta = realDelta * Time.timeScale;
			Input.BeginFrame();
			World.RunStarts();
			float frameStart = Time.time;
			fixedAccumulator += delta;
			float fixedTime = frameStart;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime * 0.9999f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				fixedTime += Time.fixedDeltaTime;
				Time.time = fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				World.CallAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Coroutines.Run(true);
			}
			Time.time = frameStart + delta;
			Time.deltaTime = delta;
			Time.timeSinceLevelLoad += delta;
			World.RunStarts();
			World.CallAll("Update");
			Invokes.Run();
			Coroutines.Run(false);
			World.CallAll("LateUpdate");
			Physics.MouseEvents();
			World.ProcessDestroys();
			if (World.pendingLevel != null)
			{
				string level = World.pendingLevel;
				World.pendingLevel = null;
				World.LoadLevel(level);
			}
		}

		/// <summary>Steps frames of frameTime seconds for the given real time.</summary>
		public static void Run(float seconds, float frameTime = 0.02f)
		{
			for (float t = 0f; t < seconds - frameTime * 0.5f; t += frameTime) Step(frameTime);
		}

		/// <summary>Forgets the scene, the prefabs, input, prefs, time and errors: a new start.</summary>
		public static void Reset()
		{
			World.Clear();
			prefabs.Clear();
			levels.Clear();
			errors.Clear();
			Input.held.Clear();
			Input.down.Clear();
			Input.up.Clear();
			Input.pending.Clear();
			Input.pendingUp.Clear();
			Input.axes.Clear();
			Input.typed = Input.inputString = "";
			Input.mousePosition = Vector3.zero;
			PlayerPrefs.values.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			fixedAccumulator = 0f;
			Random.seed = 0;
			quit = false;
			Application.SetLevel("");
		}
	}
}
