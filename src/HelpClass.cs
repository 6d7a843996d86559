// Small helpers the scripts share.
using UnityEngine;

public class HelpClass
{
	public static Vector3 perlinrandom;
	static AudioSource source2D;

	// Moves value toward target by at most speed per second.
	public static float FloatGoTo(float value, float target, float speed)
	{
		return Mathf.MoveTowards(value, target, speed * Time.deltaTime);
	}

	// Plays a clip on a shared 2D source kept over scene loads.
	public static void PlayAudioClip2D(AudioClip clip, float volume, float pitch)
	{
		if (!clip) return;
		if (!source2D)
		{
			GameObject go = new GameObject("Audio 2D");
			Object.DontDestroyOnLoad(go);
			source2D = go.AddComponent<AudioSource>();
		}
		source2D.pitch = pitch;
		source2D.PlayOneShot(clip, volume * GameSettings.audioSfx);
	}

	// A screen rectangle from fractions of the screen.
	public static Rect ScrRect(float x, float y, float w, float h)
	{
		return new Rect(x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height);
	}

	public static bool InRange(float value, float target, float range)
	{
		return Mathf.Abs(value - target) <= range;
	}

	// Head-bob: a smooth offset of about -1..1 per axis, drifting at speed over time.
	public static Vector3 Noise(float speed)
	{
		float t = Time.time * speed;
		return new Vector3(Mathf.PerlinNoise(perlinrandom.x + t, 0) - 0.5f, Mathf.PerlinNoise(perlinrandom.y + t, 1) - 0.5f, Mathf.PerlinNoise(perlinrandom.z + t, 2) - 0.5f) * 2;
	}
}
