/*
 * Toggles the main camera between SmoothFollow and CamFixTo with the C key. The CamFixTo mode also
 * mutes the listed audio sources and raises the SSAO minimum depth. Init must run first, through
 * autoInit or a direct call, because it caches the components that SwitchCam uses.
 */
using UnityEngine;

[System.Serializable]
public partial class DriveCameraChange : MonoBehaviour
{
	public bool autoInit;
	private SmoothFollow mode1;
	private CamFixTo mode2;
	private bool  currentMode;
	public AudioSource[] muteSoundInCar ;
	private SSAOEffect ssao;
	
	public virtual  void  Awake (){
		if (autoInit) Init();
	}
	
	public virtual  void  Init (){
		mode1 = (SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow));
		mode2 = (CamFixTo)Camera.main.GetComponent(typeof(CamFixTo));
		ssao = (SSAOEffect)Camera.main.GetComponent(typeof(SSAOEffect));
		currentMode = true; // SwitchCam turns mode 1 (SmoothFollow) on
		SwitchCam();
	}
	
	public virtual  void  SwitchCam (){
		if (currentMode==true)
		{
			// swith to mode 1
			foreach ( AudioSource s in muteSoundInCar )
				s.volume = 1f;
			
			ssao.m_MinZ = 0.01f;
			
			mode1.enabled=true;
			mode2.enabled=false;
			
		}else{
			// switch to mode 2
			foreach ( AudioSource s in muteSoundInCar )
				s.volume = 0;
			
			ssao.m_MinZ = 0.4f;	
			
			mode2.enabled=true;
			mode1.enabled=false;
		}
		
		// Flipped after the switch, so currentMode names the mode that the next call will turn on.
		currentMode = !currentMode;
	}
	
	public virtual  void  Update (){
		if (Input.GetKeyDown(KeyCode.C))
			SwitchCam();
	}
	
	public virtual  void  Main (){
	}
	
}
