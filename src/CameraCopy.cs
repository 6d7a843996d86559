/*
 * In every LateUpdate, copies the main camera's field of view onto this camera.
 */
using UnityEngine;

[System.Serializable]
public class CameraCopy : MonoBehaviour
{
	public virtual  void  LateUpdate (){
		camera.fieldOfView = Camera.main.fieldOfView;
	}
	public virtual  void  Main (){
	}
	
}
