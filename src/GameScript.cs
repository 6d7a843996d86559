// The garage's game state and part work, on the object "MainScripts" (also in the menu, beside MenuControl).
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GameScript : MonoBehaviour
{
	/// <summary>
	/// Static, so the car and its name outlive this component; StartTest only deactivates the car,
	/// while LoadCar destroys the previous one before making a new one.
	/// </summary>
	public static GameObject car;
	public static string carLoadedName = "";
	/// <summary>
	/// Set by AfterCarLoaded; ExamineRandomParts waits for it as well as for carLoaded.
	/// </summary>
	public static bool sceneInitiated;

	public int mission;
	public bool[] tutorial = new bool[10];
	/// <summary>
	/// Book levels run 0 to 10; RemakeBooks indexes this array with the positions of both label
	/// arrays, so neither may be longer than it.
	/// </summary>
	public int[] bookLevel = new int[10];
	public Color carColor = Color.white;
	public CarInfo carInfo;
	public gameMode mode = gameMode.Garage;
	public bool allowIcons;
	public bool pause;
	public IconScript doorIcon, hoodIcon, underIcon, underEngineIcon;
	public Color[] paintColors = new Color[0];
	public Color[] customPaintColors = new Color[0];

	// set by the scene
	public maxCamera maxCam;
	public Transform carSpawn, camTarget;
	public Podnosnik lifter;
	public GameObject askPanel, orderForm, mountWindow;
	public UILabel orderDesc, orderGoals, orderPay;
	public UILabel[] bookLevelLabels = new UILabel[0], bookPriceLabels = new UILabel[0];
	public AudioClip materialSFX, boltSFX, takeOffSFX, unmountCompleteSFX, doorSFX;
	public GameObject oilCan;

	private bool carLoaded;
	/// <summary>
	/// -1 means the whole car; 1 to 7 select a carInfo group in GroupTarget.
	/// </summary>
	private int unmountGroup = -1;
	private PartScript selectedPart;
	/// <summary>
	/// 999 means nothing chosen and -1 means the mount list is open and waiting; while it is -1,
	/// Update ignores part clicks and SetMode cancels back to 999.
	/// </summary>
	private int selectedPartToMount = 999;
	/// <summary>
	/// Starts at -1, which GetLifterPos never returns, so the first Update always sets the
	/// underside icons.
	/// </summary>
	private int lifterState = -1;
	private bool doorOpen, hoodOpen;
	private Quaternion doorClosed, hoodClosed;
	/// <summary>
	/// The oil level when the can was shown, the base that OilRefill charges from.
	/// </summary>
	private float oilStart;

	private static GameScript m_Instance;
	public static GameScript Get()
	{
		// Searched once and cached; OnDestroy clears the cache only if it holds this instance, so
		// the next Get searches again.
		if (m_Instance == null) m_Instance = (GameScript)FindObjectOfType(typeof(GameScript));
		return m_Instance;
	}

	public virtual void OnDestroy()
	{
		if (m_Instance == this) m_Instance = null;
	}

	public virtual void Start()
	{
		Aim(GroupTarget(), Zoom());
	}

	// ---- car ----
	public virtual IEnumerator LoadCar(string name)
	{
		carLoaded = false;
		// DestroyImmediate removes the old car at once instead of at the end of the frame.
		if (car) DestroyImmediate(car);
		GameObject prefab = Resources.Load(name, typeof(GameObject)) as GameObject;
		// With no prefab of that name, carLoaded stays false and the previous car is already gone.
		if (!prefab) { Debug.LogWarning("No car " + name); yield break; }
		// The car spawns at carSpawn when set, otherwise at the prefab's own position and
		// rotation.
		car = (GameObject)Instantiate(prefab, carSpawn ? carSpawn.position : prefab.transform.position, carSpawn ? carSpawn.rotation : prefab.transform.rotation);
		car.name = name;
		carLoadedName = name;
		SetCar(car.GetComponent<CarInfo>());
		// carLoaded turns true only one frame after the car is made.
		yield return null;
		carLoaded = true;
	}

	public virtual bool CarLoaded()
	{
		return carLoaded;
	}

	public virtual void AfterCarLoaded()
	{
		carLoaded = true;
		sceneInitiated = true;
		// Each completed flag becomes a was flag and is then cleared, so a later load does not
		// promote the same test again; the was flags are not cleared here.
		if (GlobalData.completed_TestDrive) GlobalData.was_TestDrive = true;
		if (GlobalData.completed_PathTest) GlobalData.was_PathTest = true;
		GlobalData.completed_TestDrive = GlobalData.completed_PathTest = false;
		// For example, after a test drive every part whose id Inventory allows via the test drive
		// is examined.
		foreach (PartScript p in CarParts())
			if ((GlobalData.was_TestDrive && Inventory.Get().CanBeExaminedViaTestDrive(p.id)) || (GlobalData.was_PathTest && Inventory.Get().CanBeExaminedViaPathTest(p.id)))
				p.StartCoroutine(p.Examine(true));
	}

	public virtual void RefreshCar()
	{
		// Takes the first CarInfo found in any loaded scene; with none, car and carInfo become
		// null.
		CarInfo ci = (CarInfo)FindObjectOfType(typeof(CarInfo));
		car = ci ? ci.gameObject : null;
		SetCar(ci);
	}

	public virtual void SetCar(CarInfo ci)
	{
		carInfo = ci;
		doorOpen = hoodOpen = false;
		// The current local rotations are kept as the closed poses, so SetCar must run while the
		// door and hood are shut.
		if (ci && ci.doorModel) doorClosed = ci.doorModel.transform.localRotation;
		if (ci && ci.hoodModel) hoodClosed = ci.hoodModel.transform.localRotation;
		Aim(GroupTarget(), Zoom());
	}

	public virtual PartScript[] CarParts()
	{
		return car ? car.GetComponentsInChildren<PartScript>() : new PartScript[0];
	}

	// paints the "lakier" materials as the Prepare* scripts do, the condition in alpha
	public virtual IEnumerator SetCarColorCondition(Color c, float cond)
	{
		carColor = c;
		// The alpha carries the condition while carColor keeps the given alpha; carColor is stored
		// even when there is no car.
		c.a = cond;
		if (!car) yield break;
		foreach (Renderer r in car.GetComponentsInChildren<Renderer>(true))
			foreach (Material m in r.materials)
				if (IsPaint(m))
				{
					m.color = c;
					// The three values are multiplied, not set, so calls compound on the same
					// renderer: two calls with 0.5 leave a quarter of the material's value.
					m.SetFloat("_Gloss", m.GetFloat("_Gloss") * cond);
					m.SetFloat("_Reflection", m.GetFloat("_Reflection") * cond);
					m.SetFloat("_FrezPow", m.GetFloat("_FrezPow") * cond);
				}
	}

	public virtual void SetRandomCondition(float g)
	{
		foreach (PartScript p in CarParts()) p.SetCondition(Random.Range(g, g + 0.04f)); // SetCondition clamps to 0..1
	}

	public virtual float CheckCarGlobalCondition()
	{
		PartScript[] parts = CarParts();
		float sum = 0;
		foreach (PartScript p in parts) sum += p.condition;
		// The mean of all part conditions, or 1 for a car with no parts; parts at 0.5 and 1 give
		// 0.75.
		return parts.Length > 0 ? sum / parts.Length : 1;
	}

	public virtual IEnumerator ExamineRandomParts(int n)
	{
		while (!CarLoaded() || !sceneInitiated) yield return null;
		List<PartScript> left = new List<PartScript>();
		foreach (PartScript p in CarParts()) if (!p.IsExamined() && !p.DontShowCondition) left.Add(p);
		// Draws without repeats; with n = 3 and two candidates, both are examined and the loop
		// ends.
		for (; n > 0 && left.Count > 0; n--)
		{
			int i = Random.Range(0, left.Count);
			left[i].StartCoroutine(left[i].Examine(true));
			left.RemoveAt(i);
		}
	}

	public virtual void ExamineAll()
	{
		foreach (PartScript p in CarParts()) p.StartCoroutine(p.Examine(true));
	}

	// MenuControl.FlashBody: the painted body ("lakier" materials) off and on
	public virtual void HideBody() { Body(false); }
	public virtual void ShowBody() { Body(true); }
	public virtual void Body(bool on)
	{
		// Only each renderer's first shared material is tested, and the whole renderer is
		// switched.
		if (car)
			foreach (Renderer r in car.GetComponentsInChildren<Renderer>(true))
				if (IsPaint(r.sharedMaterial)) r.enabled = on;
	}

	// the car's paint: materials named "lakier ..."
	static bool IsPaint(Material m)
	{
		// Only the first space-separated word is compared, so an instanced name such as "lakier
		// (Instance)" still matches.
		return m && m.name.Split(' ')[0] == "lakier";
	}

	public virtual IEnumerator SwitchDoor()
	{
		// SwitchDoor is not an iterator, so the flag flips the moment it is called, whether or not
		// the returned Swing is ever run.
		doorOpen = !doorOpen;
		// Open is -70 degrees around local Y from the closed pose; SwitchHood opens -60 degrees
		// around X the same way.
		return Swing(carInfo ? carInfo.doorModel : null, doorClosed * Quaternion.Euler(doorOpen ? new Vector3(0, -70, 0) : Vector3.zero));
	}

	public virtual IEnumerator SwitchHood()
	{
		hoodOpen = !hoodOpen;
		return Swing(carInfo ? carInfo.hoodModel : null, hoodClosed * Quaternion.Euler(hoodOpen ? new Vector3(-60, 0, 0) : Vector3.zero));
	}

	public virtual IEnumerator Swing(GameObject go, Quaternion to)
	{
		if (!go) yield break;
		HelpClass.PlayAudioClip2D(doorSFX, 1, 1);
		Quaternion from = go.transform.localRotation;
		// t grows by twice the frame time, so a swing takes about half a second; the line after
		// the loop snaps to the exact target.
		for (float t = 0; t < 1; t += Time.deltaTime * 2)
		{
			go.transform.localRotation = Quaternion.Lerp(from, to, t);
			yield return null;
		}
		go.transform.localRotation = to;
	}

	public virtual int GetLifterPos()
	{
		if (!lifter) lifter = (Podnosnik)FindObjectOfType(typeof(Podnosnik));
		// 1 when a lifter exists and is up, else 0; the lifter is searched for only while the
		// field is empty.
		return lifter && lifter.up ? 1 : 0;
	}

	public virtual void StartTest(string scene)
	{
		// Global data is filled before the garage car and camera are hidden, and the test scene
		// loads additively beside the garage.
		GlobalData.Get().FillUpGlobalData();
		if (car) car.SetActiveRecursively(false);
		if (Camera.main) Camera.main.gameObject.active = false;
		Application.LoadLevelAdditive(scene);
	}

	// the Restart button: the current career job again from its restart copy, which GameplayScript.Init reads when restart is set;
	// only the career's NextMission writes that copy, so an endless job is not restarted
	public virtual void Restart()
	{
		// In endless mode the button does nothing.
		if(GlobalData.endlessMode) return;
		GlobalData.restart = true;
		Loading.LoadScene(GlobalData.Get().missiondata.map);
	}

	// the radio icon: the next station, off after the last one
	public virtual void SwitchRadio(int param)
	{
		RadioPlaylist.Get().ChangeStation(false);
	}

	// the oil filler's sendMessage: shows the oil can (PuszkaWlewOleju, pours while the mouse is held, the pointer is off);
	// sent again (a button) or on a mode change, hides it and charges the oil poured
	public virtual void OilRefill()
	{
		if (!oilCan) return;
		// The first call shows the can and records the level; the next hides it and charges 100
		// per whole level poured, truncated: 0.2 to 0.7 costs 50, and a lower or equal level
		// charges nothing.
		oilCan.SetActive(!oilCan.activeSelf);
		if (oilCan.activeSelf)
		{
			oilStart = GlobalData.carOilLevel;
			return;
		}
		int cost = (int)((GlobalData.carOilLevel - oilStart) * 100);
		if (cost <= 0) return;
		GlobalData.money -= cost;
		PopUpSystem.Get().StartCoroutine(PopUpSystem.Get().OilRefillCost(cost));
	}

	// the oil drain's sendMessage: the old oil goes out, spilled (-100) unless the oil bin is under it
	public virtual void OilDrain()
	{
		if (GlobalData.carOilLevel <= 0) return;
		GlobalData.carOilLevel = 0;
		// An empty tank is left alone; the level is zeroed before the bin check, so the oil goes
		// either way and only the 100 fee depends on the bin.
		if (DetectOilContainer.isInside) return;
		GlobalData.money -= 100;
		PopUpSystem.Get().StartCoroutine(PopUpSystem.Get().OilClean());
	}

	// ---- order form, windows, books ----
	public virtual void MakeMissionOrderForm()
	{
		MissionContainer m = GlobalData.Get().missiondata;
		string goals = "";
		// Goal keys are the description key plus "goal" and a number from 1, so a desc of M3 with
		// two goals reads M3goal1 and M3goal2; null Goals gives an empty list.
		for (int n = 1; m.Goals != null && n <= m.Goals.Length; n++) goals += "- " + Localization.instance.Get(m.desc + "goal" + n) + "\n";
		FillOrderForm(Localization.instance.Get(m.desc), goals, m.pay);
	}

	public virtual void MakeMissionOrderFormForEndless()
	{
		DataContainer d = GlobalData.Get().data;
		string goals = "- " + Localization.instance.Get("EM_Goal_Repair") + "\n";
		if (d.em_goal_oil) goals += "- " + Localization.instance.Get("EM_Goal_Oil") + "\n";
		// The chiptune goal is listed only above 0, with its number after the text.
		if (d.em_goal_chiptune > 0) goals += "- " + Localization.instance.Get("EM_Goal_Chiptune") + " " + d.em_goal_chiptune + "\n";
		FillOrderForm(Localization.instance.Get("EM_Desc"), goals, d.em_pay);
	}

	public virtual void FillOrderForm(string desc, string goals, int pay)
	{
		if (orderDesc) orderDesc.text = desc;
		if (orderGoals) orderGoals.text = goals;
		if (orderPay) orderPay.text = pay + " " + Localization.instance.Get("GUI_Waluta");
	}

	public virtual IEnumerator SwitchOrderForm()
	{
		if (orderForm) NGUITools.SetActive(orderForm, !IsOrderMenuOn());
		yield break;
	}

	public virtual bool IsOrderMenuOn()
	{
		return orderForm && orderForm.activeSelf;
	}

	public virtual void AskWindow(string text, UIEventListener.VoidDelegate okButtonSendTo, bool translate)
	{
		GameObject w = Window("AskWindow", translate ? Localization.instance.Get(text) : text);
		// The prefab must hold children named YesButton, NoButton and question; CancelWindow
		// destroys the button's parent, so the buttons must sit directly under the window root.
		UIEventListener.Get(w.transform.FindChild("YesButton").gameObject).onClick = okButtonSendTo;
		UIEventListener.Get(w.transform.FindChild("NoButton").gameObject).onClick = CancelWindow;
	}

	public virtual void InformationWindow(string text)
	{
		GameObject w = Window("InformationWindow", Localization.instance.Get(text));
		UIEventListener.Get(w.transform.FindChild("YesButton").gameObject).onClick = CancelWindow;
	}

	public virtual GameObject Window(string prefab, string text)
	{
		GameObject w = NGUITools.AddChild(askPanel, (GameObject)Resources.Load(prefab));
		w.transform.localPosition = new Vector3(0, 0, -8);
		((UILabel)w.transform.FindChild("question").GetComponent(typeof(UILabel))).text = text;
		return w;
	}

	public virtual void CancelWindow(GameObject go)
	{
		Destroy(go.transform.parent.gameObject);
	}

	public virtual bool CheckIfHaveMoney(int p)
	{
		return GlobalData.money >= p;
	}

	public virtual void RemakeBooks()
	{
		for (int i = 0; i < bookLevelLabels.Length; i++)
			if (bookLevelLabels[i]) bookLevelLabels[i].text = bookLevel[i] + "/10";
		for (int i = 0; i < bookPriceLabels.Length; i++)
			if (bookPriceLabels[i]) bookPriceLabels[i].text = bookLevel[i] < 10 ? ((bookLevel[i] + 1) * 500) + " " + Localization.instance.Get("GUI_Waluta") : "-";
	}

	// ---- goals ----
	public virtual bool CheckMissionGoalsForTutorial()
	{
		MissionContainer m = GlobalData.Get().missiondata;
		// No mission or no goal list counts as not done, while a mission with no Repair goals
		// counts as done.
		if (m == null || m.Goals == null) return false;
		foreach (MissionGoalContainer g in m.Goals)
			if ((g.goal == "Repair" || g.goal == "Repair_Oil") && g.param != null)
				foreach (int i in g.param)
				{
					GameObject go = GameObject.Find(m.Parts[i].path);
					// Each goal parameter indexes m.Parts, whose path is searched in the scene; a
					// missing object or an unrepaired part fails at once.
					if (!go || !((PartScript)go.GetComponent(typeof(PartScript))).IsRepaired()) return false;
				}
		return true;
	}

	public virtual bool CheckCarPartsBolts()
	{
		foreach (PartScript p in CarParts())
		{
			if (p.IsUnmounted()) return false;
			// Any unmounted part, or any bolt not fully in (mountState below 1), fails; empty bolt
			// slots are skipped.
			foreach (MountObject b in p.MountObjects) if (b && b.mountState < 1) return false;
		}
		return true;
	}

	// ---- camera ----
	public virtual void SaveZoom()
	{
		// Saved only with no part selected, so the close-up distance of a selected part never
		// replaces the whole-car zoom.
		if (maxCam && !selectedPart) PlayerPrefs.SetFloat("CameraZoom", maxCam.GetDistance());
	}

	public virtual float Zoom()
	{
		// Falls back to the camera's own distance, or to 5 without a camera.
		return PlayerPrefs.GetFloat("CameraZoom", maxCam ? maxCam.distance : 5);
	}

	public virtual void Aim(Transform t, float dist)
	{
		if (!maxCam && Camera.main) maxCam = Camera.main.GetComponent<maxCamera>();
		if (!maxCam) return;
		// A null target keeps the old target, but the distance still changes.
		if (t) maxCam.target = t;
		maxCam.SetDistance(dist);
	}

	public virtual Transform GroupTarget()
	{
		GameObject g = null;
		if (carInfo)
			switch (unmountGroup)
			{
				case 1: g = carInfo.suspFL; break;
				case 2: g = carInfo.suspRL; break;
				case 3: g = carInfo.suspFR; break;
				case 4: g = carInfo.suspRR; break;
				case 5: g = carInfo.engine; break;
				case 6: g = carInfo.under; break;
				case 7: g = carInfo.underEngine; break;
			}
		// Group -1, a missing group object or no carInfo falls back to camTarget, then the car,
		// then null.
		if (g) return g.transform;
		return camTarget ? camTarget : (car ? car.transform : null);
	}

	// icons send 1-7; anything else goes back to the whole car
	public virtual void UnmountMode(int g)
	{
		// For example, UnmountMode(9) gives -1.
		unmountGroup = g >= 1 && g <= 7 ? g : -1;
		Aim(GroupTarget(), Zoom());
	}

	public virtual int GetUnmountGroup()
	{
		return unmountGroup;
	}

	// ---- modes ----
	// 13 pauses for a tutorial panel, 14 goes back to the garage, 18 ends the pause; others are gameMode values
	// (declared before ChangeMode(gameMode): the message "ChangeMode" with an int lands here)
	public virtual IEnumerator ChangeMode(int m)
	{
		// Every int other than 13, 14 and 18 is cast straight to gameMode.
		if (m == 13) pause = true;
		else if (m == 18) pause = false;
		else if (m == 14)
		{
			pause = false;
			SetMode(gameMode.Garage, null);
		}
		else SetMode((gameMode)m, null);
		yield break;
	}

	public virtual IEnumerator ChangeMode(gameMode m)
	{
		// The selected part is kept only when going to PartUnMount or PartMount; other modes drop
		// it.
		SetMode(m, m == gameMode.PartUnMount || m == gameMode.PartMount ? selectedPart : null);
		yield break;
	}

	public virtual void SetMode(gameMode m, PartScript p)
	{
		// Leaving the mode or picking another part undoes the half-finished unmount or mount; the
		// same part in the same mode keeps its progress.
		if (selectedPart && (m != mode || p != selectedPart))
		{
			if (mode == gameMode.PartUnMount) selectedPart.UndoUnMounting();
			if (mode == gameMode.PartMount) selectedPart.UndoMounting();
		}
		// On every SetMode call, an open mount list is cancelled and a visible oil can is put away
		// and charged.
		if (selectedPartToMount == -1) SelectPartToMount(999);
		if (oilCan && oilCan.activeSelf) OilRefill();
		// Solid colour changes only when entering or leaving ExamineCondition.
		if ((mode == gameMode.ExamineCondition) != (m == gameMode.ExamineCondition))
			foreach (PartScript part in CarParts()) part.SwitchSolidColor(m == gameMode.ExamineCondition);
		mode = m;
		selectedPart = p;
		// With a part, the caller aims at it instead.
		if (!p) Aim(GroupTarget(), Zoom());
		GameObject tc = GameObject.Find("TutorialControl");
		if (m == gameMode.PartSelect && tc) tc.SendMessage("OtherTutorials", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void SelectToUnMount(PartScript p, float vol)
	{
		SetMode(gameMode.PartUnMount, p);
		// The camera closes in to three times the part's vol.
		Aim(p.transform, vol * 3);
	}

	public virtual void SelectToMount(PartScript p, float vol)
	{
		SetMode(gameMode.PartMount, p);
		Aim(p.transform, vol * 3);
	}

	// fills the mount list with the items of that id; 999 with a pop-up when there are none
	public virtual void ShowSelectPartMount(int id)
	{
		// -1 marks the list open; with no items for that id the list closes as cancelled and the
		// NoPartsToAsseble pop-up runs.
		selectedPartToMount = -1;
		if (mountWindow) NGUITools.SetActive(mountWindow, true);
		if (Inventory.Get().MakeInventoryMount(id) > 0) return;
		SelectPartToMount(999);
		PopUpSystem.Get().StartCoroutine(PopUpSystem.Get().NoPartsToAsseble());
	}

	// an item of the mount list (slot), or 999 to cancel
	public virtual void SelectPartToMount(int slot)
	{
		selectedPartToMount = slot;
		if (mountWindow) NGUITools.SetActive(mountWindow, false);
	}

	public virtual void SetSelectedPartToMount(int slot)
	{
		selectedPartToMount = slot;
	}

	public virtual int GetSelectedPartToMount()
	{
		return selectedPartToMount;
	}

	// ---- sounds ----
	public virtual void PlaceBolt() { HelpClass.PlayAudioClip2D(boltSFX, 1, 1); }
	public virtual void PlayMaterialSFX() { HelpClass.PlayAudioClip2D(materialSFX, 1, 1); }
	public virtual void PartTakeOffSFX() { HelpClass.PlayAudioClip2D(takeOffSFX, 1, 1); }
	public virtual void UnmountCompeleSFX() { HelpClass.PlayAudioClip2D(unmountCompleteSFX, 1, 1); }

	// ---- pointer ----
	static T Up<T>(GameObject go) where T : Component
	{
		// Walks from the hit object up through its parents and returns the first T found; a null
		// object gives null.
		for (Transform t = go ? go.transform : null; t; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c) return c;
		}
		return null;
	}

	public virtual void Update()
	{
		allowIcons = mode == gameMode.Garage && !pause;
		Inventory inv = Inventory.Get();
		if (!inv || !Camera.main) return;

		// The underside icons switch only when the lifter changes position.
		int up = GetLifterPos();
		if (up != lifterState)
		{
			lifterState = up;
			if (underIcon) underIcon.Switch(up == 1);
			if (underEngineIcon) underEngineIcon.Switch(up == 1);
		}

		GameObject hit = null;
		RaycastHit h;
		// No ray is cast while paused, with the order form open, with the car inactive as after
		// StartTest, or with the oil can out.
		if (!pause && !IsOrderMenuOn() && !(car && !car.activeSelf) && !(oilCan && oilCan.activeSelf) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out h))
			hit = h.transform.gameObject;
		PartScript part = Up<PartScript>(hit);
		IconScript icon = Up<IconScript>(hit);
		MountObject bolt = Up<MountObject>(hit);
		if (part)
		{
			part.MouseOver();
			inv.SetMouseOver(part.id, part.showCondition, !part.DontShowCondition);
		}
		else inv.SetMouseOver(-1, -1, false);
		if (icon) icon.mouseOver = true;

		// Only a mouse press made this frame over a hit object goes further.
		if (!hit || !Input.GetMouseButtonDown(0)) return;
		if (icon)
		{
			// An icon takes the click even when it cannot be clicked.
			if (icon.CanRaycastClick()) icon.Click();
			return;
		}
		if (mode == gameMode.PartUnMount || mode == gameMode.PartMount)
		{
			// A click on the selected part itself goes to its next bolt from GetNextMountObject.
			if (!bolt && part && part == selectedPart) bolt = part.GetNextMountObject().GetComponent<MountObject>();
			if (bolt)
			{
				bolt.Click();
				return;
			}
		}
		// Clicks on parts outside the current group (-1 meaning the whole car) and clicks while
		// the mount list is open are ignored.
		if (!part || part.partGroup != unmountGroup || selectedPartToMount == -1) return;
		if (mode == gameMode.ExamineCondition)
		{
			if (!part.noManualExamine && !part.DontShowCondition && !part.permaExamined) part.StartCoroutine(part.Examine(false));
		}
		else if (mode == gameMode.PartSelectMount && part.IsUnmounted() && Input.GetKey(KeyCode.LeftShift))
		{
			// Left Shift on an unmounted part mounts it automatically if the inventory has a best
			// part, 999 meaning none.
			if (inv.FindBestPartFor(part.id) != 999) part.StartCoroutine(part.ActionAutomatic());
			else PopUpSystem.Get().StartCoroutine(PopUpSystem.Get().NoPartsToAsseble());
		}
		else if (mode != gameMode.Garage && mode != gameMode.Computer && mode != gameMode.ComputerChiptune)
			part.StartCoroutine(part.Action());
	}
}
