/*
 * On Awake, sets the sibling slider to the current global audio listener volume.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NGUISetSlider : MonoBehaviour
{
	UISlider slider;
	
	public virtual void Awake()
	{
		slider = GetComponent(typeof(UISlider)) as UISlider;
		slider.sliderValue = AudioListener.volume;
	}
	
	public virtual void Main()
	{
	}
}
