/*
 * Fills a user card with a badge, a rank icon, a split name and points, then fades it in. One
 * frame after the holder is activated, the name texts are shrunk and checked for truncation.
 * ShowData can also fade the card out, deactivating its holder when the fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using static FenroTor.Tools;

public class MasterUserController : MonoBehaviour
{
    private const string pathSprites = "Sprites/Common/BadgesSmall/";
    private const string tracePrefix = "[MASTER USER] ";

    public CanvasGroup dataHolderCV;
    
    public Image badgeImg;
    public Image rangeIcon;

    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI surnameTxt;
    public MasterPointsController masterPoints;

    private int userId;
    
    private IEnumerator Start()
    {
        //To let the fontSizes to do their stuff
        yield return null;
        InitLayout();
    }

    private void InitLayout() {
        var rangeIconRect = rangeIcon.GetComponent<RectTransform>();
        // Moves the rank icon left by half its width: an icon 40 wide gets x -20.
        rangeIconRect.anchoredPosition = new Vector2(-rangeIconRect.rect.width * 0.5f, 0);
    }

    #region Public methods

    public void SetData(int _badgeId, int _userId, string _name, int _points)
    {
        Sprite spActor = Resources.Load<Sprite>(pathSprites + "imgBadgeSmall" + _badgeId);
        // If the badge sprite is missing, badge 1 is used instead.
        if (spActor)
            badgeImg.sprite = spActor;
        else
        {
            ZentaRa.Debug.Log("Sprite not found: " + pathSprites + "imgBadgeSmall" + _badgeId, this);
            badgeImg.sprite = Resources.Load<Sprite>(pathSprites + "imgBadgeSmall1");
        }

        rangeIcon.sprite = Atlas.MasterPointsToSprite(_points);

        userId = _userId;

        // The name is split on spaces. A single word leaves the surname empty.
        string[] spNames = _name.Split(' ');
        // Words after the second are dropped: "A B C" shows A and B.
        nameTxt.text = spNames[0];
        surnameTxt.text = spNames.Length > 1 ? spNames[1] : string.Empty;

        masterPoints.LoadMasterPoints(_points);

        ShowData(true);
    }

    public void ShowData(bool _show, bool _immediately = false)
    {
        // The holder is activated before the coroutine starts, so the fade-in has something to
        // show. When hiding, it stays active until the fade completes.
        if(_show)
            dataHolderCV.gameObject.SetActive(true);
        // Nothing fades while this object is inactive, since a coroutine cannot start on it.
        if (gameObject.activeSelf)
            StartCoroutine(ShowDataDelayed(_show, _immediately));
    }

    private IEnumerator ShowDataDelayed(bool _show, bool _immediately = false) {
        if (_show) {
            yield return null;
            CheckNameOverflow();
        }
        // Fades over 1 second, or over 0 seconds with _immediately.
        dataHolderCV.DOFade(_show ? 1 : 0, _immediately ? 0 : 1).SetEase(Ease.OutSine).OnComplete(() => {
            if(!_show)
                dataHolderCV.gameObject.SetActive(false);
        });
        yield return null;
    }

    private void CheckNameOverflow() 
    {
        // The 0.9 factor goes through FontSize, and ForceMeshUpdate rebuilds textInfo so the
        // ellipsis check sees the new layout.
        nameTxt.GetComponent<FontSize>().AlterFontSize(0.9f);
        surnameTxt.GetComponent<FontSize>().AlterFontSize(0.9f);

        nameTxt.ForceMeshUpdate();
        surnameTxt.ForceMeshUpdate();
        
        TMP_TextInfo nameInfo = nameTxt.GetTextInfo(nameTxt.text);
        TMP_TextInfo surnameInfo = surnameTxt.GetTextInfo(surnameTxt.text);
        // Character 8230 is the ellipsis that TextMeshPro adds when text is truncated. Truncated
        // text is left-aligned so that its start stays visible. Empty name text would index -1.
        if(nameTxt.textInfo != null && nameTxt.textInfo.characterInfo[nameTxt.textInfo.characterCount-1].character == 8230)
            nameTxt.alignment = TextAlignmentOptions.Left;
        else
            nameTxt.alignment = TextAlignmentOptions.Center;
        // The surname also checks characterCount, so an empty surname stays centred.
        if(surnameTxt.textInfo != null && surnameTxt.textInfo.characterCount > 0 && surnameTxt.textInfo.characterInfo[surnameTxt.textInfo.characterCount-1].character == 8230)
            surnameTxt.alignment = TextAlignmentOptions.Left;
        else 
            surnameTxt.alignment = TextAlignmentOptions.Center;
    }

    public void ShowPopupProfile()
    {
        // Uses the userId set by SetData, which is 0 before SetData runs.
        PopupManager.Instance.showPopupProfile(userId);
    }

    #endregion

}
