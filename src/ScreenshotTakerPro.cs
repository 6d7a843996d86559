/*
 * When P or O is pressed, saves one PNG per camera. O renders each camera off-screen at 4096x2304;
 * P reads the current screen at window size.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class ScreenshotTakerPro : MonoBehaviour
{
public void  Update (){
		if (Input.GetKeyDown("p") || Input.GetKeyDown("o")){
			bool pro = Input.GetKeyDown("o");
			int res_x = 4096;
			int res_y = 2304;
			if(!pro){ res_x = Screen.width; res_y = Screen.height;}
			Camera[] cams = FindObjectsOfType(typeof(Camera)) as Camera[];
			int i = 1;
			List<Camera> ordered = new List<Camera>(cams);
			// Order the camera in descending order to mimick the camera render depth hierarchy (useful with alpha)
			for (int c = 0; c < ordered.Count; c++)
				if(ordered[c].depth <= ordered[0].depth) {
					ordered.Insert(0, ordered[c]);
					ordered.RemoveAt(c + 1);
				}
				cams = ordered.ToArray();
				
				RenderTexture rt = null;

				// RENDER SCENE
				foreach (Camera cam in cams) {
					// In pro mode, each camera renders into its own texture, which is made active
					// so that ReadPixels copies from it rather than from the screen.
					if(pro){
						rt = new RenderTexture(res_x, res_y, 24, RenderTextureFormat.ARGB32);
						cam.targetTexture = rt;
						cam.Render();
					}
					// COPY PIXELS
					Texture2D screenShot = null;
					screenShot = new Texture2D(res_x, res_y, TextureFormat.RGB24, false);
					if(pro) RenderTexture.active = rt; 
					screenShot.ReadPixels(new Rect(0, 0, res_x, res_y), 0, 0, false);
					if(pro) RenderTexture.active = null; 
					cam.targetTexture = null;
					if(pro) Destroy(rt);
					// ENCODE TO PNG
					byte[] bytes = screenShot.EncodeToPNG();
					if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor){
						// Inside the editor, files go under the data folder; otherwise they go to
						// a sibling screenshots folder. The index i keeps names distinct within
						// the same second.
						Directory.CreateDirectory(Application.dataPath + "/screenshots");
						File.WriteAllBytes(Application.dataPath + "/screenshots/screen" + System.DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + " " + i + ".png", bytes);
					}else{
						Directory.CreateDirectory(Application.dataPath + "/../screenshots");
						File.WriteAllBytes(Application.dataPath + "/../screenshots/screen" + System.DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + " " + i + ".png", bytes);
					}
					
					i = i+1;
					DestroyImmediate(screenShot);
				}
	}
	}
}
