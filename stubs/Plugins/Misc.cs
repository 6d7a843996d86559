// Stand-in for small outside assets the scripts call: PlayerPrefsX, ColorHSV, CameraFade, HighlightableObject,
// MyLog, SmoothFollow, CameraPathAnimator and the image effects SSAOEffect and REDDOT_digitalInterference_PostProcess (plain state).
using UnityEngine;

// Bools (1/0) and ints over PlayerPrefs.
public static class PlayerPrefsX
{
	public static void SetBool(string name, bool value) { PlayerPrefs.SetInt(name, value ? 1 : 0); }
	public static bool GetBool(string name) { return PlayerPrefs.GetInt(name) == 1; }
	public static bool GetBool(string name, bool defaultValue) { return PlayerPrefs.HasKey(name) ? GetBool(name) : defaultValue; }
	public static int GetInt(string name, int defaultValue) { return PlayerPrefs.GetInt(name, defaultValue); }
}

// An opaque colour as hue (degrees), saturation and value.
public struct ColorHSV
{
	public float h, s, v;

	public ColorHSV(float h, float s, float v) { this.h = h; this.s = s; this.v = v; }

	public Color ToColor()
	{
		float hh = ((h % 360f) + 360f) % 360f / 60f;
		int sector = (int)hh % 6;
		float f = hh - Mathf.Floor(hh), p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
		switch (sector)
		{
			case 0: return new Color(v, t, p);
			case 1: return new Color(q, v, p);
			case 2: return new Color(p, v, t);
			case 3: return new Color(p, q, v);
			case 4: return new Color(t, p, v);
			default: return new Color(v, p, q);
		}
	}
}

// A screen overlay colour on the main camera: StartFade lerps it to a new colour over the given time;
// FadeComplete is true when no fade is running.
public class CameraFade : MonoBehaviour
{
	public Color currentScreenOverlayColor = new Color(0f, 0f, 0f, 0f);
	Color mFrom, mTarget;
	float mTime, mDuration;
	public bool FadeComplete = true;

	public void SetScreenOverlayColor(Color color)
	{
		currentScreenOverlayColor = color;
		FadeComplete = true;
	}

	public void StartFade(Color newScreenOverlayColor, float fadeDuration)
	{
		mFrom = currentScreenOverlayColor;
		mTarget = newScreenOverlayColor;
		mDuration = fadeDuration;
		mTime = 0f;
		FadeComplete = false;
	}

	public void Update()
	{
		if (FadeComplete) return;
		mTime += Time.deltaTime;
		currentScreenOverlayColor = Color.Lerp(mFrom, mTarget, mTime / mDuration);
		if (mTime >= mDuration - 1e-4f) { currentScreenOverlayColor = mTarget; FadeComplete = true; }
	}
}

// Highlight state: On(color) highlights for the frame it is called in; the constant highlight is switched
// on and off (fading over 0.25 s, or at once); Off ends both. highlighted tells the last frame's state (nothing is drawn).
public class HighlightableObject : MonoBehaviour
{
	public bool highlighted;
	public float constantValue;
	bool mOnce, mConstant;

	public void ReinitMaterials() { }
	public void On(Color color) { mOnce = true; }
	public void ConstantSwitch() { mConstant = !mConstant; }
	public void ConstantSwitchImmediate() { mConstant = !mConstant; constantValue = mConstant ? 1f : 0f; }
	public void Off() { mOnce = false; mConstant = false; constantValue = 0f; }

	public void LateUpdate()
	{
		constantValue = Mathf.MoveTowards(constantValue, mConstant ? 1f : 0f, Time.deltaTime / 0.25f);
		highlighted = mOnce || constantValue > 0f;
		mOnce = false;
	}
}

// The in-game log console: switchConsole shows or hides it.
public static class MyLog
{
	public static bool consoleVisible;
	public static void switchConsole() { consoleVisible = !consoleVisible; }
}

// Keeps its object behind target at distance and height, turning and rising with damping.
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	const float distance = 10f, height = 5f, heightDamping = 2f, rotationDamping = 3f;

	public void LateUpdate()
	{
		if (!target) return;
		float angle = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, rotationDamping * Time.deltaTime);
		float y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);
		Vector3 pos = target.position - Quaternion.Euler(0f, angle, 0f) * Vector3.forward * distance;
		pos.y = y;
		transform.position = pos;
		transform.rotation = Quaternion.LookRotation(target.position - pos);
	}
}

// A camera path animation (the menu's): Play runs its position (percentage 0..1) over pathTime, forward in mode 0 and
// back in mode 1, until an end or Pause. Messages: Play, Pause, ChangeMode(int).
public class CameraPathAnimator : MonoBehaviour
{
	const float pathTime = 1.5f;
	public float percentage;
	public int mode;
	public bool isPlaying;

	public void Play() { isPlaying = true; }
	public void Pause() { isPlaying = false; }
	public void ChangeMode(int m) { mode = m; }

	public void Update()
	{
		if (!isPlaying) return;
		percentage = Mathf.Clamp01(percentage + (mode == 1 ? -1f : 1f) * Time.deltaTime / pathTime);
		if (percentage == (mode == 1 ? 0f : 1f)) isPlaying = false;
	}
}

public class SSAOEffect : MonoBehaviour
{
	public float m_MinZ = 0.01f;
}

public class REDDOT_digitalInterference_PostProcess : MonoBehaviour
{
	public float timeScale = 1f;
}
