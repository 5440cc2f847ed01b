/*
 * Shows one player's result for a league deal as a row. Depending on the active filter, it shows
 * position, badge, name and percentage, or contract, declarer, result and score. SetData copies
 * the fields from the MPLocal entry, draws every label and then applies the filter, so the filter
 * decides last which labels are visible. Rows belonging to the logged-in user are styled in bold
 * with ColorManager components. The buttons open the player's profile or load the hand review for
 * that player.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using FenroTor.Values;
using static FenroTor.Tools;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.ConnectionManager;

public class LeagueResultRow : MonoBehaviour
{
    private const string pathSprites = "Sprites/Common/BadgesSmall/";
    public LayoutElement rowLE;
    public Image backgroundImg;
    public UserBadgeRangeController userBadgeRange;
    public TextMeshProUGUI positionTxt;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI percentageTxt;
    public TextMeshProUGUI contractTxt;
    public TextMeshProUGUI declarerTxt;
    public TextMeshProUGUI resultTxt;
    public TextMeshProUGUI scoreTxt;

    private int rowId;
    private int position;
    private int userId;
    private int userAvatarId;
    private string userName;
    private int userMasterPoints;
    private Contract contract;
    private Position declarer;
    private Vulnerability vulnerability;
    private int result;
    private int score;
    private double percentage;

    public int RowId
    {
        get
        {
            return rowId;
        }
    }

    public int IdUser
    {
        get
        {
            return userId;
        }
    }

    public void SetHeight(float _height)
    {
        rowLE.minHeight = _height;
    }

    public void SetData(int _rowId, int _userId, MPLocal _mp, Vulnerability _vul, ResultsFilter _filter)
    {
        this.rowId = _rowId;
        this.position = _mp.Position;
        this.userId = _userId;
        this.userName = _mp.UserName;
        this.userAvatarId = _mp.AvatarID;
        this.userMasterPoints = _mp.MasterPoints;
        this.contract = _mp.Contract;
        this.declarer = _mp.Declarer;
        this.vulnerability = _vul;
        this.result = _mp.Result;
        this.score = _mp.Score;
        this.percentage = _mp.Percentage;
        Draw();

        // ChangeFilter must follow Draw, because Draw turns the contract and result labels on for
        // every non-pass contract.
        ChangeFilter(_filter);
    }

    private void Draw()
    {

        userBadgeRange.SetData(userAvatarId, userMasterPoints);

        positionTxt.text = position.ToString();
        nameTxt.text = userName;

        // A passed-out deal has no declarer, result or score to show, so only the "PASS" label
        // stays visible.
        if (contract.isPass())
        {
            contractTxt.text = "PASS";
            contractTxt.color = Colors.bidcardSpecialBackgroundColors[ZentaRa.Model.Special.PASS];
            contractTxt.gameObject.SetActive(true);
            declarerTxt.gameObject.SetActive(false);
            resultTxt.gameObject.SetActive(false);
            scoreTxt.gameObject.SetActive(false);
        }
        else
        {
            // The contract is the level followed by TextMeshPro sprite tags: one for the suit,
            // plus one for a double or a redouble when set, so a doubled 3-level contract becomes
            // "3" plus two sprite tags.
            contractTxt.text = contract.getValueContract() + "<sprite=" + Atlas.BidSuitToAtlasId(contract.getSuit(), false) + ">";
            if (contract.isDouble())
            {
                contractTxt.text += "<sprite=" + Atlas.DoubleToAtlasId(false) + ">";
            }
            if (contract.isReDouble())
            {
                contractTxt.text += "<sprite=" + Atlas.RedoubleToAtlasId(false) + ">";
            }

            contractTxt.color = Colors.bidSuitColors[contract.getSuit()];

            bool isVul = Utils.isVul(vulnerability, declarer);

            declarerTxt.text = declarer.ToString();
            // The declarer's colour depends on whether the declaring side is vulnerable.
            declarerTxt.color = Colors.vulnerabilityColors[isVul];

            int res = 0;
            // Tricks relative to the contract are the result minus (level + 6): at level 4, a
            // result of 10 gives "=", 12 gives "+2" and 9 gives "-1".
            res = result - (contract.getValueContract() + 6);

            if (res < 0)
            {
                resultTxt.text = res.ToString();
            }
            else if (res > 0)
            {
                // Positive and zero results are forced to black with a rich-text color tag;
                // negative ones keep the label's own colour.
                resultTxt.text = "<color=#000000>+" + res + "</color>";
            }
            else
            {
                resultTxt.text = "<color=#000000>=</color>";
            }

            contractTxt.gameObject.SetActive(true);
            resultTxt.gameObject.SetActive(true);
        }

        // Score and percentage are written even for a pass, so a later switch to the contract
        // filter can show the score.
        scoreTxt.text = score.ToString();
        percentageTxt.text = (percentage == 100) ? String.Format("{0:0}%", percentage) : String.Format("{0:0.0}%", percentage);


        // Even row ids get the background image, which gives alternating stripes.
        backgroundImg.enabled = (rowId % 2 == 0) ? true : false;

        SetRowAsOwned(UserOwnsRow());
        AlterRowLabelsSpacing();
    }

    public void ChangeFilter(ResultsFilter _filter)
    {
        switch (_filter)
        {
            case ResultsFilter.Name:
                nameTxt.gameObject.SetActive(true);
                percentageTxt.gameObject.SetActive(true);
                
                contractTxt.gameObject.SetActive(false);
                declarerTxt.gameObject.SetActive(false);
                resultTxt.gameObject.SetActive(false);
                scoreTxt.gameObject.SetActive(false);
                break;
            case ResultsFilter.Contract:
                nameTxt.gameObject.SetActive(false);
                percentageTxt.gameObject.SetActive(false);

                contractTxt.gameObject.SetActive(true);
                // Declarer and result stay hidden for a pass even in the contract view.
                if (!contract.isPass())
                {
                    declarerTxt.gameObject.SetActive(true);
                    resultTxt.gameObject.SetActive(true);
                }
                scoreTxt.gameObject.SetActive(true);
                break;
            // The wall filter changes nothing, so the labels keep whatever state the previous
            // filter or Draw left them in.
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
        // Loads the review for this row's player, passing their name, position and row id. The
        // design event "guiClick:reviewHand" is then sent to GameAnalytics.
        ResultsLeagueManagerRefs.reviewLogic.LoadReview(userId, userName, position, rowId, true, true);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("guiClick:reviewHand");
    }

    private bool UserOwnsRow()
    {
        // A row is owned when its user id equals the logged-in user's id.
        return userId == ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
    }

    protected void SetRowAsOwned(bool _owned = true)
    {
        ColorManager positionColorManager = positionTxt.GetComponent<ColorManager>();
        ColorManager nameColorManager = nameTxt.GetComponent<ColorManager>();
        ColorManager percentageColorManager = percentageTxt.GetComponent<ColorManager>();
        ColorManager scoreColorManager = scoreTxt.GetComponent<ColorManager>();

        // Each of the four labels gets a ColorManager only if it lacks one, so repeated draws do
        // not stack components.
        if (_owned)
        {
            if (positionColorManager == null)
            {
                positionTxt.gameObject.AddComponent<ColorManager>();
            }
            if (nameColorManager == null)
            {
                nameTxt.gameObject.AddComponent<ColorManager>();
            }
            if (percentageColorManager == null)
            {
                percentageTxt.gameObject.AddComponent<ColorManager>();
            }
            if (scoreColorManager == null)
            {
                scoreTxt.gameObject.AddComponent<ColorManager>();
            }

            positionTxt.fontStyle = FontStyles.Bold;
            nameTxt.fontStyle = FontStyles.Bold;
            percentageTxt.fontStyle = FontStyles.Bold;
            scoreTxt.fontStyle = FontStyles.Bold;
        }
        else
        {
            // Non-owned rows drop any ColorManager and fall back to plain black text.
            if (positionColorManager != null)
            {
                Destroy(positionColorManager);
            }
            if (nameColorManager != null)
            {
                Destroy(nameColorManager);
            }
            if (percentageColorManager != null)
            {
                Destroy(percentageColorManager);
            }
            if (scoreColorManager != null)
            {
                Destroy(scoreColorManager);
            }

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

    private void AlterRowLabelsSpacing()
    {
        // Each of these three labels must carry a FontSize component, since the result of
        // GetComponent is used directly.
        positionTxt.GetComponent<FontSize>().AlterCharSpacing();
        percentageTxt.GetComponent<FontSize>().AlterCharSpacing();
        scoreTxt.GetComponent<FontSize>().AlterCharSpacing();
    }
}
