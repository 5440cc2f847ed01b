/*
 * Builds the master statistics view from the user's played deals: a line chart of master points
 * over time, the current and best point counters, and a pie of won, tied and lost deals. LoadStats
 * shows the loading popup and requests the deals. Its overload rebuilds past point totals by
 * walking back from the current total, scales and draws the chart, and fills the pie. The Last50
 * or All filter only limits how many chart points are drawn. A language change reloads everything,
 * and a request error hides the stats and shows the error object.
 */
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using DG.Tweening;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using PathologicalGames;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenroTor.Values;
using FenroTor.Sound;
using FenroTor.Localization;
using TMPro;
using Debug = ZentaRa.Debug;


public class ResultsMasterStats : MonoBehaviour, FenroTor.Localization.ILocalization
{

    private const string tracePrefix = "[RESULTS MASTER STATS] ";

    public CanvasGroup statsHolder;
    public MasterPointsController currentMasterPoints;
    public MasterPointsController bestMasterPoints;
    public LinechartController linechartController;
    public PiechartController statsPercentage;
    public GameObject errorResult;

    private MasterStatsFilter filter;
    public MasterStatsFilter Filter
    {
        get { return filter; }
    }

    /// <summary>
    /// Enabling resets the filter to Last50 without loading. The stats appear only after LoadStats
    /// or ChangeFilter is called.
    /// </summary>
    void OnEnable()
    {

        filter = MasterStatsFilter.Last50;


    }

    void Awake()
    {
        // The subscription here is removed in OnDestroy, so a destroyed view stops receiving
        // language events.
        LocalizationManager.instance.OnChangeLanguage += this.OnChangeLanguage;
    }

    void OnDestroy()
    {
        LocalizationManager.instance.OnChangeLanguage -= this.OnChangeLanguage;
    }


    // Use this for initialization
    void Start()
    {
        filter = MasterStatsFilter.Last50;
    }

    public void LoadStats()
    {

        // The pie is reset before the request, so a reply with no deals leaves it in that reset
        // state.
        statsPercentage.Init();
        PopupManager.Instance.ShowLoading();
        errorResult.SetActive(false);

        mmHelper.Instance.getDealsPlayed(LoadStats, errorConnection);
    }

    /// <summary>
    /// Holds a copy of the last reply, newest deal first, as the success overload below stores it.
    /// </summary>
    List<HistoricMasterScore> diffMasterPoints;
    private void LoadStats(List<HistoricMasterScore> rank)
    {
        ShowStats(true);

        diffMasterPoints = new List<HistoricMasterScore>(rank);

        // Walks backwards from the current total, undoing each deal's DiffMasterPoints to get the
        // total before it. Current 1000 with diffs +20 then -10 gives 1000, 980, 990, newest
        // first.
        int currentMasterPoints = ConnectionHelper<UserHelper>.Instance.userInfo.MasterPoints;
        List<int> masterPoints = new List<int>();

        //Calculo de los puntos actuales con la diferencia de la jugada
        masterPoints.Add(currentMasterPoints);
        foreach (HistoricMasterScore masterPoint in diffMasterPoints)
        {
            currentMasterPoints -= masterPoint.DiffMasterPoints;
            masterPoints.Add(currentMasterPoints);
        }

        //Select bet Filter 50 or All
        if (this.Filter == MasterStatsFilter.Last50)
        {
            // Last50 keeps the first 50 totals, i.e. the current one and the 49 before it. The pie
            // below still counts every deal.
            if (masterPoints.Count > 50)
            {
                masterPoints = masterPoints.GetRange(0, 50);
            }
        }

        //Push puntos to the list to print de linechar in disorder (50-0)
        masterPoints.Reverse();

        //ceate the Y axis of the chart to graph values in right scale
        int max = masterPoints.Max();
        int min = masterPoints.Min();
        // Pads the range by an eighth on each side. Totals from 900 to 980 give a margin of 10, so
        // the axis runs from 890 to 990. A flat history gives no padding.
        int marginHeight = Mathf.RoundToInt((max - min) / 8f);

        int top = max + marginHeight;
        int bot = min - marginHeight;

        linechartController.InitWithMaxMin(top, bot);

        PopupManager.Instance.HideLoading();
        this.currentMasterPoints.LoadMasterPoints();
        this.bestMasterPoints.LoadBestMasterPoints();


        //create array of vectors where x = masterPoints and Y are partial of the fotal games played [0-1] to be graphed
        Vector2[] points = new Vector2[masterPoints.Count];
        for (int i = 0; i < masterPoints.Count; i++)
        {
            // y spreads the points evenly from 0 to 1 in order, e.g. three totals get 0, 0.5 and
            // 1. Max(1, …) puts a single point at 0 instead of dividing by zero.
            points[i] = new Vector2(masterPoints[i], ((float)i / (float)Mathf.Max(1, masterPoints.Count - 1)));
        }

        //Send the array to be graphed
        linechartController.DrawValues(points);



        //Calcular el % de ganadas, perdidas y empates
        int won = diffMasterPoints.Count(u => u.DiffMasterPoints > 0);
        int tied = diffMasterPoints.Count(u => u.DiffMasterPoints == 0);
        int lost = diffMasterPoints.Count(u => u.DiffMasterPoints < 0);
        int totalCount = diffMasterPoints.Count;

        float wonPerc = countToPerc(won, totalCount);
        float tiedPerc = countToPerc(tied, totalCount);
        // Loss is taken as the remainder, so the three shares always add up to 100. One deal of
        // each kind gives 33, 33 and 34.
        float lostPerc = 100f - (wonPerc + tiedPerc);

        // With no deal played the pie keeps its reset state from Init, as SetValues needs a 100%
        // total.
        if (totalCount > 0)
        {
            statsPercentage.SetValues(new float[] { wonPerc, tiedPerc, lostPerc });
        }


    }

    private float countToPerc(int count, int total)
    {
        // Rounds to a whole percent. With total 0 the float division gives NaN instead of
        // throwing.
        return Mathf.Round((((float)count / (float)total) * 100));
    }

    private void ShowStats(bool _show = true)
    {
        // The holder fades over half a second, while the line chart is switched on or off at once.
        statsHolder.DOFade((_show) ? 1 : 0, 0.5f);
        linechartController.gameObject.SetActive(_show);
    }

    public void ChangeFilter(MasterStatsFilter _filter)
    {
        switch (_filter)
        {
            case MasterStatsFilter.Last50:
                ResultsMasterManagerRefs.statsFilterLogic.ActivateLast50Switch();
                break;
            case MasterStatsFilter.All:
                ResultsMasterManagerRefs.statsFilterLogic.ActivateAllSwitch();
                break;
        }

        this.filter = _filter;


        // Each filter change sends a new server request instead of refiltering the cached deals.
        LoadStats();
    }

    public void ReloadFilter()
    {
        // Only resizes and re-highlights the switch, and only once the master screen has
        // registered its references.
        if (ResultsMasterManagerRefs.switchStatsResizeLogic != null)
        {
            ResultsMasterManagerRefs.switchStatsResizeLogic.UpdateSwitchSize();
            ResultsMasterManagerRefs.statsFilterLogic.ResizeSwitch();

            switch (this.filter)
            {
                case MasterStatsFilter.Last50:
                    ResultsMasterManagerRefs.statsFilterLogic.ActivateLast50Switch();
                    break;
                case MasterStatsFilter.All:
                    ResultsMasterManagerRefs.statsFilterLogic.ActivateAllSwitch();
                    break;
            }
        }
    }

    private void errorConnection(System.Exception e)
    {

        PopupManager.Instance.HideLoading();

        errorResult.SetActive(true);
        // The error also fades out the stats and hides the chart, so stale values are not shown
        // beside it.
        ShowStats(false);

        Debug.Log(e.ToString() + "\n" + (e.InnerException != null ? e.InnerException.ToString() : ""));
    }

    #region Localization 
    //*******************************************
    //  ILocalization
    //*******************************************

    public void LoadLanguage()
    {
        // Reloading fetches the deals again, so the chart and pie are redrawn under the new
        // language.
        LoadStats();
    }

    public void OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        LoadLanguage();
    }
    #endregion
}
