/*
 * Holds inspector references to a car's body parts, its suspension corners, its driver camera and
 * its drivable model, with no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class CarInfo : MonoBehaviour
{
	public GameObject hoodModel ;
	public GameObject doorModel ;
	
	public GameObject suspFL ;
	public GameObject suspFR ;
	public GameObject suspRL ;
	public GameObject suspRR ;
	
	public GameObject engine ;
	public GameObject under;
	public GameObject underEngine ;
	
	public Transform driverCam ;
	
	public GameObject drivableModel ;
	
	public virtual  void  Main (){
	}
	
}
