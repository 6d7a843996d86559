/*
 * On-screen test panel for item texture 0. It draws the texture via Inventory.GetTex(0) and
 * directly from inventoryTex[0], prints whether the latter is created, and offers buttons that
 * rebuild it in different ways or re-render item 0.
 */
using System;
using UnityEngine;

[Serializable]
public class RTTest : MonoBehaviour
{
    public virtual void OnGUI()
    {
        GUI.DrawTexture(new Rect(0, 0, 256, 256), Inventory.Get().GetTex(0));
        GUI.DrawTexture(new Rect(0, 256, 256, 256), Inventory.Get().inventoryTex[0]);

        GUI.Label(new Rect(256, 0, 100, 50), Inventory.Get().inventoryTex[0].IsCreated().ToString());
        GUI.Label(new Rect(256, 50, 100, 50), Inventory.Get().inventoryTex[0].ToString());

        if (GUI.Button(new Rect(512, 0, 100, 50), "CreateTexture"))
        {
            Inventory.Get().CreateTexture(0);
        }

        if (GUI.Button(new Rect(512, 50, 100, 50), "CreateTexture2"))
        {
            // Releases the old texture, then makes and creates a new 256x256 one with a 32-bit
            // depth buffer.
            Inventory.Get().inventoryTex[0].Release();
            Inventory.Get().inventoryTex[0] = new RenderTexture(256, 256, 32);
            Inventory.Get().inventoryTex[0].Create();
            Inventory.Get().inventoryTex[0].name = "Item 0 cam";
        }

        if (GUI.Button(new Rect(512, 100, 100, 50), "CreateTexture3"))
        {
            // Replaces the reference without calling Release on the old texture.
            Inventory.Get().inventoryTex[0] = null;
            Inventory.Get().inventoryTex[0] = new RenderTexture(256, 256, 32);
            Inventory.Get().inventoryTex[0].Create();
            Inventory.Get().inventoryTex[0].name = "Item 0 cam";
        }

        if (GUI.Button(new Rect(512, 150, 100, 50), "CreateTexture4"))
        {
            // Skips Create, so Unity creates the texture when it is first used.
            Inventory.Get().inventoryTex[0] = new RenderTexture(256, 256, 32);
            Inventory.Get().inventoryTex[0].name = "Item 0 cam";
        }

        if (GUI.Button(new Rect(512, 200, 100, 50), "RenderTextureForItem(i);"))
        {
            Inventory.Get().RenderTextureForItem(0);
        }
    }

    public virtual void Main() { }
}
