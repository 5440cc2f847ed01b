/*
 * Shows the mini ranking in a recycling InfiniteScroll and lets the user step through past weekly
 * rankings. actualMiniRank indexes miniHistoricRank, and -1 means the history is not loaded yet.
 * In that case LoadRank fetches the current rank, then the history, and points at the newest
 * entry. Prev and next move the index and reload: the last index asks for the current rank, and
 * older ones ask getOldRank with that entry's IdGame. Each request shows a loading popup, which
 * ShowRank or ErrorConnection hides.
 */
using FenroTor.Localization;
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using GameUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class ResultsMiniRank : MonoBehaviour {

    public TextMeshProUGUI btnNextRank, btnPrevRank;
    public TextMeshProUGUI actualRankDate;
    public RectTransform rankRowHeigthTemplate;
    public RectTransform listRank;
    public InfiniteScroll rankScroll;
    public GameObject errorRank;
    /// <summary>
    /// All or Followed; it picks the soloOfi flag sent with every rank request.
    /// </summary>
    private MiniRankFilter filter;

    private List<LeagueRank> miniRank;
    private List<HistoricScore> miniHistoricRank;
    /// <summary>
    /// Index into miniHistoricRank of the ranking on screen; -1 forces the current rank and the
    /// history to be fetched again.
    /// </summary>
    private int actualMiniRank;

    #region Properties
    /// <summary>
    /// Set by ResultsMini.Start and applied to each scroll row when it is created.
    /// </summary>
    public float RankRowHeigth {
        get;
        set;
    }

    public MiniRankFilter Filter {
        get {
            return filter;
        }
    }

    #endregion

    private void Awake() {
        actualMiniRank = -1;
        // Registered once. The move handlers rebind a recycled row to miniRank at the scroll's
        // index, so miniRank must hold every index the scroll was initialised with.
        rankScroll.onCreateListElement += delegate (GameObject _gameObject) {
            _gameObject.GetComponent<MiniRankRow>().SetHeight(RankRowHeigth);
        };

        rankScroll.onMoveElementToStart += delegate (GameObject _gameObject, int _index) {
            _gameObject.GetComponent<MiniRankRow>().SetData(miniRank[_index], _index);
        };

        rankScroll.onMoveElementToEnd += delegate (GameObject _gameObject, int _index) {
            _gameObject.GetComponent<MiniRankRow>().SetData(miniRank[_index], _index);
        };

    }

    private void OnEnable() {
        // Re-enabling resets the index and the filter to All, so the next LoadRank refetches the
        // current rank and the history.
        actualMiniRank = -1;
        this.filter = MiniRankFilter.All;
        ReloadFilter();
    }

    // Use this for initialization
    private void Start() {
        this.filter = MiniRankFilter.All;
        ReloadFilter();
    }



    /// <summary>
    /// Loads the actual rank
    /// </summary>
    public void LoadRank() {
        LoadRank(this.actualMiniRank);
    }

    /// <summary>
    /// Loads a specific rank
    /// </summary>
    /// <param name="_actualRank"></param>
    public void LoadRank(int _actualRank) {
        // The scroll is cleared and the loading popup shown before any request is made.
        rankScroll.Reset();
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);
        errorRank.SetActive(false);

        // Only the Followed filter sends soloOfi = true (RankedGame's filterFollowers); All sends false.
        bool soloOfi = (this.filter == MiniRankFilter.Followed);
        if (_actualRank < 0) {
            // History is requested only after the rank succeeds, and ShowRank runs only once both
            // have arrived.
            RankedGame<MiniHelper>.Instance.getRankAsync(soloOfi, delegate (List<LeagueRank> rank) {

                this.miniRank = rank;
                RankedGame<MiniHelper>.Instance.getHistoricScoreAsync(delegate (List<HistoricScore> historic) {
                    miniHistoricRank = historic;
                    // Points at the newest entry, e.g. 5 entries give index 4; an empty history
                    // gives -1.
                    actualMiniRank = miniHistoricRank.Count - 1;
                    RefreshDateNavigation();
                    ShowRank(this.miniRank);
                    ZentaRa.Debug.Log("succes from historic");
                }, ErrorConnection);
            }, ErrorConnection);
        } else {
            // This branch needs miniHistoricRank from an earlier first load; the newest index
            // fetches the live rank and not an archived one.
            if (actualMiniRank == miniHistoricRank.Count - 1) {
                RankedGame<MiniHelper>.Instance.getRankAsync(soloOfi, ShowRank, ErrorConnection);
            } else {
                RankedGame<MiniHelper>.Instance.getOldRank(miniHistoricRank.ElementAt(actualMiniRank).IdGame, soloOfi, ShowRank, ErrorConnection);
            }

        }
    }

    /// <summary>
    /// Shows the rank
    /// </summary>
    /// <param name="rank"></param>
    private void ShowRank(List<LeagueRank> rank) {
        this.miniRank = rank;

        // With no rows the scroll's onInit never runs, so the loading popup is hidden here and the
        // "NotPlayed" text is shown.
        if (miniRank.Count == 0) {
            PopupManager.Instance.HideLoading();
            errorRank.GetComponent<TMPro.TextMeshProUGUI>().text = LocalizationManager.GetText("results.NotPlayed");
            errorRank.SetActive(true);
        } else {
            errorRank.SetActive(false);


            //Looking for user position in order to place it at middle of the scroll
            int idxUser = -1;
            // Keeps the last row matching the logged-in user; -1 when absent. It is passed to Init
            // to place that row in the middle.
            for (int i = 0; i < miniRank.Count; i++) {
                if (miniRank[i].IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
                    idxUser = i;
            }

            // Fills the first usable rows with miniRank entries 0, 1, 2… in order, then hides the
            // loading popup.
            rankScroll.onInit += delegate (List<GameObject> _usableElements) {
                int i = 0;

                foreach (GameObject _gameObject in _usableElements) {
                    _gameObject.GetComponent<MiniRankRow>().SetData(miniRank[i], i);
                    i++;
                }
                PopupManager.Instance.HideLoading();
            };

            rankScroll.Init(miniRank.Count, idxUser);
        }
    }


    /// <summary>
    /// Changes the rank filter
    /// </summary>
    /// <param name="_filter"></param>
    public void ChangeFilter(MiniRankFilter _filter) {
        // Updates the switch UI, then reloads with the stored index, so the same week is shown
        // again under the new filter.
        switch (_filter) {
            case MiniRankFilter.Followed:
                ResultsMiniManagerRefs.filterRankLogic.ActivateFollowedSwitch();
                break;
            case MiniRankFilter.All:
                ResultsMiniManagerRefs.filterRankLogic.ActivateAllSwitch();
                break;
        }
        this.filter = _filter;
        LoadRank();
    }


    /// <summary>
    /// Reloads the filter switch if it is active
    /// </summary>
    public void ReloadFilter() {
        // Does nothing until ResultsMiniManagerRefs.Awake has filled the switch statics.
        if (ResultsMiniManagerRefs.switchRankResizeLogic != null) {
            ResultsMiniManagerRefs.switchRankResizeLogic.UpdateSwitchSize();
            ResultsMiniManagerRefs.filterRankLogic.ResizeSwitch();

            switch (this.filter) {
                case MiniRankFilter.Followed:
                    ResultsMiniManagerRefs.filterRankLogic.ActivateFollowedSwitch();
                    break;
                case MiniRankFilter.All:
                    ResultsMiniManagerRefs.filterRankLogic.ActivateAllSwitch();
                    break;
            }
        }
    }


    /// <summary>
    /// Pushing the previus rank button
    /// </summary>
    public void prevRank() {
        // No bounds check; RefreshDateNavigation hides the prev button at index 0 and next at the
        // last index. E.g. index 3 becomes 2 and the prev label shows the DateEnd of entry 1.
        actualMiniRank--;
        RefreshDateNavigation();
        LoadRank();
    }

    /// <summary>
    /// Pushing the next rank button
    /// </summary>
    public void nextRank() {
        actualMiniRank++;
        RefreshDateNavigation();
        LoadRank();
    }

    //Error ocurred asking for rank
    private void ErrorConnection(Exception e) {
        //Show error screen
        rankScroll.Reset();
        PopupManager.Instance.HideLoading();
        errorRank.SetActive(true);
        // Logs the exception and, when present, its inner exception.
        ZentaRa.Debug.Log(e.ToString() + "\n" + (e.InnerException != null ? e.InnerException.ToString() : string.Empty));
    }


    //this method shows the correct date information on the upper side of the results mini rank screen
    private void RefreshDateNavigation() {
        // With no history loaded, the header shows the next Monday after the current UTC time
        // instead.
        if (actualMiniRank >= 0) {
            if (actualMiniRank == miniHistoricRank.Count - 1) {
                btnNextRank.transform.parent.gameObject.SetActive(false);
            } else {
                btnNextRank.transform.parent.gameObject.SetActive(true);
                btnNextRank.text = formatDate(miniHistoricRank.ElementAt(actualMiniRank + 1).DateEnd);
            }
            if (actualMiniRank == 0) {
                btnPrevRank.transform.parent.gameObject.SetActive(false);
            } else {
                btnPrevRank.transform.parent.gameObject.SetActive(true);
                btnPrevRank.text = formatDate(miniHistoricRank.ElementAt(actualMiniRank - 1).DateEnd);
            }
            actualRankDate.text = formatDate(miniHistoricRank.ElementAt(actualMiniRank).DateEnd);
        } else {
            DateTime date = CountDownManager.GetNextWeekday(DateTime.UtcNow, DayOfWeek.Monday);
            actualRankDate.text = formatDate(date);
        }
    }

    /// <summary>
    /// Builds TextMeshPro rich text with the day in bold and the month abbreviation after it, e.g.
    /// "&lt;b&gt;07&lt;/b&gt;Mar" in an English culture, then passes it to ThreeMonthTranslate.
    /// </summary>
    private string formatDate(DateTime date) {
        string dateFormated = "<b>" + date.ToString("dd") + "</b>" + date.ToString("MMM");
        return Functions.ThreeMonthTranslate(dateFormated);
    }
}
