/*
 * Renders the surroundings into a cubemap render texture from a hidden camera placed at this
 * object plus targetOffset, and binds that texture as _Cube on materials. UpdateCubemap builds the
 * camera and texture on its first call, then re-renders the faces chosen by a six-bit mask.
 * LateUpdate refreshes one face per frame or all six. OnDisable destroys both (the camera with its
 * object), so the next call rebuilds them.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RealReflection : MonoBehaviour
{
		public GameObject[] alsoSetOn;
	private int cubemapSize = 512; // Should be power of 2

	public bool oneFacePerFrame = true;
	public Vector3 targetOffset = new Vector3(0.0f, 0.0f, 0.0f);
	
	public bool deep = true;
	public bool m_VertexLit = true;

	private Camera cam = null;
	private RenderTexture rtex = null;

	public void Start ()
	{
			if (!enabled)
				return;

		UpdateCubemap(63);
		// Scales the size by graphics preset; for example, preset 2 gives 512/2 = 256. The call
		// above has already created the texture, so this size applies only when the texture is
		// rebuilt.
		cubemapSize = 512/(4-GameSettings.gfxPreset);
		
		Debug.Log("Realtime cubemap :"+cubemapSize);
		
	}

	public void  LateUpdate (){
		if(oneFacePerFrame){
			
			// Cycles through the faces by frame. For example, frame 14 gives 14 % 6 = 2 and a mask
			// of 1 << 2 = 4, so each face updates every sixth frame.
			int faceToRender = Time.frameCount % 6;
			int faceMask= 1 << faceToRender;
			UpdateCubemap(faceMask);
			
		}else UpdateCubemap(63); // all six faces
			
	}
	
	public virtual void  UpdateCubemap (int faceMask ){
		
		
		// Render the cubemap now
		
		if (!cam)
		{
			// Render into cubemap
			GameObject go = new GameObject("CubemapCamera", typeof(Camera));
			
			// Place it on the object
			go.transform.position = transform.position + targetOffset;
				go.transform.rotation = Quaternion.identity;
			
			cam = go.camera;
			
			cam.cullingMask = ~(1 << gameObject.layer | 1 << 11 | 1<<21 | 1<<16 | 1<<17 | 1<<23); // never render self or HUD.
			cam.farClipPlane = 50;
			cam.clearFlags = Camera.main.clearFlags;
			cam.backgroundColor = Camera.main.backgroundColor;

			if(m_VertexLit) cam.renderingPath = RenderingPath.VertexLit;

			// Stays disabled so that it renders only through RenderToCubemap.
			cam.enabled = false;
		}

		if (!rtex)
		{
			Debug.Log ("Creating RealReflection Texture");
			// Render into cubemap
			rtex = new RenderTexture(cubemapSize,cubemapSize,16);
			rtex.isPowerOfTwo = true;
			rtex.isCubemap = true;
			rtex.useMipMap = true;
			
			// With deep, only direct children that have a renderer get the texture; otherwise this
			// object's own renderer gets it.
			if(deep){
				foreach(Transform t in transform) {
						if (!t.renderer) continue;
					
						for (int materialCount = 0; materialCount < t.renderer.materials.Length; materialCount++)
							t.renderer.materials[materialCount].SetTexture ("_Cube", rtex);
					}
		        		
			} else{
			for (int materialCount = 0; materialCount < this.renderer.materials.Length; materialCount++)
				this.renderer.materials[materialCount].SetTexture ("_Cube", rtex);
			}
		
			foreach(GameObject renderedObject in  alsoSetOn)
			for (int materialCount = 0; materialCount < renderedObject.renderer.materials.Length; materialCount++)
				renderedObject.renderer.materials[materialCount].SetTexture ("_Cube", rtex);
		}

		// The camera is moved on every call so the reflection follows the object.
		cam.transform.position = transform.position + targetOffset;
		cam.RenderToCubemap (rtex, faceMask);
		

	}

	public void OnDisable ()
	{
		if (cam) DestroyImmediate (cam.gameObject);
		DestroyImmediate (rtex);
	}
}
