// Keeps its camera on a target transform (the driver's view of DriveCameraChange).
using UnityEngine;

[System.Serializable]
public class CamFixTo : MonoBehaviour
{
	public Transform target;

	public virtual void LateUpdate()
	{
		if (!target) return;
		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
