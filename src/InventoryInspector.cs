/*
 * Disables the listed widgets while the inventory's mouse-over condition display is off, and
 * re-enables them when it comes back.
 */
using UnityEngine;

public class InventoryInspector : MonoBehaviour {

	public UIWidget[] disableOnUnselectable;
	/// <summary>
	/// Remembers the last applied state so the widgets are switched only on a change, not every
	/// frame.
	/// </summary>
	private bool disabled = false;
	// Update is called once per frame
	public void Update () {
		if (!enabled) return;
		if( !Inventory.Get().GetMouseOverShowCondition() && !disabled){
			foreach(UIWidget item in disableOnUnselectable) item.enabled = false;
			disabled = true;
		}else if( Inventory.Get().GetMouseOverShowCondition() && disabled){
			foreach(UIWidget item in disableOnUnselectable) item.enabled = true;
			disabled = false;
		}
	}
}
