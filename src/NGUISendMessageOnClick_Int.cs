/*
 * On click, sends a named message with an integer argument to obj, or to GameScript.Get() when obj
 * is unassigned or destroyed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NGUISendMessageOnClick_Int : MonoBehaviour
{
	public GameObject obj;
	public string SendMessageFunct;
	public int SendMessageParam;
	
	public virtual void OnClick()
	{
		if (SendMessageFunct != string.Empty)
			if (!obj)
				GameScript.Get().SendMessage(SendMessageFunct, SendMessageParam);
			else
				obj.SendMessage(SendMessageFunct, SendMessageParam);
	}
	
	public virtual void Main()
	{
	}
}
