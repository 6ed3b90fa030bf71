// Stand-in for UnityEngine.GameObject (Unity 3 semantics: `active` per object), part of the engine stand-in: see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool isActive = true;
		Transform cachedTransform;

		/// <summary>
		/// Any int is kept here; Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag that is not defined in its
		/// tag manager is set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			World.Register(this);
			cachedTransform = (Transform)AddComponent(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return cachedTransform; } }
		public GameObject gameObject { get { return this; } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
		public Light light { get { return (Light)GetComponent(typeof(Light)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public GUIText guiText { get { return (GUIText)GetComponent(typeof(GUIText)); } }
		public GUITexture guiTexture { get { return (GUITexture)GetComponent(typeof(GUITexture)); } }

		public bool active
		{
			get { return isActive; }
			set
			{
				if (isActive == value) return;
				isActive = value;
				World.ActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in transform.ChildrenSnapshot()) child.gameObject.SetActiveRecursively(state);
			active = state;
		}

		public Component AddComponent(Type componentType)
		{
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent r = (RequireComponent)attribute;
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			World.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type) { return GetComponent(World.FindType(type)); }

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = Collect(type, true, false);
			return found.Count > 0 ? found[0] : null;
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return World.ToArray(type, Collect(type, true, includeInactive));
		}

		internal List<Component> Collect(Type type, bool children, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			if (includeInactive || isActive || !children)
				foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			if (children)
				foreach (Transform child in transform.ChildrenSnapshot()) found.AddRange(child.gameObject.Collect(type, true, includeInactive));
			return found;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Require(Messages.Send(this, methodName, value), methodName, options);
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Messages.Require(Broadcast(methodName, parameter), methodName, options);
		}

		bool Broadcast(string methodName, object parameter)
		{
			if (!isActive) return false;
			bool received = Messages.Send(this, methodName, parameter);
			foreach (Transform child in transform.ChildrenSnapshot()) received |= child.gameObject.Broadcast(methodName, parameter);
			return received;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in World.Live())
					if (go.isActive && go.transform.parent == null && go.name == parts[0])
					{
						Transform t = go.transform.Find(parts[1]);
						if (t != null && t.gameObject.isActive) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in World.Live()) if (go.isActive && go.name == name) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined just gives an empty array here, and null from FindWithTag,
			// unlike Unity, which throws for it.
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in World.Live()) if (go.isActive && go.tag == tag) found.Add(go);
			return found.ToArray();
		}
	}
}
