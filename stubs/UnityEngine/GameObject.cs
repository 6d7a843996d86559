// Stand-in for Unity's UnityEngine.GameObject (engine not rebuilt): components, Unity 4 activity, Find, tags, layers, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, asset;
		/// <summary>
		/// Any string is kept as the tag here, unlike Unity, which throws for a tag that is not
		/// defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer here, unlike Unity, which accepts only 0 to 31 and logs an
		/// error otherwise.
		/// </summary>
		public int layer { get; set; }

		public GameObject(string name, params Type[] types) : this(name, true) { foreach (Type t in types) AddComponent(t); }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			Attach(new Transform());
			if (register) Engine.Register(this);
		}
		internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;

		// Unity 4 activity: active reads activeInHierarchy and sets like SetActive.
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => !destroyed && activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Engine.RefreshTree(this);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transform.SelfAndDescendants()) t.gameObject.activeSelf = value;
			Engine.RefreshTree(this);
		}

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type t) { foreach (Component c in components) if (t.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component[] GetComponentsInChildren(Type t) => InChildren(t, false).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		IEnumerable<Component> InChildren(Type t, bool inactive) =>
			from tr in transform.SelfAndDescendants() where inactive || tr.gameObject.activeInHierarchy from c in tr.gameObject.components where t.IsInstanceOfType(c) select c;

		// Unity 4 shortcuts
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();

		public void SendMessage(string method, SendMessageOptions o) => SendMessage(method, null, o);
		public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => Engine.Message(new[] { this }, method, value, o);
		public void BroadcastMessage(string method, SendMessageOptions o) => BroadcastMessage(method, null, o);
		public void BroadcastMessage(string method, object value, SendMessageOptions o) => Engine.Message(transform.SelfAndDescendants().Select(t => t.gameObject), method, value, o);

		// Find by name or path ("a/b", "/root/a"), active scene objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/'); bool rooted = name.StartsWith("/");
			var segs = parts.Where(s => s.Length > 0).ToArray();
			if (segs.Length == 0) return null;
			foreach (GameObject g in Engine.SceneObjects())
			{
				if (!g.activeInHierarchy || g.name != segs[^1]) continue;
				Transform t = g.transform; bool ok = true;
				for (int i = segs.Length - 2; i >= 0 && ok; i--) { t = t.parentT; ok = t != null && t.name == segs[i]; }
				if (ok && (!rooted || t.parentT == null)) return g;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
