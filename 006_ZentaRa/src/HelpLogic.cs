/*
 * Runs a swipeable help carousel: the pages are spread horizontally inside a holder, and the
 * holder bounces in from one screen size to the right. Pan gestures or calls to NextPage and
 * PreviousPage slide the holder, while the page markers swap between two sprites. Moving past the
 * last page records this help type as read in the saved session data and destroys the panel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TouchScript.Gestures.Simple;
using ZentaRa.Client;

public class HelpLogic : MonoBehaviour
{
    public RectTransform pagesHolder;
    public RectTransform[] pages;
    public Image[] pageMarkers;
    public HelpType typehelp;

    private int actualPage = 0;
    Sprite inactivePage;
    Sprite activePage;
    public void Start()
    {
        // The active and inactive sprites come from the first two markers as set up in the scene.
        // At least two markers are needed, and the first must start with the active sprite,
        // because Start never calls MarkPage.
        activePage = pageMarkers[0].sprite;
        inactivePage = pageMarkers[1].sprite;
        InitLayout();
        actualPage = 0;
        MoveOffScreen();
        MoveToFirst();
    }

    void InitLayout()
    {
        for(int i = 0; i < pages.Count(); i++)
        {
            RectTransform page = pages[i];
            // Page i moves right by i * 1.1 * screen width. For example, with a width of 1000,
            // page 2 moves by 2200.
            page.anchoredPosition += new Vector2(i*ResolutionManager.Instance.ScreenSizePx.y + i*ResolutionManager.Instance.ScreenSizePx.y*0.1f, 0);
        }
    }

    void MoveOffScreen()
    {
        // The holder starts one screen width to the right, and MoveToFirst tweens it back to
        // zero.
        float offscreenX = ResolutionManager.Instance.ScreenSizePx.y;
        pagesHolder.anchoredPosition = new Vector2(offscreenX, 0);
    }

    public void MoveToFirst()
    {
        pagesHolder.DOAnchorPos(Vector2.zero, 0.25f).SetEase(Ease.OutBounce);
    }

    public void NextPage()
    {
        UnmarkPage();
        actualPage++;
        // Reaching the count means the last page was passed. CloseHelp saves and destroys the
        // object, but SetPage still runs afterwards, which is why SetPage checks the index before
        // marking.
        if (actualPage == pages.Count())
        {
            CloseHelp();
        }
        SetPage (true);
    }
    public void PreviousPage()
    {
        if (actualPage > 0)
        {
            UnmarkPage();
            actualPage--;
            SetPage (false);
        }
    }

    void SetPage(bool _forward)
    {
        // Page offset minus half a screen width. For example, page 1 with a width of 1000 gives
        // 1100 - 500 = 600.
        float toX = actualPage * ResolutionManager.Instance.ScreenSizePx.y + actualPage * ResolutionManager.Instance.ScreenSizePx.y * 0.1f - ResolutionManager.Instance.ScreenSizePx.y / 2;
        pagesHolder.DOMoveX(-toX, 0.25f).SetEase(Ease.OutBounce);
        if (actualPage < pages.Length) {
            MarkPage ();
        }
    }

    void UnmarkPage(){
        pageMarkers[actualPage].sprite = inactivePage;
    }

    void MarkPage(){
        pageMarkers[actualPage].sprite = activePage;
    }



    public void CloseHelp()
    {
        SaveAsRead();
        Destroy(gameObject);
    }

    void DoOnClose()
    {
    }

    void SaveAsRead()
    {
        // The flag for this panel's type is written and the session is saved at once, so the help
        // counts as read even though the object is destroyed right after.
        DataStorage.gameDataSession.HelpRead[typehelp] = true;
        DataStorage.saveDataSession();
    }

    void OnEnable()
    {
        if(GetComponent<SimplePanGesture>() != null)
        {
            GetComponent<SimplePanGesture>().StateChanged += panStateChanged;
        }
    }
    
    void OnDisable()
    {
        if (GetComponent<SimplePanGesture>() != null)
        {
            GetComponent<SimplePanGesture>().StateChanged -= panStateChanged;
        }
    }

    void panStateChanged(object sender, TouchScript.Gestures.GestureStateChangeEventArgs e)
    {
        var target = (SimplePanGesture)sender;
        
        if(e.State == TouchScript.Gestures.Gesture.GestureState.Ended)
        {
            // A leftward drag (negative x) goes forward and a rightward drag goes back. A drag
            // with zero x movement does nothing.
            if(target.LocalDeltaPosition.x < 0)
            {
                NextPage();                
            }
            else if (target.LocalDeltaPosition.x > 0)
            {
                PreviousPage();   
            }
        }
    }
}
