/*
 * Turns per-frame key flags into smoothed steer, motor, brake and handbrake values and pushes them
 * each frame into the CarControl on the same object. The flags are raised from outside, or by the
 * I, K, J, L, U and O keys when steerByKeyboard is set. Update reads them and then clears all six,
 * so a flag must be set again every frame to keep acting. When steerByFloats is true the flag
 * logic is skipped, and the float fields set from outside are only clamped and forwarded.
 */
using UnityEngine;

[System.Serializable]
public class CarExternalInput : MonoBehaviour
{
	public bool inputKeyUp ;
	public bool inputKeyDown ;
	public bool inputKeyLeft ;
	public bool inputKeyRight ;
	public bool inputKeyRotateLeft ;
	public bool inputKeyRotateRight ;
	/// <summary>
	/// Seconds of forced braking left after a rotate key is released; set to 0.5 while rotating.
	/// </summary>
	private float  afterRotation  = 0.0f;
	public bool ForwardGear  = true;
	public bool ReverseGear  = false;
	public bool steerByKeyboard  = false;
	public bool steerByFloats  = true;
	public float steerInput  = 0f;
	public float motorInput  = 0f;
	public float brakeInput  = 0f;
	public float handbrakeInput  = 0f;
	public int gearInput  = 1;
	
	protected CarControl m_CarControl;
	
	public virtual  void  Awake (){
		m_CarControl = GetComponent(typeof(CarControl)) as CarControl;
	}
	
	public virtual  void  Update (){
		// Key Events
		if ( steerByFloats==false )
		{
			if ( steerByKeyboard ==true)
			{
				if (Input.GetKey(KeyCode.I))
					inputKeyUp = true;
				if (Input.GetKey(KeyCode.K))
					inputKeyDown = true;
				if (Input.GetKey(KeyCode.J))
					inputKeyLeft = true;
				if (Input.GetKey(KeyCode.U))
					inputKeyRotateLeft = true;
				if (Input.GetKey(KeyCode.L))
					inputKeyRight = true;
				if (Input.GetKey(KeyCode.O))
					inputKeyRotateRight = true;
			}
			
			if (inputKeyUp==true) // up
			{
				// Throttle rises with elapsed time, so about one second of holding reaches the
				// clamp of 1.
				motorInput = motorInput + Time.deltaTime;
			}else
				motorInput = HelpClass.FloatGoTo(motorInput, 0f, 1f);
				
			if (inputKeyDown == true) // down
			{
				brakeInput = brakeInput + Time.deltaTime;
			}else
				brakeInput = brakeInput - Time.deltaTime;
				
			if (inputKeyLeft == true) // left
			{
				// Steering moves at 5 per second, so going from centre to full lock of 1 takes
				// about 0.2 s.
				steerInput = steerInput - (5 * Time.deltaTime);
			}
			
			if (inputKeyRight==true) // right
			{
				steerInput = steerInput + (5 * Time.deltaTime);
			}
			
			if (inputKeyLeft == false && inputKeyRight==false)
			{
				steerInput = HelpClass.FloatGoTo(steerInput, 0, 5.0f);
			}
			
			if (inputKeyRotateLeft == true)
			{
				// Rotating widens the steer limit to 120, forces half throttle and sets full lock.
				m_CarControl.steerMax = 120;
				motorInput = 0.5f;
				steerInput = -1f;
				afterRotation = 0.5f;
			}else if (inputKeyRotateRight==true)
			{
				m_CarControl.steerMax = 120;
				motorInput = 0.5f;
				steerInput = 1f;
				afterRotation = 0.5f;
			}else
			{
				m_CarControl.steerMax = 45;
				handbrakeInput  = 0;
			}
			
			// Once both rotate keys are up, brake and handbrake stay at full until the 0.5 s
			// countdown runs out.
			if (afterRotation > 0 && inputKeyRotateRight ==false && inputKeyRotateLeft==false)
			{
				afterRotation = afterRotation - Time.deltaTime;
				brakeInput = 1f;
				handbrakeInput = 1f;
			}
		}
		
		steerInput = Mathf.Clamp(steerInput, -1f, 1f);
		motorInput = Mathf.Clamp(motorInput, -1f, 1f);
		brakeInput = Mathf.Clamp(brakeInput, 0, 1);
		handbrakeInput = Mathf.Clamp(handbrakeInput, 0, 1);
		
		m_CarControl.steerInput = steerInput;
		m_CarControl.motorInput = motorInput;
		m_CarControl.brakeInput = brakeInput;
		m_CarControl.handbrakeInput = handbrakeInput;
		m_CarControl.gearInput = gearInput;
		
		inputKeyUp = false;
		inputKeyDown = false;
		inputKeyLeft = false;
		inputKeyRight = false;
		inputKeyRotateRight = false;
		inputKeyRotateLeft = false;
	}
	
	public virtual  void  Main (){
	}
}
