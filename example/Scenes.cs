// The host's scene list and the builders of the boot, intro, menu and loading scenes, with the
// small builder helpers that GarageScenes and the tests share.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	// The scene list in build order, the menu's assets and the garage's (GarageScenes).
	public static void RegisterAll()
	{
		Engine.AddScene("boot", BuildBoot);
		Engine.AddScene("intro", BuildIntro);
		Engine.AddScene("menu", BuildMenu);
		Engine.AddScene("loading", BuildLoading);
		foreach (string g in new[] { "garaz1", "garaz2", "garaz3" }) Engine.AddScene(g, () => GarageScenes.BuildGarage(g));
		Engine.AddScene("testdrive", GarageScenes.BuildTestDrive);
		Engine.AddScene("pathtest", GarageScenes.BuildPathTest);
		Engine.AddScene("dyno", GarageScenes.BuildDyno);
		Prefab("AskWindow", w => Window(w, true));
		Prefab("InformationWindow", w => Window(w, false));
		GarageScenes.RegisterAssets();
	}

	// A fresh world on that save folder, started at scene 0: what the program and the tests call.
	public static void Start(string persistentDataPath)
	{
		Engine.Reset(persistentDataPath);
		// the setting that points the patch server's host at a plain HTTP server on this machine (a test may point it at its own server first)
		foreach (string from in new[] { "http://updates.example", "https://updates.example" })
			if (!Engine.hostRedirects.ContainsKey(from)) Engine.hostRedirects[from] = "http://127.0.0.1:8080";
		RegisterAll();
		Application.LoadLevel(0);
	}

	// The ask/information window: "question" label, "YesButton", "NoButton" (ask only); pops in.
	static void Window(GameObject w, bool ask)
	{
		w.AddComponent(typeof(UIPanel));
		Get<TweenScale>(w).from = new Vector3(0.5f, 0.5f, 1f);
		w.AddComponent(typeof(TweenReseter));
		Label("question", w.transform);
		Label("Label", Button("YesButton", w.transform).transform, ask ? "Yes" : "OK");
		if (ask) Label("Label", Button("NoButton", w.transform).transform, "No");
	}

	// 0: GameSettings as the first scene: loads and applies the settings, then the next scene.
	static void BuildBoot()
	{
		Get<GameSettings>(Obj("GameSettings", null)).firstScene = true;
	}

	// 1: the intro movie (a blank clip of a few seconds), then the menu.
	static void BuildIntro()
	{
		MainCamera(null, typeof(CameraFade));
		MoviePlayer m = Add<MoviePlayer>("MoviePlayer", null, typeof(AudioSource));
		m.audio.playOnAwake = false;
		m.movie = new MovieTexture { duration = 4f, name = "intro" };
		m.movieAudio = Clip("intro", 4f);
		m.loadLevelAfterPlay = "menu";
	}

	static void BuildLoading()
	{
		Add<Loading>("Loading", null).bar = Slider("Bar", null);
	}

	static string[] OffOn = { "Off", "On" };

	static void BuildMenu()
	{
		MainCamera(null, typeof(CameraFade), typeof(REDDOT_digitalInterference_PostProcess));
		AudioSource music = Audio("Music", null, 120f, true);
		music.loop = true;
		music.gameObject.AddComponent(typeof(SetMusicVolume));
		Get<SettingsSetter>(Obj("Sun", null, typeof(Light))).enableRealTimeShadow = true;
		Get<DeleteIfDetail>(Obj("Reflections", null)).lowestPreset = 2;
		Object.Instantiate(Resources.Load("car_sport")).name = "car_sport";
		// the languages in GameSettings.locName order: English, Polski
		Get<Localization>(Obj("Localization", null)).languages = new[] { "English", "Polski" }.Select(l => (TextAsset)Resources.Load(l, typeof(TextAsset))).ToArray();

		GameObject ms = Obj("MainScripts", null, typeof(MenuControl), typeof(GameScript), typeof(GlobalData));
		MenuControl mc = Get<MenuControl>(ms);
		Audio("audioRev", ms.transform, 2f);
		mc.slowMoSound = Audio("slowMo", ms.transform, 3f);
		mc.musicAudio = music;
		mc.fx = Camera.main.GetComponent<REDDOT_digitalInterference_PostProcess>();
		mc.pathBegin = Obj("PathBegin", null, typeof(CameraPathAnimator));
		mc.pathOptions = Obj("PathOptions", null, typeof(CameraPathAnimator));
		mc.pathPlay = Obj("PathPlay", null, typeof(CameraPathAnimator));

		Transform ui = Obj("UI", null).transform;
		Transform begin = Panel("BeginPanel", ui);
		SendButton("Play", begin, ms, "GoToPlay");
		SendButton("Options", begin, ms, "GoInOptions");
		SendButton("Exit", begin, ms, "Exit");
		Get<GameVersion>(Label("Version", begin).gameObject).gameVer = true;
		Get<GameVersion>(Label("Info", begin).gameObject).gameInfo = true;
		Transform news = Obj("News", begin).transform;
		Label("Text", news, "Welcome to the garage!");
		Get<ButtonDeleteOnClick>(Button("Close", news)).obj = news.gameObject;
		mc.guiBeginPanel = begin.gameObject;

		GameObject gs = Obj("GameSettings", null);
		GameSettings set = Get<GameSettings>(gs);
		set.menu = true;
		set.menuControl = mc;
		Transform opt = Panel("OptionsPanel", ui);
		PanelButton("Video", opt, null, null, "VideoSettings");
		PanelButton("Audio", opt, null, null, "AudiSettings");
		PanelButton("Other", opt, null, null, "OtherSettings");
		SendButton("Back", opt, ms, "OptionsToMenu");
		mc.guiOptionsPanel = opt.gameObject;

		Transform video = Obj("VideoSettings", ui).transform;
		set.videoSettingsGUI = video.gameObject;
		set.resolutionPopUp = Popup("Resolution", video);
		set.gfxPresetPopUp = Popup("GfxPreset", video, "Niska", "Średnia", "Wysoka", "Ultra");
		set.gfxPresetPopUp.gameObject.AddComponent(typeof(NGUISetPopUp));
		set.fullScreenPopUp = Popup("FullScreen", video, OffOn);
		set.aaPopUp = Popup("AA", video, "Off", "2x", "4x", "8x");
		set.ssaoPopUp = Popup("SSAO", video, OffOn);
		set.dofPopUp = Popup("DOF", video, OffOn);
		set.vsyncPopUp = Popup("VSync", video, OffOn);
		set.headBobPopUp = Popup("HeadBob", video, OffOn);
		SettingsButtons(video, gs, "SaveSettingsGFX", ms);

		Transform audio = Obj("AudioSettings", ui).transform;
		set.audioSettingsGUI = audio.gameObject;
		set.audioGlobalSlider = ValueSlider("GlobalVolume", audio);
		set.audioGlobalSlider.gameObject.AddComponent(typeof(NGUISetSlider));
		set.audioSfxSlider = ValueSlider("SfxVolume", audio);
		set.audioMusicSlider = ValueSlider("MusicVolume", audio);
		set.audioRadioEffectsPopUp = Popup("RadioEffects", audio, OffOn);
		SettingsButtons(audio, gs, "SaveSettingsAudio", ms);

		Transform other = Obj("OtherSettings", ui).transform;
		set.otherSettingsGUI = other.gameObject;
		set.mouseSensSlider = ValueSlider("MouseSens", other, 9, 1);
		set.keySensSlider = ValueSlider("KeySens", other, 9, 1);
		set.zoomSensSlider = ValueSlider("ZoomSens", other, 9, 1);
		set.invertMousePopUp = Popup("InvertMouse", other, OffOn);
		set.showBlockedPartsPopUp = Popup("ShowBlockedParts", other, OffOn);
		set.languagePopUp = Popup("Language", other);
		set.clipCursorPopUp = Popup("ClipCursor", other, OffOn);
		set.mouseSmoothPopUp = Popup("MouseSmooth", other, OffOn);
		set.azertyKeyPopUp = Popup("AzertyKey", other, OffOn);
		SettingsButtons(other, gs, "SaveSettingsOther", ms);

		Transform patch = Obj("PatchPanel", ui).transform;
		set.patchPanel = patch.gameObject;
		set.patchText = Label("Text", patch);
		SendButton("Download", patch, gs, "DownloadPatch");
		Button("Close", patch, typeof(ButtonDisableOnClick));

		Transform play = Panel("PlayPanel", ui);
		mc.playButton = SendButton("Play", play, ms, "ShowPlayMenu").collider;
		SendButton("Profiles", play, ms, "ShowProfilesMenu");
		SendButton("Back", play, ms, "PlayToMenu");
		mc.guiPlayPanel = play.gameObject;

		Transform save = Obj("SavePanel", ui).transform;
		mc.savedDate1 = Label("Date", SendButton("Career", save, ms, "RunGame").transform);
		GameObject endless = SendButton("Endless", save, ms, "RunEndlessMode").gameObject;
		endless.collider.enabled = false;
		mc.savedDate2 = Label("Date", endless.transform);
		BackToPlay(save, ms, play.gameObject);
		mc.guiSavePanel = save.gameObject;

		Transform prof = Obj("ProfilesPanel", ui).transform;
		mc.profileButtons = new UILabel[3];
		mc.profileDeleteButtons = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			mc.profileButtons[i] = Label("Label", SendButtonInt("Profile" + i, prof, ms, "SelProfile", i).transform);
			mc.profileDeleteButtons[i] = SendButtonInt("Delete" + i, prof, ms, "DelProfile", i).gameObject;
		}
		BackToPlay(prof, ms, play.gameObject);
		mc.guiProfilesPanel = prof.gameObject;

		Transform name = Obj("NameWindow", ui, typeof(TweenScale), typeof(TweenReseter)).transform;
		UIInput input = Add<UIInput>("Input", name);
		input.label = Label("Label", input.transform);
		NGUISendMessageFrominput ok = Get<NGUISendMessageFrominput>(Button("OK", name));
		ok.obj = ms; ok.input = input; ok.SendMessageFunct = "SetName";
		Button("Cancel", name, typeof(ButtonDisableOnClick));
		mc.nameWindow = name.gameObject;

		mc.gui_askPanel = Obj("AskPanel", ui).gameObject;

		foreach (UIButton b in ui.GetComponentsInChildren<UIButton>())
			if (b.GetComponentsInChildren<UILabel>().Length == 0) Get<UILocalize>(Label("Label", b.transform, b.name).gameObject).key = b.name;
		foreach (Transform t in new[] { begin, opt, video, audio, other, patch, play, save, prof, name })
			t.gameObject.SetActiveRecursively(false);
	}

	// A menu panel faded by UIPanelAlpha (starts faded out).
	static Transform Panel(string name, Transform parent)
	{
		GameObject go = Obj(name, parent, typeof(UIPanel), typeof(UIPanelAlpha));
		go.GetComponent<UIPanel>().alpha = 0;
		return go.transform;
	}

	// "Save" calls the GameSettings save; "Cancel" fades the options back in and closes the window.
	static void SettingsButtons(Transform window, GameObject gs, string save, GameObject ms)
	{
		SendButton("Save", window, gs, save);
		SendButton("Cancel", window, ms, "FadeUpOptions").gameObject.AddComponent(typeof(ButtonDisableOnClick));
	}

	// "Back": shows the play panel, fades it in (FadeUpPlay) and closes this panel, in that order.
	static void BackToPlay(Transform panel, GameObject ms, GameObject play)
	{
		GameObject back = PanelButton("Back", panel, play, null).gameObject;
		Send(back, ms, "FadeUpPlay");
		back.AddComponent(typeof(ButtonDisableOnClick));
	}

	// A slider with a "Value" label showing sliderValue*mul+add (percent when mul is 100).
	static UISlider ValueSlider(string name, Transform parent, float mul = 100, float add = 0)
	{
		UISlider s = Slider(name, parent);
		NGUISetSliderText t = Get<NGUISetSliderText>(Label("Value", s.transform).gameObject);
		t.slider = s; t.multiplier = mul; t.additer = add; t.asPercent = mul == 100;
		return s;
	}

	// A new object under parent (null: scene root) with the given components, in that order.
	public static GameObject Obj(string name, Transform parent, params Type[] comps)
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.parent = parent;
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}

	// The component T of go, added when missing.
	public static T Get<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		return c ? c : (T)go.AddComponent(typeof(T));
	}

	// A new object with component T; returns the component.
	public static T Add<T>(string name, Transform parent, params Type[] more) where T : Component
	{
		return Get<T>(Obj(name, parent, more));
	}

	public static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel l = Add<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	// A clickable NGUI button: a BoxCollider (click target, collider.enabled) and a UIButton.
	public static GameObject Button(string name, Transform parent, params Type[] comps)
	{
		GameObject go = Obj(name, parent, typeof(BoxCollider), typeof(UIButton));
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}

	// A button sending funct(param) to target (null: GameScript's object) on click.
	public static NGUISendMessageOnClick SendButton(string name, Transform parent, GameObject target, string funct, string param = "")
	{
		return Send(Button(name, parent), target, funct, param);
	}

	public static NGUISendMessageOnClick_Int SendButtonInt(string name, Transform parent, GameObject target, string funct, int param)
	{
		return SendInt(Button(name, parent), target, funct, param);
	}

	// The same on a button that is already there (its other click components act first).
	public static NGUISendMessageOnClick Send(GameObject button, GameObject target, string funct, string param = "")
	{
		NGUISendMessageOnClick s = button.AddComponent<NGUISendMessageOnClick>();
		s.obj = target; s.SendMessageFunct = funct; s.SendMessageParam = param;
		return s;
	}

	public static NGUISendMessageOnClick_Int SendInt(GameObject button, GameObject target, string funct, int param)
	{
		NGUISendMessageOnClick_Int s = button.AddComponent<NGUISendMessageOnClick_Int>();
		s.obj = target; s.SendMessageFunct = funct; s.SendMessageParam = param;
		return s;
	}

	// A button switching panels (NGUIChangePanelsOnClick): enable shown, disable hidden (null: none), after
	// sending funct (if any) to the GameSettings object.
	public static NGUIChangePanelsOnClick PanelButton(string name, Transform parent, GameObject enable, GameObject disable, string funct = "")
	{
		NGUIChangePanelsOnClick c = Get<NGUIChangePanelsOnClick>(Button(name, parent));
		c.EnablePanels = enable ? new[] { enable } : new GameObject[0];
		c.DisablePanels = disable ? new[] { disable } : new GameObject[0];
		c.SendMessageFunct = funct; c.SendMessageParam = "";
		return c;
	}

	public static UIPopupList Popup(string name, Transform parent, params string[] items)
	{
		UIPopupList p = Add<UIPopupList>(name, parent);
		p.textLabel = Label("Label", p.transform);
		p.items = new System.Collections.Generic.List<string>(items);
		if (items.Length > 0) p.selection = items[0];
		return p;
	}

	public static UISlider Slider(string name, Transform parent) { return Add<UISlider>(name, parent); }

	// The main camera (tag MainCamera) with the given extra components.
	public static Camera MainCamera(Transform parent, params Type[] comps)
	{
		GameObject go = Obj("Main Camera", parent, typeof(Camera));
		go.tag = "MainCamera";
		foreach (Type t in comps) go.AddComponent(t);
		return go.camera;
	}

	// An AudioSource on a new object, with a blank clip of the given length; playOnAwake as given.
	public static AudioSource Audio(string name, Transform parent, float seconds = 1f, bool playOnAwake = false)
	{
		AudioSource a = Add<AudioSource>(name, parent);
		a.clip = Clip(name, seconds);
		a.playOnAwake = playOnAwake;
		return a;
	}

	public static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false, false);
	}

	// A prefab: built outside the scene's load and registered under name for Resources.Load.
	public static GameObject Prefab(string name, Action<GameObject> build)
	{
		Engine.BeginLoad();
		GameObject go = new GameObject(name);
		build(go);
		Engine.RegisterAsset(name, go);
		Engine.EndLoad();
		return go;
	}
}
