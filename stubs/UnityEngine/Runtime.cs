// Stand-in for Unity's Time, Input, Application, Screen, PlayerPrefs, Resources and Debug (Unity 3 semantics), part of
// the engine stand-in: see README.md.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>
	/// Holds only these keys, and their numeric values differ from Unity's KeyCode. GetKey matches
	/// keys by the names from KeyName, not by these numbers.
	/// </summary>
	public enum KeyCode { None, Tab, Space, Escape, Return, LeftShift, RightShift, LeftCommand, LeftControl }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> pending = new HashSet<string>(), pendingUp = new HashSet<string>();

		public static Vector3 mousePosition { get; internal set; }
		// The characters typed during the frame, a backspace as '\b'.
		public static string inputString { get; internal set; } = "";
		internal static string typed = "";

		internal static string KeyName(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftCommand: return "left cmd";
				case KeyCode.LeftControl: return "left ctrl";
				default: return key.ToString().ToLowerInvariant();
			}
		}

		public static bool GetButton(string name) { return held.Contains("button:" + name); }
		public static bool GetButtonDown(string name) { return down.Contains("button:" + name); }
		public static bool GetButtonUp(string name) { return up.Contains("button:" + name); }
		public static bool GetKey(KeyCode key) { return held.Contains(KeyName(key)); }
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(KeyName(key)); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }

		public static float GetAxis(string name)
		{
			float value;
			return axes.TryGetValue(name, out value) ? value : 0f;
		}

		// A press or release fed by the host shows as down or up during the next frame only.
		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			down.UnionWith(pending);
			up.UnionWith(pendingUp);
			pending.Clear();
			pendingUp.Clear();
			inputString = typed;
			typed = "";
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static bool fullScreen;
		/// <summary>
		/// A fixed list of three sizes in this stub, unlike Unity, which reports the display's
		/// supported modes.
		/// </summary>
		public static Resolution[] resolutions
		{
			get
			{
				Resolution[] list = new Resolution[] { new Resolution(), new Resolution(), new Resolution() };
				int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 800 } };
				for (int i = 0; i < list.Length; i++) { list[i].width = sizes[i, 0]; list[i].height = sizes[i, 1]; }
				return list;
			}
		}

		/// <summary>
		/// Takes effect at once here, whereas Unity applies a resolution change only when the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		/// <summary>
		/// Starts at 1024 by 768 rather than at the real window or display size, as Unity would
		/// report.
		/// </summary>
		static Screen() { width = 1024; height = 768; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; private set; }
		public static int loadedLevel { get; private set; }
		/// <summary>
		/// Always false in this stub, whereas Unity returns true when running in the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// The program's own directory without a trailing separator, unlike Unity's data folder
		/// beside the player or the project's Assets folder.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		/// <summary>
		/// An unknown level name gets the next index in Host.levels when first loaded, so indices
		/// depend on that list rather than on Unity's build settings.
		/// </summary>
		internal static void SetLevel(string level)
		{
			loadedLevelName = level;
			loadedLevel = Host.levels.IndexOf(level);
			if (loadedLevel < 0) { Host.levels.Add(level); loadedLevel = Host.levels.Count - 1; }
		}

		public static void LoadLevel(string name) { World.pendingLevel = name; }

		public static void LoadLevel(int index) { LoadLevel(Host.levels[index]); }

		public static void Quit() { Host.quit = true; }

		static Application() { loadedLevelName = ""; }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetString(string key, string value) { values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}
		public static void SetInt(string key, int value) { values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// Paths are matched without regard to case, as Unity does.
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab;
			if (Host.prefabs.TryGetValue(path, out prefab))
			{
				if (systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
				if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = Path.Combine(Application.dataPath, "Resources");
				foreach (string part in (path + ".txt").Split('/'))
					file = Directory.Exists(file) ? Array.Find(Directory.GetFileSystemEntries(file), delegate (string e) { return string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase); }) : null;
				if (file != null && File.Exists(file))
				{
					TextAsset asset = new TextAsset();
					asset.name = Path.GetFileName(path);
					asset.text = File.ReadAllText(file);
					return asset;
				}
			}
			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message)
		{
			Host.errors.Add(message == null ? "Null" : message.ToString());
			Host.Write("Error: " + message);
		}
		public static void LogException(Exception exception) { LogError(exception.ToString()); }
	}
}
