// The engine stand-in's own scene, lifecycle and frame loop (what the Unity 3 player does): see README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Destroying a Transform here destroys its whole game object. Unity refuses to destroy a
	/// Transform component and logs an error instead.
	/// </summary>
	internal static class World
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Component> deferred = new List<Component>();
		internal static int loadingDepth;
		internal static bool buildingAssets;
		internal static string pendingLevel;
		static Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		internal static void Register(GameObject go)
		{
			if (buildingAssets) go.isAsset = true;
			else objects.Add(go);
		}

		internal static GameObject[] Live()
		{
			objects.RemoveAll(delegate (GameObject g) { return g.destroyed; });
			return objects.ToArray();
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (typesByName.TryGetValue(name, out found)) return found;
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (found != null) break;
			}
			return typesByName[name] = found;
		}

		internal static Component[] ToArray(Type type, List<Component> found)
		{
			Component[] result = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), found.Count);
			found.CopyTo(result);
			return result;
		}

		static bool IsEnabled(Component c) { return !(c is Behaviour) || ((Behaviour)c).enabled; }

		internal static void ComponentAdded(Component c)
		{
			if (c.go.isAsset) return;
			if (loadingDepth > 0) deferred.Add(c);
			else Activate(c);
		}

		internal static void EndLoading()
		{
			if (--loadingDepth > 0) return;
			List<Component> pending = new List<Component>(deferred);
			deferred.Clear();
			foreach (Component c in pending) Activate(c);
		}

		static void Activate(Component c)
		{
			if (c.destroyed || !c.go.active || c.go.isAsset || !(c is MonoBehaviour)) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Messages.Call((MonoBehaviour)c, "Awake", null, false);
			}
			if (IsEnabled(c) && !c.enabledCalled && c.go.active && !c.destroyed)
			{
				c.enabledCalled = true;
				Messages.Call((MonoBehaviour)c, "OnEnable", null, false);
			}
		}

		static void Deactivate(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Messages.Call((MonoBehaviour)c, "OnDisable", null, false);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.isAsset || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (go.active)
				{
					if (loadingDepth > 0) deferred.Add(c);
					else Activate(c);
				}
				else
				{
					Deactivate(c);
					if (c is MonoBehaviour) Coroutines.Stop((MonoBehaviour)c, null);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || b.go.isAsset) return;
			if (b.enabled) ComponentAdded(b);
			else Deactivate(b);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			// Here a Transform passed in stands for its game object, which is then destroyed
			// whole. Unity refuses to destroy a Transform component and only logs an error.
			if (go == null && obj is Transform) go = ((Transform)obj).gameObject;
			if (go != null)
			{
				DisableTree(go);
				foreach (Transform child in go.transform.ChildrenSnapshot()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				go.destroyed = true;
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				DestroyComponent(comp);
				comp.go.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		// OnDisable reaches the whole hierarchy before any of its components is destroyed, as in Unity.
		static void DisableTree(GameObject go)
		{
			foreach (Transform child in go.transform.ChildrenSnapshot()) DisableTree(child.gameObject);
			if (!go.isAsset) foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Deactivate(c);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour && !c.go.isAsset)
			{
				Deactivate(c);
				if (c.awoken) Messages.Call((MonoBehaviour)c, "OnDestroy", null, false);
				Coroutines.Stop((MonoBehaviour)c, null);
				Invokes.Cancel((MonoBehaviour)c, null);
			}
			c.destroyed = true;
		}

		internal static void CallAll(string message)
		{
			foreach (GameObject go in Live())
			{
				if (!go.active) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed || !c.started || !((Behaviour)c).enabled || !go.active) continue;
					Messages.Call((MonoBehaviour)c, message, null, true);
				}
			}
		}

		internal static void RunStarts()
		{
			foreach (GameObject go in Live())
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.started || !c.awoken || c.destroyed || !go.active || !((Behaviour)c).enabled) continue;
					c.started = true;
					Messages.Call((MonoBehaviour)c, "Start", null, true);
				}
			}
		}

		internal static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if (entry.Value > Time.time) continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
		}

		internal static void LoadLevel(string level)
		{
			foreach (GameObject go in Live())
				if (!go.persistent && go.transform.parentTransform == null) DestroyNow(go);
			Application.SetLevel(level);
			Time.timeSinceLevelLoad = 0f;
			loadingDepth++;
			try { if (Host.LevelLoader == null || !Host.LevelLoader(level)) Debug.LogError("Level '" + level + "' couldn't be loaded"); }
			finally { EndLoading(); }
			foreach (GameObject go in Live())
				if (go.active)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) Messages.Call((MonoBehaviour)c, "OnLevelWasLoaded", Application.loadedLevel, true); // it may be a coroutine
		}

		internal static void Clear()
		{
			foreach (GameObject go in Live()) if (go.transform.parentTransform == null) DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			loadingDepth = 0;
			buildingAssets = false;
			pendingLevel = null;
			Coroutines.running.Clear();
			Invokes.entries.Clear();
		}
	}

	internal static class Messages
	{
		static Dictionary<KeyValuePair<Type, string>, System.Reflection.MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, System.Reflection.MethodInfo[]>();
		const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;

		// Every method of that name, most derived level first.
		static System.Reflection.MethodInfo[] Candidates(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			System.Reflection.MethodInfo[] found;
			if (cache.TryGetValue(key, out found)) return found;
			List<System.Reflection.MethodInfo> list = new List<System.Reflection.MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (System.Reflection.MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) list.Add(m);
			return cache[key] = list.ToArray();
		}

		static bool Accepts(Type parameter, object value)
		{
			if (value == null) return !parameter.IsValueType;
			if (parameter.IsInstanceOfType(value)) return true;
			return parameter.IsPrimitive && value is IConvertible && value.GetType().IsPrimitive;
		}

		internal static System.Reflection.MethodInfo Find(Type type, string name, object value)
		{
			System.Reflection.MethodInfo fallback = null;
			foreach (System.Reflection.MethodInfo m in Candidates(type, name))
			{
				System.Reflection.ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && Accepts(p[0].ParameterType, value)) return m;
				if (p.Length == 0 && fallback == null) fallback = m;
				if (p.Length == 0 && value == null) return m;
			}
			return fallback;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.active) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				System.Reflection.MethodInfo m = Find(mb.GetType(), name, value);
				if (m == null) continue;
				received = true;
				Invoke(mb, m, value, true);
			}
			return received;
		}

		internal static void Require(bool received, string name, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static object Call(MonoBehaviour mb, string name, object value) { return Call(mb, name, value, false); }

		internal static object Call(MonoBehaviour mb, string name, object value, bool startCoroutine)
		{
			System.Reflection.MethodInfo m = Find(mb.GetType(), name, value);
			return m == null ? null : Invoke(mb, m, value, startCoroutine);
		}

		static object Invoke(MonoBehaviour mb, System.Reflection.MethodInfo m, object value, bool startCoroutine)
		{
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				args = new object[] { value == null ? (p.IsValueType ? Activator.CreateInstance(p) : null) : p.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p) };
			}
			object result;
			try { result = m.Invoke(mb, args); }
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			if (startCoroutine && result is IEnumerator) return Coroutines.Start(mb, (IEnumerator)result, null);
			return result;
		}
	}

	internal static class Coroutines
	{
		internal static List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.method = method;
			if (!owner.go.active)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return c;
			}
			Advance(c);
			if (!c.done) running.Add(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				return;
			}
			c.wait = c.routine.Current;
			c.frame = Time.frameCount;
			if (c.wait is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)c.wait).seconds;
		}

		static bool Ready(Coroutine c, bool fixedStep)
		{
			// No coroutine ever advances on the fixed step here, whatever it yielded. Unity
			// resumes a coroutine that yielded WaitForFixedUpdate after the physics step.
			if (fixedStep) return false;
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			if (Time.frameCount <= c.frame) return false;
			return !(c.wait is WaitForSeconds) || Time.time >= c.until;
		}

		internal static void Run(bool fixedStep)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.owner.destroyed || !c.owner.go.active) { running.Remove(c); continue; }
				if (!running.Contains(c) || !Ready(c, fixedStep)) continue;
				Advance(c);
				if (c.done) running.Remove(c);
			}
		}

		internal static void Stop(MonoBehaviour owner, string method)
		{
			running.RemoveAll(delegate (Coroutine c) { return c.owner == (object)owner && (method == null || c.method == method); });
		}
	}

	internal static class Invokes
	{
		internal class Entry { internal MonoBehaviour owner; internal string method; internal float time, rate; }
		internal static List<Entry> entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
		{
			Entry e = new Entry();
			e.owner = owner;
			e.method = method;
			e.time = Time.time + delay;
			e.rate = rate;
			entries.Add(e);
		}

		internal static void Cancel(MonoBehaviour owner, string method)
		{
			entries.RemoveAll(delegate (Entry e) { return e.owner == (object)owner && (method == null || e.method == method); });
		}

		internal static void Run()
		{
			foreach (Entry e in entries.ToArray())
			{
				if (e.owner.destroyed) { entries.Remove(e); continue; }
				if (!entries.Contains(e) || e.time > Time.time || !e.owner.go.active) continue;
				if (e.rate < 0f) entries.Remove(e);
				else e.time += Mathf.Max(e.rate, 0.0001f);
				Messages.Call(e.owner, e.method, null, false);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal object wait;
		internal int frame;
		internal float until;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
