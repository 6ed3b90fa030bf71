// Stand-in for the UnityScript runtime (UnityScript.Lang.dll): see README.md.
using System;
using System.Collections;
using System.Reflection;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static object GetProperty(object target, string name)
		{
			if (target == null) throw new NullReferenceException("Cannot get '" + name + "' of null.");
			// Walk from the most derived type so a member hidden with `new` resolves to the derived one.
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) return p.GetValue(target);
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return f.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return System.Array.Empty<object>().GetEnumerator();
			if (obj is IEnumerator e) return e;
			if (obj is System.Array a && a.GetType().GetElementType().IsValueType) return new UpdatableEnumerator(a);
			if (obj is Array us) return new UpdatableEnumerator(us.items);
			if (obj is IEnumerable en) return en.GetEnumerator();
			MethodInfo m = obj.GetType().GetMethod("GetEnumerator", Type.EmptyTypes);
			if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return (IEnumerator)m.Invoke(obj, null);
			throw new ArgumentException("Cannot iterate over " + obj.GetType() + ".");
		}

		// A loop variable of value type is a copy: write it back into the list being iterated. Reference values
		// were modified in place, so there is nothing to write back.
		public static void Update(IEnumerator e, object value)
		{
			if (e is UpdatableEnumerator u && value != null && value.GetType().IsValueType) u.Set(value);
		}

		sealed class UpdatableEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;
			public UpdatableEnumerator(IList list) { this.list = list; }
			public object Current => list[index];
			public bool MoveNext() => ++index < list.Count;
			public void Reset() { index = -1; }
			public void Set(object value) { list[index] = value; }
		}
	}
}
