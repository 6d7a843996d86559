/*
 * Spawns the drivable car at a placement point, paints it and aims the main camera's follow
 * scripts at its body. It then polls the finish trigger until the car has both entered and braked,
 * fades the screen to black, marks the test drive complete, saves and loads the return scene. Init
 * only starts on its own when forTestDrive is set. SetCarColor relies on the model and prefabCar
 * that Init assigns.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public partial class PrepareCarForDrive : MonoBehaviour {
	public Transform spawnPoint;

	public GameObject manualPlace;

	private GameObject prefabCar;

	private GameObject model;

	public bool forTestPath = false;

	public bool forTestDrive = false;

	public DriveTrigger trigger; // the finish, asleep (it deactivates itself in Awake) until the car is out

	public void Start() {
		if (forTestDrive) {
			StartCoroutine_Auto(Init());
		}
	}

	public IEnumerator Init() {
		prefabCar = GlobalData.car_drivablePrefab;
		// An assigned manualPlace takes precedence over spawnPoint.
		Transform place = manualPlace ? manualPlace.transform : spawnPoint;
		model = (GameObject)Instantiate(prefabCar, place.position, place.rotation);
		SetCarColor(GlobalData.carColor);
		Transform car = model.transform.FindChild("Car");
		((SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow))).target = car;
		((CamFixTo)Camera.main.GetComponent(typeof(CamFixTo))).target = car.FindChild("kamera kierowcy");
		trigger.active = true;
		// Both flags must be true at once; the check repeats once per frame.
		while (!trigger.enter || !trigger.brake) {
			yield return null;
		}
		GlobalData.completed_TestDrive = true;
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0, 0, 0, 0));
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 1), 2);
		// This matches the two-second fade, so the scene changes only after the screen is black.
		yield return new WaitForSeconds(2);
		GameScript.car.SetActiveRecursively(true);
		GlobalData.Get().SaveData();
		Loading.LoadScene(GlobalData.backToScene);
	}

	public void SetCarColor(Color color) {
		if (!model) {
			return;
		}
		// k pairs each child of the instance with the prefab child at the same index, so both must
		// have the same child order.
		int k = 0;
		foreach (Transform i in model.transform) {
			var materials = i.renderer.materials;
			var orgMaterials = prefabCar.transform.GetChild(k++).renderer.sharedMaterials; // the prefab's own values
			for (int j = 0; j < materials.Length; j++) {
				var material = materials[j];
				string[] materialName = material.name.Split(' ');
				// Runtime material copies carry an " (Instance)" suffix, so the first
				// space-separated token gives the base name.
				if (materialName[0] == "lakier")
				{
					material.color = color;
					// Values come from the prefab, not the instance, so repeated calls don't
					// compound; for example, alpha 0.5 halves each value and alpha 0 zeroes it.
					material.SetFloat("_Gloss", orgMaterials[j].GetFloat("_Gloss") * color.a);
					material.SetFloat("_Reflection", orgMaterials[j].GetFloat("_Reflection") * color.a);
					material.SetFloat("_FrezPow", orgMaterials[j].GetFloat("_FrezPow") * color.a);
				}
			}
		}
	}
}
