/*
 * On click, optionally messages the GameSettings object, then deactivates every DisablePanels
 * entry and activates every EnablePanels entry.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NGUIChangePanelsOnClick : MonoBehaviour
{
	public GameObject[] DisablePanels;
	public GameObject[] EnablePanels;
	public string SendMessageFunct;
	public string SendMessageParam;
	
	public virtual void OnClick()
	{
		if (SendMessageFunct != string.Empty)
			GameObject.Find("GameSettings").SendMessage(SendMessageFunct, SendMessageParam);
		
		for (var i = 0; i < DisablePanels.Length; i++)
			DisablePanels[i].SetActiveRecursively(false);
		
		// Enabling runs after disabling, so a panel listed in both arrays ends up active.
		for (var i = 0; i < EnablePanels.Length; i++)
			EnablePanels[i].SetActiveRecursively(true);
	}
	
	public virtual void Main()
	{
	}
}
