/*
 * Fills one row of the league ranking: the average percentage, the inherited rank data, and a
 * status icon. The icon shows promotion, relegation or staying, or a deal-progress bar for players
 * who have not finished. The two percentage thresholds passed to SetData drive the status choice,
 * so they are stored before SetStatus runs. Drawing then applies the owner styling to the
 * percentage label and hands on to the base row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueRankRow : RankRow
{

    public TextMeshProUGUI percentageTxt;

    public Image status;
    public Image statusBG;

    private double percentageTop;
    private double percentageBot;

    public void SetData(ZentaRa.Client.LeagueRank _leagueRank, double _percentageBot, double _percentageTop, int _idRow)
    {
        percentageBot = _percentageBot;
        percentageTop = _percentageTop;

        // Exactly 100 shows without decimals ("100%"); anything else keeps one decimal, so 57.34
        // shows "57.3%".
        percentageTxt.text = _leagueRank.AvgPercentage == 100 ? string.Format("{0:0}%", _leagueRank.AvgPercentage) : string.Format("{0:0.0}%", _leagueRank.AvgPercentage);

        SetData(_idRow, _leagueRank.IDUser, _leagueRank.UserName, _leagueRank.AvatarID, _leagueRank.MasterPoints, _leagueRank.Position);
        SetStatus(_leagueRank.Finished, _leagueRank.Deals, _leagueRank.AvgPercentage);

        Draw();
    }

    private void SetStatus(bool _finished, int _deals, double _percentage)
    {
        if (_finished)
        {
            // The BB league never shows the up arrow; a finished player at or above the top
            // threshold is promoted.
            if (ZentaRa.ConnectionManager.ConnectionHelper<ZentaRa.ConnectionManager.UserHelper>.Instance.userInfo.LeagueTypeEnum != ZentaRa.Model.LeagueType.BB && _percentage >= percentageTop)
            {
                status.rectTransform.localScale = new Vector3(1, 1);
                status.transform.rotation = new Quaternion(0, 0, 0, 0);
                status.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/arrowUp");

            }
            else if (ZentaRa.ConnectionManager.ConnectionHelper<ZentaRa.ConnectionManager.UserHelper>.Instance.userInfo.LeagueTypeEnum == ZentaRa.Model.LeagueType.C || _percentage > percentageBot)
            {
                // The neutral icon is used when the league type is C or the percentage is strictly
                // above the bottom threshold. With thresholds 30 and 70, a percentage of 50 lands
                // here and exactly 30 does not.
                status.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/dataHolderBg");
                status.transform.rotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                // The remaining finishers, at or below the bottom threshold outside league C, get
                // the arrow sprite with a rotation different from the up case.
                status.rectTransform.localScale = new Vector3(1, 1);
                status.transform.rotation = new Quaternion(0, 0, 180, 0);
                status.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/arrowUp");
            }
            // Finished rows show a full icon and hide the progress background.
            status.fillAmount = 1;
            statusBG.gameObject.SetActive(false);
        }
        else
        {
            statusBG.gameObject.SetActive(true);
            status.transform.rotation = new Quaternion(0, 0, 0, 0);
            // Progress is measured against 30 deals and capped: 12 deals fills 0.4, and 45 deals
            // fills 1.
            int d = _deals > 30 ? 30 : _deals;
            status.fillAmount = (float) d / 30;
            status.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "General/dataHolderBg");
        }
        
    }

    private void Draw()
    {
        base.Draw();

        SetRowAsOwned(UserOwnsRow());
        AlterRowLabelsSpacing();
    }

    private void SetRowAsOwned(bool _owned = true)
    {
        ColorManager percentageColorManager = percentageTxt.GetComponent<ColorManager>();

        if (_owned)
        {
            // The ColorManager is added only when missing, so redrawing an owned row does not
            // stack components; a non-owned row loses it and is reset to black.
            if (percentageColorManager == null)
            {
                percentageTxt.gameObject.AddComponent<ColorManager>();
            }

            percentageTxt.fontStyle = FontStyles.Bold;
        }
        else
        {
            if (percentageColorManager != null)
            {
                Destroy(percentageColorManager);
            }

            percentageTxt.color = Color.black;
            percentageTxt.fontStyle = FontStyles.Normal;
        }

        base.SetRowAsOwned(_owned);
    }

    private void AlterRowLabelsSpacing()
    {
        percentageTxt.GetComponent<FontSize>().AlterCharSpacing();

        base.AlterRowLabelsSpacing();
    }

}
