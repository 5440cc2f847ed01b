/*
 * Loads the practice menu's button sprites, one from "General/" and four from "PractiseButtons/"
 * under assetsPath, and clears them on unload. Both overrides catch any exception and log it, with
 * the tag written directly into the message.
 */
using ZentaRa;
using UnityEngine;
using UnityEngine.UI;
using Debug = ZentaRa.Debug;


public class PractiseResolutionManager : BaseResolutionManager
{
    private const string tracePrefix = "[PRACTISE RES.] - ";

    public Image miniBtn;
    public Image declarerBtn;
    public Image defenceBtn;
    public Image slamsBtn;
    public Image unusualBtn;

    protected override void LoadSprites()
    {
        try
        {
            // A null Image reference stops the sequence at that line, so later buttons keep their
            // earlier sprites.
            miniBtn.sprite = Resources.Load<Sprite>(assetsPath + "General/miniBtn");
            declarerBtn.sprite = Resources.Load<Sprite>(assetsPath + "PractiseButtons/declarerBtn");
            defenceBtn.sprite = Resources.Load<Sprite>(assetsPath + "PractiseButtons/defenceBtn");
            slamsBtn.sprite = Resources.Load<Sprite>(assetsPath + "PractiseButtons/slamsBtn");
            unusualBtn.sprite = Resources.Load<Sprite>(assetsPath + "PractiseButtons/unusualBtn");
        }
        catch (System.Exception e)
        {
            Debug.Log("[PRACTISE RES.] - Error while loading assets. " + e.ToString());
        }
	}

    protected override void UnloadSprites()
    {
        try
        {
            // Nulling releases these images' hold on the loaded sprites.
            miniBtn.sprite = null;
            declarerBtn.sprite = null;
            defenceBtn.sprite = null;
            slamsBtn.sprite = null;
            unusualBtn.sprite = null;
        }
        catch (System.Exception e)
        {
			Debug.Log("[PRACTISE RES.] - Error while unloading assets. " + e.ToString());
        }
    }
}
