// A bolt of a part: mountState 1 screwed in .. 0 out, turned over time by a click.
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MountObject : MonoBehaviour
{
	public float mountState = 1;
	public bool canBeUnmount;	// set while its part is selected for unmounting
	public float turnSpeed = 2;	// mountState per second
	public float outLength = 0.03f;	// how far the bolt comes out along its forward
	private bool prepared;
	private bool turning;
	private Vector3 inPos;
	private Quaternion inRot;

	public virtual void Awake()
	{
		inPos = transform.localPosition;
		inRot = transform.localRotation;
	}

	public virtual bool IsUnmounted()
	{
		return mountState <= 0;
	}

	public virtual void PrepareToMount()
	{
		prepared = true;
		canBeUnmount = false;
		mountState = 0;
		Place();
	}

	public virtual void Click()
	{
		if (turning) return;
		if (canBeUnmount && mountState >= 1) StartCoroutine(Turn(0));
		else if (prepared && mountState <= 0) StartCoroutine(Turn(1));
	}

	public virtual IEnumerator Turn(float to)
	{
		turning = true;
		while (mountState != to)
		{
			yield return null;
			mountState = HelpClass.FloatGoTo(mountState, to, turnSpeed);
			Place();
		}
		turning = false;
		if (to == 0) canBeUnmount = false;
		else prepared = false;
	}

	public virtual void SetFullUnmountPosition()
	{
		SetFullPosition(0);
	}

	public virtual void SetFullMountPosition()
	{
		SetFullPosition(1);
	}

	// stops a turn and puts the bolt straight at state (0 out, 1 in)
	public virtual void SetFullPosition(float state)
	{
		StopAllCoroutines();
		turning = prepared = canBeUnmount = false;
		mountState = state;
		Place();
	}

	public virtual void Place()
	{
		transform.localPosition = inPos + inRot * Vector3.forward * ((1 - mountState) * outLength);
		transform.localRotation = inRot * Quaternion.Euler(0, 0, (1 - mountState) * 720);
		Renderer r = GetComponent<Renderer>();
		if (r) r.enabled = mountState > 0 || prepared;
	}
}
