/*
 * Keeps the player's part inventory as a list of Item records (part id, condition, uid) and builds
 * NGUI lists from it: a quick sell menu, a mount list filtered by part id, a repair list and two
 * shop lists. Init places a copy of each part prefab in inventoryId off-screen on layer 17, and a
 * hidden camera renders each copy into its own RenderTexture, which the lists use as icons. Init
 * must run before anything reads obj or inventoryTex, because it sizes both arrays. AddToSlot only
 * sets needUpdate; a once-per-second invoke then starts MakeInventoryMenu. A part id is always an
 * index into inventoryId, inventoryText, inventoryTex and obj.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Inventory : MonoBehaviour {	
	//============== - Pools - ==============
	int[] examineViaOdb		= new int[]{7,8,13,26,28,29,30,
										82,83,84,85};
	int[] blockTestDrive	= new int[]{7,8,11,13,26,28,29,30,
										82,83,84,85};
	int[] examineViaTestDrive = new int[]{1,2,3,4,5,29,31,32,34,35,
										50,51,54,55,56,86,104,105,106,
										0,12,
										71, 95, 96, 97, 98, 99};
	int[] examineViaDiangosticPath = new int[]{1,2,3,4,5,29,31,
		43,44,45,46,47,48,49,50,51,
		57,58,60,61,62,63,64,
		101,102,86,
		105,106};
	/// <summary>
	/// Set true only at the end of Init; MakeInvCooroutine builds no menu rows before then.
	/// </summary>
	public bool loaded;
	public GameObject inGameInspector; //podczasogladania przedmiotu w rece
	public UITablePositioned inventoryQuickMenu; //menu szybkiego wyboru w dastletzie
	public UITablePositioned inventoryShopMenu;
	public UITablePositioned inventoryShop2Menu;
	public UITablePositioned inventoryShop3Menu;
	public UIGrid inventoryMount; //menu przedmiotów w karetce
	public UIGrid inventoryRepair;
	public GameObject itemPrefab;
	public GameObject itemShopPrefab;
	
	/// <summary>
	/// The index into this array is the part id; inventoryText holds the localization key and
	/// inventoryTex the rendered icon for the same index.
	/// </summary>
	public GameObject[] inventoryId; //PartScript id
	public string[] inventoryText; //przedmioty -+
	public RenderTexture[] inventoryTex; //ich tekstury

	/// <summary>
	/// PartScript on each off-screen copy, by part id; it stays null where the prefab has no
	/// PartScript, and RenderTextureForItem skips those entries.
	/// </summary>
	PartScript[] obj;
	Camera inventoryCam;
	/// <summary>
	/// Edge length in pixels of each square icon texture, so every icon is 256x256.
	/// </summary>
	int camSize = 256;	
	GameScript gameScript;

	/// <summary>
	/// -1 means nothing is hovered; Update then hides inGameInspector.
	/// </summary>
	int mouseOver = -1; //mouse over INT ID numer przedmiotu w inspektorze
	/// <summary>
	/// -1 means the condition is unknown: GetConditionValue then returns 0 and GetConditionText
	/// returns the localized unknown-state text.
	/// </summary>
	float mouseOverCondition = -1;
	bool mouseOverShowCondition = false;
	
	//===============================
	public int renderNo;
	[HideInInspector]
	public bool needUpdate;
	/// <summary>
	/// Holds the last uid handed out, not the next one; SetUID lets a caller restore it so new
	/// items don't reuse the uids of loaded ones.
	/// </summary>
	int nextUID = 0;
	[HideInInspector] //sprawdza wyniki rozdzielczosci na fokus
	public bool needRecreate;

	//==========================================EQ SYSTEM
	public UnityScript.Lang.Array inventoryArray = new UnityScript.Lang.Array();
	//===============================================

	static Inventory m_Instance;
	
	/// <summary>
	/// Lazy singleton: the first call searches the scene, and later calls reuse the result until
	/// OnDestroy clears it.
	/// </summary>
	public static Inventory Get ()
	{
		if (m_Instance == null)
			m_Instance = (Inventory)FindObjectOfType(typeof(Inventory));
		return m_Instance; 
	}

	public void OnDestroy()
	{
		if (m_Instance == this)
			m_Instance = null;
	}

	/// <summary>
	/// Depth-first, so every descendant gets the layer; Init relies on this so the inventory camera
	/// sees the whole model.
	/// </summary>
	public void SetLayerRecursively(GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		foreach (Transform t in obj.transform){
			SetLayerRecursively(t.gameObject, newLayer);
		}
	}

	/// <summary>
	/// Scans the whole pool and returns true if id appears anywhere in it.
	/// </summary>
	public bool CanBlockTestDrive(int id)
	{
		var found = false;
		foreach (int p in blockTestDrive) //inventory scan
		{
			if (p == id)
				found = true;
		}
		return found;
	}

	public bool CanBeExaminedViaODB(int id)
	{
		var found = false;
		foreach (int p in examineViaOdb) //inventory scan
		{
			if (p == id)
				found = true;
		}
		return found;
	}

	public bool CanBeExaminedViaTestDrive(int id)
	{
		var found = false;
		foreach (int p in examineViaTestDrive) //inventory scan
		{
			if (p == id)
				found = true;
		}
		return found;
	}

	public bool CanBeExaminedViaPathTest(int id)
	{
		var found = false;
		foreach (int p in examineViaDiangosticPath) //inventory scan
		{
			if (p == id)
				found = true;
		}
		return found;
	}

	public int ItemsInSlotsCount()
	{
		return inventoryArray.length;
	}

	public int GetUID()
	{
		return nextUID;
	}

	public void SetUID(int i)
	{
		nextUID = i;
	}

	/// <summary>
	/// Pre-increments, so with nextUID at 4 this returns 5 and GetUID afterwards also returns 5.
	/// </summary>
	public int GetNextUID()
	{
		nextUID++;
		return nextUID;
	}

	public int GetMouseOver()
	{
		return mouseOver;
	}

	public bool GetMouseOverShowCondition()
	{
		return mouseOverShowCondition;
	}

	/// <summary>
	/// Condition is a fraction where 1 counts as new in GetNewItemsById and the menus show it as a
	/// percentage.
	/// </summary>
	public float GetItemCondition(int slot)
	{
		Item i = inventoryArray[slot] as Item;
		return i.condition;
	}

	public float GetConditionValue()
	{
		if (mouseOverCondition == -1)
			return 0;
		return mouseOverCondition;
	}

	/// <summary>
	/// Example: 0.876 becomes 87.6, is floored to 87, and shows as "87 %".
	/// </summary>
	public string GetConditionText()
	{
		if (mouseOverCondition == -1)
			return Localization.instance.Get("GUI_NieznanyStan");
		return Mathf.FloorToInt(mouseOverCondition*100).ToString("0")+" %";
	}

	/// <summary>
	/// Unlike GetMouseOverTex, this doesn't check for -1, so the caller must call it only while
	/// something is hovered.
	/// </summary>
	public string GetMouseOverText()
	{
		return Localization.instance.Get(inventoryText[mouseOver]);
	}

	public Texture GetMouseOverTex()
	{
		if (mouseOver == -1)
			return null;

		return GetItemTex(mouseOver);
	}

	public Texture GetTex(int id)
	{
		 return inventoryTex[id];
	}

	/// <summary>
	/// Returns the last slot holding this part id, or 999 when no slot does; condition isn't
	/// compared, so matches in slots 1 and 4 give 4.
	/// </summary>
	public int FindBestPartFor(int id)
	{
		var best = 999;
		for (int slot = 0; slot < (inventoryArray.length); slot++) 
		{
			Item item = inventoryArray[slot] as Item;
				
				if (item.id == id)
				{
					if (item.id == id)
						best = slot;

				}
		}
		return best;
	}

	public void SetMouseOver(int no, float con, bool showCondition)
	{
		mouseOver = no;
		mouseOverCondition = con;
		mouseOverShowCondition = showCondition;
	}

	public int GetItemsById(int id)
	{
		int count = 0;
		for (int slot = 0; slot < (inventoryArray.length); slot++) 
		{
			Item item = inventoryArray[slot] as Item;

			if (item.id == id)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Only a condition of exactly 1 counts, so an item at 0.999 isn't new.
	/// </summary>
	public int GetNewItemsById(int id)
	{
		int count = 0;
		for (int slot = 0; slot < (inventoryArray.length); slot++) 
		{
			Item item = inventoryArray[slot] as Item;
			
			if (item.id == id)
			if (item.condition == 1)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Counts any condition below 1, the complement of the check in GetNewItemsById for values up
	/// to 1.
	/// </summary>
	public int GetUsedItemsById(int id)
	{
		int count = 0;
		for (int slot = 0; slot < (inventoryArray.length); slot++) 
		{
			Item item = inventoryArray[slot] as Item;
			
			if (item.id == id)
			if (!(item.condition >= 1))
				count++;
		}
		return count;
	}

	public int GetItems()
	{
		return inventoryArray.length;
	}

	/// <summary>
	/// A missing or destroyed texture fails Unity's object truth test and logs a warning, but the
	/// value is still returned.
	/// </summary>
	public Texture GetItemTex(int id)
	{
		if (!inventoryTex[id])
				Debug.LogWarning("No Tex for Inventory "+id);

		return inventoryTex[id];
	}

	public string GetItemText(int id)
	{
		return Localization.instance.Get(inventoryText[id]);
	}

	/// <summary>
	/// Base price from the prefab's PartScript; the sell and repair lists scale it by condition.
	/// </summary>
	public int GetItemPrice(int id)
	{
		var part = inventoryId[id].GetComponent(typeof(PartScript)) as PartScript;
        return part.price;
	}

	/// <summary>
	/// Quick-menu rows are named by uid, so they still match their items after removals shift the
	/// slots; this gives each row its new slot index, one item per frame.
	/// </summary>
	public IEnumerator RefreshInventoryMenuSlots()
	{
		var i=0;
		while (i<(inventoryArray.length)) 
		{
			Item item = inventoryArray[i] as Item;
			
			var go = inventoryQuickMenu.transform.FindChild("Inventory Item UID"+item.uid);
			if (go)
			{
				var button = go.GetComponent(typeof(InventoryItem)) as InventoryItem;
				button.slotItemNo = i; //aktualizuj!
			}
			yield return null;
			i++;
		}
	}

	/// <summary>
	/// Sell price is base × condition × 0.75, truncated: a part priced 200 at condition 0.5 gives
	/// 75.
	/// </summary>
	public IEnumerator RefreshInventoryMenuConditions()//przedstawianie aktulanego stanu (kdyz jest niemozliwy do zmiany)
	{
		var i=0;
		while (i<(inventoryArray.length)) 
		{
			Item item = inventoryArray[i] as Item;
			
			var it = inventoryQuickMenu.transform.FindChild("Inventory Item UID"+item.uid);
			if (it)
			{
				Transform conditionChild = it.transform.FindChild("kondycjatext");
				var conditionLabel = conditionChild.GetComponent(typeof(UILabel)) as UILabel;
				conditionLabel.text = Mathf.FloorToInt(item.condition*100).ToString("0")+" %";
				UISlider slider = null;
				UISprite sliderColor = null;
				Transform progressBar = it.transform.FindChild("Progress Bar");
				slider = progressBar.GetComponent(typeof(UISlider)) as UISlider;
				sliderColor = slider.foreground.GetComponent(typeof(UISprite)) as UISprite;
				slider.sliderValue = item.condition;
				sliderColor.color = GetPartColor(item.condition);
				var button = it.GetComponent(typeof(InventoryItem)) as InventoryItem;
				button.price = (int)(GetItemPrice(item.id)*item.condition*0.75f);
			}
			yield return null;
			i++;
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so rows removed here can still be found by
	/// name until then.
	/// </summary>
	public void CleanInventoryMenu()
	{
		foreach (Transform kid in inventoryQuickMenu.gameObject.transform) {
			Destroy(kid.gameObject);
		}
	}

	/// <summary>
	/// Builds rows only for items that have no row with their uid name yet, so repeated calls add
	/// just the new items, one per frame; the grid is repositioned once at the end.
	/// </summary>
	public IEnumerator MakeInventoryMenu()
	{
		for (var i=0;i<(inventoryArray.length);i++) 
		{
			Item item = inventoryArray[i] as Item;
			
			var t = inventoryQuickMenu.transform.FindChild("Inventory Item UID"+item.uid);
			if (t)
				continue;
			
			// The new row takes the menu's current active state, so rows added to a hidden menu
			// stay hidden.
			var it = NGUITools.AddChild(inventoryQuickMenu.gameObject, itemPrefab); NGUITools.SetActive(it, inventoryQuickMenu.gameObject.active);
			it.transform.localPosition = Vector3.zero;
			it.name = "Inventory Item UID"+item.uid;
			Transform textureChild = it.transform.FindChild("Texture");
			var oTexture = textureChild.GetComponent(typeof(UITexture)) as UITexture;
			oTexture.mainTexture = GetItemTex(item.id);
			var rtr = textureChild.GetComponent(typeof(RTReconnector)) as RTReconnector;
			rtr.id = item.id;
			Transform labelChild = it.transform.FindChild("Label");
			var label = labelChild.GetComponent(typeof(UILabel)) as UILabel;
			label.text = GetItemText(item.id);
			Transform conditionChild = it.transform.FindChild("kondycjatext");
			var conditionLabel = conditionChild.GetComponent(typeof(UILabel)) as UILabel;
			conditionLabel.text = Mathf.FloorToInt(item.condition*100).ToString("0")+" %";
			UISlider slider = null;
			UISprite sliderColor = null;
			Transform progressBar = it.transform.FindChild("Progress Bar");
			slider = progressBar.GetComponent(typeof(UISlider)) as UISlider;
			sliderColor = slider.foreground.GetComponent(typeof(UISprite)) as UISprite;
			slider.sliderValue = item.condition;
			sliderColor.color = GetPartColor(item.condition);

			var button = it.GetComponent(typeof(InventoryItem)) as InventoryItem;
			button.slotItemNo = i;
			button.uid = item.uid;
			button.id = item.id;
			button.sell = true;
			button.price = (int)(GetItemPrice(item.id)*item.condition*0.75f);
			
			yield return null;
		}
		
		inventoryQuickMenu.repositionNow = true;
			
	}

	/// <summary>
	/// Rebuilds the mount list from scratch with only the items of this part id and returns how
	/// many it listed.
	/// </summary>
	public int MakeInventoryMount(int id)
	{
		foreach (Transform kid in inventoryMount.gameObject.transform) {
			Destroy(kid.gameObject);
		}
		
		var count=0;

		for (var i=0;i<(inventoryArray.length);i++) 
		{
			Item item = inventoryArray[i] as Item;

			if (item.id != id)
				continue;

			var it = NGUITools.AddChild(inventoryMount.gameObject, itemPrefab);
			// The name holds 100 minus the condition percent, padded to three digits, so 0.93
			// gives "007" and 0.4 gives "060", and sorting by name puts better parts first.
			it.name = "Inventory Item "+(100-Mathf.FloorToInt(item.condition*100)).ToString("000")+" Slot:"+ i;NGUITools.SetActive(it, inventoryMount.gameObject.active);
			it.transform.localPosition = Vector3.zero;
			Transform textureChild = it.transform.FindChild("Texture");
			var oTexture = textureChild.GetComponent(typeof(UITexture)) as UITexture;
			oTexture.mainTexture = GetItemTex(item.id);
			var rtr = textureChild.GetComponent(typeof(RTReconnector)) as RTReconnector;
			rtr.id = item.id;
			Transform labelChild = it.transform.FindChild("Label");
			var label = labelChild.GetComponent(typeof(UILabel)) as UILabel;
			label.text = GetItemText(item.id);
			Transform conditionChild = it.transform.FindChild("kondycjatext");
			var conditionLabel = conditionChild.GetComponent(typeof(UILabel)) as UILabel;
			conditionLabel.text = Mathf.FloorToInt(item.condition*100).ToString("0")+" %";
			UISlider slider = null;
			UISprite sliderColor = null;
			Transform progressBar = it.transform.FindChild("Progress Bar");
			slider = progressBar.GetComponent(typeof(UISlider)) as UISlider;
			sliderColor = slider.foreground.GetComponent(typeof(UISprite)) as UISprite;
			slider.sliderValue = item.condition;
			sliderColor.color = GetPartColor(item.condition);

			var button = it.GetComponent(typeof(InventoryItem)) as InventoryItem;
			// slotItemNo is the slot at build time and stays right only until the inventory array
			// changes.
			button.slotItemNo = i;
			button.mount = true;
			count++;
		}

		inventoryMount.repositionNow = true;
		var draggablePanel = inventoryMount.transform.parent.GetComponent(typeof(UIDraggablePanel)) as UIDraggablePanel;
		draggablePanel.ResetDarek();

		return count;
	}

	/// <summary>
	/// Bands: 0.8 to 1 green-yellow, 0.5 up to 0.8 yellow, above 0.3 and below 0.5 orange, 0 to 0.3
	/// red, so exactly 0.3 is red. Negative values and values above 1 are grey.
	/// </summary>
	public Color GetPartColor(float showCondition)
	{
		var current_status_color = new Color();
		if (showCondition >= 0.8f && showCondition <= 1)
			current_status_color = new Color (0.5f, 1, 0, 1);
		else if (showCondition >= 0.5f && showCondition < 0.8f)
				current_status_color = new Color (1, 0.85f, 0, 1);
		else if (showCondition > 0.3f && showCondition < 0.5f)
					current_status_color = new Color (1, 0.45f, 0, 1);
		else if (showCondition >= 0 && showCondition <= 0.3f)
						current_status_color = new Color (1, 0, 0, 1);
					else
						current_status_color = new Color (0.75f, 0.75f, 0.75f, 1);

		return current_status_color;
	}

	/// <summary>
	/// Lists only items below full condition whose prefab is marked repairable; the list is rebuilt
	/// from scratch and the count is returned.
	/// </summary>
	public int MakeInventoryRepair()
	{
		foreach (Transform kid in inventoryRepair.gameObject.transform) {
			Destroy(kid.gameObject);
		}
		
		var count=0;

		for (var i=0;i<(inventoryArray.length);i++) 
		{
			Item item = inventoryArray[i] as Item;

			if (item.condition == 1)
				continue;

			var part = inventoryId[item.id].GetComponent(typeof(PartScript)) as PartScript;
			if (!part.reperable)
				continue;
				
			var it = NGUITools.AddChild(inventoryRepair.gameObject, itemPrefab);
			// Here the name uses the condition percent itself, so 0.25 gives "025" and sorting by
			// name puts the worst parts first.
			it.name = "Inventory Item "+Mathf.FloorToInt(item.condition*100).ToString("000")+" Slot:"+ i;NGUITools.SetActive(it, inventoryRepair.gameObject.active);
			it.transform.localPosition = Vector3.zero;
			Transform textureChild = it.transform.FindChild("Texture");
			var oTexture = textureChild.GetComponent(typeof(UITexture)) as UITexture;
			oTexture.mainTexture = GetItemTex(item.id);
			var rtr = textureChild.GetComponent(typeof(RTReconnector)) as RTReconnector;
			rtr.id = item.id;
			Transform labelChild = it.transform.FindChild("Label");
			var label = labelChild.GetComponent(typeof(UILabel)) as UILabel;
			label.text = GetItemText(item.id);
			Transform conditionChild = it.transform.FindChild("kondycjatext");
			var conditionLabel = conditionChild.GetComponent(typeof(UILabel)) as UILabel;
			conditionLabel.text = Mathf.FloorToInt(item.condition*100).ToString("0")+" %";
			UISlider slider = null;
			UISprite sliderColor = null;
			Transform progressBar = it.transform.FindChild("Progress Bar");
			slider = progressBar.GetComponent(typeof(UISlider)) as UISlider;
			sliderColor = slider.foreground.GetComponent(typeof(UISprite)) as UISprite;
			slider.sliderValue = item.condition;
			sliderColor.color = GetPartColor(item.condition);
			var button = it.GetComponent(typeof(InventoryItem)) as InventoryItem;

			button.slotItemNo = i;
			button.repair = true;
			button.id = item.id;
			// Repair price is half the base price times the missing condition: base 200 at 0.25
			// gives 100 × 0.75 = 75.
			button.price = (int)((GetItemPrice(item.id)*0.5f)*(1-item.condition));
			count++;
		}

		inventoryRepair.repositionNow = true;
		var draggablePanel = inventoryRepair.transform.parent.GetComponent(typeof(UIDraggablePanel)) as UIDraggablePanel;
		draggablePanel.ResetDarek();

		return count;
	}

	/// <summary>
	/// Lists every part whose PartScript is neither unSelectable nor notInShop, at full price and
	/// condition 1; all rows are built in one frame, then the grid is repositioned a frame later.
	/// </summary>
	public IEnumerator MakeShopMenu()
	{
		Debug.Log("Making Shop Items in GUI");
		foreach (Transform childTransform in inventoryShopMenu.gameObject.transform) {		
			Destroy(childTransform.gameObject);
		}


		var index = 0;
		foreach (GameObject ob in inventoryId) {		

			// index is advanced even for skipped entries, so it stays equal to the part id used by
			// button.id and the icon lookups.
			if (!ob)
				{index++; continue;}

			PartScript pS = (PartScript)ob.GetComponent(typeof(PartScript));
			
			if (pS.unSelectable||(pS.notInShop)) {index++; continue;}
			
			var it = NGUITools.AddChild(inventoryShopMenu.gameObject, itemShopPrefab); NGUITools.SetActive(it, inventoryShopMenu.gameObject.active);
			it.transform.localPosition = Vector3.zero;
			it.name = GetItemText(index);
			Transform textureChild = it.transform.FindChild("Texture");
			var oTexture = textureChild.GetComponent(typeof(UITexture)) as UITexture;
			oTexture.mainTexture  = GetItemTex(index);
			var rtr = textureChild.GetComponent(typeof(RTReconnector)) as RTReconnector;
			rtr.id = index;
			Transform labelChild = it.transform.FindChild("Label");
			var label = labelChild.GetComponent(typeof(UILabel)) as UILabel;
			label.text = GetItemText(index);
			var price = pS.price;

			Transform conditionChild = it.transform.FindChild("kondycjatext");
			var conditionLabel = conditionChild.GetComponent(typeof(UILabel)) as UILabel;
			conditionLabel.text = price.ToString("0")+" "+Localization.instance.Get("GUI_Waluta");
			var button = it.GetComponent(typeof(InventoryItem)) as InventoryItem;
			button.id = index;
			button.buy = true;
			button.price = price;
			button.condition = 1;

			index++;
		}
	
	yield return null;

	inventoryShopMenu.repositionNow = true;

	}

	/// <summary>
	/// Second-hand shop: each eligible part gets a 50% chance of being listed, rolled again on
	/// every call, and bought rows are flagged for deletion.
	/// </summary>
	public IEnumerator MakeShop3Menu()
	{
		Debug.Log("Making Shop Items in GUI");
		foreach (Transform childTransform in inventoryShop3Menu.gameObject.transform) {		
			Destroy(childTransform.gameObject);
		}
		
		
		var index = 0;
		foreach (GameObject ob in inventoryId) {			
			PartScript pS = (PartScript)ob.GetComponent(typeof(PartScript));
			
			if (pS.unSelectable||(pS.notInShop)) {index++; continue;}
			if (Random.Range(0f,1f)<0.5f) {index++; continue;}
			
			var it = NGUITools.AddChild(inventoryShop3Menu.gameObject, itemShopPrefab); NGUITools.SetActive(it, inventoryShop3Menu.gameObject.active);
			it.transform.localPosition = Vector3.zero;
			it.name = GetItemText(index);
			Transform textureChild = it.transform.FindChild("Texture");
			var oTexture = textureChild.GetComponent(typeof(UITexture)) as UITexture;
			oTexture.mainTexture  = GetItemTex(index);
			var rtr = textureChild.GetComponent(typeof(RTReconnector)) as RTReconnector;
			rtr.id = index;
			Transform labelChild = it.transform.FindChild("Label");
			var label = labelChild.GetComponent(typeof(UILabel)) as UILabel;
			label.text = GetItemText(index);
			// Condition and price factor are drawn independently, so price doesn't follow
			// condition: base 300 with factor 0.5 gives 150, whatever cond is.
			var cond = Random.Range(0.05f, 0.9f);

			var price = pS.price;
			price = (int)(price*Random.Range(0.1f, 0.9f));
	
			Transform conditionChild = it.transform.FindChild("kondycjatext");
			var conditionLabel = conditionChild.GetComponent(typeof(UILabel)) as UILabel;
			conditionLabel.text = price.ToString("0")+" "+Localization.instance.Get("GUI_Waluta");
			var button = it.GetComponent(typeof(InventoryItem)) as InventoryItem;
			button.id = index;
			button.buy = true;
			button.deleteAfterBuy = true;
			button.price = price;
			button.condition = cond;
			
			index++;
		}
		
		yield return null;

		inventoryShop3Menu.repositionNow = true;
		
	}
	
	/// <summary>
	/// gameScript must be set before Init, because Init starts MakeCarPartIDs, which polls it; Init
	/// must come before the shops, which read icons from inventoryTex.
	/// </summary>
	public void Awake() {
		gameScript = GameObject.Find("MainScripts").GetComponent(typeof(GameScript)) as GameScript;
		Init();
		StartCoroutine(MakeShopMenu());
		StartCoroutine(MakeShop3Menu());
		InvokeRepeating("MakeInvCooroutine", 0, 1.0f);
	}
	
	/// <summary>
	/// An id of -1 is ignored. A popup appears only when notifie is set and the part is sold in
	/// shops. The menu row appears at the next one-second tick, not at once.
	/// </summary>
	public void AddToSlot(int id, float condition, bool notifie)
	{
		if (id == -1)
			return;

		if (notifie && !obj[id].notInShop)
			PopUpSystem.Get().StartCoroutine(PopUpSystem.Get().NewItemPopUp(id, condition));

		Debug.Log("Add To Item Id: "+id+ " con: "+condition);
		var item = new Item();
		item.id = id;
		item.condition = condition;
		item.uid = GetNextUID();
		inventoryArray.Add(item);

		needUpdate = true;
	}

	/// <summary>
	/// The item is read before RemoveAt so its uid can still find its quick-menu row; only that
	/// menu is updated here, while the mount and repair lists keep their old slot numbers until
	/// rebuilt.
	/// </summary>
	public void DeleteFromSlot(int slot)
	{
		Item item = inventoryArray[slot] as Item;

		if (!obj[item.id].notInShop)
			PopUpSystem.Get().StartCoroutine(PopUpSystem.Get().DeleteItemPopUp(item.id));

		print("Remove from slot "+slot);
		inventoryArray.RemoveAt(slot);
		if (inventoryQuickMenu.transform.FindChild("Inventory Item UID"+item.uid)){
			NGUITools.Destroy(inventoryQuickMenu.transform.FindChild("Inventory Item UID"+item.uid).gameObject);
			StartCoroutine(RefreshInventoryMenuSlots());
			inventoryQuickMenu.repositionNow = true;}
	}

	/// <summary>
	/// Sets the slot to full condition, then rebuilds the repair list, which no longer includes the
	/// item, and refreshes the quick menu's labels and prices.
	/// </summary>
	public IEnumerator RepairFromSlot(int slot, int chance)
	{
		print("Repair item "+slot);
		Item item = inventoryArray[slot] as Item;
		item.condition = 1;
		inventoryArray[slot] = item;
		MakeInventoryRepair();
		StartCoroutine(RefreshInventoryMenuConditions());

		yield return null;
		inventoryRepair.repositionNow = true;
	}			
	
	/// <summary>
	/// Texture with a 16-bit depth buffer, named by part id so it can be told apart in logs.
	/// </summary>
	public void CreateTexture(int index) {
		inventoryTex[index] = new RenderTexture(camSize, camSize, 16);
		inventoryTex[index].Create();
		inventoryTex[index].useMipMap = false;
		inventoryTex[index].name = "Item "+index+" cam";
		if (!inventoryTex[index].IsCreated()) Debug.Log("problem creating");
	}

	/// <summary>
	/// Destroys the textures and the whole generated root (the camera's parent, which holds every
	/// copy); OnEnable then finds no camera and runs Init again.
	/// </summary>
	public void OnDisable() {
		foreach (RenderTexture tex in inventoryTex) {
			DestroyImmediate(tex);
		}

		if (inventoryCam) DestroyImmediate(inventoryCam.transform.parent.gameObject);
	}

	public void OnEnable() {
		if (!inventoryCam) Init();
	}
	
	/// <summary>
	/// Each prefab copy is placed at x = 3 × id, y = -100, away from the scene, put on layer 17
	/// with its colliders removed or turned off, and rendered once into its icon. The camera stays
	/// disabled and renders only when called.
	/// </summary>
	public void Init () {
		GameObject root = new GameObject("#Inventory Generated");

		GameObject camera = new GameObject("Inventory Camera", typeof(Camera));
		camera.transform.parent = root.transform;
		inventoryCam = camera.camera;
		// 131072 is 1 << 17, so the camera sees only layer 17, the layer SetLayerRecursively gives
		// every copy.
		inventoryCam.cullingMask = 131072;
		inventoryCam.nearClipPlane = 0.01f;
		inventoryCam.farClipPlane = 2;
		inventoryCam.clearFlags = CameraClearFlags.SolidColor;
		inventoryCam.backgroundColor = new Color(0, 0, 0, 0);
		inventoryCam.fieldOfView = 50;
		inventoryCam.enabled = false;

		obj = new PartScript[inventoryId.Length];
		inventoryTex = new RenderTexture[inventoryId.Length];
		var i = 0;
		foreach (GameObject ob in inventoryId) {
			CreateTexture(i);
			var it = Instantiate(inventoryId[i], new Vector3(3*i,-100,0), Quaternion.identity) as GameObject;
			it.transform.parent = root.transform;
			// Moves the copy by the offset between its pivot and its bounds centre: pivot
			// (6,-100,0) with centre (6,-99.5,0) moves to (6,-100.5,0), putting the centre at the
			// slot point.
			it.transform.position += it.transform.position-it.renderer.bounds.center; 
			SetLayerRecursively(it, 17);
			it.name = "Inventory Item for Cam "+i;
			Destroy(it.collider);
			Destroy(it.GetComponent(typeof(MeshCollider)) as MeshCollider);
			Destroy(it.GetComponent(typeof(HighlightableObject)) as HighlightableObject);
			//disable colliders mesh
            Component[] cs;
			cs = it.GetComponentsInChildren(typeof(Transform));
			foreach (Transform c in cs) {
				// GetComponentsInChildren includes the copy's own transform, so the name set above
				// is replaced as well.
				c.name = "Sub Inventory Object";
 			   if (c.collider)
				c.collider.enabled = false;
 							   
 			   if (c.GetComponent(typeof(MeshCollider)))
				(c.GetComponent(typeof(MeshCollider)) as Collider).enabled = false;
			}
			
			obj[i] = it.GetComponent(typeof(PartScript)) as PartScript;
            // Without a PartScript the icon stays blank and obj keeps null, which later renders
            // skip.
            if (!obj[i]) {
                print("No Part Script : " + ob.name);
                i++; continue;
			}

			// The camera looks down from a fixed angle and sits back along its view direction by
			// the part's vol, so larger parts are framed from farther away.
			inventoryCam.transform.rotation = Quaternion.Euler(25, -135, 0);
			inventoryCam.transform.position = ( inventoryCam.transform.rotation * new Vector3(0, 0, -obj[i].vol) + new Vector3(3*i,-100,0));

			inventoryCam.targetTexture = inventoryTex[i];
			inventoryCam.Render();
            
			i++;
        }
		StartCoroutine(MakeCarPartIDs());
		loaded = true;
	}

	//zaktualizuj id parts !!!!!!!!!!!!!
	public IEnumerator MakeCarPartIDs() {
		// Waits for the car, then gives each scene PartScript the part id of the prefab whose name
		// it matches exactly or with suffix 1 to 6; if several prefabs match, the later one wins.
		// One prefab is handled per frame.
		while (!gameScript.CarLoaded())
			yield return null;
		
		PartScript[] partsOnScene = FindObjectsOfType(typeof(PartScript)) as PartScript[];

		var o = 0;
		foreach (GameObject ob in inventoryId) {			

			foreach (PartScript pS in partsOnScene){
			if ((pS.name == ob.name) || (pS.name == ob.name+"1") || (pS.name == ob.name+"2") || (pS.name == ob.name+"3") || (pS.name == ob.name+"4") || (pS.name == ob.name+"5") || (pS.name == ob.name+"6"))
				pS.id = o;
			}
			o++;
			yield return null;
		}

	}

	/// <summary>
	/// Clears the flag after starting the build, so several AddToSlot calls within one second lead
	/// to one incremental build.
	/// </summary>
	public void MakeInvCooroutine()
	{
		if (needUpdate && loaded) {
			StartCoroutine(MakeInventoryMenu());
			needUpdate = false;
		}
	}

	/// <summary>
	/// Turns the copy 20 degrees per second about the vertical axis through its bounds centre, aims
	/// the camera at it, and rebuilds the texture if its GPU contents were lost.
	/// </summary>
	public void RenderTextureForItem(int no)
	{
		if (!obj[no]) return;

		obj[no].transform.RotateAround(obj[no].renderer.bounds.center, Vector3.up, 20 * Time.deltaTime);
		inventoryCam.transform.position = ( inventoryCam.transform.rotation * new Vector3(0, 0, -obj[no].vol) + new Vector3(3*no,-100,0));
		
		if (!inventoryTex[no].IsCreated())
			CreateTexture(no);
		
		inventoryCam.targetTexture = inventoryTex[no];
		inventoryCam.Render();
	}

	/// <summary>
	/// Only when focus returns in fullscreen outside the editor; Update sees the flag and starts
	/// RecreateTextures.
	/// </summary>
	public void OnApplicationFocus(bool focusStatus)
    {
		if (focusStatus && (GameSettings.fullScreen) && (!Application.isEditor))
			needRecreate = true;
    }

	public IEnumerator RecreateTextures()
	{
		// The flag is cleared before yielding so Update doesn't start another recreation during
		// the wait.
		needRecreate = false;
		yield return new WaitForEndOfFrame();
		
		Debug.Log("Recreate Textures");

		for (var i=0;i<inventoryId.Length;i++) {
			RenderTextureForItem(i);
		}
		

			RTReconnector[] objects;
			objects = FindObjectsOfTypeAll(typeof(RTReconnector)) as RTReconnector[];
			foreach (RTReconnector rt in objects) {
			// Each RTReconnector reattaches its UI texture to the current icon.
			rt.ReconnectRT();
			}
	}

	public void RenderItems()
	{
			for (var i=0;i<inventoryId.Length;i++) {
			RenderTextureForItem(i);
		}
	}

	public void Update() {

		if (needRecreate)
			StartCoroutine(RecreateTextures());
			
		// Every item is rendered every frame; the hovered item is rendered again below, so it
		// turns at 40 degrees per second instead of 20.
		RenderItems();

		if (!inGameInspector) {
			return;
		}

		if (mouseOver != -1) {
			NGUITools.SetActive(inGameInspector, true);
			
			RenderTextureForItem(mouseOver);
		} else {
			NGUITools.SetActive(inGameInspector, false);
		}
	}

	public void Main()
	{

	}

}
