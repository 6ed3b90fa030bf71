// Stand-in for the UnityScript runtime (UnityScript.Lang.dll): see README.md.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		internal readonly List<object> items = new List<object>();

		public Array() { }

		public void Add(object value) { items.Add(value); }

		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
