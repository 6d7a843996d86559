// The garage scenes (garaz1..3) built in code with the objects the garage scripts look up or read,
// and the entry points Scenes.RegisterAll calls (test scenes in TestScenes.cs).
using UnityEngine;
using static Scenes;

public static partial class GarageScenes
{
	/// <summary>
	/// Called from Scenes.RegisterAll before the first scene loads, so the part, car and inventory
	/// item prefabs, and these three 0.3-second clips, can be found by name when a garage scene is
	/// built.
	/// </summary>
	public static void RegisterAssets()
	{
		CarAssets.RegisterAll();
		// Each clip is registered under its own name, for example "iconHide", so a lookup must use
		// exactly these strings.
		foreach (string c in new[] { "iconShow2", "iconHide", "iconClick2" }) Engine.RegisterAsset(c, Clip(c, 0.3f));
	}

	/// <summary>
	/// Returns the component rather than its object so the call can wrap an Add&lt;T&gt; and still
	/// be assigned to a typed field, as with the pop-up panel and the chip tuning computer.
	/// </summary>
	static T Inactive<T>(T c) where T : Component { c.gameObject.active = false; return c; }
	static GameObject Inactive(GameObject go) { go.active = false; return go; }

	// A scrolled list: a UIDraggablePanel holding the grid.
	static T Grid<T>(string name, Transform parent) where T : Component
	{
		// Obj adds the UIPanel first, then Get adds the missing UIDraggablePanel; the caller gets
		// the grid component on the child named "Grid", not the panel.
		return Add<T>("Grid", Add<UIDraggablePanel>(name, parent, typeof(UIPanel)).transform);
	}

	// A tutorial or info panel, inactive, closed by its OK button (ButtonDisableOnClick).
	static GameObject Panel(string name, Transform parent, string text)
	{
		GameObject p = Obj(name, parent, typeof(UIPanel));
		Label("Text", p.transform, text);
		// The OK button's ButtonDisableOnClick is what closes the panel, so more click components
		// added later, as for TutorialOther0, act alongside it.
		Button("OK", p.transform, typeof(ButtonDisableOnClick));
		return Inactive(p);
	}

	// An IconScript with the children it finds (Gfx/Text, MarkerGfx, Collider).
	static IconScript Icon(string name, Transform parent, Vector3 pos, GameObject to, string msg, int param = 0)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = pos;
		GameObject gfx = CarAssets.Box("Gfx", go.transform, Vector3.zero, "icon", false);
		gfx.AddComponent<UIPanel>();
		Obj("Text", gfx.transform, typeof(UILabel), typeof(UILocalize));
		CarAssets.Box("MarkerGfx", go.transform, Vector3.zero, "marker", false);
		Obj("Collider", go.transform, typeof(BoxCollider));
		IconScript i = go.AddComponent<IconScript>();
		// The click target and message come from the caller; dist is fixed at 20 and localizeKey
		// left empty for every icon.
		i.sendClickTo = to; i.sendMsg = msg; i.sendMsgParam = param; i.localizeKey = ""; i.dist = 20f;
		return i;
	}

	public static void BuildGarage(string sceneName)
	{
		Camera cam = MainCamera(null, typeof(CameraFade), typeof(maxCamera));
		cam.transform.position = new Vector3(3f, 1.6f, -3f);
		cam.transform.rotation = Quaternion.Euler(15f, -45f, 0f);
		// The camera target sits at height 0.7, the same height as the body of each car model in
		// CarAssets.
		GameObject target = CarAssets.Box("CameraTarget", null, new Vector3(0, 0.7f, 0), "blank", false);
		cam.GetComponent<maxCamera>().target = target.transform;

		GameObject main = Obj("MainScripts", null, typeof(GameScript), typeof(GlobalData), typeof(GameplayScript),
			typeof(PopUpSystem), typeof(RadioPlaylist), typeof(AudioSource), typeof(GenerateShop));
		Transform ui = Obj("UI Root", null, typeof(UIPanel)).transform;

		// Inventory: quick menu, mount and repair lists, shops, mouse-over inspector.
		Inventory inv = main.AddComponent<Inventory>();
		// These loads only succeed because CarAssets.RegisterAll registered both item prefabs
		// before any scene was built.
		inv.itemPrefab = (GameObject)Resources.Load("InventoryItem");
		inv.itemShopPrefab = (GameObject)Resources.Load("InventoryShopItem");
		inv.inventoryId = new GameObject[CarAssets.catalogue.Length];
		inv.inventoryText = new string[CarAssets.catalogue.Length];
		// Slot i holds the catalogue prefab "Parts/i" and text key "Part_i", so the two arrays
		// stay aligned with the catalogue index (15 entries, ids 0 to 14).
		for (int i = 0; i < inv.inventoryId.Length; i++) { inv.inventoryId[i] = CarAssets.CatalogueItem(i); inv.inventoryText[i] = "Part_" + i; }
		inv.inventoryQuickMenu = Add<UITablePositioned>("InventoryQuick", ui);
		Transform shop = Inactive(Obj("Shop", ui, typeof(UIPanel))).transform;
		inv.inventoryShopMenu = Add<UITablePositioned>("ShopNew", shop);
		inv.inventoryShop2Menu = Add<UITablePositioned>("ShopBooks", shop);
		inv.inventoryShop3Menu = Add<UITablePositioned>("ShopUsed", shop);
		Obj("ItemIcon", shop, typeof(UITexture), typeof(GetInventoryItem)).GetComponent<GetInventoryItem>().asTex = true;
		// The panel names "MountPanel", "RepairPanel" and "Shop" are looked up again by FindChild
		// in BuildGameScriptObjects, so renaming one here breaks that lookup.
		inv.inventoryMount = Grid<UIGrid>("MountList", Inactive(Obj("MountPanel", ui)).transform);
		inv.inventoryRepair = Grid<UIGrid>("RepairList", Inactive(Obj("RepairPanel", ui)).transform);
		GameObject insp = Obj("Inspector", ui, typeof(UIPanel), typeof(InventoryInspector));
		inv.inGameInspector = insp;
		Obj("Name", insp.transform, typeof(UILabel), typeof(Inventory_GetText));
		Obj("Tex", insp.transform, typeof(UITexture), typeof(Inventory_GetTex));
		UILabel cond = Add<UILabel>("Condition", insp.transform, typeof(Inventory_GetCondition));
		UISlider bar = Add<UISlider>("ConditionBar", insp.transform);
		bar.foreground = Add<UITexture>("Foreground", bar.transform).transform;
		// The bar carries its own Inventory_GetCondition, but only the condition label is listed
		// for hiding on unselectable items.
		bar.gameObject.AddComponent<Inventory_GetCondition>();
		insp.GetComponent<InventoryInspector>().disableOnUnselectable = new UIWidget[] { cond };

		// Pop-ups, money, radio.
		PopUpSystem pop = main.GetComponent<PopUpSystem>();
		// Inactive returns the UIPanel itself, so the pop-up system gets the panel component while
		// its object starts hidden.
		pop.popUpPanel = Inactive(Add<UIPanel>("PopUp", ui, typeof(UIPanelAlpha)));
		Transform rp = Obj("RightPanel", pop.popUpPanel.transform).transform;
		Label("title", rp); Label("text", rp); Add<UITexture>("pasek", rp);
		Obj("Label_GetMoney", ui, typeof(UILabel), typeof(Label_GetMoney));
		main.GetComponent<RadioPlaylist>().songs = new[] { Clip("song1", 120f), Clip("song2", 90f), Clip("song3", 60f) };
		main.AddComponent<SetMusicVolume>().radio = true;

		// The lifter and its arms.
		Podnosnik lift = Add<Podnosnik>("Podnosnik", null, typeof(AudioSource));
		// The AudioSource added by Add is the one stored as the lifter's sound source.
		lift.audioSrc = lift.audio;
		Transform lt = lift.transform;
		lift.podstawa = Obj("podstawa", lt).transform; lift.suwakF = Obj("suwakF", lt).transform; lift.ramieF = Obj("ramieF", lt).transform;
		lift.suwakB = Obj("suwakB", lt).transform; lift.ramieB = Obj("ramieB", lt).transform;
		lift.najazdF = Obj("najazdF", lt).transform; lift.najazdB = Obj("najazdB", lt).transform;

		// Icons: door, hood, unmount groups (1 FL, 2 RL, 3 FR, 4 RR, 5 engine, 6 under, 7 under engine), lifter, radio.
		Transform icons = Obj("Icons", null).transform;
		Icon("Icon Door", icons, new Vector3(-1f, 1f, 0.2f), null, "SwitchDoor");
		Icon("Icon Hood", icons, new Vector3(0, 1.2f, 1.6f), null, "SwitchHood");
		string[] g = { "Susp FL", "Susp RL", "Susp FR", "Susp RR", "Engine", "Under", "Under Engine" };
		// The parameter is i + 1, so "Susp FL" sends UnmountMode 1 and "Under Engine" sends 7; all
		// seven icons share one position.
		for (int i = 0; i < g.Length; i++) Icon("Icon " + g[i], icons, new Vector3(0, 0.5f, 0), null, "UnmountMode", i + 1);
		// The lifter icon sends its click to the lifter object with an empty message.
		Icon("Icon Lifter", icons, new Vector3(1.5f, 0.5f, 0), lift.gameObject, "");
		Icon("Icon Radio", icons, new Vector3(3f, 1.2f, 2f), null, "SwitchRadio");

		// Tutorial panels: mission 0 (3 stages), mission 1 (8 stages), other tutorials.
		TutorialControl tut = Add<TutorialControl>("TutorialControl", null);
		Transform tp = Obj("Tutorials", ui).transform;
		tut.stageAction = Stages(tp, "Tutorial0_", 3);
		tut.stageAction1 = Stages(tp, "Tutorial1_", 8);
		GameObject other = Panel("TutorialOther0", tp, "Select a part to unmount it.");
		// The OK button of this panel both closes it and sends ChangeMode 18 to GameScript's
		// object.
		SendInt(other.transform.FindChild("OK").gameObject, null, "ChangeMode", 18);
		tut.otherTutorials = new[] { other };

		// Test starts (GameScript.StartTest), developer buttons.
		Transform tests = Obj("Tests", ui).transform;
		// Each button sends StartTest with the scene name as its parameter, matching the names
		// Scenes.RegisterAll gives those scenes.
		foreach (string s in new[] { "testdrive", "pathtest", "dyno" }) SendButton("StartTest " + s, tests, main, "StartTest", s);
		Transform dev = Obj("DevPanel", ui).transform;
		foreach (string d in new[] { "examineAll", "money", "goToMenu", "loadMission", "console", "loadTownCar" })
			typeof(DevButton).GetField(d).SetValue(Button("Dev " + d, dev, typeof(DevButton)).GetComponent<DevButton>(), true);
		UIInput mission = Add<UIInput>("MissionInput", dev);
		// One label serves as both the input's label and the loadMission button's input, starting
		// at "1"; the lookup depends on the button name "Dev loadMission".
		mission.label = dev.FindChild("Dev loadMission").GetComponent<DevButton>().loadMissionInput = Label("Label", mission.transform, "1");
		UIInput input = Add<UIInput>("CommandInput", dev);
		foreach (string f in new[] { "InGameCommand", "SendMsgMsg" })
		{
			NGUISendMessageFrominput m = Button("Dev " + f, dev, typeof(DevButton), typeof(NGUISendMessageFrominput)).GetComponent<NGUISendMessageFrominput>();
			// Both buttons read the same CommandInput and send to themselves, differing only in
			// the message name.
			m.obj = m.gameObject; m.input = input; m.SendMessageFunct = f;
		}

		// Chip tuning computer: three bars, Plus/Minus per bar, Save.
		ChipTuningGame chip = Inactive(Add<ChipTuningGame>("ChipTuning", ui));
		chip.numbers = new int[3];
		chip.boxes = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			chip.boxes[i] = CarAssets.Box("Box" + i, chip.transform, Vector3.zero, "bar", false);
			// The bar index is the parameter, so Plus1 sends Plus(1) to the computer.
			SendButtonInt("Plus" + i, chip.transform, chip.gameObject, "Plus", i);
			SendButtonInt("Minus" + i, chip.transform, chip.gameObject, "Minus", i);
		}
		chip.status = Label("status", chip.transform);
		SendButton("Save", chip.transform, chip.gameObject, "Save");

		// Oil refill: the can (inactive until the oil job) and the drain container.
		PuszkaWlewOleju oil = Inactive(Add<PuszkaWlewOleju>("PuszkaWlewOleju", null, typeof(AudioSource)));
		oil.puszka = Obj("puszka", oil.transform).transform;
		oil.emit = Add<ParticleSystem>("emit", oil.puszka);
		oil.emitFull = Add<ParticleSystem>("emitFull", oil.puszka);
		// A trigger collider, so the container reacts to overlap rather than blocking.
		Add<DetectOilContainer>("OilContainer", null, typeof(BoxCollider)).collider.isTrigger = true;
		Obj("OilBin", null, typeof(BoxCollider)).tag = "OilBin";
		Inactive(Obj("RTTest", null, typeof(RTTest)));
		// Builds everything else GameScript reads, after the objects it needs exist.
		BuildGameScriptObjects(main, ui, cam, target.transform, lift, oil, chip);
	}

	static _stageAction[] Stages(Transform parent, string prefix, int n)
	{
		_stageAction[] s = new _stageAction[n];
		for (int i = 0; i < n; i++)
			s[i] = new _stageAction { stage_enable = new[] { Panel(prefix + i, parent, "Tutorial " + prefix + i) }, stage_disable = new GameObject[0] };
		return s;
	}

	// What GameScript reads and the buttons that send it messages.
	static void BuildGameScriptObjects(GameObject main, Transform ui, Camera cam, Transform camTarget, Podnosnik lift, PuszkaWlewOleju oil, ChipTuningGame chip)
	{
		GameScript gs = main.GetComponent<GameScript>();
		// GameScript gets the very objects built in BuildGarage, not lookups by name.
		gs.maxCam = cam.GetComponent<maxCamera>(); gs.camTarget = camTarget; gs.lifter = lift; gs.oilCan = oil.gameObject;
		gs.carSpawn = Obj("CarSpawn", null).transform;
		gs.askPanel = Obj("AskPanel", ui, typeof(UIPanel));
		gs.materialSFX = Clip("materialSFX", 0.3f); gs.boltSFX = Clip("boltSFX", 0.2f); gs.takeOffSFX = Clip("takeOffSFX", 0.3f);
		gs.unmountCompleteSFX = Clip("unmountCompleteSFX", 0.3f); gs.doorSFX = Clip("doorSFX", 0.5f);
		gs.paintColors = new[] { Color.white, Color.red, Color.blue };

		// Order form (inactive at start), with its switch button.
		GameObject form = gs.orderForm = Inactive(Obj("OrderForm", ui, typeof(UIPanel)));
		gs.orderDesc = Label("desc", form.transform); gs.orderGoals = Label("goals", form.transform); gs.orderPay = Label("pay", form.transform);
		SendButton("Close", form.transform, null, "SwitchOrderForm");
		// The form's own Close button and this outer button send the same SwitchOrderForm to
		// GameScript's object.
		SendButton("OrderFormButton", ui, null, "SwitchOrderForm");
		SendButton("FinishJob", ui, main, "NextMission");
		SendButton("Restart", ui, main, "Restart");

		// Mount list window with its cancel button.
		gs.mountWindow = ui.FindChild("MountPanel").gameObject;
		// The cancel button sends 999 as its part index.
		SendButtonInt("Cancel", gs.mountWindow.transform, null, "SelectPartToMount", 999);

		// Books 1-4 in the shop (pay bonus, examine, shop discount, repair).
		Transform books = ui.FindChild("Shop/ShopBooks");
		// Both arrays have five slots, but slot 0 stays empty: books are numbered 1 to 4 and each
		// book id is its slot.
		gs.bookLevelLabels = new UILabel[5]; gs.bookPriceLabels = new UILabel[5];
		for (int i = 1; i < 5; i++)
		{
			InventoryItem b = Button("Book" + i, books, typeof(InventoryItem)).GetComponent<InventoryItem>();
			b.book = true; b.id = i;
			gs.bookLevelLabels[i] = Label("level", b.transform); gs.bookPriceLabels[i] = Label("price", b.transform);
		}

		// Tool buttons: ChangeMode 0 garage, 1 examine, 2 unmount, 3 mount; shop, repair, chip tuning (mode 7).
		string[] modes = { "Garage", "Examine", "Unmount", "Mount" };
		for (int i = 0; i < modes.Length; i++) SendButtonInt("Mode " + modes[i], ui, null, "ChangeMode", i);
		// The shop button shows the whole Shop panel, the parent of ShopBooks.
		PanelButton("ShopButton", ui, books.parent.gameObject, null);
		// Opening the repair panel also asks the inventory to fill its repair list.
		Send(PanelButton("RepairButton", ui, ui.FindChild("RepairPanel").gameObject, null).gameObject, main, "MakeInventoryRepair");
		SendInt(PanelButton("ChipTuningButton", ui, chip.gameObject, null).gameObject, null, "ChangeMode", 7);
		// The chip Save button now sends Save to the computer and ChangeMode 0, returning to
		// garage mode.
		SendInt(chip.transform.FindChild("Save").gameObject, null, "ChangeMode", 0);
		// Each Close button is made inside its panel and only hides that panel.
		foreach (string p in new[] { "Shop", "RepairPanel" }) PanelButton("Close", ui.FindChild(p), null, ui.FindChild(p).gameObject);
	}
}
