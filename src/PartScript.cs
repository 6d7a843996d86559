/*
 * Represents one removable car part and runs its unmount and mount cycle. A click goes to Action
 * (or ActionAutomatic for an automatic mount), which hands the part to GameScript and the
 * Inventory. Update then adds up the mountState of the MountObjects and starts Hide when the total
 * is 0, or ShowMounted when it equals their count. Hide and ShowMounted move the part with iTween,
 * swap its shaders and layer, change the unblockValue of the linked parts and add or remove the
 * inventory item. The flags unmounted, mountMode and replacedShader, plus bakPos, carry state
 * between these calls and frames.
 */
using UnityEngine;
using System.Collections;
#pragma warning disable 109

[System.Serializable]
[AddComponentMenu("CMS/PartScript")]
public class PartScript : MonoBehaviour
{
public int price = 100;
public string path;
public int id = -1;
/// <summary>
/// Starts at -1. SetCondition clamps it to 0..1, and IsRepaired counts 0.8 or more as repaired.
/// </summary>
public float condition = -1;

/// <summary>
/// The condition shown to the player. Update moves it toward targetConditionAfterExamine each
/// frame, and IsExamined compares it with condition.
/// </summary>
public float showCondition = -1;
public float targetConditionAfterExamine = -1;

public string text;
public bool oneClickUnmount;
public MountObject[] MountObjects;

/// <summary>
/// Hide calls UnBlockAdd(-amount) on each listed part and ShowMounted calls UnBlockAdd(+amount).
/// Awake also registers this part in each listed part's blockedBy.
/// </summary>
public  PartScript[] unblockOnUnmount;
public  float unblockAmount = 1;

public bool unblockLookup;
/// <summary>
/// Used only when unblockLookup is true. It is indexed in step with unblockOnUnmount, so it needs
/// at least as many entries.
/// </summary>
public  float[] unblockAmountLookup;


public bool canBeUnmount;
public GameObject[] enableOnUnmount;

/// <summary>
/// A boxed Vector3 holding the local position, saved by Hide and HideBySavegame. ShowMountAnimation
/// unboxes it, so one of those two must have run first.
/// </summary>
private System.Object bakPos;

private bool showConditionMode;

[HideInInspector]
public   float vol = 0;

protected HighlightableObject ho;

private Vector3 unmountVector = Vector3.zero;
public direction unmountDirection = direction.front;

public bool unSelectable;
public bool permaExamined;
public bool noManualExamine;
public bool reperable;

public bool notInShop;

public string sendMessage;

/// <summary>
/// Update highlights the part only while this value equals GameScript's unmount group. Awake fills
/// it from the parent's name when it is still -1.
/// </summary>
public int partGroup = -1;

public string saveAsItem = ""; // what the path test looks parts up by
public Material matBroken;
public virtual void UpdateMirrorPair() {} // no mirrored twin parts in this game

[HideInInspector]
public bool markRed;
/// <summary>
/// Records that the part is flashing, so a single FlashRed(false) clears the flash once markRed
/// stops being set.
/// </summary>
private bool markedRed;

/// <summary>
/// Filled through AddToBlockedBy by the parts that list this one in unblockOnUnmount. Update marks
/// each of them red while this part is hovered in PartSelect mode.
/// </summary>
private UnityScript.Lang.Array blockedBy = new UnityScript.Lang.Array();

public virtual float GetShowCondition() {
	return showCondition;
}

/// <summary>
/// For example, a mounted part at 0.79 returns false and one at 0.8 returns true. An unmounted part
/// always returns false.
/// </summary>
public virtual bool IsRepaired () {
	if (condition < 0.8f || unmounted)
		return false;
	else
		return true;
}

/// <summary>
/// Puts the part into the unmounted state at once, with no animation, inventory change or unblock
/// change, and snaps each MountObject to its fully unmounted position.
/// </summary>
public virtual void HideBySavegame () {
	bakPos = gameObject.transform.localPosition;
	unmounted = true;
	SetLayerRecursively(26);
	ReplaceShader(true);
	foreach (GameObject e in enableOnUnmount) {
		e.SetActiveRecursively(true);
	}
	foreach (MountObject mo in MountObjects) {
		mo.SetFullUnmountPosition();
	}
}

public virtual void SetLayerRecursively (int newLayer) {
	gameObject.layer = newLayer;
	// The true argument includes inactive children, so hidden sub-objects change layer as well.
	foreach (Transform a in gameObject.transform.GetComponentsInChildren<Transform>(true))
		a.gameObject.layer = newLayer;
}

/// <summary>
/// The loop keeps overwriting next, so it returns the last MountObject that matches the mode: a
/// mounted one while unmounting, an unmounted one while mounting. If none matches, it returns the
/// part's own transform.
/// </summary>
public virtual Transform GetNextMountObject () {
	Transform next = transform;
	if (MountObjects.Length>0) {
		foreach (MountObject m in MountObjects) {
			if (!mountMode && !m.IsUnmounted()  ) {
				next = m.transform;
			}
			else 
			if (mountMode && m.IsUnmounted()  ) {
				next = m.transform;
			}
		}
	}
	return next;
}

public virtual void AddToBlockedBy(PartScript obj) {
blockedBy.Add(obj);
}

/// <summary>
/// Turns the enum into a world-space axis of the current transform. It must be called again if the
/// part has rotated.
/// </summary>
public virtual void CalcUnmountDir() {
	switch (unmountDirection) {
		case direction.front:
			unmountVector = transform.forward;
			break;
		case direction.up:
			unmountVector = transform.up;
			break;
		case direction.down:
			unmountVector = - transform.up;
			break;
		case direction.back:
			unmountVector = - transform.forward;
			break;
		case direction.right:
			unmountVector = transform.right;
			break;
		case direction.left:
			unmountVector = - transform.right;
			break;
	}
}


/// <summary>
/// Cancels a mount in progress on an unmounted part by sending its MountObjects back out and
/// restoring the x-ray shader. The layer is reset only while that shader is in place.
/// </summary>
public virtual void UndoMounting() {
	if (mountMode && unmounted) {
		foreach (MountObject ma in MountObjects) {
			ma.SetFullUnmountPosition();
		}
		ReplaceShader(true);
	}
	if(replacedShader)
		SetLayerRecursively(26);

}



/// <summary>
/// Cancels an unmount in progress on a mounted part by putting every MountObject back to fully
/// mounted.
/// </summary>
public virtual void UndoUnMounting() {
	if (!mountMode && !unmounted) {
		foreach (MountObject ma in MountObjects) {
			ma.SetFullMountPosition();
		}
	}
}

	public virtual bool IsUnmounted() {
		return unmounted;
	}

/// <summary>
/// The result is clamped to 0..1. For example, 0.3 + (-1) gives -0.7, which becomes 0. The negated
/// comparisons also turn NaN into 0.
/// </summary>
public virtual void UnBlockAdd (float i) {

	unblockValue +=i;
	if(!(unblockValue >= 0))
		unblockValue = 0;
	if(	!(unblockValue<= 1) )
		unblockValue = 1;
}

	[HideInInspector]
	public float unblockValue; 
	
		private Shader[] backupShader ;

	private Shader replaceShader;
	
	public virtual void Awake() {
		
	// A part whose group was not set picks one from its parent object's name. Any other name
	// leaves it at -1.
	if(transform.parent&&partGroup==-1)
	{
		string tn = transform.parent.name;
			switch (tn)
			{
		case "silnik":
			partGroup = 5;
			break;
		case "wydech":
			partGroup = 6;
			break;
		case "zawieszenie PL":
			partGroup = 1;
			break;
		case "zawieszenie PP":
			partGroup = 3;
			break;
		case "zawieszenie TL":
			partGroup = 2;
			break;
		case "zawieszenie TP":
			partGroup = 4;
			break;
		case "ukladpaliwowy":
			partGroup = 2;
			break;
			}
	}

// A null entry only logs a warning here.
foreach (PartScript r in unblockOnUnmount) {
	if(r == null)
		Debug.LogWarning("Something wrong in UnblockOnMount "+name);
else if(GameSettings.showBlockedParts)
	r.AddToBlockedBy(this);
	}

if( unblockAmountLookup.Length>0 && !unblockLookup )
	Debug.LogWarning("Lookup table but not unblockLookup "+name);
	
	if (GetComponent<Collider>())
		GetComponent<Collider>().isTrigger = false;
		
		// A part that starts as not unmountable is fully blocked. Update then keeps canBeUnmount
		// false until UnBlockAdd brings the value to 0.
		if(!canBeUnmount)
		unblockValue=1;
		
		// Requires a Renderer on the same object.
		vol = GetComponent<Renderer> ().bounds.size.magnitude;
		vol= Mathf.Clamp (vol,0.05f,0.8f);
		
		CalcUnmountDir();
		
		 // SetCondition and Update use ho, so they must not run before Awake.
		 ho = gameObject.AddComponent<HighlightableObject>();
		 
			   replaceShader	 = Shader.Find ("XRay Part Shader");
			   
			   	// These objects are hidden while the part is mounted and shown by Hide.
			   	foreach ( GameObject e in enableOnUnmount) {
						e.SetActiveRecursively(false);
					}
	
		if(MountObjects.Length>0&&oneClickUnmount)
			Debug.LogWarning(name+" oneClick and Mount Objects");
			
		if (notInShop&&permaExamined)
		DontShowCondition=true;
		
		if(unSelectable)
		DontShowCondition=true;
	}
	


	/// <summary>
	/// Selects the part, then plays the sound after 0.1 s and starts Hide after another 0.1 s.
	/// </summary>
	public virtual IEnumerator FastUnmount() {
		GameScript.Get().SelectToUnMount (this,vol);

	yield return new WaitForSeconds (0.1f);		
	GameScript.Get().UnmountCompeleSFX();

		yield return new WaitForSeconds (0.1f);
	StartCoroutine(Hide ());

	

}	

		/// <summary>
		/// Exact float equality, so this becomes true only once Update has moved showCondition all
		/// the way to the target.
		/// </summary>
		public virtual bool IsExamined () {
	
	if (showCondition == condition)
	return true;
	else return false;
		
	}
		/// <summary>
		/// An instant call sets the shown condition at once. If the part was already examined
		/// (showCondition 0 or more), it only changes mode. Otherwise it waits condition seconds
		/// (0.6 waits 0.6 s) before updating the materials.
		/// </summary>
		public virtual IEnumerator Examine (bool instant) {
		
		if (instant) {
			showCondition = condition;
			targetConditionAfterExamine = condition;
		foreach(Material r in GetComponent<Renderer>().materials) {
		r.SetFloat("_Condition",showCondition);
		r.SetColor("_PartColor",	Inventory.Get().GetPartColor (showCondition));	
			}
	
			
		} else
		if(showCondition>=0)
		{
			GameScript.Get().StartCoroutine(GameScript.Get().ChangeMode(gameMode.PartSelectMount));
	
		} else {
			
		showCondition = 0 ;
		targetConditionAfterExamine = condition;
		// While this wait runs, Update moves showCondition from 0 toward the target.
		yield return new WaitForSeconds (condition);	

		foreach(Material r in GetComponent<Renderer>().materials) {
		r.SetFloat("_Condition",condition);
				r.SetColor("_PartColor",	Inventory.Get().GetPartColor (condition));		
			}
		GameScript.Get().StartCoroutine(GameScript.Get().ChangeMode(gameMode.PartSelectMount));
		}
	
	}
	
	/// <summary>
	/// Mounts at once without bolts. ShowMounted finishes the job after its own 0.5 s delay.
	/// </summary>
	public virtual void FastMount() {

		GameScript.Get().SelectToMount (this,vol);		
		GameScript.Get().UnmountCompeleSFX();
		StartCoroutine(ShowMounted ());
	

}	
	
/// <summary>
/// Works only on an unmounted part. A selection of 999 is requested again and checked one frame
/// later, and if it is still 999 the attempt ends with mountMode reset.
/// </summary>
public virtual IEnumerator ActionAutomatic() {
	if (!IsUnmounted())
		yield break;
		mountMode = true;
            GameScript.Get().SetSelectedPartToMount(Inventory.Get().FindBestPartFor(this.id));
            if (GameScript.Get().GetSelectedPartToMount() == 999)
            {
                
				GameScript.Get().SetSelectedPartToMount( Inventory.Get().FindBestPartFor(this.id));
			    yield return null;
            }
            Debug.Log("automatic : " + GameScript.Get().GetSelectedPartToMount());
            if (GameScript.Get().GetSelectedPartToMount() == 999)
            {
				mountMode = false;					
				yield break;

            }
		

			SetCondition(Inventory.Get().GetItemCondition(GameScript.Get().GetSelectedPartToMount()));
				// Tells ShowMounted not to change the game mode afterwards.
				wasAutomatic=true;
			if(oneClickUnmount) { 
				ShowMountAnimation();
				Show();
				StartCoroutine(ShowMounted() );
				GameScript.Get().PlayMaterialSFX();
			} else {
			GameScript.Get().SelectToMount(this,vol);
				ShowMountAnimation();
			GameScript.Get().PlayMaterialSFX();				
				yield return new WaitForSeconds(0.5f);
		foreach (MountObject ma in MountObjects) {
			
				ma.PrepareToMount();
			}
	
			}

   
}



/// <summary>
/// On a mounted part this starts unmounting, if allowed. On an unmounted part it waits for the
/// player to pick an item.
/// </summary>
public virtual IEnumerator Action() {

  if(unSelectable)
  	yield break;

	if (!IsUnmounted()) {
		if(sendMessage!=string.Empty)
			GameScript.Get().SendMessage(sendMessage); 
			mountMode = false;
		if (!canBeUnmount)
			yield break;
			
			GameScript.Get().PlayMaterialSFX();
			
			
		if (oneClickUnmount) 
		StartCoroutine(FastUnmount() );
		else {
		GameScript.Get().SelectToUnMount(this,vol);		
			foreach (MountObject m in MountObjects) {
			m.canBeUnmount= true;
		}
		}
	}
	else {
		  mountMode = true;

		GameScript.Get().ShowSelectPartMount(id);
		// -1 means nothing has been picked yet, so it polls once per frame. 999 cancels the mount.
		while (GameScript.Get().GetSelectedPartToMount() == -1)
            yield return null;
        if (GameScript.Get().GetSelectedPartToMount() == 999)
        {
			mountMode = false;
			yield break;
        }

		if(oneClickUnmount) { 

			ShowMountAnimation();
			
				SetCondition(Inventory.Get().GetItemCondition(GameScript.Get().GetSelectedPartToMount()));
			FastMount();
			GameScript.Get().PlayMaterialSFX();
			
		} else {
						GameScript.Get().SelectToMount(this,vol);
				ShowMountAnimation();
				SetCondition(Inventory.Get().GetItemCondition(GameScript.Get().GetSelectedPartToMount()));
			GameScript.Get().PlayMaterialSFX();				
				yield return new WaitForSeconds(0.5f);
		// Each bolt is placed 0.1 s apart. With four MountObjects this takes 0.4 s after the 0.5 s
		// pause.
		foreach (MountObject ma in MountObjects) {
			GameScript.Get().PlaceBolt();
			ma.PrepareToMount();
			yield return new WaitForSeconds(0.1f);
		}		
			}

	}
}

	/// <summary>
	/// Restores the saved position and the original shaders. MoveFrom then starts the part at the
	/// outward offset and springs it back over 1 s.
	/// </summary>
	public virtual void ShowMountAnimation() {
		transform.localPosition = (Vector3)bakPos;
		ReplaceShader(false);
		
		iTween.Stop (this.gameObject);
		iTween.MoveFrom(gameObject,iTween.Hash( "position", (this.gameObject.transform.position + (unmountVector*(vol*0.15f)) ), "easeType","spring" ,"loopType","none","delay",0f,"time",1.0f ));	


	}

/// <summary>
/// Passing true saves each material's shader and swaps in the x-ray shader. Passing false restores
/// the saved shaders by index, which needs the same number of materials.
/// </summary>
public virtual void ReplaceShader(bool unactive) {

		// replace with X-ray Shader
		if(replacedShader)
		{
			if(unactive)
				return;
		}
		
	
		int counter;
		
		if (unactive) {
			backupShader = new Shader[GetComponent<Renderer>().materials.Length];
		    counter = 0;
		foreach(Material r in GetComponent<Renderer>().materials)
		{
		backupShader[counter] = r.shader;
		r.shader = replaceShader;
		counter++;
		}
				replacedShader=true;
		} else 
		{
			 counter = 0;
		foreach(Material r in GetComponent<Renderer>().materials)
		{
			r.shader = backupShader[counter];
			counter++;
		}
		replacedShader=false;
		}
		
	}
	
	/// <summary>
	/// Clears unmounted at once, so Update does not start this coroutine again.
	/// </summary>
	public virtual IEnumerator ShowMounted () {
		unmounted = false;

		GameScript.Get().PartTakeOffSFX();
		yield return new WaitForSeconds(0.5f);
		int index = 0;
		// index reads the lookup table in step with the part list.
		foreach (PartScript r in unblockOnUnmount) {
			if(unblockLookup)
				r.UnBlockAdd(unblockAmountLookup[index]);
			else
				r.UnBlockAdd(unblockAmount);
				
				index++;
		}
		
		foreach ( GameObject e in enableOnUnmount) {
			e.SetActiveRecursively(false);
		}
		
		
		StartCoroutine(Examine(true));
			// Removes the item that was picked for this mount from the inventory.
			Inventory.Get().DeleteFromSlot(GameScript.Get().GetSelectedPartToMount());
			
if(!wasAutomatic)
	GameScript.Get().StartCoroutine(GameScript.Get().ChangeMode(gameMode.PartSelect));
	else 
	wasAutomatic=false;
	
}
	public virtual void Alpha1 () {
		foreach(Material m in GetComponent<Renderer>().materials) {

			// Lerp with t = 1 returns the second colour, so the RGB stays the same and alpha
			// becomes 1.
			m.color = Color.Lerp(m.color, new Color(m.color.r, m.color.g, m.color.b, 1), 1);
			
		}
	
	
	}

		public virtual void Show () {
	Alpha1();
	SetLayerRecursively(16);
		}
		/// <summary>
		/// Sets unmounted first, so Update does not start Hide twice. The part fades after 0.5 s
		/// while springing outward. At 1 s it changes layer, becomes opaque again under the x-ray
		/// shader, and moves back to bakPos over 0.5 s.
		/// </summary>
		public virtual IEnumerator Hide () {
	
		unmounted = true;
		bakPos = gameObject.transform.localPosition;
		 iTween.ColorTo(gameObject,iTween.Hash("a",0f,"easeType","linear" ,"loopType","none","delay",0.5f,"time",0.5f ));

				iTween.MoveTo(gameObject,iTween.Hash( "position", (this.gameObject.transform.position + (unmountVector*(vol*0.15f)) ), "easeType","spring" ,"loopType","none","delay",0f,"time",1.0f ));

		yield return new WaitForSeconds(0.5f);
		GameScript.Get().PartTakeOffSFX();
		
	GameScript.Get().StartCoroutine(GameScript.Get().ChangeMode(gameMode.PartMount));
		yield return new WaitForSeconds(0.5f);
	SetLayerRecursively(26);
		Alpha1();
		ReplaceShader(true);
			int index = 0;
			foreach (PartScript r in unblockOnUnmount) {
			if(unblockLookup)
				r.UnBlockAdd(-unblockAmountLookup[index]);
			else
				r.UnBlockAdd(-unblockAmount);
				index++;
		}
		foreach ( GameObject e in enableOnUnmount) {
			e.SetActiveRecursively(true);
		}
		StartCoroutine(Examine(true));
		// Adds the part to the inventory with its current condition.
		Inventory.Get().AddToSlot(id,condition,true);




		
		iTween.MoveTo(gameObject,iTween.Hash( "position", bakPos, "easeType","spring" , "islocal", true ,"loopType","none","delay",0f,"time",0.5f ));
	}
	
	[HideInInspector]
	public bool unmounted;
	private bool mouseOver = false;
	[HideInInspector]
	public bool mountMode = false  ;
	private bool replacedShader = false;
	private bool wasAutomatic;
	public bool DontShowCondition;
	/// <summary>
	/// Refreshes the highlight's material copies after the shader properties change.
	/// </summary>
	public virtual void SetCondition (float no) {
		condition = no;
		condition = Mathf.Clamp01(condition);
		
		
		if(permaExamined) {
			showCondition = condition;
			targetConditionAfterExamine = showCondition ;
		}
		foreach(Material r in GetComponent<Renderer>().materials) {
		r.SetFloat("_Condition", condition);
		r.SetColor("_PartColor",		Inventory.Get().GetPartColor (condition));
		}
		ho.ReinitMaterials() ;
	}
	
	/// <summary>
	/// Passing true shows the examined value as a solid colour, and false shows the real condition.
	/// </summary>
	public virtual void SwitchSolidColor (bool b) {
		
		if(unSelectable)
			return;
		
		showConditionMode =b;
		
		if(b) {
		foreach(Material r in GetComponent<Renderer>().materials) {
			
		r.SetFloat("_Condition",showCondition);
		r.SetFloat("_SolidColor",1);
		r.SetColor("_PartColor",	Inventory.Get().GetPartColor (showCondition));		
			}
	
		} else {
		foreach(Material r in GetComponent<Renderer>().materials) {
		r.SetFloat("_Condition",condition);
		r.SetFloat("_SolidColor",0);
		r.SetColor("_PartColor",	Inventory.Get().GetPartColor (condition));			
					}
			
		}
	
	}
	
		public virtual void FlashRed (bool b) {
		
		foreach(Material r in GetComponent<Renderer>().materials)
		{
		
		if(b)
		r.SetFloat("_MarkRed",Mathf.PingPong(Time.time*2,1));
		else
		r.SetFloat("_MarkRed",0);
		
		}
		
	}
		public virtual void MouseOver () {
	mouseOver=true;
	}
	

	/// <summary>
	/// For a part under objects A and B, returns "A/B/part".
	/// </summary>
	public virtual string GetGameObjectPath () {
		string path = gameObject.name;
		GameObject currentObject = gameObject;
		while(currentObject.transform.parent != null) {
		        currentObject = currentObject.transform.parent.gameObject;
		        path = currentObject.name + "/" + path;
		}
		return path;
	}
	
	public virtual void Update() {
		
		showCondition = HelpClass.FloatGoTo(showCondition,targetConditionAfterExamine,1);
	 
	
	
	// Exact comparison with 0. This works because UnBlockAdd clamps to exactly 0.
	if (unblockValue==0)
		canBeUnmount=true;
	else 
		canBeUnmount=false;
	
	
		// MouseOver must be called every frame to keep the highlight, because mouseOver is cleared
		// at the end of Update.
		if(mouseOver)
		{
		if(GameScript.Get().GetUnmountGroup()==partGroup) {
		 if(!unSelectable) {
		if(GameScript.Get().mode == gameMode.ExamineCondition )
		{
		if(!noManualExamine	&&!DontShowCondition&&!permaExamined)
			ho.On(Color.green);
			else 
			ho.On(Color.yellow);
		}
		else 
		if(GameScript.Get().mode == gameMode.PartSelect )
		{
			if(canBeUnmount)
			ho.On(Color.green);
			else 
			ho.On(Color.yellow);
		}
		else
		if(GameScript.Get().mode == gameMode.PartSelectMount )
		{
			if(unmounted)
			ho.On(Color.green);
			else 
			ho.On(Color.gray);
		}
		
			
		} else 
			ho.On(Color.gray);
			
		if(GameSettings.showBlockedParts &&GameScript.Get().mode==gameMode.PartSelect&&blockedBy.length>0)
			foreach(object e in blockedBy)
				{
				PartScript part = e as PartScript;
				// Each blocking part applies the flag in its own Update and then clears it.
				part.markRed=true;
					}
		} else 
			ho.On(Color.gray);
		
		}

		if(	markRed)
		{
			FlashRed(true);
			markedRed=true;
		}
		 
		if(	!markRed&&markedRed)
		{
			FlashRed(false);
			markedRed=false;
		}
	
		
		
	mouseOver=false;
	markRed = false;
								
		if(MountObjects.Length==0)
			return;
	
	if(GameScript.Get().mode!=gameMode.PartUnMount && GameScript.Get().mode != gameMode.PartMount)
		return;

	// For example, with three MountObjects a total of 0 starts Hide and a total of 3 starts
	// ShowMounted. The flag checks stop either one from starting twice.
	float ms = 0;
	foreach(MountObject m in MountObjects) {
	if(m==null) {
	Debug.LogWarning("No mountobject in PartScript "+name);
	return;
	}
	
	 if(m!=null)
	ms+=m.mountState;
	}
	if (ms==0 &&!unmounted && !mountMode) 
	StartCoroutine(Hide() );
	if (ms==MountObjects.Length &&unmounted && mountMode) 
	StartCoroutine(ShowMounted());
}
 
 
/// <summary>
/// Draws a yellow line and sphere showing the unmount direction, red spheres on the parts this one
/// unblocks, and green spheres on its MountObjects.
/// </summary>
public virtual void OnDrawGizmosSelected () {
	CalcUnmountDir();
	Gizmos.color = new Color(1, 1, 0, 0.5f);
	Gizmos.DrawLine(GetComponent<Renderer> ().bounds.center, GetComponent<Renderer> ().bounds.center + (unmountVector*0.15f));
	
	Gizmos.DrawWireSphere (GetComponent<Renderer> ().bounds.center +(unmountVector*0.15f),0.01f );
	 Gizmos.color = new Color(1, 0, 0, 0.5f);
	foreach (PartScript p in unblockOnUnmount) {
		if(p)
		Gizmos.DrawWireSphere (p.GetComponent<Renderer> ().bounds.center ,0.01f );
		}
	 Gizmos.color = new Color(0, 1, 0, 0.5f);
	 	foreach (MountObject m in MountObjects) {
 		if(m)
		Gizmos.DrawWireSphere (m.GetComponent<Renderer> ().bounds.center ,0.005f );
		}
}

}
