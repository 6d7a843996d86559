using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The test drive, path test and dyno started from the garage (jobs 25-27).
public class TestSceneTests
{
	static GameScript GS => GameScript.Get();
	static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;
	static PartScript Part(string path) => GameObject.Find("car_suv/" + path).GetComponent<PartScript>();
	const string Pads = "zawieszenie PL/klocki hamulcowe1", Plug = "silnik/swieca zaplonowa1";

	// Mission 4 (car_suv in garaz2, past the tutorials) as PartWorkTests.Garage reaches it: profile 0's first garage,
	// then the developer panel's loadMission.
	static void Garage()
	{
		string d = W.NewDir();
		Engine.Reset(d);
		PlayerPrefs.SetString("profileName0", "Ann");
		PlayerPrefs.SetInt("selectedProfile", 0);
		GlobalData.endlessMode = GlobalData.restart = false;
		Scenes.Start(d);
		Engine.Step();
		Application.LoadLevel("garaz1");
		Assert.True(W.Until(() => GameScript.sceneInitiated && GS.CarLoaded()));
		GameObject.Find("UI Root/DevPanel/MissionInput").GetComponent<UILabel>().text = "4";
		W.Click("UI Root/DevPanel/Dev loadMission");
		Back();
	}

	// Through the loading scene into the rebuilt garage.
	static void Back()
	{
		Assert.True(W.Until(() => Application.loadedLevelName == "loading"));
		Assert.True(W.Until(() => Application.loadedLevelName == "garaz2" && GameScript.sceneInitiated && GS.CarLoaded()));
		Engine.Step(5);
	}

	static void Start(string test)
	{
		W.Click("UI Root/Tests/StartTest " + test);
		Engine.Step(2);
		Assert.False(GameScript.car.activeSelf);
	}

	static void Hold(KeyCode k, int frames) { Input.SetKey(k, true); Engine.Step(frames); Input.SetKey(k, false); }

	[Fact]
	public void TestDriveKeysDriveTheCarCameraSwitchesAndTheFinishExaminesTheDrivenParts()
	{
		Garage();
		Assert.False(Part(Pads).IsExamined());
		Start("testdrive");
		Transform car = GameObject.Find("car_suv_drivable(Clone)/Car").transform;
		CarControl cc = car.GetComponent<CarControl>();
		Camera cam = Camera.main;
		Assert.Same(car, cam.GetComponent<SmoothFollow>().target);
		Assert.True(cam.GetComponent<SmoothFollow>().enabled);
		Hold(KeyCode.I, 10);
		Assert.Equal(0.2f, cc.motorInput, 2);
		Hold(KeyCode.K, 10);
		Assert.Equal(0.2f, cc.brakeInput, 2);
		Assert.Equal(cc.brakeInput, car.FindChild("brake light").GetComponent<Light>().intensity);
		Hold(KeyCode.J, 5);
		Assert.True(cc.steerInput < -0.4f);
		Hold(KeyCode.O, 1);
		Assert.Equal(120, cc.steerMax);
		Assert.Equal(1f, cc.steerInput);
		Hold(KeyCode.C, 1);
		Assert.False(cam.GetComponent<SmoothFollow>().enabled);
		Assert.True(cam.GetComponent<CamFixTo>().enabled);
		Assert.Equal(0f, GameObject.Find("ambient").audio.volume);

		GameObject finish = GameObject.Find("Finish");
		Collider body = car.FindChild("_Body (BODY)").collider;
		car.rigidbody.velocity = new Vector3(0, 0, 5); // still rolling: no finish
		finish.SendMessage("OnTriggerEnter", body);
		finish.SendMessage("OnTriggerStay", body);
		W.Seconds(3);
		Assert.Equal("garaz2", Application.loadedLevelName);
		Assert.True(GameObject.Find("Finish"));
		car.rigidbody.velocity = Vector3.zero;
		finish.SendMessage("OnTriggerStay", body);
		Back();
		Assert.True(GlobalData.was_TestDrive);
		Assert.True(Part(Pads).IsExamined());
		Assert.False(Part(Plug).IsExamined());
		Assert.Empty(Engine.exceptions);
	}
}
