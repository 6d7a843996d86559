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
	float fromVol, toVol, fromPitch, toPitch;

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
		if (!args.ContainsKey("includechildren") || (bool)args["includechildren"])
			foreach (Transform c in target.transform) { Hashtable a = new Hashtable(args); a["includechildren"] = true; ColorTo(c.gameObject, a); }
	}

	// Stops (and removes) every tween on target.
	public static void Stop(GameObject target)
	{
		if (!target) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish(false);
	}

	static void Launch(GameObject target, Hashtable args, string kind, string method)
	{
		if (!target) return;
		iTween t = target.AddComponent<iTween>();
		t.kind = kind; t.method = method; t.args = new Hashtable();
		foreach (DictionaryEntry e in args) t.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		t.delay = t.F("delay", 0f);
		t.time = t.F("time", 1f);
		t.local = t.args.ContainsKey("islocal") && (bool)t.args["islocal"];
	}

	float F(string key, float def) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : def; }

	Vector3 Vec(Vector3 cur, string whole)
	{
		if (args.ContainsKey(whole)) return (Vector3)args[whole];
		return new Vector3(F("x", cur.x), F("y", cur.y), F("z", cur.z));
	}

	void Begin()
	{
		started = true;
		foreach (iTween o in GetComponents<iTween>()) if (o != this && o.kind == kind && o.started && o.enabled) o.Finish(false);
		if (kind == "move")
		{
			Vector3 cur = local ? transform.localPosition : transform.position;
			fromV = cur; toV = Vec(cur, "position");
			if (method == "from") { Vector3 s = fromV; fromV = toV; toV = s; }
		}
		else if (kind == "scale") { fromV = transform.localScale; toV = Vec(fromV, "scale"); }
		else if (kind == "color")
		{
			mats = renderer ? renderer.materials : new Material[0];
			fromC = new Color[mats.Length]; toC = new Color[mats.Length];
			for (int i = 0; i < mats.Length; i++)
			{
				Color c = fromC[i] = mats[i].color;
				if (args.ContainsKey("color")) c = (Color)args["color"];
				toC[i] = new Color(F("r", c.r), F("g", c.g), F("b", c.b), F("a", c.a));
			}
		}
		else if (kind == "audio")
		{
			src = audio;
			if (src) { fromVol = src.volume; fromPitch = src.pitch; toVol = F("volume", fromVol); toPitch = F("pitch", fromPitch); }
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
		else if (kind == "audio" && src) { src.volume = fromVol + (toVol - fromVol) * e; src.pitch = fromPitch + (toPitch - fromPitch) * e; }
	}

	public void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay - 1e-4f) return;
		if (!started) Begin();
		float t = time > 0f && elapsed - delay < time - 1e-4f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(t);
		if (t >= 1f) Finish(true);
	}

	void Finish(bool complete)
	{
		enabled = false;
		kind = null;
		Destroy(this);
		if (!complete || !args.ContainsKey("oncomplete")) return;
		GameObject to = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
		if (args.ContainsKey("oncompleteparams")) to.SendMessage(args["oncomplete"].ToString(), args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else to.SendMessage(args["oncomplete"].ToString(), SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(string type, float t)
	{
		switch (type.ToLowerInvariant())
		{
			case "linear": return t;
			case "easeinoutsine": return easeInOutSine(0f, 1f, t);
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
