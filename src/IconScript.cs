/*
 * Drives a world-space clickable icon that fades in a marker when the main camera is within dist
 * and expands into its full graphic while the pointer is over it and the marker is wanted. Awake
 * finds the child objects, registers certain icons with GameScript and hides everything instantly.
 * Update then compares the camera distance each frame, and it clears mouseOver, so mouseOver must
 * be set again on every frame that the pointer stays over the icon. Click toggles linked icons and
 * sends a message. The On and Off coroutines wait until Awake has finished, and perma makes
 * Switch, On and Off do nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class IconScript : MonoBehaviour {

	/// <summary>
	/// Camera distance, in world units, at or below which the marker is shown.
	/// </summary>
	public float	dist = 2f;
	private bool	on = true;
	private bool	lastOn = true;
	private bool	perma = false;
	private bool	initiated = false;
	
	private bool	switched;
	
	private GameObject gfx;
	private GameObject col;
	private GameObject markerGfx;
	private GameObject textGfx;
	
	private Vector3 initialScale;
	
	public Transform autoParentTo;
	public GameObject sendClickTo;
	public string sendMsg;
	public int sendMsgParam;
	public IconScript enableIcon;
	public IconScript enableIcon2;
	
	public string localizeKey;
	public bool startDisabled;
	
	public bool mouseOver;
	private Transform camPos;
	/// <summary>
	/// Starts far out of range, so the first Update fades out rather than showing the marker.
	/// </summary>
	private float distance = 99;
	private bool show;
	private bool showmarker;
	private Vector3 orgScale;
	private Vector3 orgPos;
	
	private AudioClip sfxShow;
	private AudioClip sfxHide;
	private AudioClip sfxClick;
	
	private GameScript gameScript;
	
	virtual public void SetPerma(bool b) {
		perma = b;
	}
	
	virtual public bool CanRaycastClick() {
		return showmarker || show;
	}
	
	private bool showedMarker = true;
	
	/// <summary>
	/// Seconds left during which clicks are ignored; Update counts it down to zero.
	/// </summary>
	private float delayBlock;
	
	virtual public void Click() {
		
		if (!gameScript.allowIcons || forceHide) return;
		
		// A second click within 0.1 seconds is dropped.
		if (delayBlock > 0) return;
		delayBlock = 0.1f;
		
		if (sendMsg != "SwitchDoor" && sendMsg != "SwitchHood") HelpClass.PlayAudioClip2D(sfxClick,1.0f,1.0f);
		
		// Linked icons follow the new toggle state, and their lastOn is set so that
		// SwitchWithMemory later restores that state.
		switched = !switched;
				
		if (enableIcon) {
			enableIcon.Switch(switched);
			enableIcon.lastOn = switched;
		}
		
		if (enableIcon2) {
			enableIcon2.Switch(switched);
			enableIcon2.lastOn = switched;
		}
		
		// With a target, an empty sendMsg broadcasts "Action"; otherwise sendMsg is broadcast with
		// sendMsgParam. Without a target, sendMsg goes only to MainScripts, and nothing is sent
		// when it is empty.
		if (sendClickTo) {
			if (sendMsg == string.Empty) sendClickTo.BroadcastMessage("Action", SendMessageOptions.DontRequireReceiver);
			if (sendMsg != string.Empty) sendClickTo.BroadcastMessage(sendMsg, sendMsgParam,SendMessageOptions.DontRequireReceiver);
		} else {
			if (sendMsg != string.Empty) GameObject.Find("MainScripts").SendMessage(sendMsg,sendMsgParam,SendMessageOptions.DontRequireReceiver);
		}
	}

	virtual public void Awake() {

		gameScript = (GameScript)GameObject.Find("MainScripts").GetComponent(typeof(GameScript));
		
		// assign gui icons here!
		
		if (gameScript) {
			if (sendMsg == "SwitchDoor") gameScript.doorIcon = this;
			if (sendMsg == "SwitchHood") gameScript.hoodIcon = this;
			if (sendMsg == "UnmountMode" && sendMsgParam == 6) gameScript.underIcon = this;
			if (sendMsg == "UnmountMode" && sendMsgParam == 7) gameScript.underEngineIcon = this;
		}
				
		sfxShow = (AudioClip)Resources.Load("iconShow2",typeof(AudioClip));
		sfxHide = (AudioClip)Resources.Load("iconHide",typeof(AudioClip));
		sfxClick = (AudioClip)Resources.Load("iconClick2",typeof(AudioClip));
		
		if (autoParentTo) transform.parent = autoParentTo;
		
		initialScale = transform.localScale;
		
		// Expects children named Gfx, MarkerGfx and Collider, plus a Text child under Gfx.
		gfx = transform.FindChild("Gfx").gameObject;
		markerGfx = transform.FindChild("MarkerGfx").gameObject;
		col = transform.FindChild("Collider").gameObject;
		textGfx = gfx.transform.FindChild("Text").gameObject;
				
		orgScale = gfx.transform.localScale;
		orgPos = gfx.transform.position;
				
		Hide(true);
		HideMarker(true);
		
		if (Camera.main) camPos = Camera.main.transform;
		
		// translate text here
		if (localizeKey != string.Empty) ((UILocalize)textGfx.GetComponent(typeof(UILocalize))).key = localizeKey;
		
		// Lets On and Off coroutines that were started before Awake went on proceed.
		initiated = true;
		
		if (startDisabled) {
			lastOn = false;
			Switch(false);
		} 
	}
	
	virtual public void OnDrawGizmos() {
		Gizmos.color = Color.green;
		
		Gizmos.DrawCube(transform.position,new Vector3(0.05f,0.05f,0.05f));
	}
	
	virtual public void HideMarker(bool instant) {
		
		showmarker = false;
		
		// showedMarker records whether the marker is faded in, so a fade is not restarted on every
		// frame; showmarker still records the wanted state.
		if (!showedMarker) return;
		
		showedMarker = false;
		
		if (instant) {
			Color c;
			c = markerGfx.renderer.material.color;
			c.a = 0;
			markerGfx.renderer.material.color = c;
		} else {
			iTween.ColorTo(markerGfx
			,iTween.Hash("a",0f
			,"easeType","spring"
			,"loopType","none"
			,"delay",0
			,"time",0.5f)
			);
		}
	}
	
	virtual public void ShowMarker() {
		
		showmarker = true;
		
		// The marker stays faded out while the full graphic is shown.
		if (show) return;
		
		if (showedMarker) return;
		
		showedMarker = true;
		
		iTween.ColorTo(markerGfx
		,iTween.Hash("a",1f
		,"easeType","spring"
		,"loopType","none"
		,"delay",0
		,"time",0.5f)
		);
	}
	
	virtual public void Show() {
		
		HideMarker(false);
		
		if (show) return;
		
		HelpClass.PlayAudioClip2D(sfxShow,1.0f,1.0f);
		
		iTween.ScaleTo(gfx
		,iTween.Hash("x",orgScale.x
		,"y",orgScale.y
		,"easeType","spring"
		,"loopType","none"
		,"delay",0
		,"time",0.5f)
		);
		
		iTween.ColorTo(gfx
		,iTween.Hash("a",1f
		,"easeType","spring"
		,"loopType","none"
		,"delay",0
		,"time",0.5f)
		);
		
		((UIPanel)gfx.GetComponent(typeof(UIPanel))).alpha = 1.0f;
		
		iTween.ScaleTo(col
		,iTween.Hash("x",1
		,"y",1
		,"easeType","spring"
		,"loopType","none"
		,"delay",0
		,"time",0.5f)
		);
		
		show = true;
	}
	
	virtual public void Hide(bool instant) {
		
		// A non-instant Hide of an already hidden icon does nothing; an instant Hide always
		// applies.
		if (!show && !instant) return;
		
		if (instant) {
			gfx.transform.localScale = new Vector3(0.001f,0.001f,orgScale.z);
			Color c;
			c = gfx.renderer.material.color;
			c.a = 0;
			gfx.renderer.material.color = c;
			((UIPanel)gfx.GetComponent(typeof(UIPanel))).alpha = 0;
			
			// The collider shrinks to 0.35 rather than to zero, so a smaller hit area remains.
			iTween.ScaleTo(col
			,iTween.Hash("x",0.35f
			,"y",0.35f
			,"easeType","linear"
			,"loopType","none"
			,"delay",0
			,"time",0.25f)
			);
		} else {
			HelpClass.PlayAudioClip2D(sfxHide,1.0f,1.0f);
			
			iTween.ScaleTo(gfx
			,iTween.Hash("x",0.001f
			,"y",0.001f
			,"easeType","linear"
			,"loopType","none"
			,"delay",0
			,"time",0.25f)
			);
		
			iTween.ColorTo(gfx
			,iTween.Hash("a",0f
			,"easeType","spring"
			,"loopType","none"
			,"delay",0
			,"time",0.2f)
			);
			
			((UIPanel)gfx.GetComponent(typeof(UIPanel))).alpha = 0;
		
			iTween.ScaleTo(col
			,iTween.Hash("x",0.35f
			,"y",0.35f
			,"easeType","linear"
			,"loopType","none"
			,"delay",0
			,"time",0.25f)
			);
		}
		
		show = false;
	}
	
	virtual public void Switch(bool b) {
		
		if (perma) return;
		
		if (b) StartCoroutine(On());
		else StartCoroutine(Off());
	}
	
	/// <summary>
	/// Turning off remembers lastOn as true only when the icon was on. Turning on restores the icon
	/// only if lastOn is true, so an icon that was already off stays off.
	/// </summary>
	virtual public void SwitchWithMemory(bool b) {
		
		if (perma) return;
		
		if (b) {
			if (lastOn) StartCoroutine(On());
		} else {
			if (!on) return;
			lastOn = on;
			StartCoroutine(Off());
		}
	}
	
	virtual public IEnumerator Off() {
		if (perma) yield break;
		while (!initiated) yield return null;
		HideMarker(true);
		markerGfx.SetActiveRecursively(false);
		col.SetActiveRecursively(false);
		gfx.SetActiveRecursively(false);
		on = false;
	}
	
	virtual public IEnumerator OnWithDelay(float delay) {
		if (perma) yield break;
		yield return new WaitForSeconds(delay);
		StartCoroutine(On());
	}
	
	virtual public IEnumerator On() {
		if (perma) yield break;
		while (!initiated) yield return null;
		markerGfx.SetActiveRecursively(true);
		col.SetActiveRecursively(true);
		gfx.SetActiveRecursively(true);
		on = true;
	}
	
	private bool forceHide = false;
	
	/// <summary>
	/// Clearing the flag fades the marker in straight away; Update fades it out again if the camera
	/// is out of range.
	/// </summary>
	virtual public void ForceHide(bool b) {
		if (b) {
			HideMarker(false);
			Hide(false);
			forceHide = true;
		} else {
			ShowMarker();
			forceHide = false;
		}
	}
	
	virtual public void Update () {
		if (delayBlock > 0) delayBlock -= Time.deltaTime;
		delayBlock = Mathf.Clamp01(delayBlock);
		// Off or force-hidden icons skip the show and hide logic and the scaling.
		if (!on) return;
		if (forceHide) return;

		if (distance <= dist && gameScript.allowIcons) ShowMarker();
		if (distance > dist) HideMarker(false);
		if (!gameScript.allowIcons) HideMarker(false);
		
		
		// The full graphic opens only while the marker is wanted, so it needs both range and
		// allowIcons.
		if (mouseOver && showmarker) Show();
		else Hide(false);

		// distance is updated after the checks above, so those checks use the previous frame's
		// value.
		Vector3 camPosCur = camPos.position;
		distance = Vector3.Distance(camPosCur,transform.position);
		
		// The lerp factor is min(2, d) × 0.5: d = 0 gives 0.2 × initialScale, d = 1 gives 0.6 ×,
		// and d ≥ 2 gives full size.
		transform.localScale = Vector3.Lerp(initialScale*0.2f,initialScale,Mathf.Min(2,distance)*0.5f);
			
		mouseOver = false;
	}
}
