/*
 * Defines empty Awake and Update callbacks, so attaching it adds no behaviour.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ObjectInfo : MonoBehaviour
{
	public virtual void Awake()
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void Main()
	{
	}
}
