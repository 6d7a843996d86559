// Stand-in for the iTween tweening library (outside asset): each tween is an iTween component on its target that
// waits "delay" then reaches its target over "time" with the named ease, one tween per kind and object at a time.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind, method;
	Hashtable args;
	float elapsed, delay, time = 1f;
	bool started, local;
	Vector3 fromV, toV;
	Color[] fromC, toC;
	Material[] mats;
	AudioSource src;
	float fromVol, toVol;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", "from"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, "audio", "to"); }

	// Colours every material of the renderers of target and its children.
	public static void ColorTo(GameObject target, Hashtable args)
	{
		if (!target) return;
		Launch(target, args, "color", "to");
		foreach (Transform c in target.transform) ColorTo(c.gameObject, args);
	}

	// Stops (and removes) every tween on target.
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish();
	}

	// args come from Hash (keys in lower case).
	static void Launch(GameObject target, Hashtable args, string kind, string method)
	{
		if (!target) return;
		iTween t = target.AddComponent<iTween>();
		// Only delay, time and islocal are read here, plus each kind's target keys when the tween
		// starts; iTween's callbacks such as oncomplete, its looptype and its speed have no effect
		// in this stub.
		t.kind = kind; t.method = method; t.args = args;
		t.delay = t.F("delay", 0f);
		t.time = t.F("time", 1f);
		t.local = args.ContainsKey("islocal") && (bool)args["islocal"];
	}

	float F(string key, float def) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : def; }

	void Begin()
	{
		started = true;
		foreach (iTween o in gameObject.GetComponents<iTween>()) if (o != this && o.kind == kind && o.started && o.enabled) o.Finish();
		if (kind == "move")
		{
			// Only a Vector3 under position is read; iTween also accepts a Transform there, or
			// separate x, y and z values, and this stub reads neither.
			fromV = local ? transform.localPosition : transform.position; toV = (Vector3)args["position"];
			if (method == "from") { Vector3 s = fromV; fromV = toV; toV = s; }
		}
		else if (kind == "scale") { fromV = transform.localScale; toV = new Vector3(F("x", fromV.x), F("y", fromV.y), F("z", fromV.z)); }
		else if (kind == "color")
		{
			mats = renderer ? renderer.materials : new Material[0];
			fromC = new Color[mats.Length]; toC = new Color[mats.Length];
			for (int i = 0; i < mats.Length; i++)
			{
				Color c = fromC[i] = mats[i].color;
				toC[i] = new Color(F("r", c.r), F("g", c.g), F("b", c.b), F("a", c.a));
			}
		}
		else if (kind == "audio")
		{
			src = audio;
			if (src) { fromVol = src.volume; toVol = F("volume", fromVol); }
		}
	}

	void Apply(float t)
	{
		float e = Ease(args.ContainsKey("easetype") ? args["easetype"].ToString() : "easeOutExpo", t);
		if (kind == "move")
		{
			Vector3 p = fromV + (toV - fromV) * e;
			if (local) transform.localPosition = p; else transform.position = p;
		}
		else if (kind == "scale") transform.localScale = fromV + (toV - fromV) * e;
		else if (kind == "color") for (int i = 0; i < mats.Length; i++) mats[i].color = fromC[i] + (toC[i] - fromC[i]) * e;
		else if (kind == "audio" && src) src.volume = fromVol + (toVol - fromVol) * e;
	}

	public void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay - 1e-4f) return;
		if (!started) Begin();
		float t = elapsed - delay < time - 1e-4f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(t);
		if (t >= 1f) Finish();
	}

	void Finish()
	{
		enabled = false;
		Destroy(this);
	}

	static float Ease(string type, float t)
	{
		// Any ease name other than linear and spring gives the easeOutExpo curve here, whereas
		// iTween has its own curve for each of its ease types, easeInOutSine among them.
		switch (type.ToLowerInvariant())
		{
			case "linear": return t;
			// A damped overshoot that settles on the target.
			case "spring": return 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * (1f - t) * (1f - t);
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	public static float easeInOutSine(float start, float end, float value)
	{
		return start - (end - start) * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1f);
	}
}
