/*
 * Spins the object at speed degrees per second, starting from a random fraction of one speed step.
 */
using UnityEngine;

[System.Serializable]
public class Rotate : MonoBehaviour
{
	public Vector3 speed;

public void Start(){
	 // The random start means several copies are out of phase with each other.
	 transform.Rotate(speed * Random.Range(0f,1f));
}

public void  Update (){
		transform.Rotate(speed * Time.deltaTime);
	}
}
