// Stand-in for Unity's UnityEngine.Object (engine not rebuilt): identity (destroyed objects equal null), Destroy, Instantiate (deep copy with reference remapping), FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string n = "";
		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => n;
		internal virtual void SetName(string v) => n = v;

		static bool Alive(Object o) => o is not null && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (a is null) return !Alive(b);
			if (b is null) return !Alive(a);
			return !Alive(a) && !Alive(b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object o) { if (Alive(o)) Engine.QueueDestroy(o); }
		public static void DestroyImmediate(Object o) { if (Alive(o)) Engine.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			if (g) g.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type t) => Engine.AllOfType(t, false).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type t) => ToArray(t, Engine.AllOfType(t, false));
		public static Object[] FindObjectsOfTypeAll(Type t) => ToArray(t, Engine.AllOfType(t, true));
		static Object[] ToArray(Type t, IEnumerable<Object> items)
		{
			var l = items.ToList(); Array a = Array.CreateInstance(t, l.Count);
			for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
			return (Object[])a;
		}

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject can be cloned here: a component throws an invalid cast, whereas
			// Unity's Instantiate also accepts components.
			var src = (GameObject)original; // the scripts instantiate only GameObjects
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			Engine.BeginLoad();
			GameObject copy = CopyTree(src, null, map, pairs);
			foreach (var (s, c) in pairs) CopyFields(s, c, s.GetType(), map);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			t.localPosition = pos ?? src.transform.position; t.localRotation = rot ?? src.transform.rotation; t.localScale = src.transform.localScale;
			Engine.RefreshTree(copy);
			Engine.EndLoad();
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			g.activeSelf = src.activeSelf;
			Engine.Register(g);
			map[src] = g;
			Transform st = src.transform, gt = g.transform;
			map[st] = gt;
			if (parent != null) { gt.parentT = parent; parent.children.Add(gt); }
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			foreach (Component sc in src.components.ToArray())
			{
				if (sc is Transform || sc.destroyed) continue;
				var c = (Component)RuntimeHelpers.GetUninitializedObject(sc.GetType());
				g.Attach(c);
				map[sc] = c; pairs.Add((sc, c));
			}
			foreach (Transform ch in st.children.ToArray()) CopyTree(ch.gameObject, gt, map, pairs);
			return g;
		}

		// Copies the fields the engine does not own (those of types derived from Component/Behaviour/MonoBehaviour), remapping references.
		static void CopyFields(object s, object c, Type t, Dictionary<object, object> map)
		{
			// Every instance field is copied, private and non-serialized ones included, unlike
			// Unity, which copies only serialized fields into the clone.
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(c, CopyValue(f.GetValue(s), map, 0));
			if (s is Behaviour b) ((Behaviour)c).enabledSelf = b.enabledSelf;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : v;
			if (v is Array a)
			{
				var na = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (depth < 8 && t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.IsSubclassOf(typeof(Object)))
			{
				if (map.TryGetValue(v, out object done)) return done;
				object n = RuntimeHelpers.GetUninitializedObject(t); map[v] = n;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}

}
