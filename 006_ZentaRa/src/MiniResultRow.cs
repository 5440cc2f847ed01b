/*
 * Shows one player's result for a deal as a row of labels. SetData copies an MPLocal entry into
 * private fields, Draw writes them to the labels, and ChangeFilter then picks which labels are
 * visible for the active results filter. The row is styled as owned when its user id matches the
 * current user's, and the two public Show methods pass the stored user data to the profile popup
 * and the hand review.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

public class MiniResultRow : MonoBehaviour
{
    private const string pathSprites = "Sprites/Common/BadgesSmall/";

    public LayoutElement rowLE;
    public Image backgroundImg;
    public UserBadgeRangeController userBadgeRange;
    public TextMeshProUGUI positionTxt;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI percentageTxt;
    public TextMeshProUGUI contractTxt;
    public TextMeshProUGUI resultTxt;
    public TextMeshProUGUI scoreTxt;

    //Data
    int rowId, position, userId, userAvatarId;
    string userName;
    int userMasterPoints;
    Contract contract;
    Position declarer;
    Vulnerability vulnerability;
    int result, score;

    double percentage;

    //Row Id
    public int RowId
    {
        get { return rowId; }
    }

    public int IdUser
    {
        get { return userId; }
    }

    /// <summary>
    /// Sets only the LayoutElement's minimum height, so the layout can still make the row taller.
    /// </summary>
    public void SetHeight(float _height)
    {
        this.rowLE.minHeight = _height;
    }

    //Result
    public void SetData(int _rowId, int _userId, MPLocal _mp, Vulnerability _vul, ResultsFilter _filter)
    {
        rowId = _rowId;
        position = _mp.Position;
        userId = _userId;
        userName = _mp.UserName;
        userAvatarId = _mp.AvatarID;
        userMasterPoints = _mp.MasterPoints;
        contract = _mp.Contract;
        declarer = _mp.Declarer;
        vulnerability = _vul;
        result = _mp.Result;
        score = _mp.Score;
        percentage = _mp.Percentage;

        // Draw must come before ChangeFilter, because Draw sets visibility by contract type and
        // ChangeFilter overrides it. The Wall filter is the exception: it leaves Draw's choice in
        // place.
        Draw();

        ChangeFilter(_filter);
    }

    #region Common
    void Draw()
    {
        userBadgeRange.SetData(userAvatarId, userMasterPoints);
        positionTxt.text = position.ToString();
        nameTxt.text = userName;
        // A passed-out contract shows only the word PASS in the pass colour, and its result and
        // score labels are hidden.
        if (contract.isPass())
        {
            contractTxt.text = "PASS";
            contractTxt.color = FenroTor.Values.Colors.bidcardSpecialBackgroundColors[Special.PASS];
            contractTxt.gameObject.SetActive(true);
            resultTxt.gameObject.SetActive(false);
            scoreTxt.gameObject.SetActive(false);
        }
        else
        {
            contractTxt.text = "<sprite=" + FenroTor.Tools.Atlas.BidSuitMiniToAtlasId(contract.getSuit(), contract.getValueContract() == 1, false) + ">";
            int resultAux = 0;
            // Result minus contract value plus 6. With value 3, a result of 8 gives -1, shown
            // without a colour tag; 10 gives "+1" and 9 gives "=", both in black.
            resultAux = result - (contract.getValueContract() + 6);
            if (resultAux < 0)
            {
                resultTxt.text = "" + resultAux;
            }
            else if (resultAux > 0)
            {
                resultTxt.text = "<color=#000000>+" + resultAux + "</color>";
            }
            else
            {
                resultTxt.text = "<color=#000000>=</color>";
            }
            // The score label is not reactivated here; it stays as it was unless ChangeFilter sets
            // it.
            contractTxt.gameObject.SetActive(true);
            resultTxt.gameObject.SetActive(true);
        }
        scoreTxt.text = "" + score;
        percentageTxt.text = percentage == 100 ? string.Format("{0:0}%", percentage) : string.Format("{0:0.0}%", percentage);

        // Even row ids show the background image, which shades alternate rows.
        backgroundImg.enabled = rowId % 2 == 0;

        SetRowAsOwned(UserOwnsRow());
        AlterRowLabelsSpacing();
    }
    #endregion

    /// <summary>
    /// The Contract case reads contract, so SetData must have run first. Wall leaves every label as
    /// it is.
    /// </summary>
    public void ChangeFilter(ResultsFilter _filter)
    {
        switch (_filter)
        {
            case ResultsFilter.Name:
                nameTxt.gameObject.SetActive(true);
                percentageTxt.gameObject.SetActive(true);
                contractTxt.gameObject.SetActive(false);
                resultTxt.gameObject.SetActive(false);
                scoreTxt.gameObject.SetActive(false);
                break;
            case ResultsFilter.Contract:
                nameTxt.gameObject.SetActive(false);
                percentageTxt.gameObject.SetActive(false);
                contractTxt.gameObject.SetActive(true);
                // A passed-out deal has no result, so its result stays hidden.
                resultTxt.gameObject.SetActive(!contract.isPass());
                scoreTxt.gameObject.SetActive(true);
                break;
            case ResultsFilter.Wall:
                break;
        }
    }

    public void ShowPopupProfile()
    {
        PopupManager.Instance.showPopupProfile(userId, null);
    }

    public void ShowReviewHand()
    {
        // Passes the stored user, name, position and row id to the review loader. It also records
        // a GameAnalytics design event named guiClick:reviewHand.
        ResultsMiniManagerRefs.reviewLogic.LoadReview(userId, userName, position, rowId, true, true);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("guiClick:reviewHand");
    }

    #region Common
    /// <summary>
    /// Compares against the user id held in ConnectionHelper's UserHelper user info.
    /// </summary>
    bool UserOwnsRow()
    {
        return userId == ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
    }

    /// <summary>
    /// Only the position, name, percentage and score labels are styled; contract and result keep
    /// their own colours. Running it with false removes any ColorManager added earlier and resets
    /// those four labels to black at normal weight.
    /// </summary>
    protected void SetRowAsOwned(bool _owned = true)
    {
        ColorManager positionColorM = positionTxt.GetComponent<ColorManager>();
        ColorManager nameColorM = nameTxt.GetComponent<ColorManager>();
        ColorManager percentageColorM = percentageTxt.GetComponent<ColorManager>();
        ColorManager scoreColorM = scoreTxt.GetComponent<ColorManager>();

        //Owned
        if (_owned)
        {
            if (positionColorM == null)
                positionTxt.gameObject.AddComponent<ColorManager>();
            if (nameColorM == null)
                nameTxt.gameObject.AddComponent<ColorManager>();
            if (percentageColorM == null)
                percentageTxt.gameObject.AddComponent<ColorManager>();
            if (scoreColorM == null)
                scoreTxt.gameObject.AddComponent<ColorManager>();

            positionTxt.fontStyle = FontStyles.Bold;
            nameTxt.fontStyle = FontStyles.Bold;
            percentageTxt.fontStyle = FontStyles.Bold;
            scoreTxt.fontStyle = FontStyles.Bold;
        }
        //Other row
        else
        {
            if (positionColorM != null)
                Destroy(positionColorM);
            if (nameColorM != null)
                Destroy(nameColorM);
            if (percentageColorM != null)
                Destroy(percentageColorM);
            if (scoreColorM != null)
                Destroy(scoreColorM);

            positionTxt.color = Color.black;
            nameTxt.color = Color.black;
            percentageTxt.color = Color.black;
            scoreTxt.color = Color.black;

            positionTxt.fontStyle = FontStyles.Normal;
            nameTxt.fontStyle = FontStyles.Normal;
            percentageTxt.fontStyle = FontStyles.Normal;
            scoreTxt.fontStyle = FontStyles.Normal;
        }
    }

    /// <summary>
    /// The name label is left out. Each of the three labels needs a FontSize component, or
    /// GetComponent returns null and the call throws.
    /// </summary>
    void AlterRowLabelsSpacing()
    {
        positionTxt.GetComponent<FontSize>().AlterCharSpacing();
        percentageTxt.GetComponent<FontSize>().AlterCharSpacing();
        scoreTxt.GetComponent<FontSize>().AlterCharSpacing();
    }
    #endregion
}
