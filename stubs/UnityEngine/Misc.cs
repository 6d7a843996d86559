// Stand-in for Unity's runtime services (engine not rebuilt): Time, Input, Application, PlayerPrefs, Resources, Debug, Screen, QualitySettings, SystemInfo, Physics, WWW, GUI, Gizmos, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1;
		public static float deltaTime => 0.02f * timeScale;
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time => (float)Engine.time;
		public static float realtimeSinceStartup => (float)Engine.realTime;
		public static int frameCount => Engine.frame;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly bool[] mHeld = new bool[3], mDown = new bool[3], mUp = new bool[3];
		static Dictionary<string, KeyCode> names;
		// host side (stand-in's own)
		public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) { if (held.Add(key)) down.Add(key); } else if (held.Remove(key)) up.Add(key); }
		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetMouseButton(int button, bool isHeld) { if (isHeld && !mHeld[button]) mDown[button] = true; if (!isHeld && mHeld[button]) mUp[button] = true; mHeld[button] = isHeld; }
		internal static void EndFrame() { down.Clear(); up.Clear(); Array.Clear(mDown); Array.Clear(mUp); }
		internal static void Clear() { EndFrame(); held.Clear(); axes.Clear(); Array.Clear(mHeld); mousePosition = Vector3.zero; }
		// game side
		public static Vector3 mousePosition { get; set; }
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => up.Contains(k);
		public static bool GetKey(string n) => GetKey(Key(n));
		public static bool GetKeyDown(string n) => GetKeyDown(Key(n));
		public static bool GetKeyUp(string n) => GetKeyUp(Key(n));
		public static float GetAxis(string n) => axes.TryGetValue(n, out float v) ? v : 0;
		public static float GetAxisRaw(string n) => GetAxis(n);
		public static bool GetMouseButton(int b) => mHeld[b];
		public static bool GetMouseButtonDown(int b) => mDown[b];
		public static bool GetMouseButtonUp(int b) => mUp[b];
		static KeyCode Key(string n)
		{
			if (names == null)
			{
				names = new Dictionary<string, KeyCode>();
				foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
				{
					string s = k.ToString();
					s = s.StartsWith("Alpha") ? s.Substring(5) : s.EndsWith("Arrow") ? s.Substring(0, s.Length - 5).ToLower()
						: s.StartsWith("Left") || s.StartsWith("Right") ? (s.StartsWith("Left") ? "left " : "right ") + s.Substring(s.StartsWith("Left") ? 4 : 5).ToLower().Replace("control", "ctrl")
						: s.StartsWith("Mouse") ? "mouse " + s.Substring(5) : s.ToLower();
					names[s] = k;
				}
			}
			if (names.TryGetValue(n, out KeyCode r)) return r;
			throw new ArgumentException("Input Key named: " + n + " is unknown");
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32, Delete = 127,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "UnityStandIn");
		// The stand-in keeps the game's data folder under the persistent path, so nothing is written beside the binaries.
		public static string dataPath => Path.Combine(persistentDataPath, "Data");
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string unityVersion => "4.6.9f1";
		static int Index(string name) { int i = Engine.SceneIndex(name); if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return i; }
		public static void LoadLevel(int index) => Engine.LoadLevel(index, false);
		public static void LoadLevel(string name) { int i = Index(name); if (i >= 0) Engine.LoadLevel(i, false); }
		public static void LoadLevelAdditive(int index) => Engine.LoadLevel(index, true);
		public static void LoadLevelAdditive(string name) { int i = Index(name); if (i >= 0) Engine.LoadLevel(i, true); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void CaptureScreenshot(string file) => Debug.Log("CaptureScreenshot: " + file);
		public static void CaptureScreenshot(string file, int superSize) => CaptureScreenshot(file);
	}

	// Kept in <persistentDataPath>/PlayerPrefs.txt, written on every change.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> d = new Dictionary<string, object>();
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		public static int GetInt(string k) => GetInt(k, 0);
		public static int GetInt(string k, int def) => d.TryGetValue(k, out object v) && v is int i ? i : def;
		public static float GetFloat(string k) => GetFloat(k, 0);
		public static float GetFloat(string k, float def) => d.TryGetValue(k, out object v) && v is float f ? f : def;
		public static string GetString(string k) => GetString(k, "");
		public static string GetString(string k, string def) => d.TryGetValue(k, out object v) && v is string s ? s : def;
		public static void SetInt(string k, int v) { d[k] = v; Save(); }
		public static void SetFloat(string k, float v) { d[k] = v; Save(); }
		public static void SetString(string k, string v) { d[k] = v; Save(); }
		public static bool HasKey(string k) => d.ContainsKey(k);
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, d.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
				Uri.EscapeDataString(p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}
		internal static void Load()
		{
			d.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t'); if (p.Length != 3) continue;
				string v = Uri.UnescapeDataString(p[2]);
				d[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : v;
			}
		}
	}

	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		// A registered asset, else Resources/<path>.txt|.xml|.bytes beside the game assembly as a TextAsset.
		public static Object Load(string path, Type t)
		{
			Object a = Engine.GetAsset(path, t);
			if (a) return a;
			if (!t.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in new[] { ".txt", ".xml", ".bytes" })
			{
				string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
			}
			return null;
		}
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
		public static Object[] FindObjectsOfTypeAll(Type t) => Object.FindObjectsOfTypeAll(t);
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] bytes) { data = bytes; }
		public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
		public byte[] bytes => data;
		public string text => new StreamReader(new MemoryStream(data), true).ReadToEnd();
		public override string ToString() => text;
	}

	public static class Debug
	{
		public static void Log(object m) => Console.Out.WriteLine(m ?? "Null");
		public static void Log(object m, Object context) => Log(m);
		public static void LogWarning(object m) => Console.Out.WriteLine("Warning: " + (m ?? "Null"));
		public static void LogWarning(object m, Object context) => LogWarning(m);
		public static void LogError(object m) => Console.Out.WriteLine("Error: " + (m ?? "Null"));
		public static void LogError(object m, Object context) => LogError(m);
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
		public static void DrawRay(Vector3 a, Vector3 dir) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c, float d) { }
		public static void Break() { }
	}

	public struct Resolution { public int width, height, refreshRate; }
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { (800, 600), (1024, 768), (1280, 720), (1366, 768), (1600, 900), (1920, 1080) }
			.Select(r => new Resolution { width = r.Item1, height = r.Item2, refreshRate = 60 }).ToArray();
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full, int rate) => SetResolution(w, h, full);
		internal static void Reset() { width = 1280; height = 720; fullScreen = false; showCursor = true; }
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int i) => level = Mathf.Clamp(i, 0, 5);
		public static void SetQualityLevel(int i, bool applyExpensiveChanges) => SetQualityLevel(i);
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; } = 1;
		public static float shadowDistance { get; set; } = 40;
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		internal static void Reset() { level = 3; antiAliasing = 0; vSyncCount = 1; shadowDistance = 40; anisotropicFiltering = AnisotropicFiltering.Enable; }
	}

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string graphicsDeviceName => "Stand-in Graphics Device";
		public static int graphicsShaderLevel => 30;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get; internal set; }
		public Transform transform { get; internal set; }
		public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
	}

	// Raycasts answer with the host's Engine.pointerTarget (nothing is simulated).
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, -1);
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray, out hit, distance, -1);
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default;
			GameObject g = Engine.pointerTarget;
			if (!g || !g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) return false;
			Vector3 p = g.transform.position;
			hit = new RaycastHit { collider = g.GetComponent<Collider>(), transform = g.transform, point = p, normal = -ray.direction, distance = Vector3.Distance(ray.origin, p) };
			return true;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) => Raycast(new Ray(origin, direction), out hit, distance, -1);
	}

	// A real HTTP GET on a background task; the host name may be redirected through Engine.hostRedirects.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task task;
		byte[] result;
		public string url { get; }
		public string error { get; private set; }
		public WWW(string url)
		{
			this.url = url;
			var u = new UriBuilder(url);
			if (Engine.hostRedirects.TryGetValue(u.Host, out string to))
			{
				string[] hp = to.Split(':'); u.Host = hp[0]; if (hp.Length > 1) u.Port = int.Parse(hp[1]);
			}
			Uri target = u.Uri;
			task = Task.Run(async () =>
			{
				try
				{
					using var r = await client.GetAsync(target);
					result = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
			});
		}
		// The first poll waits for the answer (at most the 5 s timeout), so a run does not depend on network timing.
		public bool isDone => task.Wait(6000);
		public byte[] bytes => isDone ? result ?? new byte[0] : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public string data => text;
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	// Immediate-mode GUI: labels are recorded into Engine.guiLabels, Button is true once for Engine.clickedButton.
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static void Label(Rect r, string text) => Engine.guiLabels.Add(text);
		public static bool Button(Rect r, string text)
		{
			if (Engine.clickedButton != text) return false;
			Engine.clickedButton = null;
			return true;
		}
		public static void DrawTexture(Rect r, Texture t) { }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m) { }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool alphaBlend) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
		public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
	}
}
