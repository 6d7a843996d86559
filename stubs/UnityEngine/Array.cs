// Stand-in for UnityScript's UnityScript.Lang.Array (engine not rebuilt): a growable untyped list.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();
		public int length => items.Count;
		public object this[int i] { get => items[i]; set => items[i] = value; }
		public void Add(object o) => items.Add(o);
		public void RemoveAt(int i) => items.RemoveAt(i);
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
