/*
 * Wobbles the object by easing its rotation toward its current Euler angles plus a HelpClass.Noise
 * offset. The result is then stored as the base for the next frame.
 */
using UnityEngine;

[System.Serializable]
public class ShakeObject : MonoBehaviour
{
	public Vector3 lastRot;
	public void Awake(){
	 lastRot = transform.rotation.eulerAngles;
	}
	
	public void  Update (){
		
		Vector3 noise = Vector3.Scale(HelpClass.Noise(0.5f),new Vector3(1f,1f,1f));
		Vector3 target = lastRot;
			target.x += noise.x;target.y += noise.y;target.z += noise.z;
		transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.Euler(target.x,target.y,target.z),Time.deltaTime*10);
		
		lastRot = transform.rotation.eulerAngles;
	}
}
