// Stand-in for the NGUI UI package (outside asset): the widgets and helpers the scripts call, as plain state (nothing drawn).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIButton : MonoBehaviour
{
}

// The slider's value 0..1; the foreground is the bar that shows it.
public class UISlider : MonoBehaviour
{
	public Transform foreground;
	float mValue = 1f;
	public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

// The list's items and the selected one; textLabel shows the selection.
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public UILabel textLabel;
	public float textScale = 1f;
	string mSelection;
	public string selection { get { return mSelection; } set { mSelection = value; if (textLabel) textLabel.text = value; } }
	public int GetItemIndex { get { return items.IndexOf(mSelection); } }
	public void SetItemByIndex(int index) { if (index >= 0 && index < items.Count) selection = items[index]; }
}

// A text field; the host types by setting text.
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public bool selected;
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; if (label) label.text = mText; } }
}

// Lays its active children out in a row of 200-wide cells, in name order, on Start and whenever repositionNow is set.
public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	public void Start() { Reposition(); }
	public void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) if (t.gameObject.activeSelf) list.Add(t);
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(i * 200f, 0f, list[i].localPosition.z);
	}
}

// The project's table variant: laid out as the grid is.
public class UITablePositioned : UIGrid
{
}

// A scrolled list: ResetDarek scrolls back to where it started.
public class UIDraggablePanel : MonoBehaviour
{
	Vector3 mStart;
	public void Awake() { mStart = transform.localPosition; }
	public void ResetDarek() { transform.localPosition = mStart; }
}

// Receives the OnClick message that a click sends to its object and calls the delegate.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l ? l : go.AddComponent<UIEventListener>();
	}
}

// Key/value text of the current language, from Resources/<language>.txt ("key = value" lines); the first instance lives on across scenes.
public class Localization : MonoBehaviour
{
	static Localization mInstance;
	const string startingLanguage = "English";
	public TextAsset[] languages;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			if (mInstance.mLanguage == null) mInstance.Awake();
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null) { mInstance = this; DontDestroyOnLoad(gameObject); }
		else if (mInstance != this) { Destroy(gameObject); return; }
		if (languages == null || languages.Length == 0) languages = new TextAsset[] { Resources.Load(startingLanguage, typeof(TextAsset)) as TextAsset };
		if (mLanguage == null) currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
		if (mLanguage == null) currentLanguage = startingLanguage;
	}

	void OnDestroy() { if (mInstance == this) mInstance = null; }

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			TextAsset asset = null;
			if (languages != null) foreach (TextAsset t in languages) if (t && t.name == value) asset = t;
			if (!asset) asset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
			if (!asset) return;
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
			mDictionary.Clear();
			foreach (string raw in asset.text.Split('\n'))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.StartsWith("//") || eq < 1) continue;
				mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
			foreach (UILocalize l in Object.FindObjectsOfType(typeof(UILocalize))) l.gameObject.SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	public int currentLanguageInt
	{
		get { for (int i = 0; i < languages.Length; i++) if (languages[i] && languages[i].name == mLanguage) return i; return 0; }
		set { if (value >= 0 && value < languages.Length && languages[value]) currentLanguage = languages[value].name; }
	}

	public string Get(string key)
	{
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static string Localize(string key) { return instance.Get(key); }
}

// Sets its UILabel's text from Localization on Start, OnEnable and each language change.
public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void Start() { mStarted = true; OnLocalize(Localization.instance); }
	void OnEnable() { if (mStarted) OnLocalize(Localization.instance); }

	void OnLocalize(Localization loc)
	{
		UILabel lbl = GetComponent<UILabel>();
		if (lbl && !string.IsNullOrEmpty(key)) lbl.text = loc.Get(key);
	}
}

public static class NGUITools
{
	// Instantiates prefab under parent, at its origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go && parent)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Activating also wakes the children when none of them is active (as after SetActiveRecursively(false)).
	public static void SetActive(GameObject go, bool state)
	{
		if (!go) return;
		go.SetActive(state);
		if (!state) return;
		foreach (Transform c in go.transform) if (c.gameObject.activeSelf) return;
		foreach (Transform c in go.transform) SetActive(c.gameObject, true);
	}

	// Detaches first, so the object is out of its parent's layout at once.
	public static void Destroy(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go) go.transform.parent = null;
		if (obj) Object.Destroy(obj);
	}
}

// A tween over Time: factor runs 0..1 over 1 s (forward) or back, then the tween disables itself.
public abstract class UITweener : MonoBehaviour
{
	float mFactor, mDir = 1f;

	public void Reset() { mFactor = mDir < 0f ? 1f : 0f; Apply(mFactor); }

	public void Play(bool forward)
	{
		mDir = forward ? 1f : -1f;
		enabled = true;
	}

	public void Update()
	{
		mFactor = Mathf.Clamp01(mFactor + mDir * Time.deltaTime);
		if (mFactor > 0.9999f) mFactor = 1f; else if (mFactor < 1e-4f) mFactor = 0f;
		Apply(mFactor);
		if (mFactor == (mDir > 0f ? 1f : 0f)) enabled = false;
	}

	protected virtual void Apply(float f) { }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	protected override void Apply(float f) { transform.localScale = Vector3.Lerp(from, Vector3.one, f); }
}

// Only looked up by the scripts (no scene has one), so it tweens nothing.
public class TweenAlpha : UITweener
{
}

// Fades its UIPanel in, or out and then deactivates the panel's content (the children it had active), so that the
// panel itself still receives the next FadeUp message; FadeUp wakes that content first. A newer fade ends an older one.
public class UIPanelAlpha : MonoBehaviour
{
	const float duration = 0.5f;
	int mRun;
	List<GameObject> mHidden = new List<GameObject>();

	public IEnumerator FadeUp() { return Fade(1f); }
	public IEnumerator FadeDown() { return Fade(0f); }

	IEnumerator Fade(float target)
	{
		int run = ++mRun;
		if (target > 0f) { foreach (GameObject go in mHidden) if (go) go.SetActive(true); mHidden.Clear(); }
		UIPanel p = GetComponent<UIPanel>();
		float start = p.alpha, t = 0f;
		while (t < duration - 1e-4f)
		{
			yield return null;
			if (run != mRun) yield break;
			t += Time.deltaTime;
			p.alpha = Mathf.Lerp(start, target, t / duration);
		}
		p.alpha = target;
		if (target == 0f) foreach (Transform c in transform) if (c.gameObject.activeSelf) { mHidden.Add(c.gameObject); c.gameObject.SetActive(false); }
	}
}
