/*
 * Drives the garage end to end through a booted world, clicking UI paths and stepping frames until
 * conditions hold, then checks money, save files, parts, the order form, pop-ups and the radio.
 * Each test starts from a fresh profile via W.Profile, and the helpers chain Boot → Garage →
 * Ready. Ready is how every scene change is awaited. The garage state lives in static globals
 * (GlobalData, GameScript and others), so Dispose puts the flags a test may change back to their
 * defaults. Reports and saves are read back from disk to check what the game wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Garage start, save and load, restart, next/last job, endless jobs, money and pop-ups, radio saved, developer buttons.
public class GarageFlowTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards. These statics outlive
	/// the instance, so an endless-mode, unprotected or time-scaled test would otherwise leak into
	/// the next one.
	/// </summary>
	public void Dispose() { GlobalData.protect = true; GlobalData.endlessMode = GlobalData.restart = false; Time.timeScale = 1; }

	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	static PartScript Part(string path) { return GameObject.Find(path).GetComponent<PartScript>(); }
	static GameScript GS { get { return GameScript.Get(); } }
	static DataContainer Data { get { return GlobalData.Get().data; } }
	const string Pads = "car_town/zawieszenie PL/klocki hamulcowe1", Money = "UI Root/Label_GetMoney";

	/// <summary>
	/// unlockSave is stored as a PlayerPrefs key before boot. The saved-job theory uses it to
	/// expect either a plain-XML save or one that is not plain XML.
	/// </summary>
	static string Boot(bool unlockSave = false) { return W.Profile(() => PlayerPrefsX.SetBool("unlockSave", unlockSave)); }

	// Steps until the garage `level` is set up anew (GameplayScript.Init: car loaded, scene initiated).
	static void Ready(string level)
	{
		// The old scene's flag is still true until the reload begins. Waiting for it to drop first
		// keeps the next wait from passing on the previous scene.
		Assert.True(W.Until(() => !GameScript.sceneInitiated));
		Assert.True(W.Until(() => Application.loadedLevelName == level && GameScript.sceneInitiated && GS.CarLoaded()));
	}

	static string Garage(string level = "garaz1", bool endless = false, bool unlockSave = false)
	{
		// The endless flag is set after boot and before the level loads. Setting it earlier would
		// be lost, because W.Profile clears GlobalData.endlessMode.
		string d = Boot(unlockSave);
		GlobalData.endlessMode = endless;
		Application.LoadLevel(level);
		Ready(level);
		return d;
	}

	static void LoadMission(int no, string level)
	{
		W.Mission(no);
		Assert.Equal(level, Application.loadedLevelName);
	}

	/// <summary>
	/// Each item is turned into a "uid:id:condition" string, so two inventories can be compared as
	/// plain string arrays in order.
	/// </summary>
	static string[] Items() { return Inventory.Get().inventoryArray.Cast<Item>().Select(i => i.uid + ":" + i.id + ":" + i.condition).ToArray(); }

	// The report file the code writes as docs + "\\<prefix>_<kind>_Raport.txt".
	static string Report(string docs, string kind) { return File.ReadAllText(Directory.GetFiles(Path.GetDirectoryName(docs), Path.GetFileName(docs) + "\\*_" + kind + "_Raport.txt").Single()); }

	static void Command(string button, string text)
	{
		// The dev panel reads its command from this input when the button is clicked, so the text
		// has to be set before the click.
		GameObject.Find("UI Root/DevPanel/CommandInput").GetComponent<UIInput>().text = text;
		W.Click("UI Root/DevPanel/Dev " + button);
	}

	[Fact]
	public void CareerStartsTheFirstJobWithItsTutorialAndItsProtectedSaveShowsInTheMenu()
	{
		string d = Boot();
		Assert.True(W.Until(() => Application.loadedLevelName == "menu"));
		W.Seconds(2);
		W.Click("UI/BeginPanel/Play");
		W.Seconds(1);
		W.Click("UI/PlayPanel/Play");
		Assert.Equal("No saved game", Text("UI/SavePanel/Career/Date"));
		W.Click("UI/SavePanel/Career");
		Ready("garaz1");

		Assert.Equal("car_compact", GameScript.carLoadedName);
		Assert.Equal("200 $", Text(Money));
		Assert.False(GS.IsOrderMenuOn());
		Assert.Equal("Welcome to your garage. Look around, switch on the radio and raise the lifter.", GS.orderDesc.text);
		Assert.Equal("0 $", GS.orderPay.text);
		W.Seconds(1.5f);
		Assert.NotNull(GameObject.Find("UI Root/Tutorials/Tutorial0_0"));
		W.Click("UI Root/OrderFormButton");
		Assert.True(GS.IsOrderMenuOn());

		// The first job is a protected save, so the profile file on disk must not hold the raw
		// "<data" element.
		byte[] save = File.ReadAllBytes(Path.Combine(d, "profile0.xml"));
		Assert.DoesNotContain("<data", System.Text.Encoding.UTF8.GetString(save));
		W.Click("UI Root/DevPanel/Dev goToMenu");
		Assert.Equal("menu", Application.loadedLevelName);
		W.Seconds(2);
		W.Click("UI/BeginPanel/Play");
		W.Seconds(1);
		W.Click("UI/PlayPanel/Play");
		// Once saved, the career slot shows a date-time stamp and the job number instead of "No
		// saved game".
		Assert.Matches(@"^\d{4}-\d\d-\d\d .* Job #0$", Text("UI/SavePanel/Career/Date"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FinishJobPaysWithTheBookBonusStartsTheNextJobAndARestartGoesBackToItsStart()
	{
		string d = Garage();
		// Setting a book level before finishing is what produces the bonus. With 4 it adds 4/20 of
		// the 400 pay, i.e. 80, so 200 + 400 + 80 = 680.
		GS.bookLevel[1] = 4;
		W.Click("UI Root/FinishJob");
		Ready("garaz1");

		Assert.Equal(680, GlobalData.money); // 200 + 400 pay + 4/20 of it
		Assert.Equal("680 $", Text(Money));
		Assert.Equal(1, GS.mission);
		Assert.Equal(4, GS.bookLevel[1]);
		Assert.Equal("car_town", GameScript.carLoadedName);
		Assert.InRange(Part(Pads).condition, 0.1f, 0.14f);
		Assert.InRange(Part("car_town/silnik/filtr powietrza").condition, 0.75f, 0.79f);
		Assert.True(GS.IsOrderMenuOn());
		Assert.Equal("The front brakes squeal. Replace the brake pads.", Text("UI Root/OrderForm/desc"));
		Assert.Equal("- Replace the front brake pads\n", Text("UI Root/OrderForm/goals"));
		Assert.Equal("400 $", Text("UI Root/OrderForm/pay"));
		W.Seconds(0.5f);
		Assert.Equal("Payment for the job", Text("UI Root/PopUp/RightPanel/title"));
		// The pop-up shows the pay with its bonus (400 + 80 = 480), not the new balance.
		Assert.Equal("480 $", Text("UI Root/PopUp/RightPanel/text"));

		// Finishing a job writes a restart copy beside the profile save. The restart below must
		// come back to that copy, not to the later save.
		Assert.True(File.Exists(Path.Combine(d, "Rprofile0.xml")));
		// Money and the pads are changed and saved on purpose. Restart must discard these changes
		// and bring back the 680 and the worn pads.
		GlobalData.money = 5;
		Part(Pads).SetCondition(1f);
		GlobalData.Get().SaveData();
		W.Click("UI Root/Restart"); // the job again from its restart copy
		Ready("garaz1");
		Assert.False(GlobalData.restart);
		Assert.Equal(680, GlobalData.money);
		Assert.InRange(Part(Pads).condition, 0.1f, 0.14f);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ContinuingASavedJobGivesBackMoneyInventoryRadioAndParts(bool unlockSave)
	{
		string d = Garage(unlockSave: unlockSave);
		LoadMission(1, "garaz1");
		Assert.Equal("car_town", GameScript.carLoadedName);
		GlobalData.money = 1234;
		Inventory.Get().AddToSlot(3, 0.5f, false);
		GameObject.Find("MainScripts").SendMessage("NextTrack");
		GameObject.Find("MainScripts").SendMessage("NextTrack");
		W.Seconds(1);
		Part(Pads).SetCondition(0.33f);
		Part(Pads).HideBySavegame();
		string[] items = Items();
		GlobalData.Get().SaveData();
		string file = File.ReadAllText(Path.Combine(d, "profile0.xml"));
		// With unlockSave the save is readable XML with the money in it. Without it, the same
		// check must fail.
		Assert.Equal(unlockSave, file.StartsWith("<?xml") && file.Contains("<money>1234</money>"));

		// Starting the scenes again on the same folder acts as a new program run, so every value
		// below has to come from disk.
		Scenes.Start(d); // continued in a fresh program run
		Engine.Step();
		Application.LoadLevel("garaz1");
		Ready("garaz1");
		Assert.Equal(1234, GlobalData.money);
		Assert.Equal("1234 $", Text(Money));
		Assert.Equal(items, Items());
		Assert.True(RadioPlaylist.Get().IsOn());
		// After the two NextTrack messages the radio is expected on song number 1, whose clip is
		// named song2. Its position of about 1 s comes from the W.Seconds(1) before saving.
		Assert.Equal(1, RadioPlaylist.Get().GetSongNo());
		Assert.Equal("song2", GameObject.Find("MainScripts").audio.clip.name);
		Assert.InRange(RadioPlaylist.Get().GetTime(), 0.9f, 1.2f);
		Assert.Equal(0.33f, Part(Pads).condition);
		Assert.True(Part(Pads).unmounted);
		Assert.Equal(1, GS.mission);
		Assert.Equal("- Replace the front brake pads\n", GS.orderGoals.text);
		Assert.False(GS.IsOrderMenuOn());
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// Mission 75 finishes into mission 76 in garaz3 with car_family. Mission 76 is the last and
	/// returns to the menu. Both set the unset (-1) endless counter to 0.
	/// </summary>
	[Theory]
	[InlineData(75, "garaz3")]
	[InlineData(76, "menu")]
	public void TheLastJobsUnlockEndlessModeAndTheLastEndsInTheMenu(int mission, string next)
	{
		Garage();
		LoadMission(mission, "garaz3");
		Assert.Equal(-1, PlayerPrefs.GetInt("endLessCounter", -1));
		W.Click("UI Root/FinishJob");
		if (next == "menu") Assert.True(W.Until(() => Application.loadedLevelName == "menu"));
		else { Ready(next); Assert.Equal("car_family", GameScript.carLoadedName); }
		Assert.Equal(0, PlayerPrefs.GetInt("endLessCounter", -1));
		Assert.Empty(Engine.exceptions);
	}

	/// <summary>
	/// Unbounded subset sum: r[v] holds when v is a sum of prices, each usable any number of times.
	/// For example, prices {30, 50} give r[80] = r[50] &amp;&amp; r[30] = true, but r[40] = false.
	/// </summary>
	static bool Reach(int s, int[] prices)
	{
		bool[] r = new bool[s + 1];
		r[0] = true;
		for (int v = 1; v <= s; v++) r[v] = prices.Any(p => p <= v && r[v - p]);
		return r[s];
	}

	// Checks the generated endless job against what the player sees; returns its pay.
	static int CheckEndlessJob(int moneyBefore)
	{
		Assert.Contains(GameScript.carLoadedName, GlobalData.carListForEndlessMode);
		PartScript[] parts = GS.CarParts().Where(p => !p.notInShop).ToArray();
		// Broken parts are those below 0.25 condition. Every other shop part must fall in the
		// 0.65–0.94 band the generator uses.
		PartScript[] broken = parts.Where(p => p.condition < 0.25f).ToArray();
		Assert.InRange(broken.Length, 1, 14);
		Assert.All(parts.Except(broken), p => Assert.InRange(p.condition, 0.65f, 0.94f));
		int pay = Data.em_pay, extra = (Data.em_goal_oil ? 100 : 0) + (Data.em_goal_chiptune > 0 ? 1000 : 0);
		// pay = 1.2 x the prices of the parts broken (each at least once, some maybe twice) + 100 oil + 1000 chip tuning
		int s = 0;
		while ((int)(s * 1.2f) < pay - extra) s++;
		Assert.Equal(pay - extra, (int)(s * 1.2f));
		// Each broken part is charged at least once, so its price is taken off once. The remainder
		// must then be built from broken-part prices alone.
		s -= broken.Sum(p => p.price);
		Assert.True(s >= 0 && Reach(s, broken.Select(p => p.price).ToArray()));
		Assert.Equal(moneyBefore + pay, GlobalData.money);
		Assert.Equal(pay + " $", GS.orderPay.text);
		Assert.Equal("A customer brings a car for repair.", GS.orderDesc.text);
		Assert.Equal(Data.em_goal_oil, GS.orderGoals.text.Contains("Change the engine oil"));
		if (Data.em_goal_oil) Assert.InRange(GlobalData.carOilCondition, 0.1f, 0.3f);
		Assert.Equal(Data.em_goal_chiptune > 0, Regex.IsMatch(GS.orderGoals.text, "Tune the engine's computer (10|20|40)\n"));
		// Chip tuning is only ever generated together with the oil goal.
		Assert.True(Data.em_goal_chiptune == 0 || Data.em_goal_oil);
		Assert.True(GS.IsOrderMenuOn());
		W.Seconds(0.5f);
		Assert.Equal(pay + " $", Text("UI Root/PopUp/RightPanel/text"));
		return pay;
	}

	[Theory]
	[InlineData(1)] // seeds: no extra goal, oil, oil + chip tuning
	[InlineData(2)]
	[InlineData(12)]
	public void EndlessJobsAreGeneratedSavedAndCountedUp(int seed)
	{
		// Seeding the generator fixes which job each case gets. The three seeds cover no extra
		// goal, oil, and oil with chip tuning.
		UnityEngine.Random.seed = seed;
		string d = Garage("garaz3", endless: true);
		PlayerPrefs.SetInt("endLessCounter", 0);
		int pay = CheckEndlessJob(200);
		// An endless job saves to its own file and leaves the career save unwritten.
		Assert.True(File.Exists(Path.Combine(d, "profileendless.xml")));
		Assert.False(File.Exists(Path.Combine(d, "profile0.xml")));

		string car = GameScript.carLoadedName;
		float[] cond = GS.CarParts().Select(p => p.condition).ToArray();
		Application.LoadLevel("garaz3");
		Ready("garaz3");
		Assert.Equal(car, GameScript.carLoadedName);
		Assert.Equal(cond, GS.CarParts().Select(p => p.condition));
		Assert.Equal(pay + " $", GS.orderPay.text);
		Assert.Equal(200 + pay, GlobalData.money);
		// With no restart copy, the car, part conditions and money must be unchanged even after 5
		// s.
		W.Click("UI Root/Restart"); // an endless job has no restart copy: it stays as it is
		W.Seconds(5);
		Assert.Equal(car, GameScript.carLoadedName);
		Assert.Equal(cond, GS.CarParts().Select(p => p.condition));
		Assert.Equal(200 + pay, GlobalData.money);

		W.Click("UI Root/FinishJob");
		Ready("garaz3");
		// Finishing an endless job counts up the counter and pays into the next generated job.
		Assert.Equal(1, PlayerPrefs.GetInt("endLessCounter"));
		CheckEndlessJob(200 + pay);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PopUpsQueueAndShowOneAfterAnother()
	{
		Garage();
		PopUpSystem p = PopUpSystem.Get();
		p.StartCoroutine(p.MoneyReceived(100));
		p.StartCoroutine(p.OilClean());
		p.StartCoroutine(p.NewItemPopUp(3, 0.5f));
		var shown = new System.Collections.Generic.List<string>();
		var at = new System.Collections.Generic.List<float>();
		// 600 frames is 12 s at the 0.02 s step that W.Seconds assumes, long enough for all three
		// pop-ups.
		for (int i = 0; i < 600; i++)
		{
			GameObject title = GameObject.Find("UI Root/PopUp/RightPanel/title");
			string s = title ? title.GetComponent<UILabel>().text + "|" + Text("UI Root/PopUp/RightPanel/text") : null;
			// A title|text pair is recorded only when it differs from the last one, so each pop-up
			// appears once, with the time it first showed.
			if (s != null && (shown.Count == 0 || shown.Last() != s)) { shown.Add(s); at.Add(Time.time); }
			Engine.Step();
		}
		Assert.Equal(new[] { "Payment for the job|100 $", "Oil spilled|-100 $", "New item|Shock absorber 50 %" }, shown);
		// Each pop-up must stay up its full time before the next replaces it: at least 4.4 s after
		// the payment and 2.4 s after the oil one.
		Assert.True(at[1] - at[0] >= 4.4f && at[2] - at[1] >= 2.4f);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void DeveloperButtonsAndCommands()
	{
		Garage();
		W.Click("UI Root/DevPanel/Dev money");
		Engine.Step();
		// The money button adds 10000 to the starting 200.
		Assert.Equal("10200 $", Text(Money));
		W.Click("UI Root/DevPanel/Dev examineAll");
		Engine.Step();
		Assert.All(GS.CarParts(), p => Assert.Equal(p.condition, p.showCondition));
		W.Click("UI Root/DevPanel/Dev loadTownCar");
		Assert.True(W.Until(() => GS.CarLoaded() && GameScript.carLoadedName == "car_town"));
		bool console = MyLog.consoleVisible;
		W.Click("UI Root/DevPanel/Dev console");
		Assert.NotEqual(console, MyLog.consoleVisible);
		Command("SendMsgMsg", "SwitchOrderForm");
		Assert.True(GS.IsOrderMenuOn());
		Command("InGameCommand", "moneyplease");
		Engine.Step();
		// moneyplease adds 250 (10200 → 10450). After it, the dev panel is expected to be gone.
		Assert.Equal("10450 $", Text(Money));
		Assert.Null(GameObject.Find("UI Root/DevPanel"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MissionReportsListEveryJobWithItsCarGoalsAndCosts()
	{
		// HOME is pointed at a temp folder so MyDocuments resolves there on Unix and the reports
		// land where the test can find them. The finally block restores HOME.
		string home = Environment.GetEnvironmentVariable("HOME"), h = W.NewDir();
		Directory.CreateDirectory(Path.Combine(h, "Documents"));
		Environment.SetEnvironmentVariable("HOME", h);
		try
		{
			Garage();
			string docs = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			// The report commands play through every mission. A time scale of 50 makes that fit in
			// the frame limit.
			Time.timeScale = 50;
			Command("SendMsgMsg", "GenerateMoneyRaport");
			Assert.True(W.Until(() => GS.mission == 76 && GS.CarLoaded()));
			W.Seconds(0.1f);
			string money = Report(docs, "Logic");
			Assert.Equal(76, Regex.Matches(money, @"\*-+MISSION----\d+-").Count);
			Assert.Contains("MISSION----1-------- File : 1-", money);
			// Mission 1's line must show parts cost 120 against pay 400, so 400 − 120 = 280 for
			// both the balance and the running game balance.
			Assert.Contains("Parts cost : 120 JobPayment : 400, Balance : 280, GameBalance 280\n"
				+ "Repairs on : Engine [ ] Undercarrage [ ] Suspension [X] Oil [ ] Chiptune [ ]", money.Replace("\r", ""));
			Assert.Contains("Repairs on : Engine [X] Undercarrage [ ] Suspension [ ] Oil [X] Chiptune [ ]", money);
			Assert.DoesNotContain("cannot find part", money);

			Command("SendMsgMsg", "GenerateMissionsRaport");
			// The mission report starts again from mission 1, so the test waits for that reset
			// before waiting for 76.
			Assert.True(W.Until(() => GS.mission == 1));
			Assert.True(W.Until(() => GS.mission == 76 && GS.CarLoaded()));
			W.Seconds(0.2f);
			string missions = Report(docs, "Mission").Replace("\r", "");
			Assert.Equal(76, Regex.Matches(missions, @"\*-+MISSION----\d+-").Count);
			Assert.Contains("GARAGE : garaz1\nCAR : car_town------", missions);
			Assert.Contains("(1) Replace the front brake pads\nRepair -> Brake pads | " + Pads + " , Con: 0.1, Miss: False", missions);
			Assert.Contains("garaz3 m:76 f:76 c:car_family", Report(docs, "Car"));
			Assert.Empty(Engine.exceptions);
		}
		finally { Environment.SetEnvironmentVariable("HOME", home); }
	}
}
