using UnityEngine;

public class Label_GetMoney : MonoBehaviour {

	UILabel text;
	// Use this for initialization
	public void Start () {
		text = (UILabel)GetComponent(typeof(UILabel));
	}
	
	// Update is called once per frame
	public void Update () {
		text.text = GlobalData.money.ToString()+" "+Localization.instance.Get("GUI_Waluta");
	}
}
