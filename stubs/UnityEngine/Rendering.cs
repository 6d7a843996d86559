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
		public static Shader Find(string name) { if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name }; return s; }
	}

	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); }
		internal override Object CloneAsset() => new Material(this);
		T Get<T>(string n, T def) => props.TryGetValue(n, out object v) && v is T t ? t : def;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public bool HasProperty(string n) => props.ContainsKey(n) || n == "_Color" || n == "_MainTex";
		public void SetColor(string n, Color c) => props[n] = c;
		public Color GetColor(string n) => Get(n, n == "_Color" ? Color.white : Color.clear);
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
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; } }
		public Material[] sharedMaterials { get => (Material[])shared.Clone(); set => shared = (Material[])value.Clone(); }
		// Like Unity, .material(s) make an instance of the shared material owned by this renderer.
		Material Own(int i)
		{
			Material m = shared[i];
			if (m && m.owner != this) { shared[i] = m = new Material(m) { name = m.name + " (Instance)" }; m.owner = this; }
			return m;
		}
		public Material material { get => shared.Length > 0 ? Own(0) : null; set => sharedMaterial = value; }
		public Material[] materials { get { for (int i = 0; i < shared.Length; i++) Own(i); return sharedMaterials; } set => sharedMaterials = value; }
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		public void Clear() { vertices = normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; tangents = new Vector4[0]; triangles = new int[0]; }
		public void RecalculateBounds()
		{
			Vector3 a = vertices.Length > 0 ? vertices[0] : Vector3.zero, b = a;
			foreach (Vector3 v in vertices) { a = new Vector3(Math.Min(a.x, v.x), Math.Min(a.y, v.y), Math.Min(a.z, v.z)); b = new Vector3(Math.Max(b.x, v.x), Math.Max(b.y, v.y), Math.Max(b.z, v.z)); }
			bounds = new Bounds((a + b) * 0.5f, b - a);
		}
	}
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get => mesh; set => mesh = value; } }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public class Texture2D : Texture
	{
		Color[] px;
		public TextureFormat format { get; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		Color[] P => px ??= new Color[width * height];
		internal override Object CloneAsset() { var t = (Texture2D)CloneShallow(this); t.px = (Color[])px?.Clone(); return t; }
		public Color GetPixel(int x, int y) => P[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) P[y * width + x] = c; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		// Nothing is rendered: the read area becomes blank (opaque black).
		public void ReadPixels(Rect r, int dx, int dy) => ReadPixels(r, dx, dy, true);
		public void ReadPixels(Rect r, int dx, int dy, bool recalculateMipMaps)
		{
			for (int y = 0; y < (int)r.height; y++) for (int x = 0; x < (int)r.width; x++) SetPixel(dx + x, dy + y, Color.black);
		}
		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24 && format != TextureFormat.RGB565;
			int bpp = alpha ? 4 : 3;
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = P[y * width + x];
					raw.WriteByte(B(c.r)); raw.WriteByte(B(c.g)); raw.WriteByte(B(c.b)); if (alpha) raw.WriteByte(B(c.a));
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var hdr = new byte[13]; BE(hdr, 0, width); BE(hdr, 4, height); hdr[8] = 8; hdr[9] = (byte)(alpha ? 6 : 2);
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

	public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, RGB565 = 4, ARGB4444, ARGB1555, Default, DefaultHDR = 9 }
	public class RenderTexture : Texture
	{
		bool created;
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool isCubemap { get; set; }
		public bool useMipMap { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool isPowerOfTwo { get; set; }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
		public bool Create() { created = true; return true; }
		public bool IsCreated() => created && !destroyed;
		public void Release() { created = false; }
	}
	public class Cubemap : Texture { public Cubemap(int size, TextureFormat format, bool mipmap) { width = height = size; } }

	public class MovieTexture : Texture
	{
		double start = -1;
		public float duration { get; set; } = 1;
		public AudioClip audioClip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying => start >= 0 && (loop || Time.realtimeSinceStartup - start < duration);
		public void Play() { if (!isPlaying) start = Time.realtimeSinceStartup; }
		public void Stop() { start = -1; }
		public void Pause() { start = -1; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting }
	public class Camera : Behaviour
	{
		// Camera.main: the first enabled camera on an active object tagged "MainCamera" (else named "Main Camera").
		public static Camera main
		{
			get
			{
				var cams = allCameras;
				return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault(c => c.name == "Main Camera");
			}
		}
		static Camera[] allCameras => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public int pixelWidth => targetTexture ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture ? targetTexture.height : Screen.height;
		public float aspect => (float)pixelWidth / pixelHeight;
		public void Render() { }
		public bool RenderToCubemap(RenderTexture rt) => true;
		public bool RenderToCubemap(RenderTexture rt, int faceMask) => true;
		public bool RenderToCubemap(Cubemap c) => true;
		public bool RenderToCubemap(Cubemap c, int faceMask) => true;
		public Ray ScreenPointToRay(Vector3 p)
		{
			float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), x = (p.x / pixelWidth * 2 - 1) * t * aspect, y = (p.y / pixelHeight * 2 - 1) * t;
			return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1)));
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1;
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float emissionRate { get; set; } = 10;
		public float playbackSpeed { get; set; } = 1;
		public bool enableEmission { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
	}


	public class GUIText : Behaviour { public string text { get; set; } = ""; public Color color { get; set; } = Color.white; public Material material { get; set; } public int fontSize { get; set; } public Vector2 pixelOffset { get; set; } }

	// ---- audio ----
	public class AudioClip : Object
	{
		public float length { get; set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}
	public static class AudioSettings { public static int outputSampleRate => 44100; }
	public static class AudioListener { public static float volume { get; set; } = 1; }
	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
	// Plays for the clip's length of (unscaled) time.
	public class AudioSource : Behaviour
	{
		double start = -1; float pausedAt = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }
		public float panLevel { get; set; } = 1;
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		float Elapsed => (float)(Engine.realTime - start) * Math.Abs(pitch);
		public bool isPlaying => start >= 0 && clip && (loop || Elapsed < clip.length);
		public float time
		{
			get => start >= 0 ? (clip && clip.length > 0 && loop ? Elapsed % clip.length : clip ? Math.Min(Elapsed, clip.length) : 0) : Math.Max(pausedAt, 0);
			set { if (start >= 0) start = Engine.realTime - value / Math.Max(Math.Abs(pitch), 1e-4f); else pausedAt = value; }
		}
		void OnEnable() { if (playOnAwake && clip) Play(); }
		void OnDisable() => Stop();
		public void Play() { float from = pausedAt > 0 ? pausedAt : 0; pausedAt = -1; start = Engine.realTime; time = from; }
		public void Play(ulong delay) => Play();
		public void Stop() { start = -1; pausedAt = -1; }
		public void Pause() { if (start >= 0) { pausedAt = time; start = -1; } }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples);
	}

	// ---- physics ----
	public enum ForceMode { Force, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void Sleep() { velocity = Vector3.zero; }
		public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
		public void AddForce(Vector3 f, ForceMode m) { velocity += m == ForceMode.Impulse ? f / mass : m == ForceMode.VelocityChange ? f : m == ForceMode.Acceleration ? f * Time.fixedDeltaTime : f / mass * Time.fixedDeltaTime; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() is Rigidbody r) return r; return null; } }
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}
	public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }
	public class MeshCollider : Collider { }
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public float mass { get; set; } = 1;
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		public float rpm { get; set; }
		public bool isGrounded { get; set; }
	}
	// Move shifts the transform; isGrounded is plain state (true unless the host sets it).
	public class CharacterController : Collider
	{
		public bool isGrounded { get; set; } = true;
		public Vector3 velocity { get; private set; }
		public float height { get; set; } = 2;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
		public CollisionFlags collisionFlags { get; private set; }
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
			return collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}
	public class ControllerColliderHit
	{
		public CharacterController controller { get; set; }
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Vector3 moveDirection { get; set; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}
}
