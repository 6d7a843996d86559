/*
 * Holds a GameObject reference in from, with an empty Update.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RealReflectionGetCubeMap : MonoBehaviour
{
	public GameObject from;
	
	public void  Update (){
	}
}
