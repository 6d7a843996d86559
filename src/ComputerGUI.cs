/*
 * Draws a fixed text label in a 100 by 100 box at the top left.
 */
using UnityEngine;

[System.Serializable]
public class ComputerGUI : MonoBehaviour
{
	public virtual  void  Start (){
	}
	
	public virtual  void  OnGUI (){
		GUI.Label(new Rect(0, 0, 100, 100), "aaaaa");
	}
	
	public virtual  void  Main (){
	}
	
}
