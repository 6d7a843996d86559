/*
 * Each frame clamps amount to 0–1, uses it as the texture's UV x offset, and shifts the object
 * sideways from its starting position.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NGUI_ClipTexture : MonoBehaviour
{
	public float amount;
	float orgWidth;
	UITexture tex;
	Vector3 pos;
	
	public virtual void Awake()
	{
		tex = GetComponent(typeof(UITexture)) as UITexture;
		orgWidth = transform.lossyScale.x;
		pos = transform.position;
	}
	
	public virtual void Update()
	{
		amount = Mathf.Clamp01(amount);
		
		Rect uvRect = tex.uvRect;
		
		uvRect.x = amount;
		
		tex.uvRect = uvRect;
		
		Vector3 newPos = transform.position;
		// With starting scale 4 and amount 0.25, the object sits 1 unit right of the cached start.
		newPos.x = pos.x + orgWidth * amount;
		transform.position = newPos;
	}
	
	public virtual void Main()
	{
	}
}
