/*
 * Assigns a fixed cubemap as _Cube on renderer materials once at Start. Which renderers get it
 * depends on the flags: doubledeep covers the whole hierarchy, deep covers direct children, and
 * with neither set only this object's renderer is used.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RealReflectionSetCubeMap : MonoBehaviour
{
	public bool deep; 
		public bool doubledeep; 
	public Cubemap cubemap;
	
	public void  Start (){
		
		// If both flags are set, doubledeep takes priority.
		if(deep && doubledeep) deep=false;
		
			if (!enabled)
				return;
		
		UpdateCubemap();
	}

	/// <summary>
	/// Walks depth-first through obj and all its descendants, setting the texture on every one that
	/// has a renderer.
	/// </summary>
	public void Recurent(Transform obj){
		
			
		if(obj.gameObject.renderer)
				for (int materialCount = 0; materialCount < obj.gameObject.renderer.materials.Length; materialCount++)
					obj.gameObject.renderer.materials[materialCount].SetTexture ("_Cube", cubemap);
		        		
		
		
		  
					foreach(Transform t in obj) {
				Recurent(t);
					}
	}

	public virtual void  UpdateCubemap (){
		
		if(doubledeep) Recurent(transform);
		else		if(deep){
					// Only direct children are covered here; those without a renderer are skipped.
					foreach(Transform t in transform) {
						if (!t.renderer) continue;
						
						for (int materialCount = 0; materialCount < t.renderer.materials.Length; materialCount++)
							t.renderer.materials[materialCount].SetTexture ("_Cube", cubemap);
					}
		        		
		} else{
		for (int materialCount = 0; materialCount < this.renderer.materials.Length; materialCount++)
			this.renderer.materials[materialCount].SetTexture ("_Cube", cubemap);
		}
	}
}
