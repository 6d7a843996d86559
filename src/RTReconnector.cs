/*
 * Keeps a UITexture and/or Camera on this object bound to render textures. The UITexture is
 * re-fetched from Inventory by id every frame, and ReconnectRT rebinds both on demand.
 */
using System;
using UnityEngine;

[Serializable]
public class RTReconnector : MonoBehaviour
{
    public int id = -1;
    public RenderTexture rt;
    UITexture uitex;
    Camera cam;

    public virtual void Awake()
    {
        uitex = (UITexture)this.GetComponent(typeof(UITexture));
        cam = (Camera)this.GetComponent(typeof(Camera));
    }

    public virtual void Update()
    {
        if (uitex)
            uitex.mainTexture = Inventory.Get().GetTex(id);
    }

    public virtual void ReconnectRT()
    {
        if (uitex)
        {
            Debug.Log("Reconnect UITexture");
            uitex.mainTexture = Inventory.Get().GetTex(id);
        }

        if (cam)
        {
            Debug.Log("Reconnect Camera Target Texture");

            // The camera gets rt as its target except in the Computer and ComputerChiptune modes.
            if (GameScript.Get().mode != gameMode.ComputerChiptune && GameScript.Get().mode != gameMode.Computer)
                cam.targetTexture = rt;

            // An inactive camera is enabled for one Render call and then disabled again, so its
            // target gets one fresh frame.
            if (cam.active == false)
            {
                cam.active = true;
                cam.Render();
                cam.active = false;
            }
        }
    }

    public virtual void Main() { }
}
