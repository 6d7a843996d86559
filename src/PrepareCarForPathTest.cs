/*
 * Runs a scripted brake and suspension test drive for the car being serviced. Start reads
 * per-wheel part condition from the garage car and binds the PathTestPanel widgets. Init then
 * spawns a separate drivable copy, holds it without gravity or springs, and starts RunCoroutine if
 * the copy qualifies. RunCoroutine leads the player through four stops by setting phase,
 * canControl and the brakeTest and suspTest flags. Update reads input and eases the panel bars
 * toward the values that phase selects, while FixedUpdate turns pos and the test flags into
 * rigidbody motion. When the test ends, or is refused, the scene fades out, saves and loads
 * GlobalData.backToScene.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PrepareCarForPathTest : MonoBehaviour
{
    public Transform spawnPoint;
    public GameObject manualPlace;

    private GameObject prefabCar;
    private GameObject model;
    private GameObject car;
    private bool inited;
    private Drivetrain drivetrain;

    /// <summary>
    /// Distance driven along the test lane. FixedUpdate advances it from the throttle and Update
    /// clamps it to 0..15; RunCoroutine's stops are at 2.8, 5.55, 9.9 and 12.6.
    /// </summary>
    public float pos;
    /// <summary>
    /// Reference point for movement: x, and z shifted by 4, come from the front-left wheel, and y
    /// is the 0.47 rest height the body eases back to.
    /// </summary>
    private Vector3 orgPos;

    UISlider BDiffBar;
    UISlider BLeftBar;
    UISlider BRightBar;

    UILabel BDiffVal;
    UILabel BLeftVal;
    UILabel BRightVal;

    UISlider SDiffBar;
    UISlider SLeftBar;
    UISlider SRightBar;

    UILabel SDiffVal;
    UILabel SLeftVal;
    UILabel SRightVal;

    UILabel Command;
    UITexture WheelsFront;
    UITexture WheelsRear;

    /// <summary>
    /// FixedUpdate reads these flags: suspTest makes the body bob and brakeTest makes it sink by
    /// 0.1. suspTest wins when both are set.
    /// </summary>
    bool suspTest;
    bool brakeTest;

    float yVelocity = 0.0F;

    /// <summary>
    /// Per-wheel condition fractions read in Start: x front left, y front right, z rear left, w
    /// rear right.
    /// </summary>
    public Vector4 conditionBrakes;
    public Vector4 conditionSusp;

    /// <summary>
    /// Targets the panel bars ease toward: x is the left wheel, y the right wheel and z their
    /// absolute difference.
    /// </summary>
    public Vector3 showBrakes;
    public Vector3 showSusp;

    /// <summary>
    /// Selects which result Update copies into showBrakes or showSusp: 1 front brakes, 2 rear
    /// brakes, 3 front suspension, 4 rear suspension. At 0 the show values are left untouched.
    /// </summary>
    public int phase;

    public float throttleInput;
    public float brakeInput;
    /// <summary>
    /// Seconds the brake axis has been held fully down. It resets to 0 on any frame it is not, and
    /// RunCoroutine waits for it to reach 2.
    /// </summary>
    public float brakeTime;

    /// <summary>
    /// While true, throttle moves the car along the lane; RunCoroutine clears it during each
    /// measurement.
    /// </summary>
    public bool canControl;

    public AudioSource brakeSfx;
    public AudioSource brakeRollSfx;
    public AudioSource suspSfx;

    public virtual void Start()
    {
        // The widgets must be bound before Init's ResetBValues and ResetSValues write to the
        // sliders.
        ConnectToPathText();
        CarInfo info = GameScript.Get().carInfo;
        // Both vectors come from the garage car in GameScript's CarInfo, not from the drivable
        // copy Init spawns, whose brake and suspension parts are zeroed.
        conditionBrakes = new Vector4(GetCondition(info.suspFL, true), GetCondition(info.suspFR, true), GetCondition(info.suspRL, true), GetCondition(info.suspRR, true));
        conditionSusp = new Vector4(GetCondition(info.suspFL, false), GetCondition(info.suspFR, false), GetCondition(info.suspRL, false), GetCondition(info.suspRR, false));
        StartCoroutine(Init());
    }

    // Mean condition of the garage car's brake ("hamulc...") or other path-test parts of one wheel
    public virtual float GetCondition(GameObject wheel, bool brakes)
    {
        float sum = 0, count = 0;
        foreach (PartScript script in wheel.GetComponentsInChildren<PartScript>(true))
        {
            // Comparing Contains to the flag picks brake parts when brakes is true and all other
            // examinable parts when false, so each examinable part counts toward exactly one of
            // the two results.
            if (script.name.Contains("hamulc") == brakes && Inventory.Get().CanBeExaminedViaPathTest(script.id))
            {
                sum += script.condition;
                count++;
            }
        }
        // Example: examinable parts at 0.6 and 0.8 give 0.7. A wheel with none counted reports 1,
        // which the panel shows as 100.0.
        return count > 0 ? sum / count : 1;
    }

    public virtual void ConnectToPathText()
    {
        // The scene must hold a PathTestPanel with all fifteen named widgets as direct children; a
        // missing one fails here.
        Transform t = GameObject.Find("PathTestPanel").transform;
        BDiffBar = t.FindChild("BDiffBar").GetComponent<UISlider>();
        BLeftBar = t.FindChild("BLeftBar").GetComponent<UISlider>();
        BRightBar = t.FindChild("BRightBar").GetComponent<UISlider>();
        BDiffVal = t.FindChild("BDiffVal").GetComponent<UILabel>();
        BLeftVal = t.FindChild("BLeftVal").GetComponent<UILabel>();
        BRightVal = t.FindChild("BRightVal").GetComponent<UILabel>();
        SDiffBar = t.FindChild("SDiffBar").GetComponent<UISlider>();
        SLeftBar = t.FindChild("SLeftBar").GetComponent<UISlider>();
        SRightBar = t.FindChild("SRightBar").GetComponent<UISlider>();
        SDiffVal = t.FindChild("SDiffVal").GetComponent<UILabel>();
        SLeftVal = t.FindChild("SLeftVal").GetComponent<UILabel>();
        SRightVal = t.FindChild("SRightVal").GetComponent<UILabel>();
        Command = t.FindChild("Command").GetComponent<UILabel>();
        WheelsFront = t.FindChild("WheelsFront").GetComponent<UITexture>();
        WheelsRear = t.FindChild("WheelsRear").GetComponent<UITexture>();
    }

    public virtual IEnumerator Init()
    {
        //Prepare car
        prefabCar = GlobalData.car_drivablePrefab;
        // The copy's "Car" child is deactivated so its parts, physics and audio can be set up
        // before its components run; it is reactivated further down.
        model = (GameObject)Instantiate(prefabCar, new Vector3(0f, 0f, 0f), prefabCar.transform.rotation);
        car = model.transform.FindChild("Car").gameObject;
        car.SetActiveRecursively(false);

        Vector3 spawnPos = spawnPoint.position;
        // The spawn point takes x and y from manualPlace's local position but z from spawnPoint's
        // world position; the rotation comes from spawnPoint.
        spawnPos = new Vector3(manualPlace.transform.localPosition.x, manualPlace.transform.localPosition.y, spawnPos.z);
        Quaternion spawnRot = spawnPoint.rotation;

        model.transform.position = spawnPos;
        model.transform.rotation = spawnRot;

        // Gravity is switched off here and on each wheel collider's rigidbody below, so only
        // FixedUpdate sets the car's height.
        car.rigidbody.useGravity = false;
        drivetrain = car.GetComponent<Drivetrain>();
        drivetrain.drive = "Forward";

        //Set parts
        foreach (PartScript script in car.GetComponentsInChildren<PartScript>())
        {
            // Every brake and suspension part of the copy gets condition 0 and no broken material,
            // and its mirror pair is updated.
            if (script.saveAsItem.Contains("Brake") || script.saveAsItem.Contains("Susp"))
            {
                script.condition = 0;
                script.matBroken = null;
                script.UpdateMirrorPair();
            }
        }

        Transform part;

        //Car fx
        AudioSource[] sfx = car.GetComponentsInChildren<AudioSource>(true);
        // All audio sources of the copy are disabled, then only the three under Sfx/PathTest are
        // enabled again.
        foreach (AudioSource _sfx in sfx)
        {
            _sfx.enabled = false;
        }

        brakeSfx = drivetrain.transform.FindChild("Sfx/PathTest/brakeSfx").GetComponent<AudioSource>();
        brakeRollSfx = drivetrain.transform.FindChild("Sfx/PathTest/brakeRollSfx").GetComponent<AudioSource>();
        suspSfx = drivetrain.transform.FindChild("Sfx/PathTest/suspSfx").GetComponent<AudioSource>();

        brakeSfx.enabled = true;
        brakeRollSfx.enabled = true;
        suspSfx.enabled = true;

        //Axis parameters
        AxisCarController axisController;

        // The front wheels get a steer angle of 2. All four wheels point their drive and
        // suspension parents at this object's name and clear the axle-distance parent.
        axisController = drivetrain.transform.FindChild("Wheels/Front Left (LFW)").GetComponent<AxisCarController>();
        axisController.steerAngle = 2;
        axisController.driveParent = gameObject.name;
        axisController.suspensionParent = gameObject.name;
        axisController.axleDistanceParent = "";

        axisController = drivetrain.transform.FindChild("Wheels/Front Right (RFW)").GetComponent<AxisCarController>();
        axisController.steerAngle = 2;
        axisController.driveParent = gameObject.name;
        axisController.suspensionParent = gameObject.name;
        axisController.axleDistanceParent = "";

        axisController = drivetrain.transform.FindChild("Wheels/Rear Left (LRW)").GetComponent<AxisCarController>();
        axisController.driveParent = gameObject.name;
        axisController.suspensionParent = gameObject.name;
        axisController.axleDistanceParent = "";

        axisController = drivetrain.transform.FindChild("Wheels/Rear Right (RRW)").GetComponent<AxisCarController>();
        axisController.driveParent = gameObject.name;
        axisController.suspensionParent = gameObject.name;
        axisController.axleDistanceParent = "";

		// The springs of all four suspension bodies are set to 0.
		part = car.transform.FindChild("_Susp_FR");
		AxisCarController fr = part.GetComponent<AxisCarController>();
		fr.spring = 0;

		part = car.transform.FindChild("_Susp_FL");
		AxisCarController fl = part.GetComponent<AxisCarController>();
		fl.spring = 0;

		part = car.transform.FindChild("_Susp_RR");
		AxisCarController rr = part.GetComponent<AxisCarController>();
		rr.spring = 0;

		part = car.transform.FindChild("_Susp_RL");
		AxisCarController rl = part.GetComponent<AxisCarController>();
		rl.spring = 0;

        //Body
        part = car.transform.FindChild("_Body (BODY)");
        part.rigidbody.centerOfMass = new Vector3(0, -1, 0);
        part.rigidbody.Sleep();

        //Set pos/rot
        car.transform.position = spawnPos;
        car.transform.rotation = spawnRot;
        // Suspension bodies are placed at the car's x and at fixed heights, 2.8 and 5.55 behind
        // its z. These offsets match RunCoroutine's front and rear brake stops.
        car.transform.FindChild("_Susp_FL").rigidbody.position = new Vector3(car.transform.position.x, 0.479f, car.transform.position.z - 2.8f);
        car.transform.FindChild("_Susp_FR").rigidbody.position = new Vector3(car.transform.position.x, 0.479f, car.transform.position.z - 2.8f);
        car.transform.FindChild("_Susp_RL").rigidbody.position = new Vector3(car.transform.position.x, 0.461f, car.transform.position.z - 5.55f);
        car.transform.FindChild("_Susp_RR").rigidbody.position = new Vector3(car.transform.position.x, 0.461f, car.transform.position.z - 5.55f);

        orgPos = new Vector3(car.transform.FindChild("Wheels/Front Left (LFW)").position.x, 0.47f, car.transform.FindChild("Wheels/Front Left (LFW)").position.z + 4f);

        //Car parameters
        car.rigidbody.centerOfMass = new Vector3(0, -0.4f, 0);
        car.rigidbody.Sleep();
        // Reactivated only after every part, position and center of mass above is set.
        car.SetActiveRecursively(true);

        foreach (WheelCollider wc in car.GetComponentsInChildren<WheelCollider>())
        {
            wc.rigidbody.useGravity = false;
        }

        //Select color
        if (!PlayerPrefsX.GetBool("CarPaintColorUse", false)) SetCarColor(new Color(0.25f, 0.25f, 0.25f, 1));
        else
        {
            int color = PlayerPrefsX.GetInt("CarPaintColor", 0);

            // Indices below paintColors.Length pick a stock color; larger ones index
            // customPaintColors in tabs of nine. Example: with 12 stock colors, saved color 14 and
            // tab 2 give 2*9 + (14-12) = 20. When CarPaintColorUse is false, grey 0.25 is used
            // instead.
            if (color < GameScript.Get().paintColors.Length)
                SetCarColor(GameScript.Get().paintColors[color]);
            else
            {
                int lastCustomTab = PlayerPrefsX.GetInt("CustomCarPaintColorTab", 0);
                SetCarColor(GameScript.Get().customPaintColors[lastCustomTab * 9 + (color - GameScript.Get().paintColors.Length)]);
            }
        }

        ResetBValues();
        ResetSValues();

        bool pathtest;
        // Waits one frame after the copy is activated before checking whether it qualifies.
        yield return null;

        pathtest = false;
        foreach (PartScript script in car.transform.GetComponentsInChildren<PartScript>(true))
        {
            // The test runs only if some part of the copy whose saveAsItem contains "Middle2" has
            // condition 1 or more.
            if (script.saveAsItem.Contains("Middle2") && script.condition >= 1) pathtest = true;
        }

        // Otherwise the screen fades to black over 2 seconds, GameScript.car is reactivated, data
        // is saved and the scene is left. inited stays false, so Update and FixedUpdate keep doing
        // nothing.
        if (!pathtest)
        {
			((CameraFade) Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0, 0, 0, 0));
			((CameraFade) Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 1), 2);

			yield return new WaitForSeconds(2);

			GameScript.car.SetActiveRecursively(true);

			GlobalData.Get().SaveData();
			Loading.LoadScene(GlobalData.backToScene);
			yield break;
		}

        StartCoroutine(RunCoroutine());
        // From here on, Update and FixedUpdate process input and motion.
        inited = true;
    }

    public virtual void SetCarColor(Color color)
    {
        // model is null until Init has spawned the copy.
        if (model == null) return;

            foreach (Transform child in model.transform)
            {
                Material[] mats = child.renderer.materials;

                for (int m = 0; m < mats.Length; m++)
                {
                    // Only materials whose name, up to the first space, is "lakier" are recolored,
                    // so names with extra suffixes after a space still match.
                    string[] materialName = mats[m].name.Split(" "[0]);

                    if (materialName[0] == "lakier")
                    {
                        mats[m].color = color;
                        // The alpha scales gloss, reflection and _FrezPow from the material's
                        // current values. Alpha 1 leaves them unchanged, and alpha 0.5 halves them
                        // on each call.
                        mats[m].SetFloat("_Gloss", mats[m].GetFloat("_Gloss") * color.a);
                        mats[m].SetFloat("_Reflection", mats[m].GetFloat("_Reflection") * color.a);
                        mats[m].SetFloat("_FrezPow", mats[m].GetFloat("_FrezPow") * color.a);
                    }
                }
            }
    }

    public virtual void ResetBValues()
    {
        // Also sets phase to 0, so Update copies no result until RunCoroutine sets the next phase.
        phase = 0;

        showBrakes = Vector3.zero;
        BDiffBar.sliderValue = 0;
        BLeftBar.sliderValue = 0;
        BRightBar.sliderValue = 0;
    }

	public virtual void ResetSValues()
    {
        phase = 0;

        showSusp = Vector3.zero;
        SDiffBar.sliderValue = 0;
        SLeftBar.sliderValue = 0;
        SRightBar.sliderValue = 0;
    }

    public virtual IEnumerator RunCoroutine()
    {
        Command.text = Localization.instance.Get("DiagCommand1");

        canControl = true;

        // Each stop waits, frame by frame, while the player drives, until HelpClass.InRange
        // accepts pos against the stop position and 0.25.
        while (!HelpClass.InRange(pos, 2.8f, 0.25f))
        {
            yield return null;
        }

        WheelsFront.color = Color.green;

        brakeSfx.Play();
        brakeTest = true;
        // Driving is locked while the measurement runs.
        canControl = false;

        yield return new WaitForSeconds(1f);

        brakeRollSfx.Play();

        yield return new WaitForSeconds(1f);

        // Only full deflection of the brake axis ends this wait.
        while (brakeInput != 1)
        {
            yield return null;
        }

        Command.text = Localization.instance.Get("DiagCommand2");

        // The pedal must then be held continuously for 2 seconds, because Update restarts
        // brakeTime whenever it is released.
        while (brakeTime < 2f)
        {
            yield return null;
        }

        // Selects the front brake results; the 2-second wait gives the bars time to ease to them.
        phase = 1;

        yield return new WaitForSeconds(2f);

        WheelsFront.color = Color.red;

        brakeRollSfx.Stop();
        brakeRollSfx.pitch = 0;
        brakeTest = false;
        canControl = true;

        Command.text = Localization.instance.Get("DiagCommand3");

        while (!HelpClass.InRange(pos, 5.55f, 0.25f))
        {
            yield return null;
        }

        WheelsRear.color = Color.green;

        brakeSfx.Play();
        brakeTest = true;
        canControl = false;

        yield return new WaitForSeconds(1f);

        brakeRollSfx.Play();

        // Resets phase to 0 and zeroes the brake bars, so the front result is cleared before the
        // rear result is shown.
        ResetBValues();

        yield return new WaitForSeconds(1f);

        while (brakeInput != 1)
        {
            yield return null;
        }

        Command.text = Localization.instance.Get("DiagCommand4");

        while (brakeTime < 2f)
        {
            yield return null;
        }

        phase = 2;

        yield return new WaitForSeconds(2f);

        WheelsRear.color = Color.red;

        brakeRollSfx.Stop();
        brakeTest = false;
        canControl = true;

        Command.text = Localization.instance.Get("DiagCommand5");

        // The suspension stops need no input: the body bobs for a fixed 5 seconds before the
        // result is selected.
        while (!HelpClass.InRange(pos, 9.9f, 0.25f))
        {
            yield return null;
        }

        canControl = false;
        WheelsFront.color = Color.green;

        brakeSfx.Play();
        
        yield return new WaitForSeconds(1f);
        
        suspSfx.Play();
        suspTest = true;
        
        Command.text = Localization.instance.Get("DiagCommand6");

        yield return new WaitForSeconds(5f);

        phase = 3;

        yield return new WaitForSeconds(1f);

        WheelsFront.color = Color.red;
        canControl = true;
        suspTest = false;

        Command.text = Localization.instance.Get("DiagCommand7");

        while (!HelpClass.InRange(pos, 12.6f, 0.25f))
        {
            yield return null;
        }

        canControl = false;
        WheelsRear.color = Color.green;

        brakeSfx.Play();
        yield return new WaitForSeconds(1f);
        suspSfx.Play();
        suspTest = true;

        // Resets phase to 0 and zeroes the suspension bars before the rear suspension result.
        ResetSValues();

        Command.text = Localization.instance.Get("DiagCommand8");

        yield return new WaitForSeconds(5f);

        phase = 4;

        yield return new WaitForSeconds(1f);

        WheelsRear.color = Color.red;
        // Driving stays locked after the last stop, since the test is over.
        canControl = false;
        suspTest = false;

        Command.text = Localization.instance.Get("DiagCommand9");

        // The completion flag is set before the fade, so the SaveData call below stores it.
        GlobalData.completed_PathTest = true;

        yield return new WaitForSeconds(1f);

        ((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0, 0, 0, 0));
        ((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0, 0, 0, 1), 2);

        yield return new WaitForSeconds(2);

        GameScript.car.SetActiveRecursively(true);

        GlobalData.Get().SaveData();
        Loading.LoadScene(GlobalData.backToScene);
    }

    public virtual void Update()
    {
        if (!inited) return;

        // The Vertical axis is split: its negative half becomes brakeInput 0..1 and its positive
        // half throttleInput 0..1. For example, -0.3 gives brake 0.3 and throttle 0.
        brakeInput = -Mathf.Clamp(Input.GetAxis("Vertical"), -1f, 0f);
        throttleInput = Mathf.Clamp(Input.GetAxis("Vertical"), 0f, 1f);

		// AZERTY layouts read both inputs from Vertical2 instead.
		if (GameSettings.azertyKey)
		{
			brakeInput = -Mathf.Clamp(Input.GetAxis("Vertical2"), -1f, 0f);
			throttleInput = Mathf.Clamp(Input.GetAxis("Vertical2"), 0f, 1f);
		}

        // Exact equality with 1 means only full deflection accumulates brake time.
        if (brakeInput == 1)
            brakeTime += Time.deltaTime;
        else
            brakeTime = 0;

        // Throttle while the car is drivable cancels any running test motion.
        if (throttleInput > 0 && canControl)
        {
            brakeTest = false;
            suspTest = false;
        }

        // The roll sound's pitch eases toward 1 - 0.5 * brake: 0.5 at full brake and 1 with none.
        if (brakeTest)
            brakeRollSfx.pitch = Mathf.Lerp(brakeRollSfx.pitch, 1 - (brakeInput * 0.5f), Time.deltaTime);

        pos = Mathf.Clamp(pos, 0f, 15f);

        // The phase result is copied on every frame.
        if (phase == 1)
        {
            showBrakes.z = Mathf.Abs(conditionBrakes.x - conditionBrakes.y);
            showBrakes.x = conditionBrakes.x;
            showBrakes.y = conditionBrakes.y;
        }

        if (phase == 2)
        {
            showBrakes.z = Mathf.Abs(conditionBrakes.z - conditionBrakes.w);
            showBrakes.x = conditionBrakes.z;
            showBrakes.y = conditionBrakes.w;
        }

        if (phase == 3)
        {
            showSusp.z = Mathf.Abs(conditionSusp.x - conditionSusp.y);
            showSusp.x = conditionSusp.x;
            showSusp.y = conditionSusp.y;
        }

        if (phase == 4)
        {
            showSusp.z = Mathf.Abs(conditionSusp.z - conditionSusp.w);
            showSusp.x = conditionSusp.z;
            showSusp.y = conditionSusp.w;
        }

        //UISlider

        float f = 1f;

        // Each frame, HelpClass.FloatGoTo moves every bar toward its show value with f as its rate
        // argument.
        BDiffBar.sliderValue = HelpClass.FloatGoTo(BDiffBar.sliderValue, showBrakes.z, f);
        BLeftBar.sliderValue = HelpClass.FloatGoTo(BLeftBar.sliderValue, showBrakes.x, f);
        BRightBar.sliderValue = HelpClass.FloatGoTo(BRightBar.sliderValue, showBrakes.y, f);

        SDiffBar.sliderValue = HelpClass.FloatGoTo(SDiffBar.sliderValue, showSusp.z, f);
        SLeftBar.sliderValue = HelpClass.FloatGoTo(SLeftBar.sliderValue, showSusp.x, f);
        SRightBar.sliderValue = HelpClass.FloatGoTo(SRightBar.sliderValue, showSusp.y, f);

        // Labels show the bar value as a percentage with one decimal, so 0.873 becomes "87.3".
        BDiffVal.text = (BDiffBar.sliderValue * 100).ToString("n1");
        BLeftVal.text = (BLeftBar.sliderValue * 100).ToString("n1");
        BRightVal.text = (BRightBar.sliderValue * 100).ToString("n1");

        SDiffVal.text = (SDiffBar.sliderValue * 100).ToString("n1");
        SLeftVal.text = (SLeftBar.sliderValue * 100).ToString("n1");
        SRightVal.text = (SRightBar.sliderValue * 100).ToString("n1");
    }

    public virtual void FixedUpdate()
    {
        if (!inited) return;
        // Motion stops while the game is paused.
        if (GameScript.Get().pause) return;

        if (canControl)
        {
            // Full throttle advances pos by 1 unit per second.
            pos += 1 * throttleInput * Time.deltaTime;

            // This tests the quaternion's y component, not an Euler angle. Near zero, the lane
            // runs along +z from orgPos.z; otherwise the car moves along -x from orgPos.x.
            if (Mathf.Approximately(spawnPoint.rotation.y, 0f))
                car.rigidbody.position = new Vector3(car.rigidbody.position.x, car.rigidbody.position.y, orgPos.z + pos);
            else
                car.rigidbody.position = new Vector3(orgPos.x - pos, car.rigidbody.position.y, car.rigidbody.position.z);
        }


        // PingPong(Time.time*10, 1)*0.01 bobs the body 0..0.01 above orgPos.y with a 0.2-second
        // cycle. During brakeTest the body eases toward 0.1 below the rest height; otherwise it
        // eases back to it.
        if (suspTest)
            car.rigidbody.position = new Vector3(car.rigidbody.position.x, orgPos.y + Mathf.PingPong(Time.time * 10, 1) * 0.01f, car.rigidbody.position.z + 0);
        else if (brakeTest)
            car.rigidbody.position = new Vector3(car.rigidbody.position.x, Mathf.Lerp(car.rigidbody.position.y, orgPos.y - 0.1f, Time.deltaTime), car.rigidbody.position.z + 0);
        else
            car.rigidbody.position = new Vector3(car.rigidbody.position.x, Mathf.Lerp(car.rigidbody.position.y, orgPos.y, Time.deltaTime), car.rigidbody.position.z + 0);

        // The engine gets one tenth of the throttle input, cut to zero above 1500 rpm.
        drivetrain.throttle = Mathf.Abs(throttleInput * 0.1f);
        if (drivetrain.rpm > 1500) drivetrain.throttle = 0;
    }

    public virtual void Main() { }
}
