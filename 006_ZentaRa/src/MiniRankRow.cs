/*
 * Fills one leaderboard row from a LeagueRank. SetData formats the average percentage, passes the
 * shared fields to RankRow's SetData, sets a progress fill via SetStatus and then redraws. The
 * redraw adds the percentage label to RankRow's owned-row styling and spacing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using ZentaRa.Client;

public class MiniRankRow : RankRow 
{
    public TextMeshProUGUI percentageTxt;
    public Image status;
    public Image statusBG;

    private double percentageTop;
    private double percentageBot;

    //Leaderboard
    public void SetData(LeagueRank _leagueRank, int _idRow)
    {
        // Exactly 100 prints without a decimal and any other value with one, so 100 gives "100%"
        // and 87.46 gives "87.5%".
        percentageTxt.text = _leagueRank.AvgPercentage == 100 ? string.Format("{0:0}%", _leagueRank.AvgPercentage) : string.Format("{0:0.0}%", _leagueRank.AvgPercentage);
        SetData(_idRow, _leagueRank.IDUser, _leagueRank.UserName, _leagueRank.AvatarID, _leagueRank.MasterPoints, _leagueRank.Position);

        SetStatus(_leagueRank.Finished, _leagueRank.Deals, _leagueRank.AvgPercentage);
        Draw();
    }

    void SetStatus(bool _finished, int _deals, double _percentage)
    {
        if (_finished)
        {
            statusBG.gameObject.SetActive(true);
            status.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/dataHolderBg");
            status.transform.rotation = new Quaternion(0, 0, 0, 0);
            status.fillAmount = 1f;
        }
        else
        {
            statusBG.gameObject.SetActive(true);
            status.transform.rotation = new Quaternion(0, 0, 0, 0);
            // Unfinished rows fill in proportion to deals played, capped at 30: 12 deals give 0.4
            // and 45 deals give 1.
            int numDeals = _deals > 30 ? 30 : _deals;
            status.fillAmount = numDeals / 30f;
            status.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/dataHolderBg");
        }

    }

    #region Common
    /// <summary>
    /// Declared with new, so it hides RankRow.Draw rather than overriding it. Only calls made
    /// through a MiniRankRow reference reach this version.
    /// </summary>
    new void Draw()
    {
        base.Draw();
        SetRowAsOwned(UserOwnsRow());
        AlterRowLabelsSpacing();
    }

    /// <summary>
    /// Owned rows get a ColorManager on the percentage label, added only if absent, and bold text.
    /// Other rows lose it and go back to black at normal weight.
    /// </summary>
    void SetRowAsOwned(bool _owned = true)
    {
        ColorManager percentageColorM = percentageTxt.GetComponent<ColorManager>();

        //Owned
        if (_owned)
        {
            if (percentageColorM == null)
                percentageTxt.gameObject.AddComponent<ColorManager>();
            percentageTxt.fontStyle = FontStyles.Bold;
        }
        //Other row
        else
        {
            if (percentageColorM != null)
                Destroy(percentageColorM);

            percentageTxt.color = Color.black;
            percentageTxt.fontStyle = FontStyles.Normal;
        }

        base.SetRowAsOwned(_owned);
    }
    #endregion

    void AlterRowLabelsSpacing()
    {
        percentageTxt.GetComponent<FontSize>().AlterCharSpacing();

        base.AlterRowLabelsSpacing();
    }
}
