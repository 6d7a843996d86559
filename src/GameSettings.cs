/*
 * Holds the game's user settings in static fields, loads them from PlayerPrefs with defaults, and
 * applies them to Unity's quality, screen, audio and localization systems. Menu buttons open one
 * of three panels (video, audio, other). Each opener reloads the stored values and copies them
 * into the NGUI controls through SetGUI. Each Save method writes the controls back to PlayerPrefs,
 * closes its panel and calls a Set method that reloads from PlayerPrefs before applying. Start
 * branches on the scene flags: the first scene applies settings and loads the next level, the menu
 * scene fills the GUI and starts two web checks, and the game scene re-applies antialiasing and
 * vsync.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class GameSettings : MonoBehaviour {
	/// <summary>
	/// Display names for the language popup, matched by position to
	/// Localization.instance.languages; SetGUI reads one entry per language, so this array needs at
	/// least as many entries as there are languages.
	/// </summary>
	string[] locName = new string[]{"English", "Polski", "Čeština", "Magyar", "Nederlands", "Italiano"};
	
	[NonSerialized]
	public static int gfxPreset = 3;
	/// <summary>
	/// Compared with the version number from the patch check; the patch panel opens only when the
	/// remote number is larger.
	/// </summary>
	public int gameVersion;
	
	[NonSerialized]
	public static int screenResX = 1024;
	[NonSerialized]
	public static int screenResY = 768;
	[NonSerialized]
	public static bool fullScreen = true;
	
	[NonSerialized]
	public static int aa = 2;
	[NonSerialized]
	public static bool ssao = true;
	[NonSerialized]
	public static bool dof = true;
	[NonSerialized]
	public static bool vsync = true;
	
	[NonSerialized]
	public static bool headBob = true;
	
	[NonSerialized]
	public static float audioGlobal = 1;
	[NonSerialized]
	public static float audioSfx = 1;
	[NonSerialized]
	public static float audioMusic = 0.5f;
	[NonSerialized]
	public static bool audioRadioEffects = true;
	
	[NonSerialized]
	public static float mouseSens = 5;
	[NonSerialized]
	public static float keySens = 5;
	[NonSerialized]
	public static float zoomSens = 5;
	[NonSerialized]
	public static bool invertMouse = false;
	[NonSerialized]
	public static bool showBlockedParts = true;
	[NonSerialized]
	public static bool clipCursor = false;
	[NonSerialized]
	public static bool mouseSmooth = true;
	
	[NonSerialized]
	public static bool azertyKey = false;
	
	/// <summary>
	/// -1 when no profile has been stored; Start refreshes it from PlayerPrefs.
	/// </summary>
	[NonSerialized]
	public static int selectedProfile = -1;
	
	/// <summary>
	/// Scene role flags set in the inspector; Start picks its work from them, and more than one may
	/// be set.
	/// </summary>
	public bool firstScene = false;
	public bool menu = false;
	public bool game = false;
	
	[NonSerialized]
	public static bool settingsLoaded = false;
	
	/// <summary>
	/// When set, Start sends BackUpOriginal in the first scene and ClipC in the game scene to
	/// components on this GameObject.
	/// </summary>
	public bool setClipping = false;
	
	public MenuControl menuControl;
	
	public GameObject videoSettingsGUI;
	public UIPopupList resolutionPopUp;
	public UIPopupList gfxPresetPopUp;
	public UIPopupList fullScreenPopUp;
	public UIPopupList aaPopUp;
	public UIPopupList ssaoPopUp;
	public UIPopupList dofPopUp;
	public UIPopupList vsyncPopUp;
	public UIPopupList headBobPopUp;
	
	public GameObject audioSettingsGUI;
	public UISlider audioGlobalSlider;
	public UISlider audioSfxSlider;
	public UISlider audioMusicSlider;
	public UIPopupList audioRadioEffectsPopUp;
	
	public GameObject otherSettingsGUI;
	public UISlider mouseSensSlider;
	public UISlider keySensSlider;
	public UISlider zoomSensSlider;
	public UIPopupList invertMousePopUp;
	public UIPopupList showBlockedPartsPopUp;
	public UIPopupList languagePopUp;
	public UIPopupList clipCursorPopUp;
	public UIPopupList mouseSmoothPopUp;
	public UIPopupList azertyKeyPopUp;
	
	public GameObject patchPanel;
	public UILabel patchText;
	public string patchLink;
	
	/// <summary>
	/// Fetches a text file; on a network error nothing happens, and if the body is exactly "0" the
	/// application quits.
	/// </summary>
	public virtual IEnumerator CheckWWWInternal () {
		WWW www = new WWW("http://updates.example/check/csm.txt");
		yield return www;
			 
			if (www.error != null) {
			}
			else if (www.data == "0") {
				Application.Quit();
			}
	}
	
	/// <summary>
	/// patchLink holds the inspector value until CheckForPatch replaces it with a validated http or
	/// https link.
	/// </summary>
	public virtual void DownloadPatch () {
		Application.OpenURL(patchLink);
	}
	
	/// <summary>
	/// Expects comma-separated text: version number, message, link. The message itself cannot
	/// contain a comma, because Split would shift the link out of the third field. The panel
	/// appears two seconds after the download. Example: fields 12, a message and a valid link with
	/// gameVersion 10 show the panel, while with gameVersion 12 only the label and link are
	/// updated.
	/// </summary>
	public virtual IEnumerator CheckForPatch () {
		WWW www = new WWW("https://updates.example/check/patch.txt");
		yield return www;
		
		if (www.error != null) {
		
		}
		else {
			string patchInfo = www.data;
			string[] splited = patchInfo.Split(',');
			yield return new WaitForSeconds(2); 
			
			int latestVersion;
			Uri link;
			if (splited.Length >= 3
				&& int.TryParse(splited[0], out latestVersion)
				&& Uri.TryCreate(splited[2], UriKind.Absolute, out link)
				&& (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps)) {
				
				patchText.text = splited[1];
				patchLink = splited[2];
				
				if (latestVersion > gameVersion) NGUITools.SetActive(patchPanel, true);
			}
		}
	}
	
	/// <summary>
	/// LoadSettings runs before SetGUI so the controls show stored values rather than edits left
	/// unsaved from an earlier visit.
	/// </summary>
	public virtual void AudiSettings () {
		print("video settings");
		LoadSettings();
		SetGUI();
		menuControl.FadeDownOptions();
		NGUITools.SetActive(audioSettingsGUI, true);
	}
	
	public virtual void VideoSettings () {
		print("video settings");
		LoadSettings();
		SetGUI();
		menuControl.FadeDownOptions();
		NGUITools.SetActive(videoSettingsGUI, true);
	}
	
	public virtual void OtherSettings () {
		print("other settings");
		LoadSettings();
		SetGUI();
		menuControl.FadeDownOptions();
		NGUITools.SetActive(otherSettingsGUI, true);
	}
	
	/// <summary>
	/// Resolution defaults to the current desktop resolution, so a first run keeps the monitor's
	/// mode.
	/// </summary>
	public virtual void LoadSettings()
    {		
		print("load settings");
		
		gfxPreset = PlayerPrefs.GetInt("_gfxPreset", 3);
		
		screenResX = PlayerPrefs.GetInt("_screenX", Screen.currentResolution.width);
		screenResY = PlayerPrefs.GetInt("_screenY", Screen.currentResolution.height);
		
		fullScreen = PlayerPrefsX.GetBool("_fullScreen", true);
		
		aa = PlayerPrefs.GetInt("_aa", 2);
		ssao = PlayerPrefsX.GetBool("_ssao", true);
		dof = PlayerPrefsX.GetBool("_dof", true);
		vsync = PlayerPrefsX.GetBool("_vsync", true);
		
		headBob = PlayerPrefsX.GetBool("_headBob", true);
		
		audioGlobal = PlayerPrefs.GetFloat("_audioGlobal", 1);
		audioSfx = PlayerPrefs.GetFloat("_audioSfx", 1);
		audioMusic = PlayerPrefs.GetFloat("_audioMusic", 0.5f);
		audioRadioEffects = PlayerPrefsX.GetBool("_audioRadioEffects", true);
		
		// Read with GetInt, so the float fields only ever hold whole values from 1 to 10.
		keySens = PlayerPrefs.GetInt("_keySens", 5);
		mouseSens = PlayerPrefs.GetInt("_mouseSens", 5);
		zoomSens = PlayerPrefs.GetInt("_zoomSens", 5);
		invertMouse = PlayerPrefsX.GetBool("_invertMouse", false);
		showBlockedParts = PlayerPrefsX.GetBool("_showBlockedParts", true);
		clipCursor = PlayerPrefsX.GetBool("_clipCursor", false);
		mouseSmooth = PlayerPrefsX.GetBool("_mouseSmooth", true);
		azertyKey = PlayerPrefsX.GetBool("_azertyKey", false);
		
	}
	
	public virtual void SaveSettingsGFX()
    {
		
		print("save gfx");
		// The preset is stored as the popup's item index, which SetQualityLevel later uses
		// directly as a quality level.
		PlayerPrefs.SetInt("_gfxPreset", gfxPresetPopUp.GetItemIndex);
		
		// The selection has the form "1024x768", the same format SetGUI builds; splitting on 'x'
		// gives width and height.
		string[] resolution = resolutionPopUp.selection.Split("x"[0]);
		PlayerPrefs.SetInt("_screenX", int.Parse(resolution[0]));
		PlayerPrefs.SetInt("_screenY", int.Parse(resolution[1]));
		
		// Two-item popups use index 1 for on, and the same convention holds for every boolean
		// below.
		PlayerPrefsX.SetBool("_fullScreen", fullScreenPopUp.GetItemIndex == 1);
		
		// Maps popup indexes 0 to 3 to 0, 2, 4 and 8 samples; any other index leaves the stored
		// value unchanged.
		if (aaPopUp.GetItemIndex == 0) PlayerPrefs.SetInt("_aa", 0);
		if (aaPopUp.GetItemIndex == 1) PlayerPrefs.SetInt("_aa", 2);
		if (aaPopUp.GetItemIndex == 2) PlayerPrefs.SetInt("_aa", 4);
		if (aaPopUp.GetItemIndex == 3) PlayerPrefs.SetInt("_aa", 8);
		
		PlayerPrefsX.SetBool("_ssao", ssaoPopUp.GetItemIndex == 1);
		PlayerPrefsX.SetBool("_dof", dofPopUp.GetItemIndex == 1);
		PlayerPrefsX.SetBool("_vsync", vsyncPopUp.GetItemIndex == 1);
		
		PlayerPrefsX.SetBool("_headBob", headBobPopUp.GetItemIndex == 1);
		
		PlayerPrefs.Save();
		
		menuControl.FadeUpOptions();
		NGUITools.SetActive(videoSettingsGUI, false);
		// Called with false so the new preset and resolution are applied as well, not only AA and
		// vsync.
		SetSettingsGFX(false);
	}
	
	public virtual void SaveSettingsAudio()
    {
		PlayerPrefs.SetFloat("_audioGlobal", audioGlobalSlider.sliderValue);
		// The SFX slider may be absent from a panel, and then the stored value is kept.
		if (audioSfxSlider) PlayerPrefs.SetFloat("_audioSfx", audioSfxSlider.sliderValue);
		PlayerPrefs.SetFloat("_audioMusic", audioMusicSlider.sliderValue);
		PlayerPrefsX.SetBool("_audioRadioEffects", audioRadioEffectsPopUp.GetItemIndex == 1);
		
		PlayerPrefs.Save();
		
		menuControl.FadeUpOptions();
		NGUITools.SetActive(audioSettingsGUI, false);
		SetSettingsAudio();
	}
	
	public virtual void SaveSettingsOther()
    {
		// Maps the slider range 0..1 onto 1..10 and truncates, e.g. 0.5 gives 0.5*9+1 = 5.5,
		// stored as 5.
		PlayerPrefs.SetInt("_keySens", (int)(keySensSlider.sliderValue*9+1));
		PlayerPrefs.SetInt("_mouseSens", (int)(mouseSensSlider.sliderValue*9+1));
		PlayerPrefs.SetInt("_zoomSens", (int)(zoomSensSlider.sliderValue*9+1));
		PlayerPrefsX.SetBool("_invertMouse", invertMousePopUp.GetItemIndex == 1);
		PlayerPrefsX.SetBool("_showBlockedParts", showBlockedPartsPopUp.GetItemIndex == 1);
		PlayerPrefsX.SetBool("_clipCursor", clipCursorPopUp.GetItemIndex == 1);
		PlayerPrefsX.SetBool("_mouseSmooth", mouseSmoothPopUp.GetItemIndex == 1);
		
		PlayerPrefsX.SetBool("_azertyKey", azertyKeyPopUp.GetItemIndex == 1);
		
		PlayerPrefs.Save();
		
		menuControl.FadeUpOptions();
		NGUITools.SetActive(otherSettingsGUI, false);
		SetSettingsOther();
	}
	
	/// <summary>
	/// With ingame true, the current static values are used without reloading, and only
	/// antialiasing and vsync are applied; quality level and resolution stay as they are.
	/// </summary>
	public virtual void SetSettingsGFX(bool ingame)
    {
		Debug.Log("SetSettingsGFX");
		
		if (!ingame) LoadSettings();
		if (!ingame) QualitySettings.SetQualityLevel(gfxPreset);
		QualitySettings.antiAliasing = aa;		
		// A vSyncCount of 1 waits for every vertical blank, while 0 turns sync off.
		QualitySettings.vSyncCount = (!vsync)?0:1;
		
		if (!ingame) Screen.SetResolution(screenResX, screenResY, fullScreen); 
	}
	
	public virtual void SetSettingsAudio()
    {
		LoadSettings();
		AudioListener.volume = audioGlobal;
		
		// Music volume is scaled to 60% of the slider value, e.g. 0.5 gives 0.3; scenes without a
		// "Music" object skip it.
		if (GameObject.Find("Music")) GameObject.Find("Music").audio.volume = 0.6f*audioMusic; 
	}
	
	public virtual void SetSettingsOther()
    {
		LoadSettings();
		// The language is not written to PlayerPrefs here; a changed index switches Localization
		// and reloads the current level so that text is rebuilt in the new language.
		if (languagePopUp.GetItemIndex != Localization.instance.currentLanguageInt)
        {
			Localization.instance.currentLanguageInt = languagePopUp.GetItemIndex;
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
	
	/// <summary>
	/// Every control is checked before use, so the same method fills whichever panels exist in the
	/// current scene.
	/// </summary>
	public virtual void SetGUI()
    {
		
		if (resolutionPopUp) {
			System.Collections.Generic.List<string> items = null;
			items = new System.Collections.Generic.List<string>();

        	Resolution[] resolutions  =Screen.resolutions;
			foreach(Resolution res in resolutions) {
				items.Add(res.width + "x" + res.height);
			}
			
			// Later thresholds override earlier ones, e.g. 22 resolutions give 0.5 and 14 give
			// 0.7.
			if (resolutions.Length > 13) resolutionPopUp.textScale = 0.7f;
			if (resolutions.Length > 15) resolutionPopUp.textScale = 0.6f;
			if (resolutions.Length > 20) resolutionPopUp.textScale = 0.5f;
			if (resolutions.Length > 25) resolutionPopUp.textScale = 0.4f;
			
			resolutionPopUp.items = items;
			resolutionPopUp.selection = screenResX + "x" + screenResY;
		}
		
		if (gfxPresetPopUp) gfxPresetPopUp.SetItemByIndex(gfxPreset);
		
		if (fullScreenPopUp) fullScreenPopUp.SetItemByIndex((!fullScreen)?0:1);
		
		if (aaPopUp) {
			// Values other than 0, 2, 4 or 8 leave the popup at its previous item.
			if (aa == 0) aaPopUp.SetItemByIndex(0);
			if (aa == 2) aaPopUp.SetItemByIndex(1);
			if (aa == 4) aaPopUp.SetItemByIndex(2);
			if (aa == 8) aaPopUp.SetItemByIndex(3);
		}
		
		if (ssaoPopUp) ssaoPopUp.SetItemByIndex((!ssao)?0:1);
		if (dofPopUp) dofPopUp.SetItemByIndex((!dof)?0:1);
		if (vsyncPopUp) vsyncPopUp.SetItemByIndex((!vsync)?0:1);
		
		if (headBobPopUp) headBobPopUp.SetItemByIndex((!headBob)?0:1);
		
		if (audioGlobalSlider) audioGlobalSlider.sliderValue = audioGlobal;
		if (audioSfxSlider) audioSfxSlider.sliderValue = audioSfx;
		if (audioMusicSlider) audioMusicSlider.sliderValue = audioMusic;
		
		if (audioRadioEffectsPopUp) audioRadioEffectsPopUp.SetItemByIndex((!audioRadioEffects)?0:1);
		
		// Uses float arithmetic because the fields are floats, e.g. 5 gives 4/9 ≈ 0.444.
		if (mouseSensSlider) mouseSensSlider.sliderValue = (mouseSens-1)/9;
		if (keySensSlider) keySensSlider.sliderValue = (keySens-1)/9;
		if (zoomSensSlider) zoomSensSlider.sliderValue = (zoomSens-1)/9;
		
		if (invertMousePopUp) invertMousePopUp.SetItemByIndex((!invertMouse)?0:1);
		if (showBlockedPartsPopUp) showBlockedPartsPopUp.SetItemByIndex((!showBlockedParts)?0:1);
		
		if (languagePopUp) {
			System.Collections.Generic.List<string> languageNames = null;
			languageNames = new System.Collections.Generic.List<string>();
			
			int i = 0;
			// The loop only counts languages; each one takes the display name at the same index in
			// locName.
			foreach(var t in Localization.instance.languages) {
				languageNames.Add(locName[i]);
				i++;
			}
			
			languagePopUp.items = languageNames;
			languagePopUp.SetItemByIndex(Localization.instance.currentLanguageInt);
		}
		
		if (clipCursorPopUp) clipCursorPopUp.SetItemByIndex((!clipCursor)?0:1);
		if (mouseSmoothPopUp) mouseSmoothPopUp.SetItemByIndex((!mouseSmooth)?0:1);
		if (azertyKeyPopUp) azertyKeyPopUp.SetItemByIndex((!azertyKey)?0:1);
	}
	
	/// <summary>
	/// Always returns true, so Start never takes the early return in the first scene.
	/// </summary>
	public virtual bool CE()
    {
		return true;
	}
	
	public virtual void Start () { // called when the game starts
		Screen.showCursor = false;
		selectedProfile = PlayerPrefs.GetInt("selectedProfile", -1);
		
		if (firstScene) { // first scene : Init
		
			Debug.Log("Init : " + GlobalData._BuildVersion);
			Debug.Log("dataPath :" + Application.dataPath);
			Debug.Log("savePath :" + Application.persistentDataPath);	
			Debug.Log("deviceModel :" + SystemInfo.deviceModel);
			Debug.Log("deviceName :" + SystemInfo.deviceName);
			Debug.Log("graphicsShaderLevel :" + SystemInfo.graphicsShaderLevel);
			Debug.Log("operatingSystem :" + SystemInfo.operatingSystem);
			Debug.Log("graphicsDeviceName :" + SystemInfo.graphicsDeviceName);
		
		if (!CE()) {
			
			return;
		}
		
		SetSettingsGFX(false);
		SetSettingsAudio();
		
		string[] commands = System.Environment.GetCommandLineArgs();
		// Only the first argument after the executable path is checked, and it must match exactly;
		// the flag stays stored for later runs.
		if (commands.Length > 1) {
			if (commands[1] == "unlockSaveOff") PlayerPrefsX.SetBool("unlockSave", false);
			if (commands[1] == "unlockSaveOn") PlayerPrefsX.SetBool("unlockSave", true);
		}
		
		if (PlayerPrefsX.GetBool("unlockSave")) GlobalData.protect = false;
		// The first scene works only as a bootstrap: once settings are applied, it loads the next
		// scene in build order.
		Application.LoadLevel(Application.loadedLevel + 1);
		
		}
		
		if (menu) SetGUI();
		if (menu) { StartCoroutine(CheckForPatch()); StartCoroutine(CheckWWWInternal()); }
		// The game scene applies only antialiasing and vsync from the statics, without reloading
		// or changing the resolution.
		if (game) SetSettingsGFX(true);
		
		if (firstScene && setClipping) {
			gameObject.SendMessage("BackUpOriginal");
		}
		
		
		
		if (game && setClipping) {
			gameObject.SendMessage("ClipC");
		}
		
		settingsLoaded = true;
	}
}
