/*
 * Moves a CharacterController by a vector that gravity builds up each frame while the character is
 * in the air.
 */
using UnityEngine;

public class ApplyGravity : MonoBehaviour {
public float magicNumber = 500;
private Vector3 moveVector;
void Update ()
{
	CharacterController controller = GetComponent<CharacterController>();

	if(controller.isGrounded)
	{
		// Touching ground sets only the vertical part; horizontal parts keep their values.
		moveVector.y = 0;
	}
	else
	{
		// In the air, gravity adds to the vector every frame.
		moveVector += Physics.gravity * Time.deltaTime;
	}

	//Move our character controller reference by moveVector per second
	//This will cause it to fall until it hits the ground
	controller.Move(moveVector * Time.deltaTime);
}
}
