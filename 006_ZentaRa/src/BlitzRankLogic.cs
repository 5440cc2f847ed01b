/*
 * Shows a scrollable Blitz ranking for one UTC day and lets the player step between days. LoadRank
 * picks one of three ranking requests. Its success callback, showRanking, stores the list that the
 * recycling scroll's callbacks, wired once in Awake, read by index to fill rows. nextRank and
 * previousRank move selectedDate, relabel the navigation from it, then reload. RankRowHeigth must
 * be set before rows are created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using TMPro;

public class BlitzRankLogic : MonoBehaviour {
    public TextMeshProUGUI btnNextRank;
    public TextMeshProUGUI btnPreviousRank;
    public TextMeshProUGUI actualRankDate;
    public RectTransform listRank;

    /// <summary>
    /// Set by showRanking; every scroll callback indexes into it, so it must hold data before the
    /// scroll is initialised or moved.
    /// </summary>
    private List<BlitzRank> blitzRank;
    private DateTime selectedDate;

    #region Rank Scroll variables

    public RectTransform rankRowHeigthTemplate;

    #endregion

    public InfiniteScroll rankScroll;

    public GameObject errorRank;

    /// <summary>
    /// Height given to each newly created row; BlitzResultsSceneLogic measures it from
    /// rankRowHeigthTemplate one frame after start.
    /// </summary>
    public float RankRowHeigth { get; set; }

    public DateTime SelectedDate
    {
        set
        {
            selectedDate = value;
        }

    }

    void Awake () {
        selectedDate = DateTime.UtcNow;

        // Rows are recycled: creation only sizes a row, while moving one to either end rebinds it
        // to the entry at its new index.
        rankScroll.onCreateListElement += delegate (GameObject _gameObject) {
            _gameObject.GetComponent<BlitzRankRow>().SetHeight(RankRowHeigth);
        };

        rankScroll.onMoveElementToStart += delegate (GameObject _gameObject, int _index) {
            _gameObject.GetComponent<BlitzRankRow>().SetData(blitzRank[_index], _index);
        };

        rankScroll.onMoveElementToEnd += delegate (GameObject _gameObject, int _index) {
            _gameObject.GetComponent<BlitzRankRow>().SetData(blitzRank[_index], _index);
        };
    }

    void OnEnable()
    {
        selectedDate = DateTime.UtcNow;
    }

    public void LoadRank() {
        LoadRank(selectedDate);
    }

    public void LoadRank(DateTime _date)
    {
        rankScroll.Reset();

        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black);
        errorRank.SetActive(false);

        // The day after today loads the overall ranking, e.g. today 10 March and _date 11 March
        // takes this branch. Today, judged by selectedDate, uses the daily call without a date;
        // any other day passes the date.
        if (_date.Date == DateTime.UtcNow.Date.AddDays(1))
        {
            ConnectionHelper<BlitzHelper>.Instance.getBlitzAllRanking(showRanking, errorConnection);
        }
        else if (selectedDate.DayOfYear == DateTime.UtcNow.DayOfYear && selectedDate.Year == DateTime.UtcNow.Year)
        {
            ConnectionHelper<BlitzHelper>.Instance.getBlitzDailyRanking(showRanking, errorConnection);
        }
        else
        {
            ConnectionHelper<BlitzHelper>.Instance.getBlitzDailyRankingByDate(_date, showRanking, errorConnection);
        }
    }

    private void showRanking(List<BlitzRank> rank) {
        blitzRank = rank;

        // If there's no rank to display, show a message
        if (blitzRank.Count == 0)
        {
            PopupManager.Instance.HideLoading();
            errorRank.GetComponent<TextMeshProUGUI>().text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("results.NotPlayed");
            errorRank.SetActive(true);
        }
        else
        {
            #region yellowArrow calculator

            errorRank.SetActive(false);

            // Find the position of the user in the rank
            int userIndex = -1;
            // The loop does not stop at a match, so the last entry whose IDUser equals the
            // signed-in user wins; -1 means the user is not listed.
            for (int j = 0; j < blitzRank.Count; j++)
            {
                if (blitzRank[j].IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
                {
                    userIndex = j;
                }
            }

            //Set OnStart function to the infiniteScroll. Has tob be done before the setting user position
            rankScroll.onInit += delegate (List<GameObject> _usableElements) {
                int i = 0;
                foreach (GameObject _rankRow in _usableElements)
                {
                    _rankRow.GetComponent<BlitzRankRow>().SetData(blitzRank[i], i);
                    i++;
                }

                PopupManager.Instance.HideLoading();
            };

            //Start rank, and go to the user in case that the user exists.
            rankScroll.Init(blitzRank.Count, userIndex);

            #endregion
        }

    }

    private void errorConnection(Exception e) {
        // Clears the scroll, hides loading and shows the error object without changing its text,
        // then logs the exception and any inner exception.
        rankScroll.Reset();

        PopupManager.Instance.HideLoading();
        errorRank.SetActive(true);
        ZentaRa.Debug.Log(e.ToString() + "\n" + (e.InnerException != null ? e.InnerException.ToString() : string.Empty));
    }

    public void RefreshDateNavigation()
    {
        // Today: the next button shows the "profile.Card.Best" text. The day after today: next is
        // hidden and that text replaces the date. Other days: next shows the following day.
        // Previous always shows the day before, e.g. 5 March gives 06, 05 and 04.
        if (selectedDate.DayOfYear == DateTime.UtcNow.DayOfYear && selectedDate.Year == DateTime.UtcNow.Year)
        {
            btnNextRank.transform.parent.gameObject.SetActive(true);
            btnNextRank.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("profile.Card.Best").ToUpper();

            actualRankDate.text = formatDate(selectedDate);
        }
        else if (selectedDate.Date == DateTime.UtcNow.Date.AddDays(1))
        {
            btnNextRank.transform.parent.gameObject.SetActive(false);
            actualRankDate.text = FenroTor.Localization.LocalizationManager.instance.GetTextValue("profile.Card.Best").ToUpper();
        }
        else
        {
            btnNextRank.transform.parent.gameObject.SetActive(true);

            btnNextRank.text = formatDate(selectedDate.AddDays(1));
            actualRankDate.text = formatDate(selectedDate);
        }

        btnPreviousRank.text = formatDate(selectedDate.AddDays(-1));
    }

    private string formatDate(DateTime date)
    {
        // Bold two-digit day followed by the MMM month, e.g. 5 March starts with "<b>05</b>". The
        // string is then passed through ThreeMonthTranslate.
        string dateFormat = string.Format("<b>{0:dd}</b>{0:MMM}", date);
        return FenroTor.Tools.Date.ThreeMonthTranslate(dateFormat);
    }

    public void nextRank() {
        // The date moves first, so the navigation refresh and the reload both use the new day.
        selectedDate = selectedDate.AddDays(1);
        RefreshDateNavigation();
        LoadRank(selectedDate);
    }

    public void previousRank() {
        selectedDate = selectedDate.AddDays(-1);
        RefreshDateNavigation();
        LoadRank(selectedDate);
    }
}
