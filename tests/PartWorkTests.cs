/*
 * Drives the garage's part work end to end through the world helper W and the stepped Engine. Each
 * test builds a fresh profile and job with Garage, picks a group by its icon, switches tool mode
 * with UI clicks, and then works parts and bolts through Hit. State is read back from the
 * GameScript and Inventory singletons and from UILabel components found by hierarchy path, so
 * every path string must match the scene exactly. Seven of the ten tests end by requiring
 * Engine.exceptions to be empty, so any exception logged during those runs fails them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Part work in the garage: examine, unmount/mount with bolts, inventory, shop and books, icons.
public class PartWorkTests
{
	static GameScript GS => GameScript.Get();
	static Inventory Inv => Inventory.Get();
	static UILabel Label(string path) => GameObject.Find(path).GetComponent<UILabel>();
	/// <summary>
	/// The path is relative to the loaded car's root object named by GameScript.carLoadedName, so a
	/// wrong path fails with a null reference rather than an assertion.
	/// </summary>
	static PartScript Part(string path) => GameObject.Find(GameScript.carLoadedName + "/" + path).GetComponent<PartScript>();
	/// <summary>
	/// Inventory slots are read by index, so Slot(0) is the first item the inventory holds.
	/// </summary>
	static Item Slot(int i) => (Item)Inv.inventoryArray[i];
	/// <summary>
	/// The quick-inventory entry is built some frames after an item arrives, which is why the tests
	/// wait for it with W.Until instead of finding it at once.
	/// </summary>
	const string Ask = "UI Root/AskPanel/AskWindow(Clone)", Quick = "UI Root/InventoryQuick/Inventory Item UID1";

	// A new profile's garage (mission 0, its tutorial), then the dev button "loadMission" starts a new job as the game
	// does (4: car_suv; 5: car_van, both rear shocks missing), with what setup changed saved; its order form closed.
	static void Garage(int mission, Action setup = null)
	{
		// The profile is created with the unlockSave preference cleared before the garage scene
		// loads.
		W.Profile(() => PlayerPrefsX.SetBool("unlockSave", false));
		W.Garage();
		// Setup runs after the garage loads but before the job starts, so changes such as a book
		// level are already in force when the job is set up.
		setup?.Invoke();
		W.Mission(mission);
		// The half second gives the order form time to appear, so that its Close button can be
		// found.
		W.Seconds(0.5f);
		W.Click("UI Root/OrderForm/Close");
	}

	// The pointer on the object, then a left click (LeftShift held if shift).
	static void Hit(GameObject go, bool shift = false)
	{
		// The first step lets the hover register before the button goes down. Shift is set before
		// the press so the click sees it, and both inputs are released afterwards so the next step
		// reads no held click.
		Engine.pointerTarget = go;
		Engine.Step();
		Input.SetKey(KeyCode.LeftShift, shift);
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Input.SetKey(KeyCode.LeftShift, false);
	}
	static void Hit(PartScript p, bool shift = false) => Hit(p.gameObject, shift);
	/// <summary>
	/// The extra step lets the group switch take effect before the caller looks at the result.
	/// </summary>
	static void Icon(string name) { Hit(GameObject.Find("Icons/Icon " + name + "/Collider")); Engine.Step(); }

	// A click on each bolt of the part in turn, each turned in or out (0.5 s).
	static void Bolts(PartScript p) { foreach (MountObject b in p.MountObjects) { Hit(b.gameObject); W.Seconds(0.6f); } }

	// The unmount tool; its first use shows a tutorial panel that pauses until closed.
	static void UnmountTool()
	{
		W.Click("UI Root/Mode Unmount");
		// The pause assertions hold only on a profile's first use of the tool, so each test calls
		// this at most once.
		Assert.True(GS.pause);
		W.Click("UI Root/Tutorials/TutorialOther0/OK");
		Assert.False(GS.pause);
	}

	/// <summary>
	/// W.Click returns whether the button was found and clicked; the step afterwards lets the ask
	/// window close.
	/// </summary>
	static void Yes() { Assert.True(W.Click(Ask + "/YesButton")); Engine.Step(); }
	static void Buy(string item) { W.Click("UI Root/ShopButton"); W.Click("UI Root/Shop/ShopNew/" + item); Yes(); W.Click("UI Root/Shop/Close"); }
	/// <summary>
	/// Clicks a list's first child through its full hierarchy path, since W.Click works on paths.
	/// </summary>
	static void ClickFirst(string list) => W.Click(Program.PathOf(GameObject.Find(list).transform.GetChild(0)));

	[Fact]
	public void ExamineClickShowsThePartConditionAfterItsDelay()
	{
		Garage(4);
		PartScript shock = Part("zawieszenie PL/amortyzator1"), other = Part("zawieszenie PP/amortyzator2");
		Icon("Susp FL");
		W.Click("UI Root/Mode Examine");
		Hit(other); // another group's part takes no click
		Engine.Step();
		// The condition stays hidden because the rejected part was never examined.
		Assert.Equal("Unknown condition", Label("UI Root/Inspector/Condition").text);
		Hit(shock);
		// The examine delay scales with condition. For 0.75 the part is still being examined at
		// 0.375 s, is finished by 0.95 s, and then shows "75 %".
		W.Seconds(shock.condition * 0.5f);
		Assert.Equal(gameMode.ExamineCondition, GS.mode);
		W.Seconds(shock.condition * 0.5f + 0.2f);
		Assert.Equal(gameMode.PartSelectMount, GS.mode);
		Assert.Equal(Mathf.FloorToInt(shock.condition * 100) + " %", Label("UI Root/Inspector/Condition").text);
		Assert.True(shock.IsExamined());
		Assert.False(other.IsExamined());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void NewJobExaminesAsManyPartsAsTheDiagnosticsBookLevelAndDevExaminesAll()
	{
		// Three levels of the book at index 2 are set before the job begins, so the new job
		// examines exactly three parts.
		Garage(4, () => GS.bookLevel[2] = 3);
		Engine.Step();
		// Parts already flagged permaExamined are left out, so that only the examinations done by
		// the job itself are counted.
		PartScript[] parts = GS.CarParts().Where(p => !p.permaExamined).ToArray();
		Assert.Equal(3, parts.Count(p => p.IsExamined()));
		W.Click("UI Root/DevPanel/Dev examineAll");
		Engine.Step();
		Assert.All(parts, p => Assert.True(p.IsExamined()));
	}

	[Fact]
	public void UnmountedPartGoesToTheInventoryAndMountsBackBoltByBolt()
	{
		Garage(4);
		PartScript pads = Part("zawieszenie PL/klocki hamulcowe1"), disc = Part("zawieszenie PL/tarcza hamulcowa1");
		Icon("Susp FL");
		UnmountTool();
		Hit(pads);
		Assert.Equal(gameMode.PartUnMount, GS.mode);
		Bolts(pads);
		W.Seconds(1.2f);
		Assert.True(pads.IsUnmounted());
		Assert.True(disc.canBeUnmount); // the pads blocked the disc
		// The unmounted pads become the only item, in slot 0, carrying over the part's condition.
		Assert.Equal(1, Inv.GetItems());
		Assert.Equal(2, Slot(0).id);
		Assert.Equal(pads.condition, Slot(0).condition);
		Assert.True(W.Until(() => GameObject.Find(Quick), 60));
		Assert.Equal("Brake pads", Label(Quick + "/Label").text);
		// While any part is off, the bolt check fails; it passes again once the pads are bolted
		// back.
		Assert.False(GS.CheckCarPartsBolts());

		W.Click("UI Root/Mode Mount");
		Hit(pads);
		// The mount list entry's name holds 100 minus the condition percent, padded to three
		// digits, plus the slot. A condition of 0.75 gives "Inventory Item 025 Slot:0".
		Assert.Equal("Inventory Item " + (100 - Mathf.FloorToInt(pads.condition * 100)).ToString("000") + " Slot:0",
			GameObject.Find("UI Root/MountPanel/MountList/Grid").transform.GetChild(0).name);
		ClickFirst("UI Root/MountPanel/MountList/Grid");
		// Choosing an entry closes the mount panel. The 0.8 s wait then lets the part be placed
		// before its bolts are turned.
		Assert.Null(GameObject.Find("UI Root/MountPanel"));
		W.Seconds(0.8f);
		Bolts(pads);
		W.Seconds(0.7f);
		Assert.False(pads.IsUnmounted());
		Assert.Equal(0, Inv.GetItems());
		Assert.Null(GameObject.Find(Quick));
		Assert.False(disc.canBeUnmount);
		Assert.True(GS.CheckCarPartsBolts());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PointingAtABlockedPartFlashesItsBlockerRedAndItCannotBeSelected()
	{
		Garage(4);
		PartScript pads = Part("zawieszenie PL/klocki hamulcowe1"), disc = Part("zawieszenie PL/tarcza hamulcowa1");
		Icon("Susp FL");
		UnmountTool();
		// Only the pointer is set here, with no click, so the blocker's red mark is driven by
		// hovering alone.
		Engine.pointerTarget = disc.gameObject;
		float red = 0;
		// The mark's strength changes over time, so the maximum over 30 steps is taken; a single
		// frame could read 0.
		for (int i = 0; i < 30; i++) { Engine.Step(); red = Math.Max(red, pads.renderer.material.GetFloat("_MarkRed")); }
		Assert.True(red > 0);
		// Clicking the blocked disc leaves the mode at PartSelect, and none of its bolts become
		// unmountable.
		Hit(disc);
		Engine.Step();
		Assert.Equal(gameMode.PartSelect, GS.mode);
		Assert.All(disc.MountObjects, b => Assert.False(b.canBeUnmount));
		Engine.pointerTarget = null;
		Engine.Step(2);
		// Two steps after the pointer leaves, the blocker's mark is back to 0.
		Assert.Equal(0, pads.renderer.material.GetFloat("_MarkRed"));
	}

	[Fact]
	public void ModeChangeUndoesAnUnfinishedUnmountAndMount()
	{
		Garage(5);
		// The van's rear shocks are missing, so a bought shock gives the mount step a part to use.
		Buy("Shock absorber");
		PartScript shock = Part("zawieszenie TL/amortyzator3"), pads = Part("zawieszenie TL/klocki hamulcowe3");
		Icon("Susp RL");
		UnmountTool();
		Hit(pads);
		// One bolt is turned out, so its mountState drops from 1 to 0 while the other bolts stay
		// at 1.
		Hit(pads.MountObjects[0].gameObject);
		W.Seconds(0.6f);
		Assert.Equal(0, pads.MountObjects[0].mountState);
		W.Click("UI Root/Mode Garage");
		// Leaving the mode puts every bolt back to 1, and the part stays mounted.
		Assert.All(pads.MountObjects, b => Assert.Equal(1, b.mountState));
		Assert.False(pads.IsUnmounted());

		W.Click("UI Root/Mode Mount");
		Hit(shock);
		ClickFirst("UI Root/MountPanel/MountList/Grid");
		W.Seconds(0.8f);
		Hit(shock.MountObjects[0].gameObject);
		W.Seconds(0.6f);
		// Mounting works the other way round: the first bolt turned in reads 1. Leaving the mode
		// returns all bolts to 0, and the shock goes back to the inventory.
		Assert.Equal(1, shock.MountObjects[0].mountState);
		W.Click("UI Root/Mode Garage");
		W.Seconds(0.6f);
		Assert.All(shock.MountObjects, b => Assert.Equal(0, b.mountState));
		Assert.True(shock.IsUnmounted());
		Assert.Equal(1, Inv.GetItems());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MountWithNoFittingPartPopsUpNoPartsAndShiftClickMountsAutomatically()
	{
		Garage(5);
		PartScript shock = Part("zawieszenie TL/amortyzator3");
		Icon("Susp RL");
		W.Click("UI Root/Mode Mount");
		Hit(shock);
		// With nothing in the inventory that fits, the selection reads 999 and no mount panel
		// opens; a popup says so instead.
		Assert.Equal(999, GS.GetSelectedPartToMount());
		Assert.Null(GameObject.Find("UI Root/MountPanel"));
		Assert.True(W.Until(() => GameObject.Find("UI Root/PopUp/RightPanel/text") && Label("UI Root/PopUp/RightPanel/text").text == "You have no part that fits here.", 400));
		Assert.True(W.Until(() => !PopUpSystem.Get().show, 400));
		// Shift-click with nothing that fits only shows the popup again, and the shock stays off.
		Hit(shock, true);
		Assert.True(W.Until(() => PopUpSystem.Get().show, 400));
		Assert.True(shock.IsUnmounted());

		Buy("Shock absorber");
		// After a new shock is bought, shift-click picks it with no list choice, so only the bolts
		// are left to turn. A new part's condition is 1.
		Hit(shock, true);
		W.Seconds(0.7f);
		Bolts(shock);
		W.Seconds(0.7f);
		Assert.False(shock.IsUnmounted());
		Assert.Equal(1, shock.condition);
		Assert.Equal(0, Inv.GetItems());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void InventoryListsItemsInspectsPartsAndKeepsItemTextures()
	{
		Garage(4);
		// Each car part's object name begins with its inventory prefab's name.
		Assert.All(GS.CarParts(), p => Assert.StartsWith(Inv.inventoryId[p.id].name, p.name)); // MakeCarPartIDs
		W.Click("UI Root/ShopButton");
		Assert.Same(Inv.inventoryTex[0], GameObject.Find("UI Root/Shop/ItemIcon").GetComponent<UITexture>().mainTexture);
		W.Click("UI Root/Shop/ShopNew/Air filter");
		Yes();
		// From the 200 $ start, 160 left means a 40 $ price; 30 is then (int)(40 * 0.75), the sell
		// rule checked in the shop test.
		Assert.Equal(160, GlobalData.money);
		Assert.True(W.Until(() => GameObject.Find(Quick), 60));
		Assert.Equal("Air filter", Label(Quick + "/Label").text);
		Assert.Equal("100 %", Label(Quick + "/kondycjatext").text);
		Assert.Equal(30, GameObject.Find(Quick).GetComponent<InventoryItem>().price);

		Engine.pointerTarget = Part("zawieszenie PL/klocki hamulcowe1").gameObject;
		Engine.Step(2);
		Assert.Equal("Brake pads", Label("UI Root/Inspector/Name").text);
		Assert.Same(Inv.inventoryTex[2], GameObject.Find("UI Root/Inspector/Tex").GetComponent<UITexture>().mainTexture);
		Assert.True(Label("UI Root/Inspector/Condition").enabled);
		// Hovering moves the inspector from part to part. A null pointer removes the inspector
		// object altogether.
		Engine.pointerTarget = Part("silnik/korek wlewu oleju").gameObject; // a fixed part shows no condition
		Engine.Step(2);
		Assert.False(Label("UI Root/Inspector/Condition").enabled);
		Engine.pointerTarget = null;
		Engine.Step();
		Assert.Null(GameObject.Find("UI Root/Inspector"));

		// RTTest's button makes item 0 a new texture; the item buttons' RTReconnector take it up
		((Component)UnityEngine.Object.FindObjectsOfTypeAll(typeof(RTTest))[0]).gameObject.SetActive(true);
		RenderTexture old = Inv.inventoryTex[0];
		// clickedButton names the OnGUI button pressed on the next step.
		Engine.clickedButton = "CreateTexture3";
		Engine.Step(2);
		Assert.NotSame(old, Inv.inventoryTex[0]);
		Assert.Same(Inv.inventoryTex[0], GameObject.Find(Quick + "/Texture").GetComponent<UITexture>().mainTexture);
		Assert.Contains("Item 0 cam (UnityEngine.RenderTexture)", Engine.guiLabels);

		// an item prefab with a mesh two levels down; the Inventory disabled and enabled again makes its item camera anew
		GameObject sub = new GameObject("Sub");
		sub.transform.parent = Inv.inventoryId[1].transform;
		new GameObject("Mesh", typeof(MeshRenderer)).transform.parent = sub.transform;
		Inv.enabled = false;
		Engine.Step();
		Inv.enabled = true;
		Engine.Step(2);
		Assert.True(GameObject.Find("#Inventory Generated/Inventory Camera").camera);
		// Every renderer under the generated root, including the mesh nested two levels down, must
		// be moved to layer 17.
		Assert.All(GameObject.Find("#Inventory Generated").GetComponentsInChildren<Renderer>(), r => Assert.Equal(17, r.gameObject.layer));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ShopSellsAUsedPartOnceWhichIsRepairedAndSoldBack()
	{
		UnityEngine.Random.seed = 5; // which used parts the shop has
		Garage(4);
		W.Click("UI Root/DevPanel/Dev money");
		int money = GlobalData.money;
		W.Click("UI Root/ShopButton");
		// First throws if no used item is repairable, so the fixed seed must leave at least one
		// repairable item in the stock.
		InventoryItem used = GameObject.Find("UI Root/Shop/ShopUsed").GetComponentsInChildren<InventoryItem>()
			.First(i => Inv.inventoryId[i.id].GetComponent<PartScript>().reperable);
		string path = Program.PathOf(used.transform);
		W.Click(path);
		Yes();
		// The compound assignment inside the assertion keeps a running total of money for the
		// later checks.
		Assert.Equal(money -= used.price, GlobalData.money);
		Assert.Equal("Sold out", Label(path + "/kondycjatext").text);
		// A sold-out entry can no longer be clicked, so W.Click reports false.
		Assert.False(W.Click(path));
		Assert.Equal(used.condition, Slot(0).condition);

		W.Click("UI Root/Shop/Close");
		W.Click("UI Root/RepairButton");
		// Repair costs half the price times the missing condition. For a 100 price and condition
		// 0.4 that is (int)(100 * 0.5 * 0.6) = 30.
		int cost = (int)(Inv.GetItemPrice(used.id) * 0.5f * (1 - used.condition));
		Assert.Equal(cost, GameObject.Find("UI Root/RepairPanel/RepairList/Grid").GetComponentsInChildren<InventoryItem>()[0].price);
		ClickFirst("UI Root/RepairPanel/RepairList/Grid");
		Yes();
		Assert.Equal(money -= cost, GlobalData.money);
		Assert.Equal(1, Slot(0).condition);
		Assert.Equal(0, GameObject.Find("UI Root/RepairPanel/RepairList/Grid").transform.childCount);
		Assert.True(W.Until(() => GameObject.Find(Quick) && Label(Quick + "/kondycjatext").text == "100 %", 60));

		int sell = GameObject.Find(Quick).GetComponent<InventoryItem>().price;
		// A repaired part sells back at three quarters of its price, truncated: 100 gives 75.
		Assert.Equal((int)(Inv.GetItemPrice(used.id) * 0.75f), sell);
		W.Click(Quick);
		Yes();
		Assert.Equal(money + sell, GlobalData.money);
		Assert.Equal(0, Inv.GetItems());
		Assert.Null(GameObject.Find(Quick));

		GenerateShop gen = GameObject.Find("MainScripts").GetComponent<GenerateShop>();
		// Both flags are set so that the next opening of the shop rebuilds the used stock, which
		// clears the sold-out entry.
		gen.generateNow = gen.generateNow2 = true;
		W.Click("UI Root/ShopButton");
		Engine.Step(2);
		Assert.DoesNotContain("Sold out", GameObject.Find("UI Root/Shop/ShopUsed").GetComponentsInChildren<UILabel>().Select(l => l.text));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void BooksCostMoreEachLevelUpToTenAndBargainingDiscountsParts()
	{
		Garage(4);
		W.Click("UI Root/ShopButton");
		string b = "UI Root/Shop/ShopBooks/Book3";
		Assert.Equal("0/10", Label(b + "/level").text);
		Assert.Equal("500 $", Label(b + "/price").text);
		W.Click(b); // 200 $ only
		Assert.Equal("You do not have enough money.", Label("UI Root/AskPanel/InformationWindow(Clone)/question").text);
		W.Click("UI Root/AskPanel/InformationWindow(Clone)/YesButton");
		Engine.Step();
		Assert.Null(GameObject.Find(Ask));
		// The three dev clicks raise the 200 $ start to the 30200 used in the total below.
		for (int i = 0; i < 3; i++) W.Click("UI Root/DevPanel/Dev money");
		W.Click(b);
		Yes();
		Assert.Equal("1/10", Label(b + "/level").text);
		Assert.Equal("1000 $", Label(b + "/price").text);
		// Each level costs 500 more than the one before, from 500 up to 5000. The ten levels sum
		// to 27500, which leaves 2700.
		for (int i = 1; i < 10; i++) { W.Click(b); Yes(); }
		Assert.Equal(30200 - 27500, GlobalData.money);
		Assert.Equal("10/10", Label(b + "/level").text);
		// At level 10 the price shows "-", and a click opens no ask window.
		Assert.Equal("-", Label(b + "/price").text);
		W.Click(b);
		Assert.Null(GameObject.Find(Ask));
		Assert.Equal(10, GS.bookLevel[3]);

		W.Click("UI Root/Shop/ShopNew/Shock absorber"); // 150 $ less 2 % a level
		Assert.EndsWith(" 120 $ ?", Label(Ask + "/question").text);
		Yes();
		Assert.Equal(2700 - 120, GlobalData.money);
	}

	[Fact]
	public void IconsSwingDoorAndHoodAndAimTheCameraAtTheirGroup()
	{
		Garage(4);
		CarInfo car = GS.carInfo;
		Transform door = car.doorModel.transform, hood = car.hoodModel.transform;
		Quaternion d0 = door.localRotation, h0 = hood.localRotation;
		Icon("Door");
		Icon("Hood");
		W.Seconds(0.6f);
		// Within 0.6 s the door has swung -70 degrees about y and the hood -60 degrees about x; a
		// second door click brings the door back.
		Assert.True(Quaternion.Angle(d0 * Quaternion.Euler(0, -70, 0), door.localRotation) < 0.5f);
		Assert.True(Quaternion.Angle(h0 * Quaternion.Euler(-60, 0, 0), hood.localRotation) < 0.5f);
		Icon("Door");
		W.Seconds(0.6f);
		Assert.True(Quaternion.Angle(d0, door.localRotation) < 0.5f);

		Assert.Null(GameObject.Find("Icons/Icon Under/Collider")); // under the car only with the lifter up
		Icon("Lifter");
		// The lifter gets 6 s to rise before the under-car icons are used.
		W.Seconds(6);
		GameObject[] groups = { car.suspFL, car.suspRL, car.suspFR, car.suspRR, car.engine, car.under, car.underEngine };
		string[] icons = { "Susp FL", "Susp RL", "Susp FR", "Susp RR", "Engine", "Under", "Under Engine" };
		// The icon order matches group numbers 1 to 7: GetUnmountGroup returns the index, and
		// maxCam aims at that group's transform.
		for (int g = 1; g <= 7; g++)
		{
			Icon(icons[g - 1]);
			Assert.Equal(g, GS.GetUnmountGroup());
			Assert.Same(groups[g - 1].transform, GS.maxCam.target);
		}
		W.Click("UI Root/Mode Examine"); // icons take clicks in the garage mode only
		Icon("Susp FL");
		// The group stays 7, from the last icon clicked in the loop.
		Assert.Equal(7, GS.GetUnmountGroup());
		Assert.Empty(Engine.exceptions);
	}
}
