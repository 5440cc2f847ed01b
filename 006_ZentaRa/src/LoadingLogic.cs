/*
 * Shows a loading indicator in one of two sizes. InitLoading switches on the chosen holder, looks
 * up its asteroide and logo images, tints both and toggles the background. Only then does it set
 * initialized, which lets Update spin the asteroide every frame. The CanvasGroup is made fully
 * opaque last.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FenroTor.Sound;
using FenroTor.Localization;

public class LoadingLogic : MonoBehaviour
{
    public GameObject loadingSmallHolder;
    public GameObject loadingNormalHolder;
	public Image background;
     
    /// <summary>
    /// Guards Update, since asteroide stays null until InitLoading has run FindReferences.
    /// </summary>
    bool initialized;
    
    Transform activeLoading;
    
    Image asteroide;
    Image logo;

	
    void Awake()
    {
        initialized = false;
    }

	// Update is called once per frame
	void Update ()
	{
        if (initialized)
        {
			// Turns one degree per frame around Z, clockwise because the angle is negative, so the
			// speed follows frame rate: 60 fps gives 60 degrees a second.
			asteroide.transform.Rotate(new Vector3(0, 0, -1));
        }
	}

    public void InitLoading(LoadingSize _size, LoadingColor _color, bool _hasBackground)
    {
        switch (_size)
        {
            case LoadingSize.Small:
                loadingSmallHolder.SetActive(true);
                activeLoading = loadingSmallHolder.transform;
                break;
                
            case LoadingSize.Normal:
                loadingNormalHolder.SetActive(true);
                activeLoading = loadingNormalHolder.transform;
                break;
        }
        // Must follow the size switch, because it searches under activeLoading, which that switch
        // assigns.
        FindReferences();
        switch (_color)
        {
            case LoadingColor.White:
                SetColor(Color.white);
                break;
            case LoadingColor.Black:
                SetColor(Color.black);
                break;
                
        }
		ShowBackground(_hasBackground);
        initialized = true;
        GetComponent<CanvasGroup>().alpha = 1;
    }
    
    void FindReferences()
    {
        asteroide = activeLoading.Find("asteroide").GetComponent<Image>();
        logo = activeLoading.Find("logo").GetComponent<Image>();
    }
    void SetColor(Color _color)
    {
        asteroide.color = _color;
        logo.color = _color;
    }
	void ShowBackground(bool _show)
	{
		background.enabled = _show;
	}
    
}
