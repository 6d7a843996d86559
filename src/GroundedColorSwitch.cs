/*
 * Each frame colours this renderer green or red, depending on whether the parent's
 * CharacterController is grounded.
 */
using UnityEngine;

public class GroundedColorSwitch : MonoBehaviour {
void Update () 
{
	if(this.transform.parent.gameObject.GetComponent<CharacterController>().isGrounded)
		this.renderer.material.color = Color.green;
	else
		this.renderer.material.color = Color.red;
}
}
