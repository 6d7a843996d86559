/*
 * LoadScene stores the target scene and opens the "loading" scene, whose Start collects garbage,
 * unloads unused assets, then loads the stored target.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	static public string sceneToLoad;
	public static void LoadScene(string s) {
		sceneToLoad=s;
		Application.LoadLevel("loading");
	}

	public UISlider bar;

	public AsyncOperation async;

	public void Start () {
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		Application.LoadLevel(sceneToLoad);
	}
	
	public IEnumerator Load () {
		while (!async.isDone) {
			yield return null;
		}
	}
}
