using UnityEngine;

public class Inventory_GetTex : MonoBehaviour {

	private UITexture tex;
	// Use this for initialization
	public void Start () {
		tex = (UITexture)GetComponent(typeof(UITexture));
	}
	
	// Update is called once per frame
	public void Update () {
		if (!enabled) return;
		if( Inventory.Get().loaded ){
			if( Inventory.Get().GetMouseOver() != -1 ){
				tex.enabled = true;
				tex.mainTexture = Inventory.Get().GetMouseOverTex();
			}else tex.enabled = false;
		}
	}
}
