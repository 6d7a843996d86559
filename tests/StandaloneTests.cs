/*
 * Tests single MonoBehaviour scripts on their own: each test resets the engine into a new
 * directory with Begin and builds only the objects the script needs while loading is open. Run
 * then ends loading and steps the player loop, so Awake and Start see fields that were set
 * beforehand. Assertions read transforms, materials, meshes, labels and files after a known number
 * of steps. Each step is 0.02 s, 50 to a second, and the traced numbers rest on that. Dispose puts
 * back headBob, mouseSmooth and gfxPreset after each test, since xUnit disposes each test's
 * instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Stand-alone scripts on their own objects, run by the player loop.
public class StandaloneTests : IDisposable
{
	// Fresh world, known settings; loading open so fields are set before Awake.
	static string Begin()
	{
		// Fixed sensitivities and flags turned off keep the per-frame rates in the traces
		// constant.
		GameSettings.keySens = GameSettings.zoomSens = GameSettings.mouseSens = 5;
		GameSettings.invertMouse = GameSettings.azertyKey = GameSettings.headBob = GameSettings.mouseSmooth = false;
		// The directory is returned for tests that look at the files written into it.
		string d = W.NewDir(); Engine.Reset(d); Engine.BeginLoad(); return d;
	}
	public void Dispose() { GameSettings.headBob = GameSettings.mouseSmooth = true; GameSettings.gfxPreset = 3; }
	/// <summary>
	/// Run(0) only ends loading, with no frame played.
	/// </summary>
	static void Run(int n) { Engine.EndLoad(); Engine.Step(n); }
	static GameObject Go(string n, params Type[] t) => new GameObject(n, t);
	static GameObject At(GameObject g, float x, float y, float z) { g.transform.position = V(x, y, z); return g; }
	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
	static GameObject Mat(GameObject g) { g.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")); return g; }
	/// <summary>
	/// The MainCamera tag lets scripts find this camera as the main one.
	/// </summary>
	static GameObject Cam(params Type[] t) { var g = Go("Main Camera", new[] { typeof(Camera) }.Concat(t).ToArray()); g.tag = "MainCamera"; return g; }
	static void Near(float e, float a, float tol = 0.02f) => Assert.True(Math.Abs(e - a) <= tol, e + " vs " + a);
	static void Near(Vector3 e, Vector3 a) => Assert.True(Vector3.Distance(e, a) < 0.02f, e + " vs " + a);
	/// <summary>
	/// Compares angles modulo 360 by folding the difference into the range from -180 up to 180. For
	/// e = -80 and a = 280 the difference 360 folds to 0.
	/// </summary>
	static void Deg(float e, float a) => Near(0, ((a - e) % 360 + 540) % 360 - 180, 0.1f);

	// 28 cameras
	[Fact]
	public void MaxCameraOrbitsAndSavesZoom()
	{
		Begin();
		var t = At(Go("Target", typeof(MeshRenderer)), 0, 1, 0);
		var mc = At(Cam(typeof(maxCamera)), 0, 1, -5).GetComponent<maxCamera>();
		mc.target = t.transform;
		Go("MainScripts").AddComponent<GameScript>().maxCam = mc;
		Input.SetAxis("Horizontal", 1); Input.SetKey(KeyCode.E, true);
		// After 30 frames the yaw is -60 and the distance is 5 + 2.25 = 7.25. The idle steps that
		// follow let the zoom be saved.
		Run(30); // yaw -2 a frame, distance +0.075 a frame
		Input.SetAxis("Horizontal", 0); Input.SetKey(KeyCode.E, false);
		Engine.Step(300);
		Near(7.25f, PlayerPrefs.GetFloat("CameraZoom"));
		// The camera sits 7.25 back from the target along its own rotated forward axis.
		Near(V(0, 1, 0) - Quaternion.Euler(0, -60, 0) * V(0, 0, 7.25f), mc.transform.position);
		// Console output is captured and the culture fixed, so the screenshot file name is
		// produced under a known culture. Both are restored in finally even if the command throws.
		var log = new StringWriter(); TextWriter o = Console.Out; Console.SetOut(log); CultureInfo c = CultureInfo.CurrentCulture;
		try { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; Program.Command("key F11"); } // dates as 12/18/2026 16:25:29
		finally { Console.SetOut(o); CultureInfo.CurrentCulture = c; }
		Assert.Matches(@"CaptureScreenshot: [\d_-]+\.png", log.ToString()); // a plain file name
	}

	[Theory]
	[InlineData(10f, 1f, 60f)]
	[InlineData(10f, -1f, -10f)]
	[InlineData(-10f, 1f, 10f)] // looking up mirrors the limits
	[InlineData(-10f, -1f, -60f)]
	public void MaxCameraPitchClampMirrorsLookingUp(float start, float axis, float pitch)
	{
		Begin();
		var mc = Cam(typeof(maxCamera)).GetComponent<maxCamera>();
		mc.transform.rotation = Quaternion.Euler(start, 0, 0);
		mc.target = Go("Target", typeof(MeshRenderer)).transform;
		// With limits from -10 to 60, 200 frames are enough for any row to reach a limit. From a
		// negative start the limits apply negated, as -60 to 10.
		mc.yMinLimit = -10; mc.yMaxLimit = 60;
		Input.SetAxis("Vertical", axis); Run(200);
		Deg(pitch, mc.transform.eulerAngles.x);
	}

	[Fact]
	public void FixedCameraFollowsAnchorWithinLimitsFromStart()
	{
		Begin();
		var a = At(Go("Anchor"), 1, 2, 3); a.transform.rotation = Quaternion.Euler(-20, -10, 0); // Euler angles read 340, 350
		var fc = Cam(typeof(fixedCamera)).GetComponent<fixedCamera>();
		// Yaw is held within 20 of the anchor's -10, so it stops at 10 and then at -30. Pitch
		// stops at 40 and -80, which is 60 either side of the anchor's -20.
		fc.pos = a.transform; fc.noSmooth = true; fc.maxXdeg = new Vector2(-20, 20);
		Input.SetAxis("Mouse X", 1); Input.SetAxis("Mouse Y", -1); Run(60);
		Near(a.transform.position, fc.transform.position);
		Deg(40, fc.transform.eulerAngles.x); Deg(10, fc.transform.eulerAngles.y);
		Input.SetAxis("Mouse X", -1); Input.SetAxis("Mouse Y", 1); Engine.Step(60);
		Deg(-80, fc.transform.eulerAngles.x); Deg(-30, fc.transform.eulerAngles.y);
	}

	[Theory]
	[InlineData(Axes.MouseXandY, 5f, 60f)]
	[InlineData(Axes.MouseX, 5f, 0f)]
	[InlineData(Axes.MouseY, 350f, 60f)]
	public void MouseLookWrapsClampsAndFlies(Axes axis, float yaw, float pitch)
	{
		Begin();
		var ml = Cam(typeof(mouseLook)).GetComponent<mouseLook>();
		// Yaw starts at 350, so with the X axis in use it wraps past 360 to 5. With MouseY alone
		// it stays at 350, and with MouseX alone the pitch stays 0.
		ml.Axis = axis; ml.rotationX = 350; ml.cameraReference = ml.camera;
		Input.SetAxis("Mouse X", 1); Run(1);
		Input.SetAxis("Mouse X", 0); Input.SetAxis("Mouse Y", 1); Engine.Step(5);
		Assert.Equal((yaw, pitch), (ml.rotationX, ml.rotationY));
		Quaternion q = Quaternion.AngleAxis(yaw, Vector3.up) * Quaternion.AngleAxis(pitch, Vector3.left);
		Near(0, Quaternion.Angle(q, ml.transform.localRotation), 0.1f);
		// One frame with the Vertical axis at 2 moves the camera 2 units along its view direction.
		Input.SetAxis("Vertical", 2); Engine.Step();
		Near(q * V(0, 0, 2), ml.transform.localPosition);
	}

	[Fact]
	public void MouseLook2TurnsControllerByYawOnly()
	{
		Begin();
		var fpc = At(Go("First Person Controller"), 2, 0, 0);
		var ml = Cam(typeof(mouseLook2)).GetComponent<mouseLook2>();
		// Yaw is held within 45 of the placed -30, so it stops at 15. The controller takes that
		// yaw only, while the camera sits at the controller's position plus camShift.
		ml.camShift = V(0, 1.6f, 0); ml.maxXdeg = new Vector2(-45, 45); ml.transform.rotation = Quaternion.Euler(-10, -30, 0); // placed
		Input.SetAxis("Mouse X", 1); Input.SetAxis("Mouse Y", -1); Run(60);
		Near(V(2, 1.6f, 0), ml.transform.position);
		Deg(15, ml.transform.eulerAngles.y); Deg(50, ml.transform.eulerAngles.x);
		Near(0, Quaternion.Angle(Quaternion.Euler(0, 15, 0), fpc.transform.rotation), 0.1f);
	}

	[Fact]
	public void CameraFollowersTrackMainCamera()
	{
		Begin();
		At(Cam(), 0, 0, -10).camera.fieldOfView = 35;
		var copy = Go("Copy", typeof(Camera), typeof(CameraCopy)).camera;
		var bb = At(Go("Billboard", typeof(LookAtCamBillboard)), 0, 5, 0);
		var god = Mat(Go("Rays", typeof(GodRayHelper))); god.transform.rotation = Quaternion.Euler(0, 60, 0);
		Run(1);
		Assert.Equal(35, copy.fieldOfView);
		// The billboard faces -z whatever its height, that is, opposite the camera's facing rather
		// than toward the camera's position.
		Near(V(0, 0, -1), bb.transform.forward);
		Near(0.75f, god.renderer.material.GetFloat("Alpha"));
	}

	// 29 reflections
	[Fact]
	public void RealReflectionCameraFollowsAndRebuilds()
	{
		Begin(); GameSettings.gfxPreset = 2;
		Cam();
		var car = At(Go("Car", typeof(RealReflection)), 0, 1, 0); car.layer = 8;
		var body = Mat(Go("Body")); body.transform.parent = car.transform;
		Go("Empty").transform.parent = car.transform;
		var glass = Mat(Go("Glass"));
		var rr = car.GetComponent<RealReflection>(); rr.targetOffset = V(0, 0.5f, 0); rr.alsoSetOn = new[] { glass };
		Run(1);
		Camera cc = GameObject.Find("CubemapCamera").camera;
		// The cubemap camera stays disabled and sits at the car plus targetOffset. Layer 8, the
		// car's own layer, is left out of its culling mask.
		Assert.False(cc.enabled); Near(V(0, 1.5f, 0), cc.transform.position);
		Assert.Equal(0, cc.cullingMask & (1 << 8));
		var tex = (RenderTexture)body.renderer.material.GetTexture("_Cube");
		Assert.True(tex.isCubemap); Assert.Equal(512, tex.width);
		// The alsoSetOn object gets the very same render texture, not a copy.
		Assert.Same(tex, glass.renderer.material.GetTexture("_Cube"));
		car.transform.position = V(5, 1, 0); Engine.Step();
		Near(V(5, 1.5f, 0), cc.transform.position);
		rr.enabled = false;
		// Disabling destroys both the texture and the camera, so their Unity null checks read
		// false. The first build was 512 wide even under gfxPreset 2, while the rebuild is
		// smaller.
		Assert.False(tex); Assert.False(cc);
		rr.enabled = true; Engine.Step();
		Assert.Equal(256, body.renderer.material.GetTexture("_Cube").width); // 512 / (4 - gfxPreset)
	}

	[Theory]
	[InlineData(false, false, "100")]
	[InlineData(true, false, "010")]
	[InlineData(false, true, "111")]
	public void SetCubeMapCoversSelfChildrenOrTree(bool deep, bool doubledeep, string covered)
	{
		Begin();
		var cube = new Cubemap(64, TextureFormat.RGB24, false);
		GameObject root = Mat(Go("Root")), child = Mat(Go("Child")), grand = Mat(Go("Grand"));
		child.transform.parent = root.transform; grand.transform.parent = child.transform;
		var s = root.AddComponent<RealReflectionSetCubeMap>(); s.deep = deep; s.doubledeep = doubledeep; s.cubemap = cube;
		Run(1);
		// Neither flag covers the root only, deep alone covers the child only, and doubledeep
		// covers the whole tree.
		Assert.Equal(covered, string.Concat(new[] { root, child, grand }.Select(g => g.renderer.material.GetTexture("_Cube") == cube ? "1" : "0")));
	}

	// 30 motion and look helpers
	[Fact]
	public void MotionHelpersMove()
	{
		Begin();
		var r = Go("Fan").AddComponent<Rotate>(); r.speed = V(0, 90, 0);
		GameObject c1 = Go("C1", typeof(CircleRotate1)), c2 = Go("C2", typeof(CircleRotate2)), shake = Go("Shake", typeof(ShakeObject));
		var ch = At(Go("Char", typeof(CharacterController)), 0, 10, 0);
		ch.AddComponent<ApplyGravity>();
		var cc = ch.GetComponent<CharacterController>(); cc.isGrounded = false;
		var mark = Mat(Go("Marker", typeof(GroundedColorSwitch))); mark.transform.parent = ch.transform;
		Run(1);
		float y = r.transform.eulerAngles.y;
		Engine.Step(49); // 1 s in all
		// 49 steps at 90 degrees a second make 90 * 0.98 = 88.2.
		Deg(y + 88.2f, r.transform.eulerAngles.y);
		Deg(15, c1.transform.eulerAngles.y); Deg(2, c2.transform.eulerAngles.y);
		Assert.InRange(Quaternion.Angle(Quaternion.identity, shake.transform.rotation), 0.01f, 30f);
		// Gravity is summed frame by frame: over 50 frames the drop is g * dt * dt * (1 + 2 + ...
		// + 50) = 9.81 * 0.0004 * 1275, about 5.003 m.
		Near(10 - 0.003924f * 1275, ch.transform.position.y, 0.01f); // falls g t^2 / 2, about 5 m in 1 s
		Assert.Equal(Color.red, mark.renderer.material.color);
		cc.isGrounded = true; Engine.Step();
		Near(10 - 0.003924f * 1275, ch.transform.position.y, 0.01f); // rests
		Assert.Equal(Color.green, mark.renderer.material.color);
	}

	[Fact]
	public void LookAndSoundHelpersAct()
	{
		Begin();
		var lab = Go("Num").AddComponent<UILabel>(); lab.gameObject.AddComponent<ShakeNumber>().number = 100;
		var uv1 = Mat(Go("Around")).AddComponent<OutlineUVMove>();
		uv1.around = true; uv1.wave = false; uv1.scrollSpeed = 0.1f;
		var uv2 = Mat(Go("Wave")).AddComponent<OutlineUVMove>();
		uv2.updown = true; uv2.scrollSpeed = 0.1f;
		var clip = At(Go("Clip", typeof(UITexture), typeof(NGUI_ClipTexture)), 2, 0, 0);
		clip.transform.localScale = V(4, 1, 1); clip.GetComponent<NGUI_ClipTexture>().amount = 1.5f;
		var hl = Go("Hl", typeof(JSHighlightingController));
		var boom = new GameObject("Boom"); Engine.RegisterAsset("Boom", boom);
		At(Go("Spawner"), 1, 2, 3).AddComponent<RandomEx>().boom = new[] { boom };
		var snd = Go("Sfx", typeof(AudioSource)); var sfx = new AudioClip { length = 1 };
		snd.AddComponent<RandomSound>().sfxlist = new[] { sfx };
		Run(9);
		// The number label is still empty after nine frames and filled on the tenth, within 20 %
		// of 100.
		Assert.Equal("", lab.text);
		Engine.Step();
		Assert.InRange(int.Parse(lab.text), 80, 119);
		Engine.Step(65); // t = 1.5 s
		// At 1.5 s, a scroll speed of 0.1 gives the around offset 0.15.
		Near(0.15f, uv1.renderer.material.GetTextureOffset("_MainTex").x, 0.001f);
		Near(0.05f, uv2.renderer.material.GetTextureOffset("_MainTex").y, 0.001f);
		Assert.Equal(1, clip.GetComponent<UITexture>().uvRect.x); Near(6, clip.transform.position.x);
		var b = GameObject.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == "Boom(Clone)").ToList();
		// Two clones have spawned, one at 0 s and one at 1 s, and the second sits at the spawner's
		// position.
		Assert.Equal(2, b.Count); Near(V(1, 2, 3), b[1].position); // at 0 s and 1 s
		snd.SendMessage("PlayRandom");
		var au = snd.audio; Assert.Same(sfx, au.clip); Assert.True(au.isPlaying); Assert.InRange(au.pitch, 0.9f, 1.1f);
		var h = hl.GetComponent<HighlightableObject>();
		Input.SetKey(KeyCode.Q, true); Engine.Step(); Input.SetKey(KeyCode.Q, false);
		// Q switches the highlight on at full value and Z switches it off. With Tab held, one step
		// only starts the value rising.
		Assert.True(h.highlighted); Assert.Equal(1, h.constantValue);
		Input.SetKey(KeyCode.Z, true); Engine.Step(); Input.SetKey(KeyCode.Z, false);
		Assert.False(h.highlighted);
		Input.SetKey(KeyCode.Tab, true); Engine.Step();
		Near(0.08f, h.constantValue, 0.001f); // slow transition
	}

	[Theory]
	[InlineData("pushable", false, -1, 0f, 1f)]
	[InlineData("Untagged", false, -1, 0f, 0f)]
	[InlineData("pushable", true, -1, 0f, 0f)]
	[InlineData("pushable", false, 1, 0f, 0f)] // layer 8 not in the mask
	[InlineData("pushable", false, -1, -0.5f, 0f)] // hit from above
	public void CharacterPushOnlyFreePushableSideways(string tag, bool kinematic, int mask, float dirY, float vx)
	{
		Begin();
		var ch = Go("Char", typeof(CharacterController)); ch.AddComponent<characterPush>().pushLayers = mask;
		var box = Go("Box", typeof(BoxCollider), typeof(Rigidbody)); box.tag = tag; box.layer = 8;
		box.rigidbody.isKinematic = kinematic;
		Run(1);
		ch.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = box.collider, moveDirection = V(2, dirY, 0) });
		// The resulting push is horizontal only; the y part of the hit direction is dropped. Any
		// row that fails one condition leaves the box still.
		Near(V(vx, 0, 0), box.rigidbody.velocity);
	}

	// 31 skidmarks
	[Fact]
	public void SkidmarksJoinSectionsIntoQuads()
	{
		Begin();
		var sk = Go("Skid").AddComponent<Skidmarks2>();
		Run(0);
		int a = sk.AddSkidMark(Vector3.zero, Vector3.up, 0.5f, 0.4f, -1);
		int b = sk.AddSkidMark(V(0, 0, 1), Vector3.up, 0.8f, 0.4f, a);
		int c = sk.AddSkidMark(V(0, 0, 2), Vector3.up, 2f, 0.4f, b);
		// A negative intensity is refused and returns -1, which would end a chain.
		Assert.Equal(-1, sk.AddSkidMark(Vector3.zero, Vector3.up, -0.1f, 0.4f, c));
		Engine.Step();
		Mesh m = sk.GetComponent<MeshFilter>().mesh;
		// Three linked sections make two quads, a to b and b to c, each of two triangles, giving
		// 12 indices. The 0.4 width puts the vertices at x = ±0.2, raised 0.02 along the normal.
		Assert.Equal(12, m.triangles.Length);
		Near(V(-0.2f, 0.02f, 1), m.vertices[4]); Near(V(0.2f, 0.02f, 2), m.vertices[7]);
		Assert.Equal(new[] { 0.8f, 0.8f, 1f, 1f }, m.colors.Skip(4).Select(x => x.a)); // intensity capped at 1
	}

	[Fact]
	public void SkidmarksRingWrapsAndFadesTail()
	{
		Begin();
		var sk = Go("Skid").AddComponent<Skidmarks2>(); sk.maxMarks = 4;
		Run(0);
		int last = -1;
		for (int i = 0; i < 6; i++) last = sk.AddSkidMark(V(0, 0, i), Vector3.up, 1, 0.4f, last);
		Engine.Step();
		Mesh m = sk.GetComponent<MeshFilter>().mesh;
		// After six marks in a ring of four, only the sections at z 3, 4 and 5 remain, joined into
		// two quads. The older end of the tail is faded to half alpha.
		Assert.Equal(new[] { 3f, 3f, 4f, 4f, 4f, 4f, 5f, 5f }, m.vertices.Select(v => (float)Math.Round(v.z, 3)));
		Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 0.5f, 1f, 1f, 1f, 1f }, m.colors.Select(x => x.a));
	}

	// 32 ShowFPS, ComputerGUI, ScreenshotTakerPro
	[Theory]
	[InlineData(false, "50")]
	[InlineData(true, "50.00 delta :0.02 deltaSM :0.02")]
	public void ShowFpsAveragesInterval(bool delta, string text)
	{
		Begin();
		var f = Go("Fps", typeof(GUIText), typeof(ComputerGUI)).AddComponent<ShowFPS>(); f.enable = true; f.showDelta = delta;
		var bare = Go("Bare").AddComponent<ShowFPS>();
		Run(20);
		// The object with no GUIText disables itself, and nothing is shown before the first
		// interval ends. At 0.02 s a step the average reads 50.
		Assert.Equal("", f.guiText.text); Assert.False(bare.enabled);
		Assert.True(W.Until(() => f.guiText.text != "", 10));
		Assert.Equal(text, f.guiText.text);
		f.guiText.text = ""; Engine.Step(20);
		// Text cleared right after an update stays empty for the next 20 steps, because it is
		// written only once an interval.
		Assert.Equal("", f.guiText.text); // shown once an interval
		Assert.Contains("aaaaa", Engine.guiLabels);
	}

	[Fact]
	public void ScreenshotOnePngPerCamera()
	{
		string d = Path.Combine(Begin(), "screenshots"); Directory.CreateDirectory(d);
		Cam(typeof(ScreenshotTakerPro));
		Go("Ui", typeof(Camera)).camera.depth = 1;
		Input.SetKey(KeyCode.P, true); Run(1);
		string[] f = Directory.GetFiles(d, "*.png");
		// Each of the two cameras writes its own PNG.
		Assert.Equal(2, f.Length);
		byte[] b = File.ReadAllBytes(f[0]);
		// Bytes 16 to 19 of a PNG hold the image width as a big-endian number, here 1280 pixels.
		Assert.Equal(1280, b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19]);
	}

	// 33 MonsterContainer
	[Fact]
	public void MonsterContainerRoundTrips()
	{
		string p = Path.Combine(W.NewDir(), "monsters.xml");
		Func<string[], MonsterContainer> make = n => new MonsterContainer { Monsters = n.Select(x => new Monster { Name = x, Health = x.Length }).ToList() };
		make(new[] { "Orc", "Imp", "Troll" }).Save(p);
		// The second, shorter save must replace the file, so no leftover third monster follows it.
		make(new[] { "Orc", "Imp" }).Save(p); // overwrites, no tail left
		string xml = File.ReadAllText(p);
		Assert.Contains("<MonsterCollection", xml); Assert.Contains("<Monster name=\"Imp\">", xml);
		foreach (MonsterContainer c in new[] { MonsterContainer.Load(p), MonsterContainer.LoadFromText(xml) })
			Assert.Equal("Orc3,Imp3", string.Join(",", c.Monsters.Select(m => m.Name + m.Health)));
		// Text carrying a DOCTYPE must be refused with InvalidOperationException rather than read.
		Assert.Throws<InvalidOperationException>(() => MonsterContainer.LoadFromText("<!DOCTYPE M [<!ENTITY x \"y\">]><MonsterCollection/>"));
	}
}
