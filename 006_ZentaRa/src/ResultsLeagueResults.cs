/*
 * Drives the league results screen for one deal at a time: it fetches the list of played deals,
 * picks one (the latest when none is chosen), then requests that deal's scores and comment count
 * and shows either a status message or the ranked rows in an infinite scroll, together with the
 * hand review. Deal navigation, the Name/Contract/Wall filter switch and the status label all read
 * the shared fields idDeal, index, dealsLoaded, listLoadedServer, status and filter. Because of
 * this, index must point at idDeal inside dealsLoaded before LoadResultsRows runs. Results come
 * back through server callbacks, and PrintStatus turns a status into UI; in the played case it
 * goes on to PrintResultsRows and ShowResults. The Wall filter slides a second panel in and hands
 * comment loading to the wall logic.
 */
using FenroTor.Definitions;
using FenroTor.Functions;
using FenroTor.Localization;
using FenroTor.Scenes;
using FenroTor.Values;
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Utilities;
using DG.Tweening;
using PathologicalGames;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Debug = ZentaRa.Debug;

public class ResultsLeagueResults : MonoBehaviour
{
    const string tracePrefix = "[RESULTS LOGIC] - ";

    #region GUI
    public GameObject btnPrev;
    public GameObject btnNext;
    public Button replayActualBtn;
    public TextMeshProUGUI dateNext;
    public TextMeshProUGUI datePrev;
    public TextMeshProUGUI actualHandTxt;
    public TextMeshProUGUI errorLabel;
    /// <summary>
    /// Its rect height is read in Start as the height of one result row.
    /// </summary>
    public RectTransform templateHeight;

    public RectTransform resultsHolderRt;
    public RectTransform wallHolderRt;
    public Transform resultsVerticalList;
    public Transform wallVerticalList;

    public GameObject numCommentsHolder;
    public GameObject numCommentsBg;
    public TextMeshProUGUI numCommentsTxt;
    #endregion

    #region filter
    private ResultsFilter filter;
    public ResultsFilter Filter
    {
        get => filter;
        set => filter = value;
    }

    private Vector3 initPosition;
    /// <summary>
    /// Position of idDeal inside dealsLoaded; LoadResultsRows and changeStatusDeal read it, and
    /// only SetLastDeal, ReloadToLastDeal, PrevDeal and NextDeal write it.
    /// </summary>
    private int index;
    /// <summary>
    /// Number of visible rows as a fraction, set in Start from the holder height divided by the row
    /// height.
    /// </summary>
    private float maxRowsInScreen;
    public float heightRow;
    /// <summary>
    /// Outcome of loading the selected deal, consumed by PrintStatus; status starts at def, the
    /// zero value, which PrintStatus has no case for.
    /// </summary>
    private enum StatusHands { def, nojoined, played, pendingupload, notfinished, errorloading };
    #endregion

    #region ID Deal

    /// <summary>
    /// -1 means no deal is chosen yet: ChangeDeal then fetches the deal list, and ReloadDeals picks
    /// the latest deal.
    /// </summary>
    private int idDeal = -1;
    public int IdDealSelected => idDeal;
    #endregion
    #region infinite scroll
    /// <summary>
    /// Row components handed out by the scroll's onInit; ChangeFilter pushes filter changes to each
    /// one, and ChangeDeal clears the list.
    /// </summary>
    private List<LeagueResultRow> rows;
    public List<LeagueResultRow> ResultsRows => rows;
    public RectTransform rankRowHeigthTemplate;

    public InfiniteScroll resultsScroll;
    public ReviewHandLogic reviewHand;
    private List<GameObject> wallRows;
    #endregion
    #region rank log
    /// <summary>
    /// Score entries for the selected deal in the order the server returned them; a scroll
    /// element's index is its index into this list.
    /// </summary>
    private List<MPLocal> listLoadedServer;
    public float RankRowHeigth { get; set; }

    public List<MPLocal> ListMPsLoadedServer => listLoadedServer;
    #endregion
    #region data deals
    // deals loaded in server
    List<Deal> dealsLoaded;
    #endregion
    #region GUI
    private StatusHands status;
    /// <summary>
    /// Parked position of the wall panel, captured in InitLayout; the results panel slides to its
    /// negation when the wall is shown.
    /// </summary>
    private Vector2 sectionsOffset;
    #endregion
    private int numComments;


    public Button wallFilter;

    /// <summary>
    /// Each time the object is enabled, the filter returns to Name without any slide, and the
    /// switch graphics are resized and set to match.
    /// </summary>
    void OnEnable()
    {
        filter = ResultsFilter.Name;
        ReloadFilter();
    }



    /// <summary>
    /// Clears deal state and wires the scroll and review callbacks once; the handlers read
    /// listLoadedServer, dealsLoaded and idDeal at the moment they fire, so those must hold the
    /// current deal by the time the scroll recycles rows.
    /// </summary>
    void Awake()
    {
        dealsLoaded = null;
        filter = ResultsFilter.Name;
        idDeal = -1;
        rows = new List<LeagueResultRow>();
        errorLabel.gameObject.SetActive(false);
        // New pooled rows take the height stored in RankRowHeigth.
        resultsScroll.onCreateListElement += delegate (GameObject _gameObject)
        {
            _gameObject.GetComponent<LeagueResultRow>().SetHeight(RankRowHeigth);
        };
        // When the scroll moves a row to a new position, the row is refilled from listLoadedServer
        // at that index, and the selected deal's vulnerability is looked up again in dealsLoaded
        // each time.
        resultsScroll.onMoveElementToStart += delegate (GameObject _gameObject, int _index)
        {
            _gameObject.GetComponent<LeagueResultRow>()
            .SetData(
                _index,
                listLoadedServer[_index].IDUser,
                listLoadedServer[_index],
                dealsLoaded.Find(x => x.getId() == idDeal).getVulnerability(),
                filter);
        };
        resultsScroll.onMoveElementToEnd += delegate (GameObject _gameObject, int _index)
        {
            _gameObject.GetComponent<LeagueResultRow>()
                .SetData(
                _index,
                listLoadedServer[_index].IDUser,
                listLoadedServer[_index],
                dealsLoaded.Find(x => x.getId() == idDeal).getVulnerability(),
                filter);

        };
        // Stepping the review to another entry loads the review for the user at that index in
        // listLoadedServer.
        reviewHand.onChangeHand += delegate (int _index)
        {
            reviewHand.LoadReview(listLoadedServer[_index].IDUser, listLoadedServer[_index].UserName, listLoadedServer[_index].Position, _index, true);
        };
    }

    // Use this for initialization
    void Start()
    {
        // The filter is already Name from Awake and OnEnable, so ChangeFilter here only refreshes
        // the switch and the status, without sliding any panels.
        ChangeFilter(ResultsFilter.Name);
        ReloadFilter();
        InitLayout();
        // Row height is the template's rect height; for example, a holder 800 units tall with
        // 80-unit rows gives maxRowsInScreen 10.
        heightRow = Mathf.Abs(templateHeight.rect.yMin - templateHeight.rect.yMax);
        maxRowsInScreen = Mathf.Abs(resultsHolderRt.rect.yMin - resultsHolderRt.rect.yMax) / heightRow;
    }


    public void InitLayout()
    {
        // The wall panel is parked one and a half screen widths to the right, for example 1620 px
        // on a screen 1080 px wide, which places it fully off screen.
        wallHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0);
        sectionsOffset = wallHolderRt.anchoredPosition;
    }


    #region DEALS

    /// <summary>
    /// Reloads the current deal, or falls back to the latest deal when idDeal is zero or negative.
    /// </summary>
    void ReloadActualDeal()
    {
        if (idDeal <= 0)
        {
            ReloadToLastDeal();
        }
        else
        {
            ChangeDeal(idDeal);
        }
    }

    public void ReloadToLastDeal()
    {
        // Setting both to -1 makes ChangeDeal fetch the deal list and lets ReloadDeals select the
        // last deal.
        idDeal = -1;
        index = -1;
        ChangeDeal(idDeal);
    }
    /// <summary>
    /// Fetches the played deals, keeps a copy, selects the latest one when none is chosen and then
    /// loads that deal's rows; a failed fetch is reported as nojoined, but the label is not printed
    /// while the Wall filter is showing.
    /// </summary>
    void ReloadDeals()
    {
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);
        RankedGame<LeagueHelper>.Instance.currentDealsPlayed((deals) =>
        {
            PopupManager.Instance.HideLoading();
            dealsLoaded = new List<Deal>(deals);
            if (idDeal < 0)
            {
                SetLastDeal();
            }
            LoadResultsRows();
        }, (e) =>
        {
            PopupManager.Instance.HideLoading();
            status = StatusHands.nojoined;
            if (filter != ResultsFilter.Wall)
            {
                PrintStatus();
            }

        });
    }


    /// <summary>
    /// Clears the scroll and the row list before anything loads, so rows from the previous deal are
    /// not reused; the deal list is fetched only when it is missing or no deal is chosen, otherwise
    /// rows load straight from dealsLoaded.
    /// </summary>
    public void ChangeDeal(int _idDeal)
    {
        idDeal = _idDeal;
        errorLabel.gameObject.SetActive(false);
        resultsScroll.Reset();
        rows.Clear();

        if (dealsLoaded == null || idDeal < 0)
        {
            // Checks for a league deal waiting to be uploaded before the list is requested.
            ConnectionHelper<DealManager>.Instance.checkIfPendingDealToUpload(gamesMode.league);
            ReloadDeals();
        }
        else
        {
            LoadResultsRows();
        }

        // Changing deal while on the Wall returns to the Name filter, unless the screen was opened
        // from a notification; in that case PrintResultsRows switches to the Wall itself later.
        if (filter == ResultsFilter.Wall)
        {
            if (!NavigationManager.FromNotifications)
            {
                ResultsLeagueManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Name);
                ResultsLeagueManagerRefs.wallLogic.ResetRowComments();
            }
        }
    }

    /// <summary>
    /// Returns null when no deal is chosen; otherwise Find also returns null if idDeal is not in
    /// dealsLoaded.
    /// </summary>
    public Deal GetDealSelected()
    {
        if (idDeal == -1) return null;
        return dealsLoaded.Find(x => x.getId() == idDeal);
    }

    /// <summary>
    /// Moves index one step back from the position of idDeal and changes deal only while index
    /// stays at zero or above; the hand bar is refreshed for the new index either way, and any
    /// exception there is logged.
    /// </summary>
    public void PrevDeal()
    {
        index = dealsLoaded.FindIndex(x => x.getId() == idDeal);
        index -= 1;
        if (CanShowPrev(index))
        {
            ChangeDeal(dealsLoaded.ElementAt(index).getId());
        }
        try
        {
            RefreshTopHandBar(index);
        }
        catch
        {
            Debug.Log("Error refrescando hand");
        }
    }

    /// <summary>
    /// Mirrors PrevDeal: index moves one step forward, and the deal changes only while index stays
    /// below the deal count.
    /// </summary>
    public void NextDeal()
    {
        index = dealsLoaded.FindIndex(x => x.getId() == idDeal);
        index += 1;
        if (CanShowNext(index))
        {
            ChangeDeal(dealsLoaded.ElementAt(index).getId());
        }
        try
        {
            RefreshTopHandBar(index);
        }
        catch
        {
            Debug.Log("Error refrescando hand");
        }
    }

    /// <summary>
    /// Selects the last deal in the list and points index at it; an empty list, or a user who has
    /// not joined, leaves idDeal unchanged and sets status to nojoined.
    /// </summary>
    void SetLastDeal()
    {
        var length = dealsLoaded.Count;
        if (length == 0 || !RankedGame<LeagueHelper>.Instance.isJoined())
        {
            status = StatusHands.nojoined;
        }
        else
        {
            idDeal = dealsLoaded.Last().getId();
            index = dealsLoaded.Count - 1;
        }
    }
    #endregion

    /// <summary>
    /// Refreshes the bar for the position of idDeal, which is -1 when idDeal is not in dealsLoaded.
    /// </summary>
    private void RefreshTopHandBar()
    {
        RefreshTopHandBar(dealsLoaded.FindIndex(x => x.getId() == idDeal));
    }

    /// <summary>
    /// Labels are one-based while _index is zero-based: for _index 3, the previous label shows 3,
    /// the current 4 and the next 5. The prev controls hide at the first deal and the next controls
    /// hide at the last.
    /// </summary>
    private void RefreshTopHandBar(int _index)
    {
        dateNext.text = (_index + 2).ToString();
        datePrev.text = _index.ToString();

        actualHandTxt.text = "<b>" + (_index + 1).ToString() + "</b> ";
        ActivateReplayActual(true);

        if (!CanShowPrev(_index - 1))
        {
            DeactivatePrev();
        }
        else
        {
            ActivatePrev();
        }

        if (!CanShowNext(_index + 1))
        {
            DeactivateNext();
        }
        else
        {
            ActivateNext();
        }
    }

    #region Activate/Deactivate Elements

    private void DeactivateNext()
    {
        btnNext.SetActive(false);
        dateNext.gameObject.SetActive(false);
    }

    private void ActivateNext()
    {
        btnNext.SetActive(true);
        dateNext.gameObject.SetActive(true);
    }

    private void DeactivatePrev()
    {
        btnPrev.SetActive(false);
        datePrev.gameObject.SetActive(false);
    }

    private void ActivatePrev()
    {
        btnPrev.SetActive(true);
        datePrev.gameObject.SetActive(true);
    }

    private void ActivateReplayActual(bool _active)
    {
        replayActualBtn.gameObject.SetActive(_active);
    }

    private void ActivateReplayActualInteractivity(bool _active)
    {
        replayActualBtn.interactable = _active;
    }
    #endregion

    #region Indexes Validation

    /// <summary>
    /// Checks only the upper bound; negative indexes are left to CanShowPrev.
    /// </summary>
    private bool CanShowNext(int _index)
    {
        if (_index < dealsLoaded.Count)
        {
            return true;
        }
        return false;
    }

    private bool CanShowPrev(int _index)
    {
        if (_index >= 0) return true;
        return false;
    }
    #endregion

    /// <summary>
    /// Sets the status from what is already known, and only for a played deal asks the server for
    /// scores and the comment count; the two requests run independently, and either may answer
    /// first.
    /// </summary>
    private void LoadResultsRows()
    {
        initPosition = new Vector3(0, 0, 0);
        if (!RankedGame<LeagueHelper>.Instance.isJoined() || dealsLoaded.Count == 0)
        {
            status = StatusHands.nojoined;
            if (filter != ResultsFilter.Wall)
            {
                PrintStatus();
            }
        }
        else if (dealsLoaded.Count > 0 && !dealsLoaded[index].isPlayed())
        {
            status = StatusHands.notfinished;
            PrintStatus();
        }
        else
        {
            PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);
            RankedGame<LeagueHelper>.Instance.mpScoreForGameId(idDeal, (local) =>
            {
                PopupManager.Instance.HideLoading();
                listLoadedServer = local;
                // Status comes from the deal at index, so PrintStatus below prints rows only when
                // the status resolves to played.
                changeStatusDeal();
                if (filter != ResultsFilter.Wall)
                {
                    PrintStatus();
                }

                // The comment badge is hidden for any deal that is not played, even if the
                // comments request has already shown it.
                if (status != StatusHands.played)
                {
                    numCommentsHolder.SetActive(false);
                }

                // The Wall filter is enabled or disabled only once the status is known here.
                BlockWallFilter();


            }, (e) =>
            {
                PopupManager.Instance.HideLoading();
                status = StatusHands.errorloading;
                if (filter != ResultsFilter.Wall)
                {
                    PrintStatus();
                }

            });

            RankedGame<LeagueHelper>.Instance.commentsForGameId(idDeal, (comments) =>
            {
                numComments = comments.Count;
                numCommentsTxt.text = numComments.ToString();
                // Zero comments hide the badge; otherwise the background is resized to fit the
                // text, and the holder takes the background's width.
                if (numComments == 0)
                {
                    numCommentsHolder.SetActive(false);
                }
                else
                {
                    numCommentsTxt.text = numComments.ToString();
                    numCommentsHolder.SetActive(true);
                    numCommentsTxt.GetComponentInParent<SwitchBgResize>().UpdateSize(false);
                    numCommentsHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(numCommentsBg.GetComponent<RectTransform>().sizeDelta.x, 0);
                }
            }, (e) =>
            {
                // On failure the badge shows a dash, and the holder takes twice the background's
                // width.
                numCommentsTxt.text = "-";
                numCommentsHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(numCommentsBg.GetComponent<RectTransform>().sizeDelta.x * 2, 0);

            });
        }
    }

    /// <summary>
    /// Fetches the full played deal, clears the reviewCards pool and seats the players' hands, then
    /// shows the result rows; a failure while seating players is logged, and the rows are still
    /// shown if the deal is played.
    /// </summary>
    private void PrintResultsRows()
    {
        RankedGame<LeagueHelper>.Instance.getDealPlayedById(idDeal, (d) =>
        {
            try
            {
                Dictionary<Position, List<Card>> dealHand = d.getHand();
                ResultsLeagueManagerRefs.reviewLogic.deal = d;
                PoolManager.Pools["reviewCards"].DespawnAll();
                ResultsLeagueManagerRefs.reviewLogic.ActivateReview(true);
                ResultsLeagueManagerRefs.reviewLogic.InitPlayers(dealHand);
            }

            catch (Exception e)
            {
                Debug.Log("error on init players. " + e.ToString());
            }
            if (d.isPlayed())
            {
                ShowResults(listLoadedServer, d, filter);

                // Opening from a notification switches to the Wall once the rows are in place, and
                // the flag is cleared so this happens only once.
                if (NavigationManager.FromNotifications)
                {
                    NavigationManager.FromNotifications = false;
                    ResultsLeagueManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Wall);
                }
            }
        }, (e) =>
        {
        });
    }

    /// <summary>
    /// Finds the current user's row, registers an onInit handler that fills the rows the scroll
    /// hands out, then starts the scroll and the hand review with the result count.
    /// </summary>
    private void ShowResults(List<MPLocal> _results, Deal _deal, ResultsFilter _filter)
    {
        int indexUser = -1;
        for (int i = 0; i < _results.Count; i++)
        {
            // Keeps the last matching row; indexUser stays -1 when the user is not among the
            // results.
            if (_results[i].IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
            {
                indexUser = i;
            }
        }
        // ChangeDeal's resultsScroll.Reset() clears onInit, so only this handler runs.
        resultsScroll.onInit += delegate (List<GameObject> _usableElements)
        {
            // Usable elements are filled in order starting from entry 0, so the first element gets
            // the top result.
            int auxCount = 0;
            foreach (GameObject _element in _usableElements)
            {
                rows.Add(_element.GetComponent<LeagueResultRow>());
                _element.GetComponent<LeagueResultRow>().SetData(
                    auxCount,
                    _results[auxCount].IDUser,
                    _results[auxCount],
                    _deal.getVulnerability(),
                    _filter);
                auxCount++;
            }
            PopupManager.Instance.HideLoading();
        };
        resultsScroll.Init(_results.Count, indexUser);
        reviewHand.Init(_deal, _results.Count);
    }


    /// <summary>
    /// Fetches the selected deal and, after the close button animation, loads a copy of it in
    /// replay mode, rebuilt from its hand in PBN form with the same vulnerability and dealer, then
    /// opens the bidding scene.
    /// </summary>
    public void ReplayHand(RectTransform _btnCloseRt)
    {
        PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);

        RankedGame<LeagueHelper>.Instance.getDealPlayedById(idDeal, (deal) =>
        {

            Animations.BtnPress(_btnCloseRt, delegate
            {
                Debug.Log("Im gonna replay hand " + Utils.DictionaryToPBN(deal.getHand(), deal.getDealer()) + " / " + deal.getVulnerability().ToString() + " / " + deal.getDealer().ToString());
                ConnectionHelper<DealManager>.Instance.loadDeal(gamesMode.replay, () =>
                {
                    PopupManager.Instance.HideLoading();
                }, (e) =>
                {
                    PopupManager.Instance.HideLoading();
                }, new Deal(Utils.DictionaryToPBN(deal.getHand(), deal.getDealer()), deal.getVulnerability(), deal.getDealer()));
                // The scene load follows the loadDeal call directly rather than waiting for its
                // callbacks; the loading popup is hidden by those callbacks whenever they run.
                DataStorage.gameDataSession.DealNum = deal.getId();

                SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Bidding].Name);

            });
        }, (e) =>
        {
            PopupManager.Instance.HideLoading();
        });
    }

    /// <summary>
    /// Compares against the previous filter, which stays in the field until the last line, to
    /// decide whether panels must slide: only entering or leaving the Wall animates, and
    /// Name/Contract changes are pushed to every row.
    /// </summary>
    public void ChangeFilter(ResultsFilter _filter)
    {
        switch (_filter)
        {
            case ResultsFilter.Name:
                ResultsLeagueManagerRefs.filterResultsLogic.ActivateNameSwitch();
                // Re-prints the status label for any deal that is not played.
                if (status != StatusHands.played)
                {
                    PrintStatus();
                }
                if (filter == ResultsFilter.Wall)
                {
                    resultsHolderRt.DOAnchorPos(Vector2.zero, Timing.changeSectionDuration);
                    wallHolderRt.DOAnchorPos(sectionsOffset, Timing.changeSectionDuration);
                    ResultsLeagueManagerRefs.wallLogic.ResetRowComments();
                }

                foreach (LeagueResultRow element in rows)
                {
                    element.ChangeFilter(_filter);
                }

                break;

            case ResultsFilter.Contract:
                ResultsLeagueManagerRefs.filterResultsLogic.ActivateContractSwitch();
                if (status != StatusHands.played)
                {
                    PrintStatus();
                }
                if (filter == ResultsFilter.Wall)
                {
                    resultsHolderRt.DOAnchorPos(Vector2.zero, Timing.changeSectionDuration);
                    wallHolderRt.DOAnchorPos(sectionsOffset, Timing.changeSectionDuration);
                    ResultsLeagueManagerRefs.wallLogic.ResetRowComments();
                }
                foreach (LeagueResultRow element in rows)
                {
                    element.ChangeFilter(_filter);
                }
                break;

            case ResultsFilter.Wall:
                ResultsLeagueManagerRefs.filterResultsLogic.ActivateWallSwitch();

                // Entering the Wall hides the status label, slides the results out to the left and
                // the wall in, and asks the wall logic to load comments; choosing the Wall while
                // already on it only updates the switch.
                if (filter != ResultsFilter.Wall)
                {
                    if (errorLabel.gameObject.activeSelf)
                    {
                        errorLabel.gameObject.SetActive(false);
                    }

                    resultsHolderRt.DOAnchorPos(-sectionsOffset, Timing.changeSectionDuration);
                    wallHolderRt.DOAnchorPos(Vector2.zero, Timing.changeSectionDuration);
                    ResultsLeagueManagerRefs.wallLogic.LoadComments();
                }
                break;
        }

        filter = _filter;
    }

    /// <summary>
    /// Resizes the filter switch and highlights the current filter, without moving panels or
    /// touching rows.
    /// </summary>
    public void ReloadFilter()
    {
        ResultsLeagueManagerRefs.switchResultsResizeLogic.UpdateSwitchSize();
        ResultsLeagueManagerRefs.filterResultsLogic.ResizeSwitch();
        switch (filter)
        {
            case ResultsFilter.Name:
                ResultsLeagueManagerRefs.filterResultsLogic.ActivateNameSwitch();
                break;

            case ResultsFilter.Contract:
                ResultsLeagueManagerRefs.filterResultsLogic.ActivateContractSwitch();
                break;

            case ResultsFilter.Wall:
                ResultsLeagueManagerRefs.filterResultsLogic.ActivateWallSwitch();
                break;
        }
    }


    /// <summary>
    /// For a deal that is not played, disables the Wall button and leaves the Wall if it was open;
    /// for a played deal, re-enables the button and reloads comments when the Wall is showing.
    /// </summary>
    public void BlockWallFilter()
    {
        if (status != StatusHands.played)
        {
            wallFilter.enabled = false;
            if (filter == ResultsFilter.Wall)
            {
                ChangeFilter(ResultsFilter.Name);
            }
        }
        else
        {
            wallFilter.enabled = true;
            if (filter == ResultsFilter.Wall)
            {
                ResultsLeagueManagerRefs.wallLogic.ResetRowComments();
                ResultsLeagueManagerRefs.wallLogic.LoadComments();
            }
        }
    }

    /// <summary>
    /// Updates only the numComments field; the badge text is not changed here.
    /// </summary>
    public void LoadNumComments()
    {
        Deal deal = GetDealSelected();
        if (deal != null)
        {
            RankedGame<LeagueHelper>.Instance.commentsForGameId(deal.getId(), (comments) =>
            {
                numComments = comments.Count;
            }, (e) =>
            {
            });
        }
    }

    #region Status Label
    /// <summary>
    /// Turns status into UI: the error, not-joined, not-finished and pending-upload cases show a
    /// localized message, while played hides the message and starts printing rows; def has no case
    /// and changes nothing.
    /// </summary>
    private void PrintStatus()
    {
        switch (status)
        {
            case StatusHands.errorloading:
                ActivateReplayActual(false);
                errorLabel.gameObject.SetActive(true);
                errorLabel.text = LocalizationManager.GetText("error.NotDataLoad") + "\n" + LocalizationManager.GetText("error.TapRetry");
                break;

            case StatusHands.nojoined:
                // Hiding the navigation is wrapped in a try block so that a failure there still
                // lets the message show.
                try
                {
                    DeactivateNext();
                    DeactivatePrev();
                    ActivateReplayActual(false);
                }
                catch (Exception e)
                {
                    Debug.Log(e + "\n" + e.InnerException);
                }

                errorLabel.gameObject.SetActive(true);
                errorLabel.text = LocalizationManager.GetText("results.NotPlayed");
                break;

            // Not finished and pending upload keep the hand bar but make the replay button
            // non-interactive.
            case StatusHands.notfinished:
                ActivateReplayActualInteractivity(false);
                errorLabel.gameObject.SetActive(true);
                errorLabel.text = LocalizationManager.GetText("error.NotFinished");
                RefreshTopHandBar();
                break;

            case StatusHands.pendingupload:
                ActivateReplayActualInteractivity(false);
                errorLabel.gameObject.SetActive(true);
                errorLabel.text = LocalizationManager.GetText("popup.Body.PendingUpload");
                RefreshTopHandBar();
                break;

            case StatusHands.played:
                ActivateReplayActualInteractivity(true);
                errorLabel.gameObject.SetActive(false);
                PrintResultsRows();
                RefreshTopHandBar();
                break;
        }
    }

    /// <summary>
    /// Sets played when the deal at index is played; for an unplayed last deal, it tells a pending
    /// upload apart from an unfinished deal; any other unplayed deal leaves status as it was.
    /// </summary>
    private void changeStatusDeal()
    {
        if (dealsLoaded.Count > 0)
        {
            if (dealsLoaded.ElementAt(index).isPlayed())
            {
                status = StatusHands.played;
            }
            else if (index == dealsLoaded.Count - 1)
            {
                if (ConnectionHelper<DealManager>.Instance.isPendingUpload(gamesMode.league))
                {
                    status = StatusHands.pendingupload;
                }
                else
                {
                    status = StatusHands.notfinished;
                }
            }
        }
    }
    #endregion
}
