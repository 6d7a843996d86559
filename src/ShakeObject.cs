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
		
		Vector3 k = Vector3.Scale(HelpClass.Noise(0.5f),new Vector3(1f,1f,1f));
		Vector3 K = lastRot;
			K.x += k.x;K.y += k.y;K.z += k.z;
		transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.Euler(K.x,K.y,K.z),Time.deltaTime*10);
		
		lastRot = transform.rotation.eulerAngles;
	}
}
