/*
 * Runs the main menu. Each screen change pauses the camera path held in usePath, swaps in the
 * target path, sends it ChangeMode and then Play. ChangeMode gets 0 when entering options or play,
 * and 1 when returning or starting a game. NGUI panels get FadeUp/FadeDown messages while
 * GameScript animates the door or hood. Profiles live in PlayerPrefs as profileName plus an index,
 * with the chosen index under selectedProfile; NameProfiles copies that index into
 * GameSettings.selectedProfile and redraws the profile buttons. Each frame, LateUpdate turns the
 * low-band volume of slowMoSound, which FlashBody plays, into the interference effect's timeScale.
 */
using System.Collections;

using System;
using UnityEngine;

[Serializable]
public class MenuControl:MonoBehaviour{
	public GameObject pathBegin;
	public GameObject pathOptions;
	public GameObject pathPlay;
	public GameObject guiBeginPanel;
	public GameObject guiOptionsPanel;
	public GameObject guiPlayPanel;
	public GameObject guiSavePanel;
	public GameObject guiProfilesPanel;
	public GameObject gui_askPanel;
	public Collider playButton;
	
	/// <summary>
	/// NameProfiles indexes this array and profileDeleteButtons with the same counter, so the
	/// delete array must be at least as long as this one.
	/// </summary>
	public UILabel[] profileButtons;
	public GameObject[] profileDeleteButtons;

    private bool switchDoor = false;
    private bool switchHood = false;
	private GameObject usePath = null;
    
    float timer;
    float nextFlash;
    float nextFlashPause;
    bool hiddenBody;
	/// <summary>
	/// Slot index chosen in DelProfile and used by DelYes once the question is confirmed; DelYes
	/// does nothing while it is -1.
	/// </summary>
	int delProfTemp=-1;
	/// <summary>
	/// Empty slot picked in SelProfile; SetName writes the typed name under this index.
	/// </summary>
	int setNameTemp=-1;
	
	public GameObject nameWindow;
	public AudioSource slowMoSound;
	
	public UILabel savedDate1;
	public UILabel savedDate2;
	
	public AudioSource musicAudio;
    public REDDOT_digitalInterference_PostProcess fx; 
    public Renderer  mat; 


	/// <summary>
	/// Spectrum buffer for GetSpectrumData, which needs a power-of-two length; each entry covers
	/// fMax/1024 Hz.
	/// </summary>
	private float[] freqData = new float[1024];
	/// <summary>
	/// Half the output sample rate, set in Awake; BandVol uses it for clamping and bin mapping, so
	/// Awake must run first.
	/// </summary>
	private float fMax;

	/// <summary>
	/// Averages spectrum magnitudes between two frequencies, returning 0 while slowMoSound is
	/// silent. Frequencies are clamped to 20..fMax and mapped to bins by f*1024/fMax. At a 48000 Hz
	/// output rate fMax is 24000, so BandVol(0,100) clamps fLow to 20 and gets bins floor(0.85)=0
	/// to floor(4.27)=4. It returns the mean of those five values.
	/// </summary>
	public virtual float BandVol (float fLow, float fHigh)
	{
        if(!slowMoSound.audio.isPlaying) return 0;

		fLow = Mathf.Clamp(fLow,20,fMax);
		// Clamping to fLow keeps highBin at or above lowBin, so the divisor below is at least 1.
		fHigh = Mathf.Clamp(fHigh,fLow,fMax);
		
		this.slowMoSound.audio.GetSpectrumData (freqData, 0, FFTWindow.BlackmanHarris);



		int lowBin = ((int)Mathf.Floor((fLow * 1024) /fMax));
		int highBin = ((int)Mathf.Floor((fHigh * 1024) /fMax));

		float sum = 0;
	
		for(int t=lowBin;t<=highBin;t++){
			sum += freqData[t];
		}
		return (sum / ((highBin-lowBin)+1));
	}
	
	public virtual void LateUpdate ()
	{
		// The effect stays at timeScale 0 whenever slowMoSound is not playing.
		fx.timeScale = BandVol(0,100)*0.15f;
	}
		
	public virtual void Awake ()
	{
		// Reset on every menu load; RunEndlessMode sets it back to true.
		GlobalData.endlessMode = false;
		fMax = AudioSettings.outputSampleRate / 2;
		NameProfiles();
	}

	/// <summary>
	/// Plays the slow-motion sound, which also drives the effect through BandVol. When gfx is true,
	/// it hides the body on this object's components for 3 seconds, then shows it again.
	/// </summary>
	public virtual IEnumerator FlashBody (bool gfx)
	{
        slowMoSound.Play();
		if (gfx)
            SendMessage("HideBody");
        
		yield return new WaitForSeconds(3);
        
		if (gfx)
            SendMessage("ShowBody");
	}

	public virtual void Start ()
	{
		((GameScript)GetComponent(typeof(GameScript))).RefreshCar();
		
		// Startup begins on the begin path; later transitions pause whatever usePath holds before
		// replacing it.
		usePath = pathBegin;
		usePath.SendMessage("Play");
		
		// The begin panel appears 1.5 s after the path starts.
		StartCoroutine_Auto(ActivateButtons());
		
	}
	
	public virtual IEnumerator ActivateButtons ()
	{
		yield return new WaitForSeconds(1.5f);
		
		guiBeginPanel.SetActiveRecursively(true);
		guiBeginPanel.SendMessage("FadeUp");
		yield break;
		
	}
	
	public virtual void FadeDownOptions ()
	{
		guiOptionsPanel.SendMessage("FadeDown");
	}
	
	public virtual void FadeUpOptions ()
	{
		guiOptionsPanel.SendMessage("FadeUp");
	}
	
	public virtual void FadeUpPlay ()
	{
		// Play stays unclickable until a profile is selected, with -1 meaning none.
		if(GameSettings.selectedProfile == -1)	playButton.enabled = false;
		else 									playButton.enabled = true;
		guiPlayPanel.SendMessage("FadeUp");
	}
	
	/// <summary>
	/// Unlike GoToPlay, this activates the options panel only after a 1.5 s wait, so the path and
	/// door run first.
	/// </summary>
	public virtual IEnumerator GoInOptions ()
	{
		StartCoroutine_Auto(FlashBody(true));
		
		GameScript.Get().StartCoroutine_Auto(GameScript.Get().SwitchDoor());

		guiBeginPanel.SendMessage("FadeDown");
		
		usePath.SendMessage("Pause");
		usePath = pathOptions;
		usePath.SendMessage("ChangeMode",0);
		usePath.SendMessage("Play");
		
		
		yield return new WaitForSeconds(1.5f);
		
		guiOptionsPanel.SetActiveRecursively(true);
		guiOptionsPanel.SendMessage("FadeUp");
		
		yield break;
		
	}
	
	public virtual void OptionsToMenu ()
	{
		StartCoroutine_Auto(FlashBody(false));
		GameScript.Get().StartCoroutine_Auto(GameScript.Get().SwitchDoor());


		guiOptionsPanel.SendMessage("FadeDown");
		guiBeginPanel.SendMessage("FadeUp");
		
		usePath.SendMessage("Pause");
		// Returns along the options path itself in mode 1 rather than switching back to pathBegin.
		usePath = pathOptions;
		usePath.SendMessage("ChangeMode",1);
		usePath.SendMessage("Play");
		
	}
	
	public virtual void GoToPlay ()
	{
		StartCoroutine_Auto(FlashBody(true));
		GameScript.Get().StartCoroutine_Auto(GameScript.Get().SwitchHood());
		
		guiBeginPanel.SendMessage("FadeDown");
		
		usePath.SendMessage("Pause");
		usePath = pathPlay;
		usePath.SendMessage("ChangeMode",0);
		usePath.SendMessage("Play");
	
		// The play panel is shown at once; FadeUpPlay also sets whether Play can be pressed.
		guiPlayPanel.SetActiveRecursively(true);
		
		FadeUpPlay();
	}
	
	public virtual void PlayToMenu ()
	{
		StartCoroutine_Auto(FlashBody(false));
		GameScript.Get().StartCoroutine_Auto(GameScript.Get().SwitchHood());

		
		guiPlayPanel.SendMessage("FadeDown");
		
		usePath.SendMessage("Pause");
		usePath = pathPlay;
		usePath.SendMessage("ChangeMode",1);
		usePath.SendMessage("Play");
		
		
		guiBeginPanel.SetActiveRecursively(true);
		guiBeginPanel.SendMessage("FadeUp");
	}

	/// <summary>
	/// Fades music and the screen to black together over 2 s, then quits.
	/// </summary>
	public virtual IEnumerator Exit ()
	{
		iTween.AudioTo(GameObject.Find("Music"),iTween.Hash("volume",0,"time",2.0f));
		
		guiBeginPanel.SendMessage("FadeDown");
		
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0,0,0,0));
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0,0,0,1),2);
		yield return new WaitForSeconds(2);
		Application.Quit();
	}

 	public virtual void ShowPlayMenu ()
	{
		// Reloads save data so the shown date and mission are current; an empty date string means
		// no story save exists.
		GlobalData.Get().LoadData();
		string date = GlobalData.Get().GetSaveDate();
		if(date!=string.Empty)	savedDate1.text = (date + " "+Localization.instance.Get("GUI_Zlecenie")+GlobalData.Get().data.mission);
		else savedDate1.text = (Localization.instance.Get("M_BrakSave"));


		// A missing endLessCounter reads as -1 and shows endless mode as locked. A stored value of
		// 0 or more is shown and makes the label's parent button clickable.
		int curEndless = PlayerPrefs.GetInt("endLessCounter", -1);
		if(curEndless>=0){
			savedDate2.text = (Localization.instance.Get("GUI_Zlecenie")+curEndless);
            savedDate2.transform.parent.collider.enabled = true;
		}
		else {
			savedDate2.text = (Localization.instance.Get("GUI_Zablokowany"));			
		}
		
		guiPlayPanel.SendMessage("FadeDown");
		
		NGUITools.SetActive(guiSavePanel, true);
	}

	public virtual void ShowProfilesMenu ()
	{

		guiPlayPanel.SendMessage("FadeDown");
		NGUITools.SetActive(guiProfilesPanel, true);
		
		
		NameProfiles();
	}
	
	/// <summary>
	/// Starts the saved story: 1 s for the rev sound and music fade, then a 2 s fade to black, then
	/// the level named by the save data loads, 3 s in all.
	/// </summary>
	public virtual IEnumerator RunGame ()
	{
		GlobalData.endlessMode = false;
		
		NGUITools.SetActive(guiSavePanel, false);
		
		transform.FindChild("audioRev").gameObject.audio.Play();
		iTween.AudioTo(GameObject.Find("Music"),iTween.Hash("volume",0,"time",1.0f));
		
		
		GameScript.Get().StartCoroutine_Auto(GameScript.Get().SwitchHood());

		
		usePath.SendMessage("Pause");
		usePath = pathPlay;
		usePath.SendMessage("ChangeMode",1);
		usePath.SendMessage("Play");
		
		yield return new WaitForSeconds(1.0f);
		
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0,0,0,0));
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0,0,0,1),2);
		yield return new WaitForSeconds(2);

		Loading.LoadScene(GlobalData.Get().GetSavedLevel());

	}
	
	
	public virtual IEnumerator RunEndlessMode ()
	{
		// Endless mode starts from zero money with the test flags cleared, before loading garaz3
		// on the same timing as RunGame.
		GlobalData.money = 0;
		GlobalData.completed_TestDrive = false;
		GlobalData.completed_PathTest = false;
		
		GlobalData.was_TestDrive = false;
		GlobalData.was_PathTest = false;
		GlobalData.was_OBDTested = false;
	
	
		GlobalData.endlessMode = true;
		
		NGUITools.SetActive(guiSavePanel, false);
		
		transform.FindChild("audioRev").gameObject.audio.Play();
		iTween.AudioTo(GameObject.Find("Music"),iTween.Hash("volume",0,"time",1.0f));
		
		
		GameScript.Get().StartCoroutine_Auto(GameScript.Get().SwitchHood());

		
		
		usePath.SendMessage("Pause");
		usePath = pathPlay;
		usePath.SendMessage("ChangeMode",1);
		usePath.SendMessage("Play");
		
		yield return new WaitForSeconds(1.0f);
		
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).SetScreenOverlayColor(new Color(0,0,0,0));
		((CameraFade)Camera.main.GetComponent(typeof(CameraFade))).StartFade(new Color(0,0,0,1),2);
		yield return new WaitForSeconds(2);

		Loading.LoadScene("garaz3");
	}
	
	
	
    /// <summary>
    /// Builds a yes/no dialog from the AskWindow resource under gui_askPanel, where text is a
    /// localization key. Yes calls the caller's delegate with the button object, and No only closes
    /// the window.
    /// </summary>
    public virtual void AskWindow (string text,UIEventListener.VoidDelegate okButtonSendTo)
    {
        UnityEngine.Object newobj = Resources.Load("AskWindow");
        GameObject newitem = NGUITools.AddChild(gui_askPanel,(GameObject) newobj);
        newitem.transform.localPosition = new Vector3(0,0,-8);

        ((UILabel)newitem.transform.FindChild("question").GetComponent(typeof(UILabel))).text = Localization.instance.Get(text);

		UIEventListener.Get(newitem.transform.FindChild("YesButton").gameObject).onClick = okButtonSendTo;
		
        UIEventListener.Get(newitem.transform.FindChild("NoButton").gameObject).onClick = new UIEventListener.VoidDelegate(CancelWindow);

    }
    
    public virtual void InformationWindow (string text)
    {
        UnityEngine.Object newobj = Resources.Load("InformationWindow");
        GameObject newitem = NGUITools.AddChild(gui_askPanel,(GameObject) newobj);
        newitem.transform.localPosition = new Vector3(0,0,-8);

        ((UILabel)newitem.transform.FindChild("question").GetComponent(typeof(UILabel))).text = Localization.instance.Get(text);

        UIEventListener.Get(newitem.transform.FindChild("YesButton").gameObject).onClick = new UIEventListener.VoidDelegate(CancelWindow);

    }

    
    /// <summary>
    /// Destroys the clicked button's parent, so buttons must sit directly under the window root;
    /// DelYes relies on this to close the dialog.
    /// </summary>
    public virtual void CancelWindow (GameObject go)
    {
        UnityEngine.Object.Destroy(go.transform.parent.gameObject);
    }
	
	
	/// <summary>
	/// A slot with a stored name is selected at once. An empty slot opens the name window with
	/// cleared, focused input, and SetName finishes the choice.
	/// </summary>
	public virtual void SelProfile (int no)
	{
		if(PlayerPrefs.GetString("profileName" + no.ToString(),string.Empty)!=string.Empty){
			PlayerPrefs.SetInt("selectedProfile",no);
			NameProfiles();
		}
		else{
			setNameTemp = no;
			NGUITools.SetActive(nameWindow, true);
			((UIInput)(nameWindow.transform.FindChild("Input").GetComponent(typeof(UIInput)))).selected = true;
			((UIInput)(nameWindow.transform.FindChild("Input").GetComponent(typeof(UIInput)))).text = string.Empty;
		}
		
	}
	
	public virtual void DelProfile (int no)
	{
		delProfTemp = no;
		AskWindow("M_SkasowacSave",new UIEventListener.VoidDelegate(DelYes));
	}
	
	public virtual void SetName (string profileName)
	{
		// An empty name leaves the window open and saves nothing.
		if(profileName!=string.Empty){
			NGUITools.SetActive(nameWindow,false);
			PlayerPrefs.SetString("profileName"+setNameTemp,profileName);
			PlayerPrefs.SetInt("selectedProfile",setNameTemp);
			// Writes to disk at once rather than waiting for PlayerPrefs to save on quit.
			PlayerPrefs.Save();
			NameProfiles();
		}
	}
	
	public virtual void DelYes (GameObject go)
	{
		CancelWindow(go);
		// With nothing pending there is no profile to delete; the window is closed either way.
		if(delProfTemp==-1) return;
		
		// Deleting the selected profile leaves no selection, which also disables Play in
		// FadeUpPlay.
		if(GameSettings.selectedProfile==delProfTemp)	PlayerPrefs.SetInt("selectedProfile",-1);
		
		PlayerPrefs.SetString("profileName"+delProfTemp,string.Empty);
		
		// Both save files are named by slot index in the persistent data folder; removing them
		// along with the name frees the slot.
		System.IO.File.Delete(Application.persistentDataPath+"/profile"+delProfTemp +".xml");
		if(System.IO.File.Exists(Application.persistentDataPath+"/Rprofile"+delProfTemp +".xml"))
			System.IO.File.Delete(Application.persistentDataPath+"/Rprofile"+delProfTemp +".xml");
		
		NameProfiles();
	}
	
	public virtual void NameProfiles ()
	{
		
		// Keeps GameSettings in step with PlayerPrefs, which is why each profile change above ends
		// with this call.
		GameSettings.selectedProfile = PlayerPrefs.GetInt("selectedProfile",-1);

		
		int pp=0;
		foreach(UILabel p in profileButtons){
			p.text = PlayerPrefs.GetString("profileName" + pp,string.Empty);
			// Empty slots show a localized placeholder and cannot be deleted; the selected slot is
			// drawn green.
			if(p.text == string.Empty){
				p.text = Localization.instance.Get("M_Pusty");
				profileDeleteButtons[pp].collider.enabled=false;
			}
			else profileDeleteButtons[pp].collider.enabled=true;
			if(GameSettings.selectedProfile==pp) p.color = Color.green;
			else p.color = Color.white;
			pp++;
		}
	}
}
