// Stand-in for Unity's rendering, audio and physics components (engine not rebuilt): plain state, nothing drawn, heard or simulated.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader, never null, unlike Unity, whose Shader.Find returns null for an
		/// unknown shader.
		/// </summary>
		public static Shader Find(string name) { if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name }; return s; }
	}

	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
		T Get<T>(string n, T def) => props.TryGetValue(n, out object v) && v is T t ? t : def;
		public Color color { get => Get("_Color", Color.white); set => SetColor("_Color", value); }
		/// <summary>
		/// _Color and _MainTex always count as present and other names only once set, whereas in
		/// Unity the answer depends on the shader.
		/// </summary>
		public bool HasProperty(string n) => props.ContainsKey(n) || n == "_Color" || n == "_MainTex";
		public void SetColor(string n, Color c) => props[n] = c;
		public void SetFloat(string n, float f) => props[n] = f;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public void SetTextureOffset(string n, Vector2 o) => props[n + "#offset"] = o;
		public Vector2 GetTextureOffset(string n) => Get(n + "#offset", Vector2.zero);
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		public bool enabled { get; set; } = true;
		/// <summary>
		/// The box is centred on the transform and sized by its scale alone, not by the mesh as
		/// Unity's renderer bounds are.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		public Material[] sharedMaterials => (Material[])shared.Clone();
		public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; } }
		// Like Unity, .material(s) make an instance of the shared material owned by this renderer.
		Material Own(int i)
		{
			Material m = shared[i];
			if (m && m.owner != this) { shared[i] = m = new Material(m) { name = m.name + " (Instance)" }; m.owner = this; }
			return m;
		}
		public Material material { get => shared.Length > 0 ? Own(0) : null; set => sharedMaterial = value; }
		public Material[] materials { get { for (int i = 0; i < shared.Length; i++) Own(i); return (Material[])shared.Clone(); } }
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		// set by the scripts, never read
		public Vector3[] normals { get; set; }
		public Vector2[] uv { get; set; }
		public Vector4[] tangents { get; set; }
		public void Clear() { vertices = new Vector3[0]; colors = new Color[0]; triangles = new int[0]; }
	}
	public class MeshFilter : Component { public Mesh mesh { get; set; } }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public enum TextureFormat { RGB24 }
	public class Texture2D : Texture
	{
		Color[] px;
		/// <summary>
		/// The format and mipmap arguments are ignored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
		Color[] P => px ??= new Color[width * height];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) P[y * width + x] = c; }
		// Nothing is rendered: the read area becomes blank (opaque black).
		public void ReadPixels(Rect r, int dx, int dy, bool recalculateMipMaps)
		{
			for (int y = 0; y < (int)r.height; y++) for (int x = 0; x < (int)r.width; x++) SetPixel(dx + x, dy + y, Color.black);
		}
		// RGB, the only format the scripts make.
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = P[y * width + x];
					raw.WriteByte(B(c.r)); raw.WriteByte(B(c.g)); raw.WriteByte(B(c.b));
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var hdr = new byte[13]; BE(hdr, 0, width); BE(hdr, 4, height); hdr[8] = 8; hdr[9] = 2;
			Chunk(png, "IHDR", hdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte B(float f) => (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255);
		static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[8 + data.Length + 4];
			BE(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) { crc ^= b[i]; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			BE(b, 8 + data.Length, (int)~crc);
			s.Write(b);
		}
	}

	public enum RenderTextureFormat { ARGB32, RGB565 }
	public class RenderTexture : Texture
	{
		bool created;
		public static RenderTexture active { get; set; }
		public bool isCubemap { get; set; }
		public bool useMipMap { get; set; }
		public bool isPowerOfTwo { get; set; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = default) { this.width = width; this.height = height; }
		public bool Create() { created = true; return true; }
		public bool IsCreated() => created && !destroyed;
		public void Release() { created = false; }
	}
	public class Cubemap : Texture { public Cubemap(int size, TextureFormat format, bool mipmap) { width = height = size; } }

	public class MovieTexture : Texture
	{
		double start = -1;
		public float duration { get; set; } = 1;
		public bool isPlaying => start >= 0 && Time.realtimeSinceStartup - start < duration;
		public void Play() { if (!isPlaying) start = Time.realtimeSinceStartup; }
		public void Stop() { start = -1; }
	}

	public enum CameraClearFlags { Skybox, SolidColor }
	public enum RenderingPath { VertexLit }
	public class Camera : Behaviour
	{
		// Camera.main: the first enabled camera on an active object tagged "MainCamera" (else named "Main Camera").
		public static Camera main
		{
			get
			{
				var cams = allCameras;
				return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault(c => c.name == "Main Camera");
			}
		}
		static Camera[] allCameras => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; set; }
		public void Render() { }
		/// <summary>
		/// Nothing is drawn, yet true is always returned.
		/// </summary>
		public bool RenderToCubemap(RenderTexture rt, int faceMask) => true;
		// Physics.Raycast does not read the ray.
		public Ray ScreenPointToRay(Vector3 p) => default;
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float emissionRate { get; set; } = 10;
		public float playbackSpeed { get; set; } = 1;
		public bool enableEmission { get; set; } = true;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}


	public class GUIText : Behaviour { public string text { get; set; } = ""; }

	// ---- audio ----
	public class AudioClip : Object
	{
		public float length { get; set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}
	/// <summary>
	/// A fixed 44100, whereas Unity reports the actual output rate.
	/// </summary>
	public static class AudioSettings { public static int outputSampleRate => 44100; }
	public static class AudioListener { public static float volume { get; set; } = 1; }
	public enum FFTWindow { BlackmanHarris }
	// Plays for the clip's length of (unscaled) time.
	public class AudioSource : Behaviour
	{
		double start; float pausedAt = -1; bool playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }
		public float panLevel { get; set; } = 1;
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		float Elapsed => (float)(Engine.realTime - start) * Math.Abs(pitch);
		public bool isPlaying => playing && clip && (loop || Elapsed < clip.length);
		public float time
		{
			get => playing ? (clip && clip.length > 0 && loop ? Elapsed % clip.length : clip ? Math.Min(Elapsed, clip.length) : 0) : Math.Max(pausedAt, 0);
			set { if (playing) start = Engine.realTime - value / Math.Max(Math.Abs(pitch), 1e-4f); else pausedAt = value; }
		}
		void OnEnable() { if (playOnAwake && clip) Play(); }
		void OnDisable() => Stop();
		public void Play() { float from = pausedAt > 0 ? pausedAt : 0; pausedAt = -1; playing = true; start = Engine.realTime; time = from; }
		public void Stop() { playing = false; pausedAt = -1; }
		public void Pause() { if (playing) { pausedAt = time; playing = false; } }
		/// <summary>
		/// Does nothing here, unlike Unity, which plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		/// <summary>
		/// The buffer is only zeroed: the stub has no spectrum to give.
		/// </summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples);
	}

	// ---- physics ----
	public enum ForceMode { Impulse }
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void Sleep() { velocity = Vector3.zero; }
		// An impulse on a mass of 1.
		public void AddForce(Vector3 f, ForceMode m) => velocity += f;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() is Rigidbody r) return r; return null; } }
	}
	public class BoxCollider : Collider { }
	public class MeshCollider : Collider { }
	public class WheelCollider : Collider { }
	// Move shifts the transform; isGrounded is plain state (true unless the host sets it).
	public class CharacterController : Collider
	{
		public bool isGrounded { get; set; } = true;
		public void Move(Vector3 motion) => transform.position += motion;
	}
	public class ControllerColliderHit
	{
		public Collider collider { get; set; }
		public Vector3 moveDirection { get; set; }
		public GameObject gameObject => collider?.gameObject;
	}
}
