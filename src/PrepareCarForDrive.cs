using UnityEngine;
using System;

[System.Serializable]
public partial class PrepareCarForDrive : MonoBehaviour {
	public Transform spawnPoint;

	public GameObject manualPlace;

	private GameObject prefabCar;

	private GameObject model;

	public bool forTestPath = false;

	public bool forTestDrive = false;

	public void Start() {
		if (forTestDrive) {
			StartCoroutine_Auto(Init());
		}
	}

	public void SetCarColor(Color color) {
		if (!model) {
			return;
		}
		foreach (Transform i in model.transform) {
			var materials = i.renderer.materials;
			for (int j = 0; j < materials.Length; j++) {
				var material = materials[j];
				string[] materialName = material.name.Split(' ');
				if (materialName[0] == "lakier")
				{
					material.color = color;
					material.SetFloat("_Gloss", material.GetFloat("_Gloss") * color.a);
					material.SetFloat("_Reflection", material.GetFloat("_Reflection") * color.a);
					material.SetFloat("_FrezPow", material.GetFloat("_FrezPow") * color.a);
				}
			}
		}
	}
}
