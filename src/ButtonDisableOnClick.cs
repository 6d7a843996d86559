/*
 * Clicking deactivates the assigned object recursively, or this object's parent when none is
 * assigned.
 */
using UnityEngine;

[System.Serializable]
public class ButtonDisableOnClick : MonoBehaviour
{
	public GameObject obj;
	public virtual  void  OnClick (){
		if (obj==null) transform.parent.gameObject.SetActiveRecursively(false); 
		else { obj.SetActiveRecursively(false); }
	}
	public virtual  void  Main (){
	}
	
}
