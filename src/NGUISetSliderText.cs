/*
 * Each frame writes the slider value, scaled by multiplier and offset by additer, into a label,
 * optionally followed by a percent sign.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NGUISetSliderText : MonoBehaviour
{
	public UISlider slider;
	public UILabel label;
	public bool asPercent;
	public float multiplier;
	public float additer;
	
	public NGUISetSliderText()
	{
		multiplier = 1f;
	}
	
	public virtual void Awake()
	{
		if (!label)
			label = GetComponent(typeof(UILabel)) as UILabel;
	}
	
	public virtual void Update()
	{
		if (!enabled)
			return;
		// For example, value 0.5 with multiplier 100 and additer 0 shows 50.
		label.text = (slider.sliderValue * multiplier + additer).ToString();
		if (asPercent)
			label.text = label.text + " %";
	}
	
	public virtual void Main()
	{
	}
}
