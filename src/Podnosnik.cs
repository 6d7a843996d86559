/*
 * Animates a lift model between a lowered and a raised pose, optionally carrying the current car
 * with it. GetStartPosRot records each part's lowered world position and rotation, and UpdateModel
 * poses every part from those records using a single fraction, where 0 is lowered and 1 is raised.
 * Action picks a direction from the up flag and starts the MoveUp or MoveDown coroutine. Each
 * coroutine eases the fraction over several seconds and shares the isMoving and timer fields, so
 * only one movement runs at a time.
 */
using System;
using UnityEngine;

[Serializable]
public class Podnosnik : MonoBehaviour
{
    public bool modelOpen;
    public float openSize;
    public Transform connectedGO;
    public AudioSource audioSrc;
    public Transform podstawa;
    public Transform suwakF;
    public Transform ramieF;
    public Transform suwakB;
    public Transform ramieB;
    public Transform najazdF;
    public Transform najazdB;
    /// <summary>
    /// Progress of the running movement, from 0 to just past 1. The constructor sets it to 1 and
    /// each coroutine resets it to 0.
    /// </summary>
    public float timer;
    public bool up;
    public bool isMoving;
    /// <summary>
    /// Lowered-pose snapshots. They are written only by GetStartPosRot, except for the car height,
    /// which Action also refreshes before a lift goes up.
    /// </summary>
    private Vector3 oldPos_podstawa;
    private Vector3 oldPos_suwakF;
    private Quaternion oldRot_ramieF;
    private Vector3 oldPos_suwakB;
    private Quaternion oldRot_ramieB;
    private Vector3 oldPos_najazdF;
    private Quaternion oldRot_najazdF;
    private Vector3 oldPos_najazdB;
    private Quaternion oldRot_najazdB;
    private Vector3 oldPos_ConnectedGO;
    
    public Podnosnik()
    {
        this.openSize = 2f;
        this.timer = 1f;
    }
    
    /// <summary>
    /// Returns 0 and does nothing while a movement is running. Otherwise it returns 1 when starting
    /// upward and -1 when starting downward. Because up changes only when a coroutine finishes, the
    /// value reflects the state before this call.
    /// </summary>
    public virtual int Action()
    {
        if (this.isMoving)
        {
            return 0;
        }
        else
        {
            if (GameScript.car)
            {
                this.connectedGO = GameScript.car.transform;
            }
            // The car's height is recorded only before raising. The lowering pass then brings the
            // car back to exactly this height rather than to wherever it was while up.
            if (this.connectedGO && !this.up)
            {
                this.oldPos_ConnectedGO = this.connectedGO.position;
            }
            if (this.audioSrc)
            {
                this.audioSrc.Play();
            }
            if (this.up)
            {
                this.StartCoroutine_Auto(this.MoveDown());
            }
            else
            {
                this.StartCoroutine_Auto(this.MoveUp());
            }
            return !this.up ? 1 : -1;
        }
    }
    public virtual void GetStartPosRot()
    {
        this.oldPos_podstawa = this.podstawa.position;
        this.oldPos_suwakF = this.suwakF.position;
        this.oldPos_suwakB = this.suwakB.position;
        this.oldPos_najazdF = this.najazdF.position;
        this.oldPos_najazdB = this.najazdB.position;
        this.oldRot_ramieF = this.ramieF.rotation;
        this.oldRot_ramieB = this.ramieB.rotation;
        this.oldRot_najazdF = this.najazdF.rotation;
        this.oldRot_najazdB = this.najazdB.rotation;
        if (this.connectedGO)
        {
            this.oldPos_ConnectedGO = this.connectedGO.position;
        }
    }
    
    /// <summary>
    /// With modelOpen set, the parts are first posed as if lowered by openSize, and the whole
    /// object is then raised by openSize. That combined pose is re-recorded as the new baseline, so
    /// fraction 0 now means this raised layout.
    /// </summary>
    public virtual void Start()
    {
        this.GetStartPosRot();
        if (this.modelOpen)
        {
            this.UpdateModel(-1f);
            float a = this.transform.position.y + this.openSize;
            Vector3 position = this.transform.position;
			position.y = a;
            this.transform.position = position;
            this.GetStartPosRot();
            this.UpdateModel(0f);
        }
    }
    
    public virtual System.Collections.IEnumerator MoveUp()
    {
        if (this.isMoving)
        {
            yield break;
        }
        this.isMoving = true;
        this.timer = 0f;
		// With speed 0.185 per second the loop lasts about 1/0.185 ≈ 5.4 s. The descent uses 0.2,
		// which gives 5 s.
		float t = 0f;
        while (this.timer <= 1f)
        {
			t = iTween.easeInOutSine(0f, 1f, this.timer);
            this.UpdateModel(t);
			if (this.connectedGO)
			{
				float a = this.oldPos_ConnectedGO.y + this.openSize * t;
				Vector3 position = this.connectedGO.position;
				position.y = a;
				this.connectedGO.position = position;
			}
            this.timer += Time.deltaTime * 0.185f;
            yield return null;
        }
		// The loop exits once timer passes 1 without ever evaluating the ease at exactly 1. These
		// lines therefore snap the car and the model to the final pose.
		if (this.connectedGO)
		{
			float a = this.oldPos_ConnectedGO.y + this.openSize * 1f;
			Vector3 position = this.connectedGO.position;
			position.y = a;
			this.connectedGO.position = position;
		}
		this.UpdateModel(1f);
		this.isMoving = false;
        this.up = true;
    }
    
    public virtual System.Collections.IEnumerator MoveDown()
    {
        if (this.isMoving)
        {
            yield break;
        }
        this.isMoving = true;
        this.timer = 0f;
		float t = 0f;
        while (this.timer <= 1f)
        {
			// Easing from 1 to 0 makes t fall as timer rises, so the car height oldPos.y +
			// openSize*t moves from raised back to the recorded height.
			t = iTween.easeInOutSine(1f, 0f, this.timer);
            this.UpdateModel(t);
            if (this.connectedGO)
            {
                float a = this.oldPos_ConnectedGO.y + this.openSize * t;
                Vector3 position = this.connectedGO.position;
                position.y = a;
                this.connectedGO.position = position;
            }
            this.timer += Time.deltaTime * 0.2f;
            yield return null;
        }
		if (this.connectedGO)
		{
			float a = this.oldPos_ConnectedGO.y + this.openSize * 0f;
			Vector3 position = this.connectedGO.position;
			position.y = a;
			this.connectedGO.position = position;
		}
		this.UpdateModel(0f);
        this.isMoving = false;
        this.up = false;
    }
    
    /// <summary>
    /// Every value is an offset from the recorded baseline, so repeated calls never accumulate.
    /// With openSize 2 and timer 1, the base and ramps rise 2, and the sliders rise 1.904 while
    /// spreading 0.666 apart in opposite x directions. The arms turn ∓40° and the ramps turn -90°
    /// about x.
    /// </summary>
    public virtual void UpdateModel(float timer)
    {
        float a, b, c, d, e, f;
		Vector3 position;
		Quaternion ou, ob;
        a = this.oldPos_podstawa.y + this.openSize * timer;
        position = this.podstawa.position;
		position.y = a;
		this.podstawa.position = position;
        b = this.oldPos_najazdF.y + this.openSize * timer;
        position = this.najazdF.position;
		position.y = b;
		this.najazdF.position = position;
        c = this.oldPos_najazdB.y + this.openSize * timer;
        position = this.najazdB.position;
		position.y = c;
		this.najazdB.position = position;
        d = this.oldPos_suwakF.y + this.openSize * 0.952f * timer;
        position = this.suwakF.position;
		position.y = d;
		this.suwakF.position = position;
        e = this.oldPos_suwakB.y + this.openSize * 0.952f * timer;
        position = this.suwakB.position;
		position.y = e;
		this.suwakB.position = position;
        // The sliders' x is set in a second pass, which reads back the position that already has
        // the new y.
        f = this.oldPos_suwakF.x + this.openSize * 0.333f * timer;
        position = this.suwakF.position;
		position.x = f;
		this.suwakF.position = position;
        float g = this.oldPos_suwakB.x - this.openSize * 0.333f * timer;
        position = this.suwakB.position;
		position.x = g;
		this.suwakB.position = position;
		float h = 0;
        ou = this.oldRot_ramieF * Quaternion.Euler(new Vector3(-40 * timer, h, h));
        ob = this.oldRot_ramieB * Quaternion.Euler(new Vector3(40 * timer, h, h));
        this.ramieF.rotation = ou;
        this.ramieB.rotation = ob;
        ou = this.oldRot_najazdF * Quaternion.Euler(new Vector3(-90 * timer, h, h));
        ob = this.oldRot_najazdB * Quaternion.Euler(new Vector3(-90 * timer, h, h));
        this.najazdF.rotation = ou;
        this.najazdB.rotation = ob;
    }
    
    public virtual void Main()
    {
    }
}
