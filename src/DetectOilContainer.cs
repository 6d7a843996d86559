/*
 * Tracks, in one static flag shared by every instance, whether this trigger overlaps a collider
 * tagged OilBin; Awake resets the flag to false.
 */
using UnityEngine;

[System.Serializable]
public class DetectOilContainer : MonoBehaviour
{
	// For oilrill script ^_^
	
	public static bool isInside = false;
	
	public virtual  void  Awake (){
		isInside = false;
	}
	
	public virtual  void  OnTriggerEnter ( Collider  other  ){
		if (other.collider.tag=="OilBin") isInside = true;
	}
	
	public virtual  void  OnTriggerExit ( Collider  other  ){
		if (other.collider.tag=="OilBin") isInside = false;
	}
	
	public virtual  void  Main (){
	}
	
}
