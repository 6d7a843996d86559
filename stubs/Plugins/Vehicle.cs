// Stand-in for the vehicle physics package (outside asset; not rebuilt): CarControl and AxisCarController hold the
// fields the scripts set; Drivetrain is the least engine model that lets the dyno run, CarController its throttle pedal.
using UnityEngine;

// The driver's inputs the scripts set and read.
public class CarControl : MonoBehaviour
{
	public float steerInput, motorInput, brakeInput, handbrakeInput, steerMax = 45f;
	public int gearInput = 1;
}

// A wheel's or suspension's axis settings.
public class AxisCarController : MonoBehaviour
{
	public float steerAngle, spring;
	public string driveParent, suspensionParent, axleDistanceParent;
}

// The throttle pedal: hands its value to the Drivetrain on the same object (held while set each frame).
public class CarController : MonoBehaviour
{
	Drivetrain mDrivetrain;
	public float throttle
	{
		get { return Dt() ? mDrivetrain.throttle : 0f; }
		set { if (Dt()) mDrivetrain.throttle = value; }
	}
	bool Dt() { if (!mDrivetrain) mDrivetrain = GetComponent<Drivetrain>(); return mDrivetrain; }
}

// Engine speed (rpm) driven by throttle torque over engineInertia against a friction torque scaled by
// engineFrictionFactor, each physics step. Torque curve peaks at maxPowerRPM, where power equals maxPower (kW):
// power = torque (Nm) * rpm / 9549. throttle is used for one step and then released.
public class Drivetrain : MonoBehaviour
{
	public string drive = "Forward";
	public float maxPower = 100f, maxPowerRPM = 6000f, minRPM = 1000f, maxRPM = 7000f;
	public float engineInertia = 0.3f, engineFrictionFactor = 0.25f;
	public float rpm, throttle, currentPower, maxTorque;

	public void Awake() { CalcValues(1f, true); }

	// Peak torque from maxPower and maxPowerRPM (times factor); setDefaults also puts the engine at idle.
	public void CalcValues(float factor, bool setDefaults)
	{
		maxTorque = maxPower * 9549f / maxPowerRPM * factor;
		if (setDefaults || rpm < minRPM) rpm = minRPM;
	}

	public float CalcEngineTorque(float throttle, float rpm)
	{
		float x = rpm / maxPowerRPM - 1f;
		return Mathf.Clamp01(throttle) * maxTorque * Mathf.Max(0f, 1f - 0.5f * x * x);
	}

	public void FixedUpdate()
	{
		float thr = Mathf.Clamp01(throttle);
		throttle = 0f;
		float torque = CalcEngineTorque(thr, rpm), friction = engineFrictionFactor * maxTorque * rpm / maxRPM;
		rpm = Mathf.Clamp(rpm + (torque - friction) / engineInertia * Time.deltaTime * 60f / (2f * Mathf.PI), minRPM, maxRPM);
		currentPower = torque * rpm / 9549f;
	}
}
