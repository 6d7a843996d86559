using System;
using System.IO;
using UnityEngine;
using Xunit;

// Tiny shared test helpers: a fresh world on its own temp save folder, and stepping until something holds.
public static class W
{
	public static string NewDir()
	{
		string d = Path.Combine(Path.GetTempPath(), "garage-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}

	public static string Start() { string d = NewDir(); Scenes.Start(d); return d; }

	// Steps frames until cond holds; false if it did not within max frames.
	public static bool Until(Func<bool> cond, int max = 2000)
	{
		for (int i = 0; i < max; i++) { if (cond()) return true; Engine.Step(); }
		return cond();
	}

	public static void Seconds(float s) { Engine.Step((int)Math.Ceiling(s / 0.02f)); }

	public static bool Click(string path) { return Program.Click(path); }

	// A fresh world with profile 0 selected (the PlayerPrefs keys MenuControl sets), booted; prefs sets more keys first.
	public static string Profile(Action prefs = null)
	{
		string d = NewDir();
		Engine.Reset(d);
		PlayerPrefs.SetString("profileName0", "Joe");
		PlayerPrefs.SetInt("selectedProfile", 0);
		if (prefs != null) prefs();
		PlayerPrefs.Save();
		GlobalData.protect = true; GlobalData.endlessMode = GlobalData.restart = false;
		Scenes.Start(d);
		Engine.Step();
		return d;
	}

	// The profile's garage as Play starts it (a new profile: mission 0, the tutorial), set up by GameplayScript.Init.
	public static void Garage()
	{
		Application.LoadLevel("garaz1");
		Engine.Step();
		Xunit.Assert.True(Until(() => GameScript.sceneInitiated && GameScript.Get().CarLoaded()));
	}

	// The developer panel's mission loader (DevButton loadMission -> GameplayScript.LoadMission): the job saved, the
	// garage reloaded through the loading scene.
	public static void Mission(int no)
	{
		Program.Command("type UI Root/DevPanel/MissionInput " + no);
		Click("UI Root/DevPanel/Dev loadMission");
		Xunit.Assert.True(Until(() => Application.loadedLevelName == "loading"));
		Xunit.Assert.True(Until(() => Application.loadedLevelName.StartsWith("garaz") && GameScript.sceneInitiated && GameScript.Get().CarLoaded()));
	}

	// A fresh world stepped into the menu, its begin panel up.
	public static string Menu()
	{
		string d = Start();
		Until(() => Application.loadedLevelName == "menu");
		Seconds(2);
		return d;
	}
}

public class BootTests
{
	[Fact]
	public void BootAppliesSavedSettingsThenIntroPlaysIntoMenu()
	{
		string d = W.NewDir();
		Engine.Reset(d);
		PlayerPrefs.SetFloat("_audioGlobal", 0.25f);
		PlayerPrefs.SetInt("_aa", 4);
		PlayerPrefs.Save();

		Scenes.Start(d);
		Assert.Equal("boot", Application.loadedLevelName);
		Engine.Step();
		Assert.Equal("intro", Application.loadedLevelName);
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.Equal(4, QualitySettings.antiAliasing);
		Assert.True(GameSettings.settingsLoaded);

		W.Seconds(3);
		Assert.Equal("intro", Application.loadedLevelName); // the 4 s movie still plays
		Assert.True(W.Until(() => Application.loadedLevelName == "menu", 500));
		W.Seconds(2);
		Assert.True(GameObject.Find("UI/BeginPanel/Play"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void EscapeSkipsTheIntro()
	{
		W.Start();
		Engine.Step();
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		W.Seconds(2.1f);
		Engine.Step();
		Assert.Equal("menu", Application.loadedLevelName);
	}
}

public class MenuProfileTests
{
	[Fact]
	public void NewProfileIsNamedSelectedAndUnlocksPlay()
	{
		W.Menu();
		W.Click("UI/BeginPanel/Play");
		W.Seconds(1);
		Assert.False(W.Click("UI/PlayPanel/Play")); // no profile yet
		W.Click("UI/PlayPanel/Profiles");
		W.Click("UI/ProfilesPanel/Profile0");
		GameObject.Find("UI/NameWindow/Input").GetComponent<UIInput>().text = "Joe";
		W.Click("UI/NameWindow/OK");
		Assert.Null(GameObject.Find("UI/NameWindow"));
		Assert.Equal("Joe", PlayerPrefs.GetString("profileName0"));
		Assert.Equal(0, GameSettings.selectedProfile);
		Assert.Equal("Joe", GameObject.Find("UI/ProfilesPanel/Profile0/Label").GetComponent<UILabel>().text);
		W.Click("UI/ProfilesPanel/Back");
		W.Seconds(1);
		Assert.True(W.Click("UI/PlayPanel/Play"));
		Assert.Equal("No saved game", GameObject.Find("UI/SavePanel/Career/Date").GetComponent<UILabel>().text);
		Assert.Empty(Engine.exceptions);
	}
}
