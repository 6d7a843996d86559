/*
 * Spawns the drivable car on a dyno, caches its Drivetrain and CarController, and links the labels
 * and button under the "Dyno" object. RunTest raises maxPower by GlobalData.TunedVal percent for
 * one run and holds full throttle until rpm reaches maxPowerRPM. It then adds friction so the
 * engine spins down, shows stock, tuned and percent-difference figures, and restores the
 * drivetrain. Update mirrors rpm, power and torque to the labels and shapes the roller sound,
 * while FixedUpdate tilts the car body with rpm. When a chiptuning goal is met, the run fades out,
 * saves and returns to the previous scene.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class PrepareCarForDynoTest : MonoBehaviour {
	public Transform spawnPoint;

	public GameObject manualPlace;

	private GameObject prefabCar;

	private GameObject model;

	private GameObject car;

	/// <summary>
	/// Update and FixedUpdate do nothing until Start has found the drivetrain and car.
	/// </summary>
	private bool inited = false;

	private Drivetrain drivetrain;

	private CarController carController;

	public float pos;

	private Vector3 orgPos;

	public GameObject prefab;

	private UILabel rpm;

	private UILabel power;

	private UILabel torque;

	private UILabel maxPowerDiff;

	private UILabel maxPowerStock;

	private UILabel maxPowerTuned;

	private float maxTuned = 0;

	private float maxStock = 0;

	private float backUp_engineFrictionFactor;

	private UIButton buttonTest;

	/// <summary>
	/// RunTest sets this and Update reads it, forcing full throttle during the rev-up phase.
	/// </summary>
	private bool revUp;

	public Rotate fan;

	public AudioSource rollSfx;

	public void Start() {
		prefabCar = GlobalData.car_drivablePrefab;
		Transform place = manualPlace ? manualPlace.transform : spawnPoint;
		model = (GameObject)Instantiate(prefabCar, place.position, place.rotation);
		SetCarColor(GlobalData.carColor);
		car = model.transform.FindChild("Car").gameObject;
		drivetrain = car.GetComponent<Drivetrain>();
		carController = car.GetComponent<CarController>();
		ConnectToDynoText();
		inited = true;
	}

	public void SetCarColor(Color color) {
		if (!model) {
			return;
		}
		int k = 0;
		foreach (Transform i in model.transform) {
			var materials = i.renderer.materials;
			var orgMaterials = prefabCar.transform.GetChild(k++).renderer.sharedMaterials; // the prefab's own values
			for (int j = 0; j < materials.Length; j++) {
				var material = materials[j];
				string[] materialName = material.name.Split(' ');
				if (materialName[0] == "lakier")
				{
					material.color = color;
					material.SetFloat("_Gloss", orgMaterials[j].GetFloat("_Gloss") * color.a);
					material.SetFloat("_Reflection", orgMaterials[j].GetFloat("_Reflection") * color.a);
					material.SetFloat("_FrezPow", orgMaterials[j].GetFloat("_FrezPow") * color.a);
				}
			}
		}
	}

	public void ConnectToDynoText() {
		GameObject dyno = GameObject.Find("Dyno");
		Transform t = dyno.transform;
		rpm = ((UILabel)t.FindChild("speedLabel").GetComponent(typeof(UILabel)));
		power = ((UILabel)t.FindChild("powerLabel").GetComponent(typeof(UILabel)));
		torque = ((UILabel)t.FindChild("nmLabel").GetComponent(typeof(UILabel)));
		buttonTest = ((UIButton)t.FindChild("ButtonTest").GetComponent(typeof(UIButton)));
		maxPowerDiff = ((UILabel)t.FindChild("maxPowerDiffLabel").GetComponent(typeof(UILabel)));
		maxPowerStock = ((UILabel)t.FindChild("maxPowerStockLabel").GetComponent(typeof(UILabel)));
		maxPowerTuned = ((UILabel)t.FindChild("maxPowerTunedLabel").GetComponent(typeof(UILabel)));
	}

	public IEnumerator RunTest() {
		ConnectToDynoText();
		buttonTest.active = false;
		float backupPower = drivetrain.maxPower;
		float backupInertia = drivetrain.engineInertia;
		backUp_engineFrictionFactor = drivetrain.engineFrictionFactor;
		maxPowerDiff.text = "0";
		maxPowerTuned.text = "0";
		maxPowerStock.text = drivetrain.maxPower.ToString("0");
		// For example, maxPower 200 with TunedVal 15 gives 200 + 30 = 230.
		drivetrain.maxPower = drivetrain.maxPower + ((drivetrain.maxPower * GlobalData.TunedVal) / 100);
		drivetrain.CalcValues(1.0f, false);
		drivetrain.engineInertia = 2.0f;
		yield return new WaitForSeconds(1.0f);
		revUp = true;
		// Update pushes the throttle every frame while revUp is set, so rpm climbs until it
		// reaches maxPowerRPM.
		while (drivetrain.rpm < drivetrain.maxPowerRPM) {
			yield return null;
		}
		revUp = false;
		drivetrain.engineInertia = backupInertia;
		// Extra friction brakes the engine down to within 50 rpm of minRPM; the stored factor is
		// restored afterwards.
		drivetrain.engineFrictionFactor = 0.75f;
		while (drivetrain.rpm > drivetrain.minRPM + 50) {
			yield return null;
		}
		drivetrain.engineFrictionFactor = backUp_engineFrictionFactor;
		maxPowerTuned.text = drivetrain.maxPower.ToString("0");
		// For 230 against 200, (230/200)*100-100 gives "+15%" in green; any non-increase shows red
		// with no plus sign.
		if (drivetrain.maxPower > backupPower)
			maxPowerDiff.text = "[00FF00]" + "+" + (((drivetrain.maxPower / backupPower) * 100) - 100).ToString("0") + "%";
		else
			maxPowerDiff.text = "[FF0000]" + (((drivetrain.maxPower / backupPower) * 100) - 100).ToString("0") + "%";
		// The tuned power only exists for the duration of the test.
		drivetrain.maxPower = backupPower;
		drivetrain.CalcValues(1.0f, false);
		buttonTest.active = true;
		bool done = false;
		// In missions, one matching goal is enough, with thresholds of 10, 20 and 40. Endless mode
		// only counts a goal greater than zero.
		if (!GlobalData.endlessMode) {
			foreach (MissionGoalContainer goal in GlobalData.Get().missiondata.Goals) {
				if (goal.goal == "ChiptuningLow" && GlobalData.TunedVal >= 10)
					done = true;
				if (goal.goal == "ChiptuningMed" && GlobalData.TunedVal >= 20)
					done = true;
				if (goal.goal == "ChiptuningHigh" && GlobalData.TunedVal >= 40)
					done = true;
			}
		}
		else if (GlobalData.Get().data.em_goal_chiptune > 0 && GlobalData.TunedVal >= GlobalData.Get().data.em_goal_chiptune)
			done = true;
		if (done) {
			yield return new WaitForSeconds(1.0f);
			((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0, 0, 0, 0));
			((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 1), 2);
			yield return new WaitForSeconds(2.0f);
			GameScript.car.SetActiveRecursively(true);
			GlobalData.Get().SaveData();
			Loading.LoadScene(GlobalData.backToScene);
		}
	}

	public void Update() {
		if (!inited) {
			return;
		}
		if (rpm)
			rpm.text = drivetrain.rpm.ToString("0");
		if (power)
			power.text = drivetrain.currentPower.ToString("0");
		if (torque)
			torque.text = drivetrain.CalcEngineTorque(1.0f, drivetrain.rpm).ToString("0");
		if (drivetrain) {
			// Pitch is 0.5 at zero rpm; 4000 rpm gives pitch 1.5 and volume 0.45, with volume
			// clamped to 0.2–1.
			rollSfx.pitch = 0.5f + ((drivetrain.rpm / 8000) * 2);
			rollSfx.volume = Mathf.Clamp(rollSfx.pitch * 0.3f, 0.2f, 1.0f);
		}
		if (revUp) {
			carController.throttle = 1;
		}
	}

	public void FixedUpdate() {
		if (!inited) {
			return;
		}
		// For example, minRPM 1000, maxRPM 7000 and rpm 4000 give -(3000/7000)*2 ≈ -0.86 degrees.
		// Only the x angle is replaced; y and z are kept.
		float targetRot = (-((drivetrain.rpm - drivetrain.minRPM) / drivetrain.maxRPM) * 2);
		Quaternion carRigidbodyRot = car.rigidbody.rotation;
		Vector3 vectorAngles = carRigidbodyRot.eulerAngles;
		vectorAngles.x = targetRot;
		carRigidbodyRot.eulerAngles = vectorAngles;
		car.rigidbody.rotation = carRigidbodyRot;
	}
}
