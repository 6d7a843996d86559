using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

// The menu: boot argument, settings screens and widgets, patch check, profiles, navigation, play and loading.
public class MenuTests
{
	static GameObject Find(string p) { return GameObject.Find(p); }
	static string Text(string p) { return Find(p).GetComponent<UILabel>().text; }
	static UIPopupList Popup(string p) { return Find(p).GetComponent<UIPopupList>(); }
	static UISlider Slider(string p) { return Find(p).GetComponent<UISlider>(); }

	// A fresh world whose saved preferences/files are set first (in Application.persistentDataPath), stepped into the menu;
	// on the save folder d, a restart.
	static string Menu(Action before, string d = null)
	{
		d = d ?? W.NewDir();
		Engine.Reset(d);
		before();
		Scenes.Start(d);
		W.Until(() => Application.loadedLevelName == "menu");
		W.Seconds(2);
		return d;
	}

	static void Options(string screen)
	{
		if (!Find("UI/OptionsPanel/Video")) { W.Click("UI/BeginPanel/Options"); W.Seconds(2); }
		W.Click("UI/OptionsPanel/" + screen);
		Engine.Step();
	}

	// The host's first argument unlockSaveOn/Off is stored as "unlockSave" by the boot scene (its effect, plain saves: Career test).
	[Fact]
	public void BootArgumentStoresUnlockSave()
	{
		string d = W.NewDir();
		RunHost("unlockSaveOn", d);
		Engine.Reset(d);
		Assert.True(PlayerPrefsX.GetBool("unlockSave"));
		RunHost("unlockSaveOff", d);
		Engine.Reset(d);
		Assert.Equal(0, PlayerPrefs.GetInt("unlockSave", -1));
	}

	static void RunHost(string arg, string d)
	{
		var p = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		foreach (string a in new[] { typeof(Program).Assembly.Location, arg, "--data", d }) p.ArgumentList.Add(a);
		using Process h = Process.Start(p);
		h.StandardInput.WriteLine("frames 2");
		h.StandardInput.Close();
		h.StandardOutput.ReadToEnd();
		h.WaitForExit();
	}

	// The video and audio screens open with the saved values; Save stores and applies what they show.
	[Fact]
	public void SettingsScreensOpenWithSavedValuesAndSaveApplies()
	{
		Menu(() => { PlayerPrefs.SetInt("_aa", 4); PlayerPrefs.SetInt("_screenX", 1366); PlayerPrefs.SetInt("_screenY", 768); PlayerPrefs.SetFloat("_audioMusic", 0.25f); });
		Options("Video");
		Assert.Equal("4x", Popup("UI/VideoSettings/AA").selection);
		Assert.Equal("1366x768", Popup("UI/VideoSettings/Resolution").selection);
		Program.Command("select UI/VideoSettings/AA 8x");
		Program.Command("select UI/VideoSettings/Resolution 1600x900");
		W.Click("UI/VideoSettings/Save");
		Assert.Null(Find("UI/VideoSettings"));
		Assert.Equal(8, PlayerPrefs.GetInt("_aa"));
		Assert.Equal(8, QualitySettings.antiAliasing);
		Assert.Equal(1600, Screen.width);

		Options("Audio");
		Assert.Equal("25 %", Text("UI/AudioSettings/MusicVolume/Value"));
		Program.Command("slide UI/AudioSettings/GlobalVolume 0.5");
		Program.Command("slide UI/AudioSettings/MusicVolume 1");
		W.Click("UI/AudioSettings/Save");
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.6f, Find("Music").audio.volume, 4);
		Assert.Equal(1f, PlayerPrefs.GetFloat("_audioMusic"));
		Assert.Empty(Engine.exceptions);
	}

	// The other screen: sensitivities shown 1..10 and saved; a new language is applied by reloading the menu
	// and stays after a restart.
	[Fact]
	public void OtherSettingsSaveSensitivityAndChangeLanguage()
	{
		string d = Menu(() => PlayerPrefs.SetInt("_mouseSens", 3));
		Options("Other");
		Assert.Equal("3", Text("UI/OtherSettings/MouseSens/Value"));
		Assert.Equal(new[] { "English", "Polski" }, Popup("UI/OtherSettings/Language").items);
		Program.Command("slide UI/OtherSettings/MouseSens 1");
		Program.Command("select UI/OtherSettings/Language Polski");
		W.Click("UI/OtherSettings/Save");
		Assert.Equal(10, PlayerPrefs.GetInt("_mouseSens"));
		Assert.Equal(10f, GameSettings.mouseSens);
		Assert.Equal("Polski", Localization.instance.currentLanguage);
		W.Seconds(2);
		Assert.Equal("Pusty", Find("MainScripts").GetComponent<MenuControl>().profileButtons[0].text);
		Menu(() => { }, d);
		Assert.Equal("Graj", Text("UI/BeginPanel/Play/Label"));
		Options("Other");
		Assert.Equal("Polski", Popup("UI/OtherSettings/Language").selection);
		Assert.Empty(Engine.exceptions);
	}

	// Opening a screen and saving it unchanged keeps every saved value (the popup/slider mappings go both ways).
	[Theory]
	[InlineData(0, 1, 0.2f, false)]
	[InlineData(4, 4, 0.7f, true)]
	[InlineData(8, 10, 1f, false)]
	public void SavingUnchangedKeepsSettings(int aa, int sens, float music, bool flag)
	{
		Menu(() =>
		{
			PlayerPrefs.SetInt("_aa", aa); PlayerPrefs.SetInt("_gfxPreset", sens % 4);
			foreach (string k in new[] { "_keySens", "_mouseSens", "_zoomSens" }) PlayerPrefs.SetInt(k, sens);
			PlayerPrefs.SetFloat("_audioMusic", music);
			foreach (string k in new[] { "_fullScreen", "_ssao", "_dof", "_vsync", "_headBob", "_audioRadioEffects", "_invertMouse", "_showBlockedParts", "_clipCursor", "_mouseSmooth", "_azertyKey" })
				PlayerPrefsX.SetBool(k, flag);
		});
		string before = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
		foreach (string s in new[] { "Video", "Audio", "Other" })
		{
			Options(s);
			W.Click("UI/" + s + "Settings/Save");
		}
		var after = File.ReadAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")).ToHashSet();
		Assert.Subset(after, before.Split('\n', StringSplitOptions.RemoveEmptyEntries).ToHashSet());
	}

	// The menu checks for a patch; the panel shows only a newer patch with a web link (the menu's gameVersion is 0);
	// Download opens it, Close hides the panel.
	[Theory]
	[InlineData("1,Patch 1 is out,http://dl.example/p1", true)]
	[InlineData("0,Patch 0,http://dl.example/p0", false)]
	[InlineData("9,Bad link,ftp://dl.example/p9", false)]
	[InlineData("x,No number,http://dl.example/p", false)]
	[InlineData("7,Short", false)]
	[InlineData(null, false)]
	public void PatchPanelShowsOnlyANewerValidPatch(string answer, bool shown)
	{
		using HttpListener server = Serve("https://updates.example/check/patch.txt", answer);
		Menu(() => { });
		W.Seconds(0.5f);
		Assert.Equal(shown, (bool)Find("UI/PatchPanel"));
		if (!shown) return;
		Assert.Equal("Patch 1 is out", Text("UI/PatchPanel/Text"));
		var log = new StringWriter(); TextWriter o = Console.Out; Console.SetOut(log);
		try { W.Click("UI/PatchPanel/Download"); } finally { Console.SetOut(o); }
		Assert.Contains("OpenURL: http://dl.example/p1", log.ToString());
		W.Click("UI/PatchPanel/Close");
		Assert.Null(Find("UI/PatchPanel"));
	}

	// The menu's CheckWWWInternal quits the game only when the server answers "0".
	[Theory]
	[InlineData("0", true)]
	[InlineData("1", false)]
	[InlineData(null, false)]
	public void CheckWWWInternalQuitsOnZero(string answer, bool quits)
	{
		using HttpListener server = Serve("http://updates.example/check/csm.txt", answer);
		Menu(() => { });
		Assert.Equal(quits, Engine.quitRequested);
	}

	// A local HTTP server answering url's path with body (404 when body is null); the start of url is pointed at it.
	static HttpListener Serve(string url, string body)
	{
		var u = new Uri(url); string path = u.AbsolutePath;
		var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); int port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop();
		var l = new HttpListener(); l.Prefixes.Add("http://127.0.0.1:" + port + "/"); l.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = await l.GetContextAsync(); } catch { return; }
				bool ok = body != null && c.Request.Url.AbsolutePath == path;
				c.Response.StatusCode = ok ? 200 : 404;
				if (ok) c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
				c.Response.Close();
			}
		});
		Engine.hostRedirects[u.GetLeftPart(UriPartial.Authority)] = "http://127.0.0.1:" + port;
		return l;
	}

	// The menu's widgets follow the saved preset and volumes: reflections dropped below their preset, shadow
	// distance preset*33 (0 once the menu is gone), preset popup, volume sliders and their texts, music volume, version labels.
	[Theory]
	[InlineData(1, "Średnia", false)]
	[InlineData(3, "Ultra", true)]
	public void WidgetsFollowSavedPresetAndVolumes(int preset, string name, bool reflections)
	{
		Menu(() => { PlayerPrefs.SetInt("_gfxPreset", preset); PlayerPrefs.SetFloat("_audioGlobal", 0.4f); PlayerPrefs.SetFloat("_audioMusic", 0.5f); });
		Assert.Equal(reflections, (bool)Find("Reflections"));
		Assert.Equal(preset * 33f, QualitySettings.shadowDistance);
		Assert.Equal(0.5f, Find("Music").audio.volume);
		Assert.Equal(GlobalData._BuildVersion, Text("UI/BeginPanel/Version"));
		Assert.Equal(GlobalData._BuildInfo, Text("UI/BeginPanel/Info"));
		Options("Video");
		Assert.Equal(name, Popup("UI/VideoSettings/GfxPreset").selection);
		W.Click("UI/VideoSettings/Cancel");
		Assert.Null(Find("UI/VideoSettings"));
		Options("Audio");
		Assert.Equal(0.4f, Slider("UI/AudioSettings/GlobalVolume").sliderValue);
		Assert.Equal("40 %", Text("UI/AudioSettings/GlobalVolume/Value"));
		Application.LoadLevel("intro");
		Assert.Equal(0f, QualitySettings.shadowDistance);
		Assert.Empty(Engine.exceptions);
	}

	// Selecting a named profile marks it; the name window ignores an empty name; deleting asks (the window pops in
	// by TweenReseter), No keeps everything, Yes removes the name and both save files of that profile only.
	[Fact]
	public void ProfilesSelectAndDeleteWithTheirSaves()
	{
		string d = Menu(() =>
		{
			PlayerPrefs.SetString("profileName0", "Ann"); PlayerPrefs.SetString("profileName1", "Bob"); PlayerPrefs.SetInt("selectedProfile", 0);
			foreach (string f in new[] { "profile0.xml", "profile1.xml", "Rprofile1.xml" }) File.WriteAllText(Path.Combine(Application.persistentDataPath, f), "x");
		});
		W.Click("UI/BeginPanel/Play"); W.Seconds(1);
		W.Click("UI/PlayPanel/Profiles"); W.Seconds(1);
		W.Click("UI/ProfilesPanel/Profile1");
		Assert.Equal(1, GameSettings.selectedProfile);
		Assert.Equal(Color.green, Find("UI/ProfilesPanel/Profile1/Label").GetComponent<UILabel>().color);
		Assert.Equal(Color.white, Find("UI/ProfilesPanel/Profile0/Label").GetComponent<UILabel>().color);

		W.Click("UI/ProfilesPanel/Profile2");
		W.Click("UI/NameWindow/OK");
		Assert.True(Find("UI/NameWindow"));
		W.Click("UI/NameWindow/Cancel");
		Assert.Null(Find("UI/NameWindow"));
		Assert.Equal("", PlayerPrefs.GetString("profileName2"));

		W.Click("UI/ProfilesPanel/Delete1");
		Transform win = Find("UI/AskPanel").transform.GetChild(0);
		Engine.Step();
		Assert.True(win.localScale.x < 0.6f);
		W.Seconds(1.1f);
		Assert.Equal(1f, win.localScale.x);
		Assert.Equal("Delete this profile and its saved game?", win.FindChild("question").GetComponent<UILabel>().text);
		Program.Click(Program.PathOf(win) + "/NoButton");
		Engine.Step();
		Assert.True(File.Exists(Path.Combine(d, "profile1.xml")));
		W.Click("UI/ProfilesPanel/Delete1");
		Program.Click(Program.PathOf(Find("UI/AskPanel").transform.GetChild(0)) + "/YesButton");
		Engine.Step();
		Assert.Equal(0, Find("UI/AskPanel").transform.childCount);
		Assert.False(File.Exists(Path.Combine(d, "profile1.xml")));
		Assert.False(File.Exists(Path.Combine(d, "Rprofile1.xml")));
		Assert.True(File.Exists(Path.Combine(d, "profile0.xml")));
		Assert.Equal("Empty", Text("UI/ProfilesPanel/Profile1/Label"));
		Assert.False(Find("UI/ProfilesPanel/Delete1").collider.enabled);
		Assert.Equal(-1, GameSettings.selectedProfile);
		Assert.Empty(Engine.exceptions);
	}

	// Options and play panels swap with the camera paths; the body flashes away for 3 s with the slow-mo sound
	// driving the spectrum FX; the door opens in options; News closes; Play is off without a profile; Back returns.
	[Fact]
	public void PanelsSwapWithFlashDoorAndBack()
	{
		Menu(() => { });
		Renderer body = Find("car_sport").GetComponentsInChildren<Renderer>().First(r => r.sharedMaterial.name.StartsWith("lakier"));
		Transform door = Find("car_sport").GetComponent<CarInfo>().doorModel.transform;
		W.Click("UI/BeginPanel/News/Close");
		Engine.Step();
		Assert.Null(Find("UI/BeginPanel/News"));
		W.Click("UI/BeginPanel/Options");
		Engine.Step();
		Assert.False(body.enabled);
		Assert.True(Find("MainScripts/slowMo").audio.isPlaying);
		Assert.Equal(0f, Camera.main.GetComponent<REDDOT_digitalInterference_PostProcess>().timeScale);
		W.Seconds(1.6f);
		Assert.Null(Find("UI/BeginPanel/Play"));
		Assert.True(Find("UI/OptionsPanel/Video"));
		Assert.NotEqual(0f, door.localEulerAngles.y);
		Assert.Equal(1f, Find("PathOptions").GetComponent<CameraPathAnimator>().percentage);
		W.Seconds(1.5f);
		Assert.True(body.enabled);
		W.Click("UI/OptionsPanel/Back"); W.Seconds(1);
		Assert.Null(Find("UI/OptionsPanel/Video"));
		W.Click("UI/BeginPanel/Play"); W.Seconds(1);
		Assert.False(W.Click("UI/PlayPanel/Play"));
		W.Click("UI/PlayPanel/Profiles"); W.Seconds(1);
		Assert.Null(Find("UI/PlayPanel/Play"));
		W.Click("UI/ProfilesPanel/Back"); W.Seconds(1);
		Assert.Null(Find("UI/ProfilesPanel"));
		W.Click("UI/PlayPanel/Back"); W.Seconds(1);
		Assert.True(Find("UI/BeginPanel/Play"));
		Assert.Null(Find("UI/PlayPanel/Play"));
		Assert.Empty(Engine.exceptions);
	}

	// Play shows the save's date and job (DES save, or plain with unlockSave), endless locked without its
	// counter; Career fades out and goes through the loading scene into the saved garage.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CareerShowsSaveAndRunsSavedGarageThroughLoading(bool unlocked)
	{
		try
		{
			Menu(() =>
			{
				PlayerPrefs.SetString("profileName0", "Ann"); PlayerPrefs.SetInt("selectedProfile", 0);
				PlayerPrefsX.SetBool("unlockSave", unlocked);
				WriteSave("profile0.xml", new DataContainer { saveTime = "2014-05-01 10:00:00", mission = 3, garage = "garaz2" }, !unlocked);
			});
			W.Click("UI/BeginPanel/Play"); W.Seconds(1);
			W.Click("UI/PlayPanel/Play");
			Assert.Equal("2014-05-01 10:00:00 Job #3", Text("UI/SavePanel/Career/Date"));
			Assert.Equal("Locked", Text("UI/SavePanel/Endless/Date"));
			Assert.False(W.Click("UI/SavePanel/Endless"));
			W.Click("UI/SavePanel/Career");
			W.Seconds(2.9f);
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.True(W.Until(() => Application.loadedLevelName == "loading", 10));
			Engine.Step();
			Assert.Equal("garaz2", Application.loadedLevelName);
			Assert.False(GlobalData.endlessMode);
			W.Seconds(1);
			Assert.Empty(Engine.exceptions);
		}
		finally { GlobalData.protect = true; }
	}

	static void WriteSave(string file, DataContainer data, bool des)
	{
		using Stream f = File.Create(Path.Combine(Application.persistentDataPath, file));
		DES k = DES.Create(); k.Key = k.IV = Encoding.UTF8.GetBytes("CHANGEME");
		using Stream s = des ? new CryptoStream(f, k.CreateEncryptor(), CryptoStreamMode.Write) : f;
		new XmlSerializer(typeof(DataContainer)).Serialize(s, data);
	}

	// The endless counter unlocks endless mode, which starts from no money in garaz3.
	[Fact]
	public void EndlessCounterUnlocksEndlessMode()
	{
		try
		{
			Menu(() => { PlayerPrefs.SetString("profileName0", "Ann"); PlayerPrefs.SetInt("selectedProfile", 0); PlayerPrefs.SetInt("endLessCounter", 4); });
			GlobalData.money = 500;
			W.Click("UI/BeginPanel/Play"); W.Seconds(1);
			W.Click("UI/PlayPanel/Play");
			Assert.Equal("No saved game", Text("UI/SavePanel/Career/Date"));
			Assert.Equal("Job #4", Text("UI/SavePanel/Endless/Date"));
			Assert.True(W.Click("UI/SavePanel/Endless"));
			Assert.True(GlobalData.endlessMode);
			Assert.Equal(0, GlobalData.money);
			Assert.True(W.Until(() => Application.loadedLevelName == "garaz3", 200));
			W.Seconds(1);
			Assert.Empty(Engine.exceptions);
		}
		finally { GlobalData.endlessMode = false; }
	}

	// Exit fades the music and the screen out, then quits.
	[Fact]
	public void ExitFadesOutThenQuits()
	{
		Menu(() => { });
		W.Click("UI/BeginPanel/Exit");
		W.Seconds(1.9f);
		Assert.False(Engine.quitRequested);
		W.Seconds(0.2f);
		Assert.True(Engine.quitRequested);
		Assert.Equal(0f, Find("Music").audio.volume, 2);
		Assert.Equal(1f, Camera.main.GetComponent<CameraFade>().currentScreenOverlayColor.a, 2);
	}
}
