// The engine stand-in's Instantiate: a deep copy of a hierarchy with its serialized fields (Unity's rules), references
// inside the copy pointing into the copy: see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly object Skip = new object();
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<object, object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Component> pairs = new List<Component>();
			World.loadingDepth++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map, pairs);
				clone.name = source.name + "(Clone)";
				clone.transform.position = position ?? source.transform.position;
				clone.transform.rotation = rotation ?? source.transform.rotation;
				foreach (Component c in pairs) CopyFields(c, (Component)map[c], map, c.GetType().Assembly == typeof(Object).Assembly);
			}
			finally { World.EndLoading(); }
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.active = source.active;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
			{
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				World.ComponentAdded(copy);
				map[c] = copy;
				pairs.Add(c);
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static bool Serialized(FieldInfo f)
		{
			// For script types only public fields without NonSerialized are copied; Unity also
			// copies private fields marked SerializeField, which in this stub keep whatever the
			// copy's constructor gave them.
			if (f.IsNotSerialized) return false;
			return f.IsPublic;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map, bool engine)
		{
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || !(engine || Serialized(f))) continue;
					object value = Remap(f.GetValue(source), map, engine);
					if (value != Skip) f.SetValue(target, value);
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map, bool engine)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			Object o = value as Object;
			if (o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map, engine), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(Remap(item, map, engine));
				return copy;
			}
			if (engine) return value;
			if (!type.IsSerializable || value is IEnumerable || type.IsAbstract) return Skip;
			object clone = Activator.CreateInstance(type, true);
			CopyFields(value, clone, map, false);
			return clone;
		}
	}
}
