using UnityEngine;

public class Inventory_GetText : MonoBehaviour {

	private UILabel text;
	// Use this for initialization
	public void Start () {
		text = (UILabel)GetComponent(typeof(UILabel));
	}
	
	// Update is called once per frame
	public void Update () {
		if( Inventory.Get().loaded ){
			if( Inventory.Get().GetMouseOver() != -1 ){
				text.enabled = true;
				text.text = Inventory.Get().GetMouseOverText();
			}else text.enabled = false;
		}
	}
}
