/*
 * On Awake, selects the popup entry matching the current quality level.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NGUISetPopUp : MonoBehaviour
{
	UIPopupList popup;
	
	public virtual void Awake()
	{
		popup = GetComponent(typeof(UIPopupList)) as UIPopupList;
		var level = QualitySettings.GetQualityLevel();
		// Levels 0 to 3 each map to one label; any other level leaves the selection unchanged.
		if (level == 0)
			popup.selection = "Niska";
		else if (level == 1)
			popup.selection = "Średnia";
		else if (level == 2)
			popup.selection = "Wysoka";
		else if (level == 3)
			popup.selection = "Ultra";
	}
	
	public virtual void Main()
	{
	}
}
