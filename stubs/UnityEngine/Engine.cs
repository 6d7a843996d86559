// Stand-in for the Unity engine's player loop and scene management (engine not rebuilt). `Engine` is the stand-in's own host API (no Unity name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// ---- host API ----
		public static GameObject pointerTarget;
		public static bool quitRequested;
		public static Dictionary<string, string> hostRedirects = new Dictionary<string, string>();
		public static string clickedButton;
		public static List<string> guiLabels = new List<string>();
		public static List<Exception> exceptions = new List<Exception>(); // exceptions thrown by scripts called from the engine (logged, as Unity does)

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Inv> invokes = new List<Inv>();
		static readonly List<Object> destroys = new List<Object>(); // destroyed at the end of the frame
		static readonly List<(int index, bool additive)> loads = new List<(int, bool)>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static int loading;
		internal static int frame;
		internal static double time, realTime;
		static bool inStep, endOfFrame;
		class Inv { public MonoBehaviour b; public string m; public double due; public float rate; }

		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject g in objects.Concat(assets.Values.OfType<GameObject>()).ToList())
				foreach (Transform t in g.transform.SelfAndDescendants()) { t.gameObject.destroyed = true; foreach (Component c in t.gameObject.components) c.destroyed = true; }
			foreach (Object a in assets.Values) a.destroyed = true;
			objects.Clear(); scenes.Clear(); assets.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); loads.Clear(); pending.Clear();
			loading = frame = 0; time = realTime = 0; inStep = endOfFrame = false;
			Time.timeScale = 1; Input.Clear(); RenderTexture.active = null; AudioListener.volume = 1; QualitySettings.Reset(); Screen.Reset();
			pointerTarget = null; quitRequested = false; clickedButton = null; guiLabels.Clear(); exceptions.Clear();
			Application.persistentDataPath = persistentDataPath; Application.loadedLevel = -1; Application.loadedLevelName = "";
			PlayerPrefs.Load();
		}
		public static void AddScene(string name, Action build) => scenes.Add((name, build));
		public static void RegisterAsset(string name, Object asset)
		{
			assets[name] = asset;
			if (asset is GameObject g)
				foreach (Transform t in g.transform.SelfAndDescendants()) { t.gameObject.asset = true; objects.Remove(t.gameObject); pending.Remove(t.gameObject); }
		}
		internal static Object GetAsset(string name, Type t) => assets.TryGetValue(name, out Object o) && o && (t == null || t.IsInstanceOfType(o)) ? o : null;
		public static void BeginLoad() => loading++;
		public static void EndLoad()
		{
			if (--loading > 0) return;
			loading = 0;
			var l = pending.ToList(); pending.Clear();
			foreach (GameObject g in l) Refresh(g);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				inStep = true;
				frame++; time += 0.02 * Time.timeScale; realTime += 0.02;
				try
				{
					// Every step runs exactly one FixedUpdate pass before Update, and game time
					// moves a fixed 0.02 s times Time.timeScale; Unity instead advances by the
					// real frame time and may run FixedUpdate zero or several times in one frame.
					Starts(); CallAll("FixedUpdate");
					Starts(); CallAll("Update"); RunInvokes(); RunCoroutines(false); CallAll("LateUpdate");
					// OnGUI is called once per step here, while Unity calls it several times per
					// frame, for layout, for repaint and for each input event, so code that counts
					// OnGUI calls sees fewer in this stub.
					guiLabels.Clear(); CallAll("OnGUI");
					endOfFrame = true; RunCoroutines(true);
				}
				finally { inStep = endOfFrame = false; }
				var ds = destroys.ToList(); destroys.Clear();
				foreach (Object o in ds) if (o) DestroyNow(o);
				while (loads.Count > 0) { var l = loads[0]; loads.RemoveAt(0); Load(l.index, l.additive); }
				Input.EndFrame();
			}
		}

		// ---- objects ----
		internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.asset).ToList();
		internal static void Register(GameObject g) { objects.Add(g); }
		internal static void Added(Component c) => Refresh(c.gameObject, c as Behaviour);
		internal static IEnumerable<Object> AllOfType(Type t, bool all)
		{
			var gos = all ? objects.Concat(assets.Values.OfType<GameObject>().SelectMany(a => a.transform.SelfAndDescendants().Select(x => x.gameObject))) : objects;
			gos = gos.Where(g => !g.destroyed && (all || g.activeInHierarchy && !g.asset)).ToList();
			if (t.IsAssignableFrom(typeof(GameObject))) return gos;
			if (typeof(Component).IsAssignableFrom(t)) return gos.SelectMany(g => g.components).Where(c => t.IsInstanceOfType(c) && !c.destroyed);
			// Types that are neither GameObject nor Component are found only among registered
			// assets, so an instance made at runtime, such as a new Material, is not returned,
			// whereas Unity's search covers every loaded object of the type.
			return assets.Values.Where(t.IsInstanceOfType);
		}

		internal static void RefreshTree(GameObject g) { foreach (Transform t in g.transform.SelfAndDescendants()) Refresh(t.gameObject); }
		// Brings Awake/OnEnable/OnDisable up to date with the object's activity (deferred while loading).
		internal static void Refresh(GameObject g, Behaviour only = null)
		{
			if (g.destroyed || g.asset) return;
			if (loading > 0) { if (!pending.Contains(g)) pending.Add(g); return; }
			foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
			{
				if (b.destroyed || (only != null && b != only)) continue;
				if (g.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
				bool on = g.activeInHierarchy && b.enabledSelf && !b.destroyed;
				if (on && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
				else if (!on) Disable(b);
				if (!g.activeInHierarchy && b is MonoBehaviour mb) StopCoroutines(mb);
			}
		}

		internal static void QueueDestroy(Object o) => destroys.Add(o);
		internal static void DestroyNow(Object o)
		{
			if (o is GameObject g)
			{
				var all = g.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
				foreach (GameObject x in all) foreach (Behaviour b in x.components.OfType<Behaviour>().ToArray()) Disable(b);
				foreach (GameObject x in all) foreach (Behaviour b in x.components.OfType<Behaviour>().ToArray()) if (b.awoken) Call(b, "OnDestroy");
				g.transform.parentT?.children.Remove(g.transform);
				g.transform.parentT = null;
				foreach (GameObject x in all)
				{
					foreach (Component c in x.components) { c.destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
					objects.Remove(x); x.destroyed = true;
				}
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				if (c is Behaviour b)
				{
					Disable(b);
					if (b.awoken) Call(b, "OnDestroy");
				}
				c.gameObject.components.Remove(c); c.destroyed = true;
				if (c is MonoBehaviour mb) Forget(mb);
			}
			else o.destroyed = true;
		}
		static void Disable(Behaviour b) { if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); } }
		static void Forget(MonoBehaviour b) { StopCoroutines(b); invokes.RemoveAll(i => ReferenceEquals(i.b, b)); }

		// ---- scenes ----
		internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
		internal static void LoadLevel(int index, bool additive)
		{
			if (index < 0 || index >= scenes.Count) Debug.LogError("Level (" + index + ") couldn't be loaded because it has not been added to the build settings.");
			else if (inStep) loads.Add((index, additive)); else Load(index, additive);
		}
		static void Load(int index, bool additive)
		{
			if (!additive)
				foreach (GameObject g in objects.Where(g => g.transform.parentT == null && !g.keep).ToList()) if (g) DestroyNow(g);
			if (!additive) { Application.loadedLevel = index; Application.loadedLevelName = scenes[index].name; }
			BeginLoad();
			try { scenes[index].build(); }
			finally { EndLoad(); }
		}

		// ---- reflection calls ----
		static readonly Dictionary<(Type, string, int, Type), MethodInfo> methods = new Dictionary<(Type, string, int, Type), MethodInfo>();
		// Most derived first; with an argument, the overload whose parameter accepts it wins.
		static MethodInfo Find(Type type, string name, int args, Type argType = null)
		{
			if (methods.TryGetValue((type, name, args, argType), out MethodInfo m)) return m;
			var all = new List<MethodInfo>();
			for (Type t = type; t != null; t = t.BaseType)
				all.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length == args));
			m = all.FirstOrDefault(x => argType != null && x.GetParameters()[0].ParameterType.IsAssignableFrom(argType)) ?? all.FirstOrDefault();
			return methods[(type, name, args, argType)] = m;
		}
		static object Invoke(Component c, MethodInfo m, object value)
		{
			try
			{
				object[] a = null;
				if (m.GetParameters().Length == 1)
				{
					Type pt = m.GetParameters()[0].ParameterType;
					if (value != null && !pt.IsInstanceOfType(value) && value is IConvertible) value = Convert.ChangeType(value, pt);
					a = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
				}
				return m.Invoke(c, a);
			}
			catch (Exception e)
			{
				Exception x = e is TargetInvocationException t ? t.InnerException : e;
				exceptions.Add(x);
				Debug.LogError(x.GetType().Name + ": " + x.Message + " (" + c.GetType().Name + "." + m.Name + ")\n" + x.StackTrace);
				return null;
			}
		}
		// Calls a method without parameters by name (any access level) if present.
		internal static object Call(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name, 0);
			return m == null ? null : Invoke(c, m, null);
		}
		internal static void Message(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions o)
		{
			bool any = false, anyActive = false;
			foreach (GameObject g in targets.ToList())
			{
				if (!g.activeInHierarchy || g.asset) continue;
				anyActive = true;
				foreach (Component c in g.components.ToArray())
				{
					if (c.destroyed) continue;
					MethodInfo m = (value != null ? Find(c.GetType(), name, 1, value.GetType()) : null) ?? Find(c.GetType(), name, 0) ?? Find(c.GetType(), name, 1);
					if (m == null) continue;
					any = true;
					if (Invoke(c, m, value) is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
				}
			}
			if (!any && anyActive && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		static IEnumerable<MonoBehaviour> Active() =>
			objects.Where(g => g.activeInHierarchy && !g.asset).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.onEnabled).ToList();
		static void CallAll(string name)
		{
			foreach (MonoBehaviour b in Active())
				if (b.onEnabled && !b.destroyed) Call(b, name);
		}
		static void Starts()
		{
			foreach (MonoBehaviour b in Active())
				if (!b.started && b.onEnabled && !b.destroyed)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
				}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e)
		{
			if (!b.gameObject.activeInHierarchy || b.gameObject.asset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = b, routine = e };
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception ex)
			{
				exceptions.Add(ex);
				Debug.LogError(ex.GetType().Name + ": " + ex.Message + " (coroutine of " + co.owner.GetType().Name + ")\n" + ex.StackTrace);
				more = false;
			}
			if (co.done) return;
			if (!more) { Finish(co); return; }
			object y = co.routine.Current;
			int f = frame; bool eof = endOfFrame;
			co.endOfFrame = y is WaitForEndOfFrame;
			if (y is WaitForSeconds w) { double due = time + w.seconds; co.ready = () => time + 1e-5 >= due; }
			else if (co.endOfFrame) co.ready = () => !eof || frame > f;
			else if (y is WWW www) co.ready = () => www.isDone;
			else if (y is AsyncOperation op) co.ready = () => op.isDone;
			else if (y is IEnumerator ie) { Coroutine c = StartCoroutine(co.owner, ie); co.ready = () => c == null || c.done; }
			else if (y is Coroutine c) co.ready = () => c.done;
			else co.ready = () => frame > f;
		}
		static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
		static void RunCoroutines(bool eof)
		{
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && co.endOfFrame == eof && co.owner.gameObject.activeInHierarchy && co.ready()) Advance(co);
		}
		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, b)).ToList()) Finish(co);
		}

		// ---- invokes ----
		internal static void AddInvoke(MonoBehaviour b, string m, float t, float rate) => invokes.Add(new Inv { b = b, m = m, due = time + t, rate = rate });
		internal static void CancelInvoke(MonoBehaviour b, string m) => invokes.RemoveAll(i => ReferenceEquals(i.b, b) && (m == null || i.m == m));
		static void RunInvokes()
		{
			foreach (Inv i in invokes.ToList())
			{
				if (!invokes.Contains(i) || !i.b.gameObject.activeInHierarchy || time + 1e-5 < i.due) continue;
				if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
				Call(i.b, i.m);
			}
		}
	}
}
