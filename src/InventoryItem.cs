/*
 * Handles a click on a shop, inventory or book entry. For buy, repair and book, OnClick checks
 * funds, and for these and sell it opens a confirmation window with Agree as the callback. Agree
 * then changes GlobalData.money, updates the inventory or book levels, and closes the window
 * through Cancel. Each set flag runs its own branch, so several set flags run several actions.
 * Agree recomputes prices the same way OnClick does rather than storing them.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour {

	public int uid;
	public int id;
	/// <summary>
	/// Inventory slot index used by mount, sell and repair. id instead selects the item text, and
	/// for books it indexes bookLevel.
	/// </summary>
	public int slotItemNo;
	
	public bool mount;
	public bool buy;
	public bool deleteAfterBuy;
	public bool sell;
	public bool repair;
	public bool book;
	
	public	int price;
	public 	float condition;
	
	private GameObject bar;
	private GameObject ask;
	
	public void  OnClick ()
	{
		if( mount ) GameScript.Get().SelectPartToMount( slotItemNo );
		if( buy ){
			// bookLevel[3] gives 2% off per level: a price of 1000 at level 5 costs 1000 -
			// 5*1000/50 = 900.
			float priceSlev = price - GameScript.Get().bookLevel[3]*1f/50f*price;
			if( GameScript.Get().CheckIfHaveMoney((int)priceSlev))
			GameScript.Get().AskWindow( Localization.instance.Get("GUI_PotwierdzenieZakupu")+"\n[FFCC00]"+Inventory.Get().GetItemText( id )+"\n[FFFFFF]"+Localization.instance.Get("GUI_ZaKwote")+"[FFCC00] "+priceSlev.ToString()+" "+Localization.instance.Get("GUI_Waluta")+" ?", Agree, false );
			else GameScript.Get().InformationWindow("GUI_BrakKasy");
		}
		if( sell ) GameScript.Get().AskWindow( Localization.instance.Get("GUI_PotwierdzenieSprzedazy")+"\n[FFCC00]"+Inventory.Get().GetItemText( id )+"\n[FFFFFF]"+Localization.instance.Get("GUI_ZaKwote")+"[FFCC00] "+price.ToString()+" "+Localization.instance.Get("GUI_Waluta")+" ?", Agree, false );
		if( repair ){ if( GameScript.Get().CheckIfHaveMoney( price )) GameScript.Get().AskWindow( Localization.instance.Get("GUI_PotwierdzenieNaprawy")+"\n[FFCC00]"+Inventory.Get().GetItemText( id )+"\n[FFFFFF]"+Localization.instance.Get("GUI_ZaKwote")+"[FFCC00] "+price.ToString()+" "+Localization.instance.Get("GUI_Waluta")+" ?", Agree, false );
			else GameScript.Get().InformationWindow("GUI_BrakKasy");
		}
		// Book levels stop at 10. The next level costs (level+1)*500, so going from level 0 to 1
		// costs 500.
		if( book && GameScript.Get().bookLevel[id] < 10) {
			int priceSlev = (GameScript.Get().bookLevel[id] + 1) * 500;
			if( GameScript.Get().CheckIfHaveMoney( priceSlev ))
			GameScript.Get().AskWindow( Localization.instance.Get("GUI_PotwierdzenieZakupu")+"\n[FFCC00]"+Localization.instance.Get("GUI_Book_Title"+id)+"\n[FFFFFF]"+Localization.instance.Get("GUI_ZaKwote")+"[FFCC00] "+priceSlev.ToString()+" "+Localization.instance.Get("GUI_Waluta")+" ?", Agree, false );
			else GameScript.Get().InformationWindow("GUI_BrakKasy");
		}
		
	}
	
	public void Cancel(GameObject go) => GameScript.Get().CancelWindow( go );
	
	public void Agree(GameObject go){
		if( buy ){
			float priceSlev = price - GameScript.Get().bookLevel[3]*1f/50f*price;
			// The cast truncates the float result: 1000 - 939.06 gives 60.
			GlobalData.money = (int)(GlobalData.money - priceSlev);
			Inventory.Get().AddToSlot( id, condition, true );
			// A sold-out item gets its label replaced and its collider disabled, so it cannot be
			// clicked again.
			if( deleteAfterBuy ){
				((UILabel)transform.FindChild("kondycjatext").GetComponent(typeof(UILabel))).text = Localization.instance.Get("GUI_Wyprzedane");
				collider.enabled = false;
			}
			Cancel( go );
		}
		
		if( sell ){
			GlobalData.money += price;
			Inventory.Get().DeleteFromSlot( slotItemNo );
			Cancel( go );
		}
		
		if( repair ){
			GlobalData.money -= price;
			// Repair runs as a coroutine on the Inventory object and is given bookLevel[4].
			Inventory.Get().StartCoroutine( Inventory.Get().RepairFromSlot( slotItemNo, GameScript.Get().bookLevel[4] ) );
			Cancel( go );
		}
		if( book ){
			int priceSlev = (GameScript.Get().bookLevel[id] + 1) * 500;
			GlobalData.money -= priceSlev;
			GameScript.Get().bookLevel[id] = GameScript.Get().bookLevel[id]+1;
			GameScript.Get().RemakeBooks();
			Cancel( go );
		}
	}
}
