/*
 * Sets enter when a collider whose parent is tagged Car comes in, and sets brake when that car
 * stays inside at under 1 unit per second; neither flag is cleared here.
 */
using UnityEngine;

[System.Serializable]
public class DriveTrigger : MonoBehaviour
{
	public bool enter ;
	public bool brake ;
	
	public virtual  void  Awake (){
		// The object deactivates itself on Awake, so these triggers fire only once it is activated
		// again.
		active = false; // spare some resources ^_^
	}
	
	public virtual  void  OnTriggerEnter ( Collider  other  ){
		if (other.transform.parent.tag=="Car") enter=true;
	}
	
	public virtual  void  OnTriggerStay ( Collider  other  ){
		if (other.transform.parent.tag=="Car")
			if (other.transform.parent.rigidbody.velocity.sqrMagnitude<1) brake=true;
	}
	
	public virtual  void  Main (){
	}
	
}
