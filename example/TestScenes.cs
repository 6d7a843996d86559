// The additive test scenes (testdrive, pathtest, dyno) started from the garage by GameScript.StartTest,
// each with its own Main Camera.
using UnityEngine;
using static Scenes;

public static partial class GarageScenes
{
	public static void BuildTestDrive()
	{
		// The driving camera gets fade, follow, fix-to, SSAO and DriveCameraChange components;
		// autoInit is set here, and the "ambient" source is the one listed for muting while in the
		// car.
		DriveCameraChange d = MainCamera(null, typeof(CameraFade), typeof(SmoothFollow), typeof(CamFixTo), typeof(SSAOEffect), typeof(DriveCameraChange)).GetComponent<DriveCameraChange>();
		d.autoInit = true;
		d.muteSoundInCar = new[] { Audio("ambient", null) };
		PrepareCarForDrive p = Add<PrepareCarForDrive>("TestDrive", null);
		p.forTestDrive = true;
		p.spawnPoint = Obj("SpawnPoint", p.transform).transform;
		// The Finish trigger is made at the scene root, not under TestDrive, and its BoxCollider
		// is set as a trigger so it reports the car entering without blocking it.
		p.trigger = Add<DriveTrigger>("Finish", null, typeof(BoxCollider));
		p.trigger.collider.isTrigger = true;
	}

	public static void BuildPathTest()
	{
		MainCamera(null, typeof(CameraFade));
		PrepareCarForPathTest p = Add<PrepareCarForPathTest>("PathTest", null);
		p.spawnPoint = Obj("SpawnPoint", p.transform).transform;
		p.manualPlace = Obj("ManualPlace", p.transform);
		Transform t = Obj("PathTestPanel", null, typeof(UIPanel)).transform;
		// Six bar and value pairs come out, BDiff, BLeft, BRight, SDiff, SLeft and SRight; each
		// foreground sprite goes under the bar that FindChild finds by the name just passed to
		// Slider.
		foreach (string b in new[] { "B", "S" })
			foreach (string k in new[] { "Diff", "Left", "Right" })
			{
				Slider(b + k + "Bar", t).foreground = Add<UISprite>("Foreground", t.FindChild(b + k + "Bar")).transform;
				Label(b + k + "Val", t);
			}
		Label("Command", t);
		Add<UITexture>("WheelsFront", t); Add<UITexture>("WheelsRear", t);
	}

	public static void BuildDyno()
	{
		MainCamera(null, typeof(CameraFade));
		PrepareCarForDynoTest p = Add<PrepareCarForDynoTest>("DynoTest", null);
		p.spawnPoint = Obj("SpawnPoint", p.transform).transform;
		p.rollSfx = Audio("rollSfx", p.transform);
		p.fan = Add<Rotate>("fan", p.transform);
		Transform dyno = Obj("Dyno", null, typeof(UIPanel)).transform;
		foreach (string l in new[] { "speedLabel", "powerLabel", "nmLabel", "maxPowerStockLabel", "maxPowerTunedLabel", "maxPowerDiffLabel" }) Label(l, dyno);
		// ButtonTest is wired to the DynoTest object with the message name RunTest.
		SendButton("ButtonTest", dyno, p.gameObject, "RunTest");
	}
}
