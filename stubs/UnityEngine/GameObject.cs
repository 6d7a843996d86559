// Stand-in for Unity's UnityEngine.GameObject (engine not rebuilt): components, Unity 4 activity, Find, tags, layers, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep, asset, selfActive = true;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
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
		public bool activeSelf { get => selfActive; internal set => selfActive = value; }
		public bool activeInHierarchy => !destroyed && selfActive && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			Engine.RefreshTree(this);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transform.SelfAndDescendants()) t.gameObject.selfActive = value;
			Engine.RefreshTree(this);
		}

		public bool CompareTag(string t) => tag == t;

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Engine.FindType(className));

		public Component GetComponent(Type t) { foreach (Component c in components) if (t.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type) return c; return null; }
		public Component[] GetComponents(Type t) => Object.ToArray(t, components.Where(t.IsInstanceOfType)).Cast<Component>().ToArray();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component[] GetComponentsInChildren(Type t) => GetComponentsInChildren(t, false);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) => InChildren(t, includeInactive).ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		IEnumerable<Component> InChildren(Type t, bool inactive) =>
			from tr in transform.SelfAndDescendants() where inactive || tr.gameObject.activeInHierarchy from c in tr.gameObject.components where t.IsInstanceOfType(c) select c;

		// Unity 4 shortcuts
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Light light => GetComponent<Light>();
		public GUIText guiText => GetComponent<GUIText>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions o) => SendMessage(method, null, o);
		public void SendMessage(string method, object value, SendMessageOptions o) => Engine.Message(new[] { this }, method, value, o);
		public void BroadcastMessage(string method) => BroadcastMessage(method, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string method, object value) => BroadcastMessage(method, value, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string method, SendMessageOptions o) => BroadcastMessage(method, null, o);
		public void BroadcastMessage(string method, object value, SendMessageOptions o) => Engine.Message(transform.SelfAndDescendants().Select(t => t.gameObject), method, value, o);
		public void SendMessageUpwards(string method) => SendMessageUpwards(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string method, object value) => SendMessageUpwards(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string method, object value, SendMessageOptions o) { var l = new List<GameObject>(); for (Transform p = transform; p != null; p = p.parentT) l.Add(p.gameObject); Engine.Message(l, method, value, o); }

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
