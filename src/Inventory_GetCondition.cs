/*
 * Shows the hovered inventory part's condition as label text, a colored slider, or both, reading
 * Inventory each frame once it has loaded.
 */
using UnityEngine;

public class Inventory_GetCondition : MonoBehaviour {

	private UILabel text;
	private UISlider slider;
	private UITexture sliderColor;
	// Use this for initialization
	public void Start () {
		text = (UILabel)GetComponent(typeof(UILabel));
		slider = (UISlider)GetComponent(typeof(UISlider));
		// sliderColor exists only when there is a slider, and it is used under the same null
		// check.
		if( slider != null) sliderColor = (UITexture)slider.foreground.GetComponent(typeof(UITexture));
	}
	
	// Update is called once per frame
	public void Update () {
		if (!enabled) return;
		if( !Inventory.Get().GetMouseOverShowCondition() ){
			// While the condition display is hidden, the slider is set near empty and the text is
			// left as it is.
			if(slider != null)slider.sliderValue = 0.001f;
		}else{
			if( Inventory.Get().loaded ){
				if( text != null && Inventory.Get().GetMouseOver() != -1 ) text.text = Inventory.Get().GetConditionText();
				if( slider != null )
					if( Inventory.Get().GetMouseOver() != -1 ){
						slider.sliderValue = Inventory.Get().GetConditionValue();
						sliderColor.color = Inventory.Get().GetPartColor( slider.sliderValue ) ;
					}else slider.sliderValue = 0;
			}
		}
	}
}
