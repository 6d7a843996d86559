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

	public static void Click(string path) { GameObject.Find(path).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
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
