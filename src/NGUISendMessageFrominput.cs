/*
 * On click, sends the named message to obj, passing the text currently typed into the input field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NGUISendMessageFrominput : MonoBehaviour
{
	public GameObject obj;
	public UIInput input;
	public string SendMessageFunct;
	
	public virtual void OnClick()
	{
		if (SendMessageFunct != string.Empty)
			obj.SendMessage(SendMessageFunct, input.text);
	}
	
	public virtual void Main()
	{
	}
}
