/*
 * Shows short timed notifications on one panel with a title, a body line and a coloured bar. A
 * single instance is found on demand through Get. Each notification coroutine waits while another
 * popup is still blocking, then sets the duration, colour and text and raises show. Update fades
 * the panel in, counts the display time, and fades it out. The blockNew flag stays set until the
 * title label reports inactive, which is what lets the next popup through.
 */
using System;
using UnityEngine;

[Serializable]
public class PopUpSystem : MonoBehaviour
{
    public UIPanel popUpPanel;
    private UILabel title;
    private UILabel text;
    private UITexture color;
    public bool show;
    private UIPanelAlpha alphaControl;
    /// <summary>
    /// Seconds the current popup has been shown. Each notification resets it to 0, which also tells
    /// Update to start the fade-in.
    /// </summary>
    private float timer;
    private float showTime;
    private bool blockNew;
    /// <summary>
    /// Accumulated wait applied to popups that arrive while another is blocking. It is reset to 0
    /// only when the block clears.
    /// </summary>
    private float blockTime;
    [NonSerialized]
    private static PopUpSystem m_Instance;
    private bool inited;
    
    public PopUpSystem()
    {
        this.showTime = 2;
    }
    
    static PopUpSystem()
    {
    }
    
    /// <summary>
    /// Finds the instance with a scene search on first use and caches it. The cache is cleared in
    /// OnDestroy only if it points at this object.
    /// </summary>
    public static PopUpSystem Get()
    {
        if (PopUpSystem.m_Instance == null)
        {
            PopUpSystem.m_Instance = (PopUpSystem)UnityEngine.Object.FindObjectOfType(typeof(PopUpSystem));
        }
        return PopUpSystem.m_Instance;
    }
    
    public virtual void OnDestroy()
    {
        if (PopUpSystem.m_Instance == this)
        {
            PopUpSystem.m_Instance = null;
        }
    }
    
    /// <summary>
    /// The label, texture and fade component are looked up by child path under the panel. inited is
    /// set even if no panel is assigned.
    /// </summary>
    public virtual void Start()
    {
        if (this.popUpPanel)
        {
            this.title = popUpPanel.transform.FindChild("RightPanel/title").GetComponent<UILabel>();
            this.text = popUpPanel.transform.FindChild("RightPanel/text").GetComponent<UILabel>();
            this.color = popUpPanel.transform.FindChild("RightPanel/pasek").GetComponent<UITexture>();
            this.alphaControl = popUpPanel.GetComponent<UIPanelAlpha>();
        }
        this.inited = true;
    }
    
    public virtual void Update()
    {
        if (this.show)
        {
            NGUITools.SetActive(this.popUpPanel.gameObject, true);
            // Comparing with exact 0 works because every notification writes a literal 0. The
            // fade-up therefore starts only on the first frame after a new popup.
            if (this.timer == 0)
            {
                this.alphaControl.StartCoroutine_Auto(this.alphaControl.FadeUp());
            }
            this.timer += Time.deltaTime;
            // Once the display time is reached, the fade-down starts and show is cleared. The
            // block stays in place until the title becomes inactive.
            if (!(this.timer < this.showTime))
            {
                this.alphaControl.StartCoroutine_Auto(this.alphaControl.FadeDown());
                this.show = false;
            }
        }
        if (this.blockNew)
        {
            if (!this.title.active)
            {
                this.blockNew = false;
                this.blockTime = 0;
            }
        }
    }
    
    public virtual void SetText(string titleText, string bodyText)
    {
        this.title.text = titleText;
        this.text.text = bodyText;
    }
    
    /// <summary>
    /// The given colour is applied first, then its alpha is overwritten with 0.75. The bar is
    /// therefore always drawn partly transparent, whatever alpha is passed in.
    /// </summary>
    public virtual void SetColor(Color c)
    {
        this.color.color = c;
		Color color = this.color.color;
        color.a = 0.75f;
		this.color.color = color;
    }
    
    public virtual System.Collections.IEnumerator MoneyReceived(int howmuch)
    {
        // This waits for Start to fill in the label and texture references, since this coroutine
        // can be started before Start has run.
        while (!this.inited)
        {
            yield return null;
        }
        if (this.blockNew)
        {
            // The wait is the remainder of the current popup plus 0.5 s, added onto any earlier
            // wait. For example, with showTime 4, timer 1.5 and blockTime 0, it waits 3 s, and
            // another call in the same frame would wait 6 s.
            this.blockTime = this.blockTime + (this.showTime + 0.5f - this.timer);
            yield return new WaitForSeconds(this.blockTime);
        }
        this.showTime = 4f;
        this.SetColor(Color.yellow);
        this.blockNew = true;
        this.show = true;
        this.timer = 0;
        this.SetText(Localization.Localize("GUI_KasaNaMisje"), howmuch + " " + Localization.Localize("GUI_Waluta"));
    }
    
    public virtual System.Collections.IEnumerator OilRefillCost(int cost)
    {
        if (this.blockNew)
        {
            this.blockTime = this.blockTime + (this.showTime + 0.5f - this.timer);
            yield return new WaitForSeconds(this.blockTime);
        }
        this.showTime = 4f;
        this.SetColor(Color.yellow);
        this.blockNew = true;
        this.show = true;
        this.timer = 0;
        this.SetText(Localization.Localize("GUI_OlejKosztWlania"), cost.ToString() + " " + Localization.Localize("GUI_Waluta"));
    }
    
    public virtual System.Collections.IEnumerator OilClean()
    {
        if (this.blockNew)
        {
            this.blockTime = this.blockTime + (this.showTime + 0.5f - this.timer);
            yield return new WaitForSeconds(this.blockTime);
        }
        this.showTime = 4f;
        this.SetColor(Color.red);
        this.blockNew = true;
        this.show = true;
        this.timer = 0;
        this.SetText(Localization.Localize("GUI_OlejNieprawidlowoWylany"), "-100 " + Localization.Localize("GUI_Waluta"));
    }
    
    public virtual System.Collections.IEnumerator NoPartsToAsseble()
    {
        if (this.blockNew)
        {
            this.blockTime = this.blockTime + (this.showTime + 0.5f - this.timer);
            yield return new WaitForSeconds(this.blockTime);
        }
        this.showTime = 3f;
        this.SetColor(Color.red);
        this.blockNew = true;
        this.show = true;
        this.timer = 0;
        this.SetText(Localization.Localize("GUI_Info"), Localization.Localize("GUI_NieMaNicDoZalozenia"));
    }
    
    public virtual System.Collections.IEnumerator NewItemPopUp(int id, float con)
    {
        if (this.blockNew)
        {
            this.blockTime = this.blockTime + (this.showTime + 0.5f - this.timer);
            yield return new WaitForSeconds(this.blockTime);
        }
        this.showTime = 2f;
        this.SetColor(Color.green);
        this.blockNew = true;
        this.show = true;
        this.timer = 0;
        // The condition fraction is floored to a whole percent, so 0.876 is shown as "87 %".
        this.SetText(Localization.Localize("GUI_NowyItem"), Inventory.Get().GetItemText(id) + " " + Mathf.FloorToInt(con* 100).ToString("0") + " %");
    }
    
    public virtual System.Collections.IEnumerator DeleteItemPopUp(int id)
    {
        if (this.blockNew)
        {
            this.blockTime = this.blockTime + (this.showTime + 0.5f - this.timer);
            yield return new WaitForSeconds(this.blockTime);
        }
        this.showTime = 2f;
        this.SetColor(Color.green);
        this.blockNew = true;
        this.show = true;
        this.timer = 0;
        this.SetText(Localization.Localize("GUI_UsunietyItem"), Inventory.Get().GetItemText(id));
    }
    
    public virtual void Main()
    {
    }
}
