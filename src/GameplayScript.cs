/*
 * Runs the mission flow of a gameplay scene. A singleton is found lazily and holds coroutines that
 * fade to black before switching scenes. Init waits for settings, loads the save, and then either
 * resumes the saved mission or sets up a new one: a story mission from mission data, or a random
 * endless job. Shared state lives in static fields of GlobalData and GameScript and in the
 * PlayerPrefs key endLessCounter. Two report coroutines load each mission's car in turn and write
 * text files to the Documents folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameplayScript :MonoBehaviour
{
	[NonSerialized]
	private static GameplayScript m_Instance;

	/// <summary>
	/// Searches the scene only while the cache is null. Unity's overloaded == treats a destroyed
	/// object as null, so after a scene change the next call finds the new instance.
	/// </summary>
	public static GameplayScript Get()
	{
		if ((m_Instance == null)) {
			m_Instance = ((GameplayScript)UnityEngine.Object.FindObjectOfType(typeof(GameplayScript)));
		}
		return m_Instance;
	}
	
	public virtual void OnDestroy()
	{
		// Clears the cache only when this object is the cached one, so destroying a stray copy
		// leaves the live instance registered.
		if (m_Instance == this) {
			m_Instance = null;
		}
	}
	
	/// <summary>
	/// The screen is already black when the flags are reset, the data is saved, mission no is
	/// loaded and its map scene opens, because the two-second wait matches the fade length.
	/// </summary>
	public virtual IEnumerator LoadMission(int no)
	{
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0, 0, 0, 0));
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 1), 2f);
		yield return new WaitForSeconds(2f);
		GameScript.carLoadedName = string.Empty;
		GameScript.Get().mission = no;
		GlobalData.was_TestDrive = false;
		GlobalData.was_PathTest = false;
		GlobalData.was_OBDTested = false;
		GlobalData.TunedVal = 0;
		GlobalData.Get().SaveData();
		GlobalData.Get().LoadMissionData(GameScript.Get().mission);
		Loading.LoadScene(GlobalData.Get().missiondata.map);
		yield break;
	}
	
	public virtual IEnumerator NextMission()
	{
		// On the last mission there is no next one, so this branch returns to the menu without
		// paying or changing the mission number.
		if (GameScript.Get().mission == GlobalData.Get().GetLastMissionNumber()) {
			((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0, 0, 0, 0));
			((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 1), 2f);
			yield return new WaitForSeconds(2f);
			Debug.Log("Last mission");
			// GetInt returns -1 only when the key is absent, so the counter is created once at 0
			// and an existing count is never reset.
			if (PlayerPrefs.GetInt("endLessCounter", -1) == -1) {
				PlayerPrefs.SetInt("endLessCounter", 0);
				Debug.Log("reg");
			}
			PlayerPrefs.Save();
			Loading.LoadScene("menu");
		}
		else {
			((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0, 0, 0, 0));
			((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 1), 2f);
			yield return new WaitForSeconds(2f);
			GameScript.carLoadedName = string.Empty;
			// In endless mode the mission number stays fixed; only the car and goals are
			// regenerated when garaz3 loads.
			if (!GlobalData.endlessMode) {
				GameScript.Get().mission = GameScript.Get().mission + 1;
			}
			GlobalData.was_TestDrive = false;
			GlobalData.was_PathTest = false;
			GlobalData.was_OBDTested = false;
			GlobalData.TunedVal = 0;
			if (!GlobalData.endlessMode) {
				GlobalData.Get().LoadMissionData(GameScript.Get().mission);
				// The pay is scaled by bookLevel[1]/20. For example, pay 1000 with level 2 gives
				// 1000 + 2/20*1000 = 1100, and the int cast on the next line drops any fraction.
				float moneyAdd = GlobalData.Get().missiondata.pay+(float)GameScript.Get().bookLevel[1]*1.0f/20.0f*GlobalData.Get().missiondata.pay;	
				GlobalData.money = (int)(GlobalData.money + moneyAdd);
				GlobalData.Get().SaveData();
				// Writes the restart snapshot as well, which Init loads instead of the normal save
				// when GlobalData.restart is set.
				GlobalData.Get().SaveDataForRestart();
				if (GameScript.Get().mission == GlobalData.Get().GetLastMissionNumber()) {
					if (PlayerPrefs.GetInt("endLessCounter", -1) == -1) {
						PlayerPrefs.SetInt("endLessCounter", 0);
					}
					PlayerPrefs.Save();
				}
				Loading.LoadScene(GlobalData.Get().missiondata.map);
			}
			else {
				GlobalData.carOilLevel = 0;
				GlobalData.carOilCondition = 0;
				GlobalData.Get().data.em_pay = 0;
				GlobalData.Get().data.em_goal_oil = false;
				GlobalData.Get().data.em_goal_chiptune = 0;
				// Adds one finished endless job; if the key were missing, -1 + 1 would store 0.
				PlayerPrefs.SetInt("endLessCounter", (PlayerPrefs.GetInt("endLessCounter", -1) + 1));
				GlobalData.Get().SaveData();
				Loading.LoadScene("garaz3");
			}
		}
		yield break;
	}

	public void Start()
	{
		// Init is a coroutine so it can wait across frames for settings, the scene and the car.
		StartCoroutine(Init());
	}

	public virtual IEnumerator Init()
	{
        Debug.Log("----- gameplayscript init ----");
		// Nothing below runs until GameSettings reports its settings loaded, checked once per
		// frame.
		while (!GameSettings.settingsLoaded) {
			yield return 0;
		}
		GameScript.sceneInitiated = false;
		// Clears the restart flag after use, so the restart snapshot is read only once and later
		// scene loads use the normal save.
		if (GlobalData.restart) {
			GlobalData.Get().LoadDataForRestart();
			GlobalData.restart = false;
		}
		else {
			GlobalData.Get().LoadData();
		}
		bool newMission = default(bool);
		if (!(GlobalData.endlessMode)) {
			// A story game resumes only with a non-empty car and a mission number of at least 1;
			// any other state is set up as a new mission.
			if ((GlobalData.Get().data.car != string.Empty) && (GlobalData.Get().data.mission >= 1)) {
				newMission = false;
			}
			else {
				newMission = true;
			}
			if (!(newMission)) {
				Debug.Log("Loading from Save");
				GlobalData.Get().LoadMissionData(GlobalData.Get().data.mission);
				GlobalData.Get().StartCoroutine(GlobalData.Get().AssignLoadData(true));
				GameScript.Get().MakeMissionOrderForm();
			}
			else {
				Debug.Log("Loading as New Mission");
				GlobalData.Get().LoadMissionData(GlobalData.Get().data.mission);
				GlobalData.Get().StartCoroutine(GlobalData.Get().AssignLoadData(false));
				GlobalData.Get().StartCoroutine(GlobalData.Get().AssignMissionData());
				GameScript.Get().MakeMissionOrderForm();
				GameScript.Get().StartCoroutine(GameScript.Get().ExamineRandomParts((GameScript.Get().bookLevel[2] * 1)));
				if (GlobalData.Get().data.mission > 0) {
					GameScript.Get().StartCoroutine(GameScript.Get().SwitchOrderForm());
					// This branch only shows the popup, using the same bonus formula as
					// NextMission; it does not change GlobalData.money.
					if (GlobalData.Get().missiondata.pay > 0) {						
						float moneyAdd = GlobalData.Get().missiondata.pay+(float)GameScript.Get().bookLevel[1]*1.0f/20.0f*GlobalData.Get().missiondata.pay;						
						PopUpSystem.Get().StartCoroutine(PopUpSystem.Get().MoneyReceived((int)moneyAdd));
					}
				}
			}
			// Runs the tutorial for every mission number up to 3, including 0.
			if (GlobalData.Get().data.mission <= 3) {
				(GameObject.Find("TutorialControl")).SendMessage("RunTutorial");
			}
			GameScript.Get().RemakeBooks();
			// sceneInitiated was set false above, so this waits for a fresh initialisation and
			// then for the car. Only after that is a new mission saved.
			while (!(GameScript.sceneInitiated)) {
				yield return 0;
			}
			while (!(GameScript.Get().CarLoaded())) {
				yield return 0;
			}
			if (newMission) {
				GlobalData.Get().SaveData();
			}
		}
		else {
			// An endless game resumes whenever a car is saved; the mission number is not checked.
			if (GlobalData.Get().data.car != string.Empty) {
				newMission = false;
			}
			else {
				newMission = true;
			}
			if (!(newMission)) {
				Debug.Log("Loading from Save");
				GlobalData.Get().LoadMissionData(GlobalData.Get().data.mission);
				GlobalData.Get().StartCoroutine(GlobalData.Get().AssignLoadData(true));
				GameScript.Get().MakeMissionOrderFormForEndless();
			}
			else {
				Debug.Log("Loading as New Mission");
				GlobalData.Get().data.car = GlobalData.carListForEndlessMode[UnityEngine.Random.Range(0, GlobalData.carListForEndlessMode.Length)];
				GameScript.Get().StartCoroutine(GameScript.Get().LoadCar(GlobalData.Get().data.car));
				// The condition, colour and part changes below act on the loaded car, so they wait
				// until CarLoaded is true.
				while (!(GameScript.Get().CarLoaded())) {
					yield return 0;
				}
				// Sets a random condition between 0.65 and 0.9, then reads back the overall
				// condition that results and stores it for saving.
				GameScript.Get().SetRandomCondition(UnityEngine.Random.Range(0.65f, 0.9f));
				GlobalData.Get().data.em_carGlobalCondition = GameScript.Get().CheckCarGlobalCondition();
				Debug.Log(("generated global con :" + (GlobalData.Get().data.em_carGlobalCondition)));
				ColorHSV randomedColor = new ColorHSV(UnityEngine.Random.Range(0.0f , 256.0f), UnityEngine.Random.Range(0.20f, 0.8f), UnityEngine.Random.Range(0.50f, 0.9f));
				Color RGBrandomedColor = randomedColor.ToColor();
				GlobalData.carOilLevel = UnityEngine.Random.Range(0.3f, 1f);
				GlobalData.carOilCondition = UnityEngine.Random.Range(0.3f, 1f);
				GlobalData.Get().data.carOilLevel = GlobalData.carOilLevel;
				GlobalData.Get().data.carOilCondition = GlobalData.carOilCondition;
				GameScript.Get().StartCoroutine(GameScript.Get().SetCarColorCondition(RGBrandomedColor, GlobalData.Get().data.em_carGlobalCondition));
				PartScript[] parts = (PartScript[])UnityEngine.Object.FindObjectsOfType(typeof(PartScript));
				// Integer Random.Range excludes its maximum, so 4 to 14 parts are broken. Parts on
				// layer 17 and parts flagged notInShop, permaExamined or unSelectable are skipped.
				// The same part can be drawn again and its price then counts twice.
				int partsToBreak = UnityEngine.Random.Range(4, 15);
				int count = 0;
				int price = 0;
				while (count < partsToBreak) {
					int no = UnityEngine.Random.Range(0, parts.Length);
					if (parts[no].gameObject.layer != 17 && !parts[no].notInShop && !parts[no].permaExamined && !parts[no].unSelectable) {
						parts[no].SetCondition(UnityEngine.Random.Range(0.0f, 0.25f));
						price += parts[no].price;
						Debug.Log(("broke : " + (parts[no].name)));
						count++;
					}
				}
				// The job pays 1.2 times the summed part prices, truncated, so prices of 503 give
				// 603.
				GlobalData.Get().data.em_pay = (int)(price * 1.2f);
				bool additionalReward = false;
				// A coin flip adds an oil goal, which lowers oil condition to 0.1–0.3 and adds 100
				// to the pay.
				if (UnityEngine.Random.value > 0.5f) {
					additionalReward = true;
					GlobalData.Get().data.em_goal_oil = true;
					GlobalData.carOilCondition = UnityEngine.Random.Range(0.1f, 0.3f);
					GlobalData.Get().data.carOilCondition = GlobalData.carOilCondition;
					GlobalData.Get().data.em_pay = GlobalData.Get().data.em_pay+100;
				}
				// A chiptune goal is possible only together with the oil goal, so it comes up
				// about a quarter of the time. Its target is 10, 20 or 40 and it adds 1000. For
				// example, 600 + 100 + 1000 = 1700.
				if ((additionalReward) && (UnityEngine.Random.value > 0.5f)) {
					int chiptuneMode = UnityEngine.Random.Range(1, 4);
					if (chiptuneMode == 1) {
						GlobalData.Get().data.em_goal_chiptune = 10;
					}
					if (chiptuneMode == 2) {
						GlobalData.Get().data.em_goal_chiptune = 20;
					}
					if (chiptuneMode == 3) {
						GlobalData.Get().data.em_goal_chiptune = 40;
					}
					GlobalData.Get().data.em_pay = GlobalData.Get().data.em_pay + 1000;
				}
				GlobalData.Get().StartCoroutine(GlobalData.Get().AssignLoadData(false));
				// The endless pay plus the bookLevel[1] bonus is credited at once. The popup on
				// the last line of this branch uses the same formula, so the shown amount matches
				// the credit.
				GlobalData.money = (int)(GlobalData.money+(GlobalData.Get().data.em_pay+(float)GameScript.Get().bookLevel[1]*1.0f/20.0f*GlobalData.Get().data.em_pay));
				GameScript.Get().AfterCarLoaded();
				GameScript.Get().MakeMissionOrderFormForEndless();
				GameScript.Get().StartCoroutine(GameScript.Get().ExamineRandomParts((GameScript.Get().bookLevel[2] * 1)));
				GameScript.Get().StartCoroutine(GameScript.Get().SwitchOrderForm());
				PopUpSystem.Get().StartCoroutine(PopUpSystem.Get().MoneyReceived((int)(GlobalData.Get().data.em_pay+(float)GameScript.Get().bookLevel[1]*1.0f/20.0f*GlobalData.Get().data.em_pay)));
			}
			GameScript.Get().RemakeBooks();
			while (!(GameScript.sceneInitiated)) {
				yield return 0;
			}
			while (!(GameScript.Get().CarLoaded())) {
				yield return 0;
			}
			if (newMission) {
				GlobalData.Get().SaveData();
			}
		}
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 0), 2f);
		yield break;
	}

	/// <summary>
	/// Waits three seconds, then overwrites two text files in Documents. For each mission index
	/// from 1 up (0 is skipped) it loads mission data and the car, waits for the car, builds part
	/// IDs and waits three seconds before writing goals and parts. The finally block closes both
	/// writers when the loop ends, throws or the iterator is disposed.
	/// </summary>
	public virtual IEnumerator GenerateMissionsRaport()
	{
		yield return new WaitForSeconds(3f);
		System.IO.StreamWriter SaveFile = System.IO.File.CreateText((Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\CMS1_Mission_Raport.txt"));
		(SaveFile).WriteLine("CMS 1 General Raport File");
		System.IO.StreamWriter SaveFileAlt = System.IO.File.CreateText((Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\CMS1_Car_Raport.txt"));
		(SaveFileAlt).WriteLine("CMS 1 Car Raport File");
		try {
		for (int i = 0; i < GlobalData.missionOrdered.Length; i++) {
			if (i > 0) {
				GlobalData.Get().LoadMissionData(i);
				GameScript.Get().StartCoroutine(GameScript.Get().LoadCar(GlobalData.Get().missiondata.car));
				while (!(GameScript.Get().CarLoaded())) {
					yield return 0;
				}
				Inventory.Get().StartCoroutine(Inventory.Get().MakeCarPartIDs());
				yield return new WaitForSeconds(3f);
				(SaveFile).WriteLine("*--------------MISSION----{1}-------- File : {0}---------------------------------*", GlobalData.missionOrdered[i], i);
				(SaveFile).WriteLine("GARAGE : {0}", GlobalData.Get().missiondata.map);
				(SaveFile).WriteLine("CAR : {0}------CAR COLOR {1} --- CONDITION {2}", GlobalData.Get().missiondata.car, GlobalData.Get().missiondata.carColor, GlobalData.Get().missiondata.carGlobalCondition);
				(SaveFileAlt).WriteLine("{4} m:{0} f:{1} c:{2} col:{3}", i, GlobalData.missionOrdered[i], GlobalData.Get().missiondata.car, GlobalData.Get().missiondata.carColor, GlobalData.Get().missiondata.map);
				(SaveFile).WriteLine("OIL LEVEL : {0}---- OIL CONDITION {1} ", GlobalData.Get().missiondata.carOilLevel, GlobalData.Get().missiondata.carOilCondition);
				(SaveFile).WriteLine(string.Empty);
				(SaveFile).WriteLine("{0}", Localization.instance.Get((GlobalData.Get().missiondata.desc)));
				(SaveFile).WriteLine("Goals :");
				(SaveFile).WriteLine("-------");
				// Goals are numbered from 1, and each number forms the localisation key desc +
				// "goal" + n.
				int goalsNo = 1;
				MissionGoalContainer[] goals = GlobalData.Get().missiondata.Goals;
				for (int _i = 0; _i < goals.Length; _i++) {
					MissionGoalContainer goal = goals[_i];
					(SaveFile).WriteLine(("({0}) " + (Localization.instance.Get(((GlobalData.Get().missiondata.desc) + ("goal" + goalsNo))))), goalsNo);
					int[] goalParams = goal.param;
					for (int fe = 0; fe < goalParams.Length; fe++) {
						int partNo = goalParams[fe];
						// Each goal param is an index into missiondata.Parts. With an empty parts
						// list only the goal name is written.
						if (GlobalData.Get().missiondata.Parts.Length > 0) {
							GameObject partObj = UnityEngine.GameObject.Find(GlobalData.Get().missiondata.Parts[partNo].path);
							// A missing GameObject converts to false, giving a null part and the
							// text "cannot find part".
							PartScript part = partObj ? (PartScript)partObj.GetComponent(typeof(PartScript)) : null;
							(SaveFile).WriteLine("{0} -> {4} | {1} , Con: {2}, Miss: {3}", goal.goal, GlobalData.Get().missiondata.Parts[partNo].path, GlobalData.Get().missiondata.Parts[partNo].condition, GlobalData.Get().missiondata.Parts[partNo].missing , part ? Inventory.Get().GetItemText(part.id) : "cannot find part");
						}
						else {
							(SaveFile).WriteLine("{0}", goal.goal);
						}
					}
					(SaveFile).WriteLine(string.Empty);
					goalsNo++;
				}
				(SaveFile).WriteLine(string.Empty);
			}
		}
		} finally {
		SaveFile.Close();
		SaveFileAlt.Close();
		}
		yield break;
	}

	/// <summary>
	/// For each mission from index 1, sums the prices of the parts named in Repair and Repair_Oil
	/// goals, writes the balance as pay minus that cost, and keeps a running total. For example,
	/// pay 800 with cost 500 gives 300, and a next mission of 600 − 700 brings the total to 200.
	/// </summary>
	public virtual IEnumerator GenerateMoneyRaport()
	{
		System.IO.StreamWriter SaveFile = System.IO.File.CreateText((Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\CMS1_Logic_Raport.txt"));
		(SaveFile).WriteLine("CMS 1 Logic Raport File");
		try {
		int AfterBalance = 0;
		for (int i = 0; i < GlobalData.missionOrdered.Length; i++) {
			if (i > 0) {
				GlobalData.Get().LoadMissionData(i);
				GameScript.Get().StartCoroutine(GameScript.Get().LoadCar(GlobalData.Get().missiondata.car));
				while (!(GameScript.Get().CarLoaded())) {
					yield return 0;
				}
				(SaveFile).WriteLine("*--------------MISSION----{1}-------- File : {0}---------------------------------*", GlobalData.missionOrdered[i], i);
				// Each marker is a space until a matching goal or part sets it to X, which fills
				// the bracketed flags in the output.
				string SummEngine = " ";
				string SummUnder = " ";
				string SummSuspe = " ";
				string SummOil = " ";
				string SummChip = " ";
				int summGood = 0;
				int summPartsUsed = 0;
				int goalsNo = 1;
				MissionGoalContainer[] goals = GlobalData.Get().missiondata.Goals;
				for (int _i = 0; _i < goals.Length; _i++) {
					MissionGoalContainer goal = goals[_i];
					if ((goal.goal == "Oil") || (goal.goal == "Repair_Oil")) {
						SummOil = "X";
					}
					if (goal.goal.Contains("Chiptuning")) {
						SummChip = "X";
					}
					if ((goal.goal == "Repair") || (goal.goal == "Repair_Oil")) {
						int[] goalParams = goal.param;
						for (int fe = 0; fe < goalParams.Length; fe++) {
							int partNo = goalParams[fe];
							if (GlobalData.Get().missiondata.Parts.Length > 0) {
								GameObject partObj = UnityEngine.GameObject.Find(GlobalData.Get().missiondata.Parts[partNo].path);
								PartScript part = partObj ? (PartScript)partObj.GetComponent(typeof(PartScript)) : null;
								// Buckets follow the output labels: group 5 is Engine, 6 is
								// Undercarrage and 4 or less is Suspension.
								if (part && part.partGroup == 5) {
									SummEngine = "X";
								}
								if (part && part.partGroup == 6) {
									SummUnder = "X";
								}
								if (part && part.partGroup <= 4) {
									SummSuspe = "X";
								}
								if (part) {
									summGood += part.price;
								}
								else {
									(SaveFile).WriteLine("cannot find part : {0}", GlobalData.Get().missiondata.Parts[partNo].path);
								}
							}
						}
					}
					// Counts the params of every goal, not only repair goals, so PartsInGoals can
					// exceed the parts that were priced.
					summPartsUsed += goal.param.Length;
					goalsNo++;
				}
				AfterBalance += GlobalData.Get().missiondata.pay - summGood;
				(SaveFile).WriteLine("Parts cost : {0} JobPayment : {1}, Balance : {2}, GameBalance {3}", summGood, GlobalData.Get().missiondata.pay, (GlobalData.Get().missiondata.pay - summGood), AfterBalance);
				(SaveFile).WriteLine("Repairs on : Engine [{0}] Undercarrage [{1}] Suspension [{2}] Oil [{3}] Chiptune [{4}]", SummEngine, SummUnder, SummSuspe, SummOil, SummChip);
				(SaveFile).WriteLine("PartsListed : {0}, PartsInGoals {1}", GlobalData.Get().missiondata.Parts.Length, summPartsUsed);
				(SaveFile).WriteLine(string.Empty);
			}
			yield return typeof(WaitForEndOfFrame);
		}
		} finally {
		SaveFile.Close();
		}
		yield break;
	}

}
