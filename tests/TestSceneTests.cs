/*
 * These xunit tests load mission 4's garage, start the test drive, the path test or the dyno from
 * the garage's test buttons, drive them with simulated keys and axes, and check the labels and
 * results. Most tests run Garage, then Start, then feed input, and end with Back, which waits for
 * the scene reload; the dyno theory calls Back only when it expects the return. Game state lives
 * in statics (GameSettings, GlobalData), so Dispose clears the flags and TunedVal that a test can
 * leave set.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The test drive, path test and dyno started from the garage.
public class TestSceneTests : IDisposable
{
	/// <summary>
	/// xunit disposes the test class instance after each test, so these statics start false and
	/// zero in the next test whatever this one did.
	/// </summary>
	public void Dispose() { GameSettings.azertyKey = GlobalData.was_TestDrive = GlobalData.was_PathTest = false; GlobalData.TunedVal = 0; }
	static GameScript GS => GameScript.Get();
	static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;
	static PartScript Part(string path) => GameObject.Find("car_suv/" + path).GetComponent<PartScript>();
	const string Pads = "zawieszenie PL/klocki hamulcowe1", Plug = "silnik/swieca zaplonowa1";

	// Mission 4 (car_suv in garaz2, past the tutorials) as PartWorkTests.Garage reaches it: profile 0's first garage,
	// then the developer panel's loadMission.
	static void Garage(bool azerty = false)
	{
		// The AZERTY choice goes in as the "_azertyKey" player pref inside the profile callback,
		// before the garage loads.
		W.Profile(() => PlayerPrefsX.SetBool("_azertyKey", azerty));
		W.Garage();
		W.Mission(4);
		Engine.Step(5);
	}

	// Through the loading scene into the rebuilt garage.
	static void Back()
	{
		// Waiting for "loading" first matters: the tests run inside garaz2, so the second wait
		// alone would pass at once.
		Assert.True(W.Until(() => Application.loadedLevelName == "loading"));
		Assert.True(W.Until(() => Application.loadedLevelName == "garaz2" && GameScript.sceneInitiated && GS.CarLoaded()));
		Engine.Step(5);
	}

	static void Start(string test)
	{
		W.Click("UI Root/Tests/StartTest " + test);
		Engine.Step(2);
		// The garage car is hidden while a test scene runs.
		Assert.False(GameScript.car.activeSelf);
	}

	/// <summary>
	/// Presses k, lets the given number of frames run, then releases it.
	/// </summary>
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
		// The brake light's intensity follows the brake input exactly.
		Assert.Equal(cc.brakeInput, car.FindChild("brake light").GetComponent<Light>().intensity);
		Hold(KeyCode.J, 5);
		Assert.True(cc.steerInput < -0.4f);
		Hold(KeyCode.O, 1);
		Assert.Equal(120, cc.steerMax);
		Assert.Equal(1f, cc.steerInput);
		// C swaps the follow camera for the fixed one and mutes the ambient sound.
		Hold(KeyCode.C, 1);
		Assert.False(cam.GetComponent<SmoothFollow>().enabled);
		Assert.True(cam.GetComponent<CamFixTo>().enabled);
		Assert.Equal(0f, GameObject.Find("ambient").audio.volume);

		string body = Program.PathOf(car.FindChild("_Body (BODY)"));
		car.rigidbody.velocity = new Vector3(0, 0, 5); // still rolling: no finish
		Program.Command("trigger Finish enter " + body);
		Program.Command("trigger Finish stay " + body);
		// While the car still moves, staying in the trigger for three seconds neither ends the
		// drive nor removes Finish.
		W.Seconds(3);
		Assert.Equal("garaz2", Application.loadedLevelName);
		Assert.True(GameObject.Find("Finish"));
		car.rigidbody.velocity = Vector3.zero;
		// Once the car stands still inside the trigger, the drive ends and the scene reloads.
		Program.Command("trigger Finish stay " + body);
		Back();
		Assert.True(GlobalData.was_TestDrive);
		// Only the parts the drive used are examined: the brake pads are, the spark plug is not.
		Assert.True(Part(Pads).IsExamined());
		Assert.False(Part(Plug).IsExamined());
		Assert.Empty(Engine.exceptions);
	}

	static string Cmd(int n) => Localization.instance.Get("DiagCommand" + n);

	[Fact]
	public void PathTestWalksItsPhasesInOrderShowingTheGarageCarsBrakesAndShocks()
	{
		Garage();
		string[] w = { "PL", "PP", "TL", "TP" };
		for (int i = 0; i < 4; i++) // wheel i: brakes (pads, disc) mean 20/25/30/35 %, shock 50/60/70/80 %
		{
			Part("zawieszenie " + w[i] + "/klocki hamulcowe" + (i + 1)).SetCondition(0.1f * i + 0.1f);
			Part("zawieszenie " + w[i] + "/tarcza hamulcowa" + (i + 1)).SetCondition(0.3f);
			Part("zawieszenie " + w[i] + "/amortyzator" + (i + 1)).SetCondition(0.1f * i + 0.5f);
		}
		Assert.False(Part("zawieszenie PL/amortyzator1").IsExamined());
		Start("pathtest");
		PrepareCarForPathTest pt = GameObject.Find("PathTest").GetComponent<PrepareCarForPathTest>();
		Func<string, string> T = n => Text("PathTestPanel/" + n + "Val");
		// The Vertical axis is the only input for the whole path test, and its sign picks throttle
		// or brake.
		Input.SetAxis("Vertical", -1); // braking before the rollers: nothing
		W.Seconds(3);
		Assert.Equal(Cmd(1), Text("PathTestPanel/Command"));
		Input.SetAxis("Vertical", 1);
		W.Seconds(5); // throttle held on: the car stops on the front rollers
		Assert.InRange(pt.pos, 2.55f, 3.05f);
		Input.SetAxis("Vertical", -1);
		// Each brake on the rollers moves the command text to the next odd step: 3 here, 5 after
		// the rear axle.
		Assert.True(W.Until(() => Text("PathTestPanel/Command") == Cmd(3), 500));
		// Front axle: pads 0.1 and disc 0.3 give a mean of 20 % on the left, 0.2 and 0.3 give 25 %
		// on the right, and the difference is 5.0.
		Assert.Equal(new[] { "20.0", "25.0", "5.0" }, new[] { T("BLeft"), T("BRight"), T("BDiff") });
		Input.SetAxis("Vertical", 1);
		W.Seconds(5);
		Input.SetAxis("Vertical", -1);
		Assert.True(W.Until(() => Text("PathTestPanel/Command") == Cmd(5), 500));
		Assert.Equal(new[] { "30.0", "35.0", "5.0" }, new[] { T("BLeft"), T("BRight"), T("BDiff") });
		Input.SetAxis("Vertical", 1);
		Assert.True(W.Until(() => Text("PathTestPanel/Command") == Cmd(7), 800));
		// Shocks need no braking: holding the throttle reaches step 7 with the front shocks, 50
		// and 60, then step 9 with the rear shocks, 70 and 80.
		Assert.Equal(new[] { "50.0", "60.0", "10.0" }, new[] { T("SLeft"), T("SRight"), T("SDiff") });
		Assert.True(W.Until(() => Text("PathTestPanel/Command") == Cmd(9), 800));
		Assert.Equal(new[] { "70.0", "80.0", "10.0" }, new[] { T("SLeft"), T("SRight"), T("SDiff") });
		Back();
		Assert.True(GlobalData.was_PathTest);
		Assert.True(Part("zawieszenie PL/amortyzator1").IsExamined());
		Assert.False(Part(Plug).IsExamined());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PathTestRefusesAWornCarAndGoesBackWithNothingExamined()
	{
		Garage();
		// The drivable model's Middle2 is set to 0.9 before the start; with it the path test
		// returns to the garage with no part examined and the path-test flag unset.
		GS.carInfo.drivableModel.transform.FindChild("Car/Middle2").GetComponent<PartScript>().condition = 0.9f;
		Start("pathtest");
		Back();
		Assert.False(GlobalData.was_PathTest);
		Assert.False(Part("zawieszenie PL/amortyzator1").IsExamined());
		Assert.Empty(Engine.exceptions);
	}

	// The AZERTY keys setting drives the path test by the axis "Vertical2" instead of "Vertical".
	[Fact]
	public void PathTestOnAzertyKeysFollowsItsOwnAxis()
	{
		Garage(true);
		Start("pathtest");
		PrepareCarForPathTest pt = GameObject.Find("PathTest").GetComponent<PrepareCarForPathTest>();
		Input.SetAxis("Vertical", 1);
		W.Seconds(1);
		// With AZERTY set, Vertical leaves the car at position 0, while Vertical2 moves it about
		// one unit in a second.
		Assert.Equal(0f, pt.pos);
		Input.SetAxis("Vertical2", 1);
		W.Seconds(1);
		Assert.Equal(1f, pt.pos, 1);
	}

	// Stock power, tuned power (TunedVal %: the chip tuning's result) and their difference; mission 4's ChiptuningLow
	// goal (TunedVal >= 10) met takes the car back to the garage, else the dyno stays.
	[Theory]
	[InlineData(20, "[00FF00]+20%", true)]
	[InlineData(5, "[00FF00]+5%", false)]
	[InlineData(-30, "[FF0000]-30%", false)]
	public void DynoShowsStockTunedAndDifferenceAndEndsWhenTheChipGoalIsMet(float tuned, string diff, bool back)
	{
		Garage();
		// TunedVal is set before the start so the dyno scene finds it.
		GlobalData.TunedVal = tuned;
		Start("dyno");
		float stock = GameObject.Find("car_suv_drivable(Clone)/Car").GetComponent<Drivetrain>().maxPower;
		Engine.Step();
		Assert.Equal("1000", Text("Dyno/speedLabel")); // idle rpm shown before the first run
		Assert.True(W.Click("Dyno/ButtonTest"));
		Engine.Step();
		// The test button is gone during a run and comes back when the run ends.
		Assert.Null(GameObject.Find("Dyno/ButtonTest"));
		Assert.True(W.Until(() => GameObject.Find("Dyno/ButtonTest"), 1500));
		// Tuned power is stock × (1 + TunedVal/100): 20 gives stock × 1.2; the difference label is
		// green with a plus sign when TunedVal is positive and red when negative.
		Assert.Equal(new[] { stock.ToString("0"), (stock * (1 + tuned / 100)).ToString("0"), diff },
			new[] { Text("Dyno/maxPowerStockLabel"), Text("Dyno/maxPowerTunedLabel"), Text("Dyno/maxPowerDiffLabel") });
		// Only TunedVal 20 meets the goal of at least 10, so only that case reloads through
		// "loading".
		Assert.Equal(back, W.Until(() => Application.loadedLevelName == "loading", 200));
		if (back) { Back(); Assert.Equal(tuned, GlobalData.TunedVal); }
		Assert.Empty(Engine.exceptions);
	}
}
