/*
 * Lets a character controller shove rigidbodies tagged pushable by applying a horizontal impulse
 * along its move direction.
 */
using System;
using UnityEngine;

[Serializable]
public class characterPush : MonoBehaviour
{
	public float pushPower;
	public LayerMask pushLayers;
	private CharacterController controller;

	public characterPush()
	{
		pushPower = 0.5f;
		// -1 sets every bit, so all layers are pushable by default.
		pushLayers = (LayerMask)(-1);
	}

	public virtual void Start()
	{
		controller = (CharacterController)GetComponent(typeof(CharacterController));
	}

	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.gameObject.tag == "pushable")
		{
			Rigidbody attachedRigidbody = hit.collider.attachedRigidbody;
			if (attachedRigidbody == null || attachedRigidbody.isKinematic)
			{
				return;
			}
			// Turns the layer index into a one-bit mask, so layer 8 gives 256.
			int pushLayer = 1 << (attachedRigidbody.gameObject.layer & 31);
			if ((pushLayer & pushLayers.value) == 0)
			{
				return;
			}
			// Skips hits made while moving steeply downward, such as landing on top of the body.
			if (hit.moveDirection.y < -0.3f)
			{
				return;
			}
			// Drops the vertical part so the push stays horizontal.
			Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
			attachedRigidbody.AddForce(pushDir * pushPower, ForceMode.Impulse);
		}
	}

	public virtual void Main()
	{
	}
}
