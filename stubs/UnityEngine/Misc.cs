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
		/// <summary>
		/// A fixed 0.02 s scaled by timeScale, unlike Unity, where deltaTime is the measured time
		/// of the last frame; smoothDeltaTime just repeats it.
		/// </summary>
		public static float deltaTime => 0.02f * timeScale;
		public static float smoothDeltaTime => deltaTime;
		public static float time => (float)Engine.time;
		public static float realtimeSinceStartup => (float)Engine.realTime;
		public static int frameCount => Engine.frame;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly bool[] mHeld = new bool[3], mDown = new bool[3];
		// host side (stand-in's own)
		public static void SetKey(KeyCode key, bool isHeld) { if (!isHeld) held.Remove(key); else if (held.Add(key)) down.Add(key); }
		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetMouseButton(int button, bool isHeld) { if (isHeld && !mHeld[button]) mDown[button] = true; mHeld[button] = isHeld; }
		internal static void EndFrame() { down.Clear(); Array.Clear(mDown); }
		internal static void Clear() { EndFrame(); held.Clear(); axes.Clear(); Array.Clear(mHeld); mousePosition = Vector3.zero; }
		// game side
		public static Vector3 mousePosition { get; set; }
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKeyDown(string n) => GetKeyDown(Key(n));
		/// <summary>
		/// An axis that was never set gives 0 here, whereas Unity throws an ArgumentException for
		/// an axis not defined in the input manager.
		/// </summary>
		public static float GetAxis(string n) => axes.TryGetValue(n, out float v) ? v : 0;
		public static bool GetMouseButton(int b) => mHeld[b];
		public static bool GetMouseButtonDown(int b) => mDown[b];
		// Unity's key name: for the keys read by name ("escape", "o", "p") the KeyCode's name in lower case.
		static KeyCode Key(string n)
		{
			foreach (KeyCode k in Enum.GetValues<KeyCode>()) if (k.ToString().ToLower() == n) return k;
			throw new ArgumentException("Input Key named: " + n + " is unknown");
		}
	}

	public enum KeyCode { Tab, Escape, C, E, I, J, K, L, O, P, Q, U, Z, F11, LeftShift }

	public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer }

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "UnityStandIn");
		// The stand-in keeps the game's data folder under the persistent path, so nothing is written beside the binaries.
		public static string dataPath => Path.Combine(persistentDataPath, "Data");
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		static void Load(string name, bool additive)
		{
			int i = Engine.SceneIndex(name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else Engine.LoadLevel(i, additive);
		}
		public static void LoadLevel(int index) => Engine.LoadLevel(index, false);
		public static void LoadLevel(string name) => Load(name, false);
		public static void LoadLevelAdditive(string name) => Load(name, true);
		/// <summary>
		/// Only logs and sets a flag for the host, whereas Unity's Quit shuts the player down.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
		/// <summary>
		/// Only logs, where Unity opens the address in the system browser; CaptureScreenshot
		/// likewise writes no file.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void CaptureScreenshot(string file) => Debug.Log("CaptureScreenshot: " + file);
	}

	// Kept in <persistentDataPath>/PlayerPrefs.txt, written on every change.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> d = new Dictionary<string, object>();
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		public static int GetInt(string k, int def = 0) => d.TryGetValue(k, out object v) && v is int i ? i : def;
		public static float GetFloat(string k, float def = 0) => d.TryGetValue(k, out object v) && v is float f ? f : def;
		public static string GetString(string k, string def = "") => d.TryGetValue(k, out object v) && v is string s ? s : def;
		/// <summary>
		/// Each Set rewrites the whole file at once, whereas Unity holds changes in memory until
		/// Save or quit.
		/// </summary>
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
		/// <summary>
		/// Nothing is unloaded here; a fresh AsyncOperation is returned at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] bytes) { data = bytes; }
		public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
		public string text => new StreamReader(new MemoryStream(data), true).ReadToEnd();
	}

	public static class Debug
	{
		public static void Log(object m) => Console.Out.WriteLine(m ?? "Null");
		public static void LogWarning(object m) => Console.Out.WriteLine("Warning: " + (m ?? "Null"));
		public static void LogError(object m) => Console.Out.WriteLine("Error: " + (m ?? "Null"));
		public static void Break() { }
	}

	public struct Resolution { public int width, height; }
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool showCursor { get; set; } = true;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		/// <summary>
		/// A fixed list, unlike Unity, which reports the modes the display supports.
		/// </summary>
		public static Resolution[] resolutions => new[] { (800, 600), (1024, 768), (1280, 720), (1366, 768), (1600, 900), (1920, 1080) }
			.Select(r => new Resolution { width = r.Item1, height = r.Item2 }).ToArray();
		/// <summary>
		/// The fullscreen flag is ignored here, whereas Unity applies it.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
		internal static void Reset() { width = 1280; height = 720; showCursor = true; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int i) => level = Mathf.Clamp(i, 0, 5);
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; } = 1;
		public static float shadowDistance { get; set; } = 40;
		internal static void Reset() { level = 3; antiAliasing = 0; vSyncCount = 1; shadowDistance = 40; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed answers except deviceName and operatingSystem, unlike Unity, which reads the real
		/// hardware.
		/// </summary>
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string graphicsDeviceName => "Stand-in Graphics Device";
		public static int graphicsShaderLevel => 30;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public struct RaycastHit { public Transform transform { get; internal set; } }

	// Raycasts answer with the host's Engine.pointerTarget (nothing is simulated).
	public static class Physics
	{
		public static Vector3 gravity => new Vector3(0, -9.81f, 0);
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = default;
			GameObject g = Engine.pointerTarget;
			if (!g || !g.activeInHierarchy) return false;
			hit.transform = g.transform;
			return true;
		}
	}

	// A real HTTP GET on a background task; the start of the address ("scheme://host") may be redirected through Engine.hostRedirects.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task task;
		byte[] result;
		public string error { get; private set; }
		public WWW(string url)
		{
			foreach (KeyValuePair<string, string> r in Engine.hostRedirects)
				if (url.StartsWith(r.Key + "/")) { url = r.Value + url.Substring(r.Key.Length); break; }
			Uri target = new Uri(url);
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
		public string data => isDone && result != null ? System.Text.Encoding.UTF8.GetString(result) : "";
	}

	public enum ScaleMode { ScaleToFit }

	// Immediate-mode GUI: labels are recorded into Engine.guiLabels, Button is true once for Engine.clickedButton.
	public static class GUI
	{
		public static void Label(Rect r, string text) => Engine.guiLabels.Add(text);
		public static bool Button(Rect r, string text)
		{
			if (Engine.clickedButton != text) return false;
			Engine.clickedButton = null;
			return true;
		}
		/// <summary>
		/// Draws nothing here, unlike Unity; the Gizmos draw calls below are empty too.
		/// </summary>
		public static void DrawTexture(Rect r, Texture t, ScaleMode m = default) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}
}
