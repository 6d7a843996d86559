using System;
using UnityEngine;
using Xunit;

// Garage tools: radio (18), lifter (19), oil refill and drain (20), chip tuning (21), tutorial (22).
public class GarageToolsTests
{
	const string T = "UI Root/Tutorials/";

	// A garage as the menu's Play starts it: profile 0 selected, then garaz1 (a new profile: mission 0, the tutorial).
	// Another mission: the garage's own loadMission button (saves it, reloads the garage through the loading scene).
	static void Garage(int mission = 0, Action prefs = null)
	{
		W.Profile(prefs);
		W.Garage();
		if (mission == 0) return;
		W.Mission(mission);
		W.Click("UI Root/OrderForm/Close");
		W.Seconds(0.1f);
	}

	static void Reload(string button)
	{
		W.Click(button);
		Assert.True(W.Until(() => Application.loadedLevelName == "loading"));
		W.Until(() => Application.loadedLevelName != "loading");
		Engine.Step();
		Assert.True(W.Until(() => GameScript.sceneInitiated));
	}

	static GameObject F(string path) { return GameObject.Find(path); }

	// The player points at a 3D object (icon collider, part) and clicks it; hold keeps the button down.
	static void Press(string path, bool hold = false)
	{
		Engine.pointerTarget = F(path);
		Input.SetMouseButton(0, true);
		Engine.Step();
		if (!hold) { Input.SetMouseButton(0, false); Engine.Step(); }
	}

	static float CarY() { return GameScript.car.transform.position.y; }
	static Podnosnik Lifter() { return F("Podnosnik").GetComponent<Podnosnik>(); }
	static string PopUp() { GameObject p = F("UI Root/PopUp/RightPanel"); return p ? p.transform.Find("title").GetComponent<UILabel>().text + "|" + p.transform.Find("text").GetComponent<UILabel>().text : ""; }

	static void CloseFirstTutorialPanel()
	{
		Assert.True(W.Until(() => F(T + "Tutorial0_0")));
		W.Click(T + "Tutorial0_0/OK");
		Assert.True(W.Until(() => !GameScript.Get().pause, 100));
		W.Seconds(0.1f);
	}

	[Fact]
	public void LifterIconRaisesTheCarAndTheUnderCarIcons()
	{
		Garage();
		CloseFirstTutorialPanel();
		float y = CarY();
		Assert.Null(F("Icons/Icon Under/Collider"));
		Press("Icons/Icon Lifter/Collider");
		W.Seconds(1);
		Assert.True(Lifter().isMoving);
		Press("Icons/Icon Lifter/Collider"); // ignored while it moves
		Assert.True(W.Until(() => !Lifter().isMoving, 400));
		Assert.Equal(y + 2f, CarY(), 3);
		Assert.Equal(1, GameScript.Get().GetLifterPos());
		Engine.Step(2);
		Assert.NotNull(F("Icons/Icon Under/Collider"));
		Assert.NotNull(F("Icons/Icon Under Engine/Collider"));

		Press("Icons/Icon Lifter/Collider");
		W.Seconds(1);
		Assert.True(W.Until(() => !Lifter().isMoving, 400));
		Assert.Equal(y, CarY(), 3);
		Assert.Equal(0, GameScript.Get().GetLifterPos());
		Engine.Step(2);
		Assert.Null(F("Icons/Icon Under Engine/Collider"));
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(3f)]
	[InlineData(0f)]
	public void OilFillerPoursWhileHeldAndClosingChargesThePouredOil(float hold)
	{
		Garage(3);
		int money = GlobalData.money;
		float level = GlobalData.carOilLevel;
		Assert.Equal(0.2f, level, 3);
		Press("Icons/Icon Engine/Collider");
		W.Click("UI Root/Mode Mount");
		Press("car_sport/silnik/korek wlewu oleju", true);
		Assert.True(F("PuszkaWlewOleju"));
		W.Seconds(hold);
		Input.SetMouseButton(0, false);
		W.Seconds(2); // the can stays up, the mouse released: it stops pouring
		W.Click("UI Root/Mode Garage");
		Assert.Null(F("PuszkaWlewOleju"));
		int cost = (int)((GlobalData.carOilLevel - level) * 100);
		Assert.Equal(hold > 0, cost > 20);
		Assert.Equal(money - cost, GlobalData.money);
		Assert.Equal(hold > 0, W.Until(() => PopUp() == "Oil refill cost|" + cost + " $", 600));
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OilDrainSpillsUnlessTheOilBinIsUnderIt(bool bin)
	{
		Garage(3);
		int money = GlobalData.money;
		Press("Icons/Icon Lifter/Collider");
		Assert.True(W.Until(() => F("Icons/Icon Under Engine/Collider"), 500));
		W.Seconds(0.1f);
		Press("Icons/Icon Under Engine/Collider");
		W.Click("UI Root/Mode Mount");
		if (bin) Program.Command("trigger OilContainer enter OilBin"); // the bin pushed under the car
		Press("car_sport/podwozie silnika/korek spustowy oleju");
		Assert.Equal(0f, GlobalData.carOilLevel);
		Assert.Equal(bin ? money : money - 100, GlobalData.money);
		Assert.Equal(!bin, W.Until(() => PopUp() == "Oil spilled|-100 $", 600));
		Press("car_sport/podwozie silnika/korek spustowy oleju"); // nothing left to spill
		Assert.Equal(bin ? money : money - 100, GlobalData.money);
		Assert.Empty(Engine.exceptions);
	}

	static ChipTuningGame Chip() { return F("UI Root/ChipTuning").GetComponent<ChipTuningGame>(); }
	static string Status() { return F("UI Root/ChipTuning/status").GetComponent<UILabel>().text; }

	[Fact]
	public void ChipTuningLevelledBarsSaveTheTune()
	{
		Garage(4);
		W.Click("UI Root/ChipTuningButton");
		Engine.Step();
		Assert.Equal(gameMode.ComputerChiptune, GameScript.Get().mode);
		Assert.Equal("Tuning failed. Try again.", Status());
		W.Click("UI Root/ChipTuning/Plus0");
		int[] n = Chip().numbers;
		// Plus1 lowers n0-n1 by 2, Plus2 lowers n0-n2 by 2 (mod 9): 5 presses per step of difference levels them
		for (int i = 0, k = ((n[0] - n[1]) * 5 % 9 + 9) % 9; i < k; i++) W.Click("UI Root/ChipTuning/Plus1");
		for (int i = 0, k = ((n[0] - n[2]) * 5 % 9 + 9) % 9; i < k; i++) W.Click("UI Root/ChipTuning/Plus2");
		Engine.Step();
		Assert.True(n[0] == n[1] && n[1] == n[2]);
		Assert.Equal("Tuning saved. Engine power raised.", Status());
		W.Click("UI Root/ChipTuning/Save");
		Assert.Equal(n[0] * 5, GlobalData.TunedVal);
		Assert.Null(F("UI Root/ChipTuning"));
		Assert.Equal(gameMode.Garage, GameScript.Get().mode);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ChipTuningBarsWrapWithinOneToNineAndAFailedSaveDetunes()
	{
		Garage();
		W.Click("UI Root/ChipTuningButton");
		Engine.Step();
		W.Click("UI Root/ChipTuning/Minus2"); // (the bars may start at 0)
		int[] n = Chip().numbers, start = (int[])n.Clone();
		for (int i = 0; i < 9; i++)
		{
			W.Click("UI Root/ChipTuning/Minus2");
			Assert.All(n, v => Assert.InRange(v, 1, 9));
		}
		Assert.Equal(start, n); // nine steps go round once
		W.Click("UI Root/ChipTuning/Plus0");
		W.Click("UI Root/ChipTuning/Minus0");
		Assert.Equal(start, n);
		W.Click("UI Root/ChipTuning/Save"); // n0 != n1 from the start
		Assert.InRange(GlobalData.TunedVal, -50f, -11f);
	}

	static bool Paused() { return GameScript.Get().pause; }

	// Shows, then waits on its OK: the pause (ChangeMode 13) holds while it is up and ends when it is closed.
	static void Stage(string panel, bool resume = true)
	{
		Assert.True(W.Until(() => F(T + panel), 800), panel);
		Engine.Step();
		Assert.True(Paused());
		W.Click(T + panel + "/OK");
		Assert.Equal(resume, W.Until(() => !Paused(), 100));
	}

	// The radio icon switches station 1, 2, 3, then off; a picked track plays its whole length, then the next one.
	// The radio plays at the music volume, flat when radio effects are off.
	[Fact]
	public void RadioIconSwitchesStationsThenOffAndAPickedTrackPlaysToItsEnd()
	{
		Garage(23, () => { PlayerPrefs.SetFloat("_audioMusic", 0.5f); PlayerPrefsX.SetBool("_audioRadioEffects", false); });
		RadioPlaylist r = RadioPlaylist.Get();
		AudioSource a = F("MainScripts").audio;
		Assert.Equal(0.5f, a.volume);
		Assert.Equal(0f, a.panLevel);
		int[] stations = new int[5];
		for (int i = 0; i < 5; i++) { Press("Icons/Icon Radio/Collider"); W.Seconds(0.2f); stations[i] = r.GetSongNo(); }
		Assert.Equal(new[] { 0, 1, 2, -1, 0 }, stations);
		Time.timeScale = 50;
		W.Seconds(60 / 50f);
		Press("Icons/Icon Radio/Collider"); // song2 (90 s) picked 60 s into song1 (120 s)
		W.Seconds(61 / 50f);
		Assert.Equal("song2", a.clip.name);
		W.Seconds(30 / 50f);
		Time.timeScale = 1;
		Assert.Equal(2, r.GetSongNo());
		Assert.Equal("song3", a.clip.name);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void Mission0TutorialWaitsForTheRadioThenTheLifterThenStartsMission1()
	{
		Garage();
		Stage("Tutorial0_0");
		Assert.Equal(gameMode.Garage, GameScript.Get().mode);
		W.Seconds(2);
		Assert.Null(F(T + "Tutorial0_1")); // the radio is still off
		Press("Icons/Icon Radio/Collider");
		Stage("Tutorial0_1");
		W.Seconds(2);
		Assert.Null(F(T + "Tutorial0_2")); // the lifter is down
		Press("Icons/Icon Lifter/Collider");
		Assert.True(W.Until(() => GameScript.Get().GetLifterPos() == 1, 400));
		W.Seconds(3);
		Assert.Null(F(T + "Tutorial0_2"));
		Assert.True(W.Until(() => F(T + "Tutorial0_2"), 100));
		Reload(T + "Tutorial0_2/OK"); // NextMission
		Assert.Equal(1, GameScript.Get().mission);
		Assert.Equal("car_town", GameScript.car.name);
		Assert.Equal(600, GlobalData.money);
		Assert.Empty(Engine.exceptions);
	}

	// One wheel's pad: garage view, the wheel's icon, the tool, then the pad clicked (select, bolts);
	// mounting takes the first item of the mount list (a new pad).
	static void PadWork(string icon, string pad, string tool)
	{
		W.Click("UI Root/Mode Garage");
		W.Seconds(0.1f);
		Press("Icons/Icon " + icon + "/Collider");
		W.Click("UI Root/Mode " + tool);
		if (tool == "Mount")
		{
			Press(pad);
			W.Click("UI Root/MountPanel/MountList/Grid/" + F("UI Root/MountPanel/MountList/Grid").transform.GetChild(0).name);
			W.Seconds(1);
		}
		for (int i = tool == "Mount" ? 1 : 0; i < 3; i++) { Press(pad); W.Seconds(0.6f); }
		W.Seconds(2);
	}

	[Fact]
	public void Mission1TutorialFollowsThePlayerThroughTheBrakePadJob()
	{
		Garage();
		Reload("UI Root/FinishJob");
		Stage("Tutorial1_0");
		Assert.True(GameScript.Get().IsOrderMenuOn());
		W.Seconds(1);
		Assert.Null(F(T + "Tutorial1_1")); // waits for the order form to close
		W.Click("UI Root/OrderForm/Close");
		Stage("Tutorial1_1");
		W.Click("UI Root/ShopButton");
		for (int i = 0; i < 4; i++)
		{
			Assert.Null(F(T + "Tutorial1_2"));
			W.Click("UI Root/Shop/ShopNew/Brake pads");
			W.Click("UI Root/AskPanel/AskWindow(Clone)/YesButton");
			W.Seconds(0.6f);
		}
		Stage("Tutorial1_2");
		W.Click("UI Root/Shop/Close");
		W.Seconds(1);
		Assert.Null(F(T + "Tutorial1_3")); // waits for the unmount tool
		W.Click("UI Root/Mode Unmount");
		Stage("Tutorial1_3", false); // 1_4 follows in the same pause
		Stage("Tutorial1_4");
		Assert.Null(F(T + "TutorialOther0")); // tutorial[0] was set by stage 0
		Assert.Equal(gameMode.Garage, GameScript.Get().mode);
		foreach (string tool in new[] { "Unmount", "Mount" })
		{
			string next = tool == "Mount" ? "Tutorial1_6" : "Tutorial1_5"; // two worn pads off, then two new ones on
			foreach (string w in new[] { "Susp FL|PL/klocki hamulcowe1", "Susp FR|PP/klocki hamulcowe2" })
			{
				Assert.Null(F(T + next));
				PadWork(w.Split('|')[0], "car_town/zawieszenie " + w.Split('|')[1], tool);
			}
			Stage(next);
		}
		Stage("Tutorial1_7"); // the job done, back in the garage view
		Assert.False(F(T + "Tutorial1_7") || Paused());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void OtherTutorialShowsOnceForItsFlag()
	{
		Garage();
		CloseFirstTutorialPanel();
		W.Click("UI Root/Mode Unmount");
		Engine.Step();
		Assert.NotNull(F(T + "TutorialOther0"));
		Assert.True(Paused());
		Assert.True(GameScript.Get().tutorial[0]);
		W.Click(T + "TutorialOther0/OK"); // ChangeMode 18: the pause ends, the tool stays
		Engine.Step();
		Assert.Null(F(T + "TutorialOther0"));
		Assert.False(Paused());
		Assert.Equal(gameMode.PartSelect, GameScript.Get().mode);
		W.Click("UI Root/Mode Garage");
		W.Click("UI Root/Mode Unmount");
		Engine.Step();
		Assert.Null(F(T + "TutorialOther0"));
		Assert.False(Paused());
	}
}
