// Stand-in for UnityScript's UnityScript.Lang.Array (engine not rebuilt): a growable untyped list.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();
		public Array() { }
		public Array(params object[] values) { items.AddRange(values); }
		public int length => items.Count;
		public object this[int i] { get => items[i]; set => items[i] = value; }
		public void Add(object o) => items.Add(o);
		public int Push(object o) { items.Add(o); return items.Count; }
		public void RemoveAt(int i) => items.RemoveAt(i);
		public void Remove(object o) => items.Remove(o);
		public void Clear() => items.Clear();
		public System.Array ToBuiltin(System.Type t) { var a = System.Array.CreateInstance(t, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
