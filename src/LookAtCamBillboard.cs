using UnityEngine;

public class LookAtCamBillboard : MonoBehaviour {
	public bool rotate;
	public Vector3 rotateVector;
	public bool fullRotate;

	public void  Update ()
	{
		Vector3 lookAtPos = Camera.main.transform.position;
		if( !fullRotate )
			lookAtPos.y = gameObject.transform.position.y; // looking vector lies in the horizontal plane
		// from this object's position to the camera's position
		Quaternion rot = Quaternion.LookRotation (lookAtPos - transform.position);
		rot *= Quaternion.Euler( rotateVector*Time.time );
		transform.rotation = rot;
	
	}
}
