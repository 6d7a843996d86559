/*
 * Each frame animates a named texture offset on this renderer's material, along x or, when updown
 * is set, along y.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OutlineUVMove : MonoBehaviour
{
	public float scrollSpeed;
	public float scrollLenght;
	public string texname;
	public bool around;
	public bool wave;
	public bool updown;
	private float offset;
	
	public OutlineUVMove()
	{
		scrollSpeed = 0.05f;
		scrollLenght = 0.1f;
		texname = "_MainTex";
		wave = true;
	}
	
	public virtual void Update()
	{
		if (!updown)
		{
			if (around)
			{
				offset = Time.time * scrollSpeed;
				renderer.material.SetTextureOffset(texname, new Vector2(offset, 0));
			}
			// If both around and wave are set, wave is applied last and its offset wins.
			if (wave)
			{
				// PingPong bounces between 0 and scrollLenght; with speed 0.05 and length 0.1 the
				// offset peaks at 0.1 after 2 seconds.
				offset = Mathf.PingPong(Time.time * scrollSpeed, scrollLenght);
				renderer.material.SetTextureOffset(texname, new Vector2(offset, 0));
			}
		}
		else
		{
			if (around)
			{
				offset = Time.time * scrollSpeed;
				renderer.material.SetTextureOffset(texname, new Vector2(0, offset));
			}
			if (wave)
			{
				offset = Mathf.PingPong(Time.time * scrollSpeed, scrollLenght);
				renderer.material.SetTextureOffset(texname, new Vector2(0, offset));
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
