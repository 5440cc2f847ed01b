/*
 * Drives the mini-mode results screen. It fetches the list of played deals, picks one (the newest
 * by default), requests that deal's scores and comment count, and derives a StatusHands value. It
 * then either shows a status message or fills an infinite scroll of MiniResultRow items. Control
 * runs ChangeDeal → ReloadDeals (when no deal is chosen) → LoadResultsRows → changeStatusDeal →
 * PrintStatus → PrintResultsRows → ShowResults, and several of these steps resume from server
 * callbacks. idDeal, index, dealsLoaded, listLoadedServer, status and filter are shared along that
 * path, and index must point at idDeal's entry in dealsLoaded before LoadResultsRows runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PathologicalGames;
using DG.Tweening;

using FenroTor.Scenes;
using FenroTor.Definitions;
using FenroTor.Functions;
using FenroTor.Values;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;
using ZentaRa.Utilities;
using L = FenroTor.Localization.LocalizationManager;
using Debug = ZentaRa.Debug;

public class ResultsMiniResults : MonoBehaviour
{
	private const string tracePrefix = "[RESULTS LOGIC] - ";

	public GameObject btnPrev;
	public GameObject btnNext;
	public Button replayActualBtn;

	public TMPro.TextMeshProUGUI dateNext;
	public TMPro.TextMeshProUGUI datePrev;
	public TMPro.TextMeshProUGUI actualHandTxt;
	public TMPro.TextMeshProUGUI errorLabel;

	public RectTransform templateHeight;
	public RectTransform resultsHolderRt;
	public RectTransform wallHolderRt;
	public Transform resultsVerticalList;
	public Transform wallVerticalList;
	public GameObject numCommentsHolder;
	public GameObject numCommentsBg;
	public TMPro.TextMeshProUGUI numCommentsTxt;

	private ResultsFilter filter;
	private Vector3 initPosition;
	/// <summary>
	/// -1 means no deal is selected; ReloadActualDeal also treats 0 that way.
	/// </summary>
	private int idDeal = -1;
	/// <summary>
	/// Position of the selected deal in dealsLoaded. LoadResultsRows and changeStatusDeal index the
	/// list with it, so it must stay in step with idDeal.
	/// </summary>
	private int index;
	private float maxRowsInScreen;
	[HideInInspector()]
	public float heightRow;
	private List<Deal> dealsLoaded = new List<Deal>();
	private List<MiniResultRow> rows;

	public ResultsFilter Filter
	{
		get 
		{
			return this.filter;
		}
	}
	public int IdDealSelected
	{
		get
		{
			return this.idDeal;
		}
	}

	public List<MiniResultRow> ResultsRows
	{
		get
		{
			return this.rows;
		}
	}

	/// <summary>
	/// Applied to every row the scroll creates, through the onCreateListElement handler set in
	/// Awake.
	/// </summary>
	public float RankRowHeigth
	{
		get;
		set;
	}

	public RectTransform rankRowHeigthTemplate;

	public InfiniteScroll resultsScroll;
	public ReviewHandLogic reviewHand;

	private List<GameObject> wallRows;

	#region Status helper
	private StatusHands status;
	private List<MPLocal> listLoadedServer;
	/// <summary>
	/// Resting offset of the off-screen wall panel, recorded by InitLayout and reused by
	/// ChangeFilter to slide both panels.
	/// </summary>
	private Vector2 sectionsOffset;
	private int numComments;
	public List<MPLocal> ListMPsLoadedServer
	{
		get
		{
			return this.listLoadedServer;
		}
	}

	public Button wallFilter;

	/// <summary>
	/// In PrintStatus, played shows results and the other values pick a message; def has no case
	/// there, so printing it changes nothing.
	/// </summary>
	private enum StatusHands { def, nojoined, played, pendingupload, notfinished, errorloading };
	#endregion

	#region BaseMonobehaviour
	/// <summary>
	/// Sets the field directly, so no panel animation or row update runs; only the switch highlight
	/// is refreshed.
	/// </summary>
	private void OnEnable()
	{
		filter = ResultsFilter.Name;
		ReloadFilter();
	}

	private void Awake()
	{
		filter = ResultsFilter.Name;
		idDeal = -1;
		rows = new System.Collections.Generic.List<MiniResultRow>();
		errorLabel.gameObject.SetActive(false);

		// The scroll recycles row objects. New ones get the row height, and a row moved to either
		// end is rebound to the result at its new index, using the vulnerability of the deal found
		// by idDeal at that moment.
		resultsScroll.onCreateListElement += delegate(GameObject _gameObject) {
			_gameObject.GetComponent<MiniResultRow>().SetHeight(RankRowHeigth);
		};
		resultsScroll.onMoveElementToStart += delegate(GameObject _gameObject, int _index)
		{
			_gameObject.GetComponent<MiniResultRow>().SetData(_index, this.listLoadedServer[_index].IDUser, this.listLoadedServer[_index], this.dealsLoaded.Find( x => x.getId() == this.idDeal ).getVulnerability(), this.filter);
		};
		resultsScroll.onMoveElementToEnd += delegate(GameObject _gameObject, int _index)
		{
			_gameObject.GetComponent<MiniResultRow>().SetData(_index, this.listLoadedServer[_index].IDUser, this.listLoadedServer[_index], this.dealsLoaded.Find( x => x.getId() == this.idDeal ).getVulnerability(), this.filter);
		};
		// Switching hand in the review panel loads the review for the player at that results
		// index.
		reviewHand.onChangeHand += delegate(int _index)
		{
			reviewHand.LoadReview(this.listLoadedServer[_index].IDUser, this.listLoadedServer[_index].UserName, this.listLoadedServer[_index].Position, _index, true, false);
		};
	}

	private void Start()
	{
		// status is still def at this point, so ChangeFilter prints nothing and slides nothing; it
		// only lights the Name switch and updates any existing rows.
		ChangeFilter(ResultsFilter.Name);
		ReloadFilter();
		InitLayout();

		// Row height is the template's rect height, and maxRowsInScreen is how many rows fit in
		// the holder. For example, an 800-unit holder with 80-unit rows gives 10.
		heightRow = Mathf.Abs(templateHeight.rect.yMin - templateHeight.rect.yMax);
		maxRowsInScreen = Mathf.Abs(resultsHolderRt.rect.yMin - resultsHolderRt.rect.yMax) / heightRow;
	}
	#endregion


	#region WallLogic
	public void InitLayout()
	{
		// Parks the wall panel one and a half screen widths to the right (1620 px on a
		// 1080-px-wide screen) and remembers that offset.
		wallHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0);
		sectionsOffset = wallHolderRt.anchoredPosition;
	}
	#endregion

	#region DealsLogic
	public void ReloadActualDeal()
	{
		// An id of 0 or below counts as no selection and falls back to the newest deal.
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
		// Clearing both sends ChangeDeal down the refetch path, where SetLastDeal picks the newest
		// deal once the list arrives.
		idDeal = -1;
		index = -1;
		ChangeDeal(idDeal);
	}
	private void ReloadDeals()
	{
		// On success the list replaces dealsLoaded, the newest deal is selected if none was, and
		// result loading continues. On failure the player is treated as not joined, and the
		// message is printed unless the wall is open.
		RankedGame<MiniHelper>.Instance.currentDealsPlayed(
            delegate(List<Deal> deals)
            {
                dealsLoaded = new List<Deal>(deals);
                if (idDeal < 0) SetLastDeal();
                LoadResultsRows();
            },
            delegate(Exception e)
            {
				PopupManager.Instance.HideLoading();
				status = StatusHands.nojoined;
				if(filter!=ResultsFilter.Wall)PrintStatus();
			});
	}
	public void ChangeDeal(int _idDeal)
	{
        idDeal = _idDeal;
		errorLabel.gameObject.SetActive(false);
		// Empties the scroll and the row list before new results arrive, so no row from the
		// previous deal is kept.
		resultsScroll.Reset();
		rows.Clear();
        Debug.Log("Change deal with idDeal " + _idDeal + " and rows count " + rows.Count());
		// With no deal chosen, a pending upload is checked and the deal list is refetched.
		// Otherwise the cached list is reused and only the results are requested.
		if (dealsLoaded==null || idDeal<0)
		{
			ConnectionHelper<DealManager>.Instance.checkIfPendingDealToUpload(gamesMode.mini);
			ReloadDeals();
		}
		else
		{
			LoadResultsRows();
		}
		// Changing deal leaves the wall view and resets its comments. The exception is arrival
		// from a notification, where PrintResultsRows opens the wall later.
		if (filter == ResultsFilter.Wall && !NavigationManager.FromNotifications)
		{
			ResultsMiniManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Name);
			ResultsMiniManagerRefs.wallLogic.ResetRowComments();
		}
	}

	public Deal GetDealSelected()
	{
		// Returns null both for -1 and for an id not found in dealsLoaded.
		if(idDeal==-1)return null;
		return dealsLoaded.Find( x => x.getId()==idDeal );
	}
	public void PrevDeal()
	{
		// The deal changes only when the stepped-back index is 0 or more. The top bar is refreshed
		// in either case, inside a try that logs any failure.
		index = dealsLoaded.FindIndex( x => x.getId()==idDeal );
		index--;

		if(CanShowPrev(index)) ChangeDeal(dealsLoaded.ElementAt(index).getId());
		try
		{
			RefreshTopHandBar(index);
		}
		catch 
		{
			Debug.Log("Error refrescando hand");
		}
	}
	public void NextDeal()
	{
		// Mirrors PrevDeal going forward; the deal changes only while the new index is below the
		// list count.
		index = dealsLoaded.FindIndex( x => x.getId()==idDeal );
		index++;

		if(CanShowNext(index)) ChangeDeal(dealsLoaded.ElementAt(index).getId());
		try
		{
			RefreshTopHandBar(index);
		}
		catch 
		{
			Debug.Log("Error refrescando hand");
		}
	}
	private void SetLastDeal()
	{
		int count = this.dealsLoaded.Count;
        // With no deals, or no joined player, status becomes nojoined and idDeal stays -1.
        // Otherwise the last (newest) deal and its index are selected.
        if (count==0 || !RankedGame<MiniHelper>.Instance.isJoined())
        {
			status = StatusHands.nojoined;
        }
        else
        {
            this.idDeal = this.dealsLoaded.Last<Deal>().getId();
            this.index = this.dealsLoaded.Count - 1;
        }
	}
	#endregion

	#region DrawTopBar	
	private void RefreshTopHandBar()
	{
		RefreshTopHandBar(dealsLoaded.FindIndex( x => x.getId()==idDeal ));
	}
	/// <summary>
	/// Labels are 1-based: at index 2 the previous label reads 2, the current hand 3 and the next
	/// 4. Previous shows only if _index-1 is 0 or more, and next only if _index+1 is below the
	/// count, so with 5 deals at index 4 next is hidden.
	/// </summary>
	private void RefreshTopHandBar(int _index)
	{
		dateNext.text = (_index+2).ToString();
		datePrev.text = (_index).ToString();
		actualHandTxt.text = ("<b>"+(_index+1).ToString()+"</b> ");

        ActivateReplayActual(true);
		if (!CanShowPrev(_index-1))	DeactivatePrev(); else ActivatePrev();
		if (!CanShowNext(_index+1))	DeactivateNext(); else ActivateNext();
	}

	private void DeactivateNext()
	{
		this.btnNext.SetActive(false);
		this.dateNext.gameObject.SetActive(false);
	}

	private void ActivateNext()
	{
		this.btnNext.SetActive(true);
		this.dateNext.gameObject.SetActive(true);
	}

	private void DeactivatePrev()
	{
		this.btnPrev.SetActive(false);
		this.datePrev.gameObject.SetActive(false);
	}

	private void ActivatePrev()
	{
		this.btnPrev.SetActive(true);
		this.datePrev.gameObject.SetActive(true);
	}

	private void ActivateReplayActual(bool _active)
	{
		this.replayActualBtn.gameObject.SetActive(_active);
	}
	private void ActivateReplayActualInteractivity(bool _active)
	{
		this.replayActualBtn.interactable = _active;
	}

	private bool CanShowNext(int _index)
	{
		if(_index < this.dealsLoaded.Count) return true;
		return false;
	}
	private bool CanShowPrev(int _index)
	{
		if(_index >= 0) return true;
		return false;
	}
	#endregion

	#region LoadResults
	private void LoadResultsRows()
	{
        initPosition = new Vector3(0, 0, 0);

		// Checks run in order: not joined first, then whether the deal at index is unfinished.
		// Only after both pass are the scores and the comment count requested.
		if(!RankedGame<MiniHelper>.Instance.isJoined())
		{
			status = StatusHands.nojoined;
            if(filter!=ResultsFilter.Wall)PrintStatus();
            return;
		}


		// Picks the deal by index rather than idDeal, so it relies on index being kept in step.
		if(dealsLoaded.Count>0 && !dealsLoaded[index].isPlayed())
		{
            status = StatusHands.notfinished;
            PrintStatus();
            return;
		}

		if(idDeal!=-1)
		{
            PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);
			RankedGame<MiniHelper>.Instance.mpScoreForGameId(idDeal, delegate(List<MPLocal> local)
			{
				PopupManager.Instance.HideLoading();
				// Stores the per-player scores for the row callbacks; changeStatusDeal then
				// decides whether they are shown.
				listLoadedServer = local;
                changeStatusDeal();
			}, delegate(Exception e){
				PopupManager.Instance.HideLoading();
				// A failure with no deals at all counts as not joined; otherwise the retry message
				// is shown.
				if(dealsLoaded.Count==0)	status = StatusHands.nojoined; else status = StatusHands.errorloading;
				if(filter!=ResultsFilter.Wall)PrintStatus();
			});

			RankedGame<MiniHelper>.Instance.commentsForGameId(this.idDeal,
				delegate(List<Comment> comments){
					this.numComments = comments.Count;
					numCommentsTxt.text = numComments.ToString();
					// Zero comments hides the counter. Otherwise the counter is shown, its
					// background is resized, and the holder takes the background's width.
					if(this.numComments==0)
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
				},
				delegate(Exception e) {
					// On failure the counter shows "-" and the holder gets twice the background's
					// width.
					numCommentsHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(numCommentsBg.GetComponent<RectTransform>().sizeDelta.x*2, 0);
					numCommentsTxt.text = "-";
				}
			);
		}

	}
	private void PrintResultsRows()
    {
        // Review-card setup sits in its own try, so a failure there is logged and the results are
        // still shown.
        RankedGame<MiniHelper>.Instance.getDealPlayedById(this.idDeal, delegate(Deal d)
        {
			try {
				Dictionary<ZentaRa.Model.Position, List<ZentaRa.Model.Card>> hands = d.getHand();
				ResultsMiniManagerRefs.reviewLogic.deal = d;
				PathologicalGames.PoolManager.Pools["reviewCards"].DespawnAll();
				ResultsMiniManagerRefs.reviewLogic.ActivateReview(true);
				ResultsMiniManagerRefs.reviewLogic.InitPlayers(hands);
			}
			catch(Exception e)
			{
				Debug.Log("error on init players. " + e.ToString());
			}

            if (d.isPlayed())
            {
                ShowResults(this.listLoadedServer, d, this.filter);
                // The flag is cleared before switching to the wall, so a notification arrival
                // opens the wall only once.
                if (NavigationManager.FromNotifications)
                {
                    NavigationManager.FromNotifications = false;
                    ResultsMiniManagerRefs.resultsLogic.ChangeFilter(ResultsFilter.Wall);
                }
            }
        }, delegate(Exception e)
        {
        });
    }

	private void ShowResults(List<MPLocal> _results, Deal _deal, ResultsFilter _filter)
	{
		// Finds the signed-in user's position in the results, taking the last match if several
		// exist or -1 if none, and passes it to the scroll with the row count.
		int userIndex = -1;
		for(int i=0; i<_results.Count; i++)
		{
			if(_results[i].IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
				userIndex = i;
		}

		// Binds the scroll's initial elements to results 0, 1, 2… in order, records them in rows,
		// and hides the loading popup.
		resultsScroll.onInit += (List<GameObject> _usableElements) => {
			int index = 0;
			foreach(GameObject tmp in _usableElements)
			{
				rows.Add(tmp.GetComponent<MiniResultRow>());
				tmp.GetComponent<MiniResultRow>().SetData(index, _results[index].IDUser, _results[index], _deal.getVulnerability(), _filter);
				++index;
			}
			PopupManager.Instance.HideLoading();
		};
		resultsScroll.Init(_results.Count, userIndex);
		reviewHand.Init(_deal, _results.Count);
	}

	public void ReplayHand(RectTransform _btnCloseRt)
	{
		PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);		
		// The popup hides as soon as the deal arrives. After the button animation, the hand is
		// rebuilt from its PBN text, vulnerability and dealer, loaded in replayMini mode, its id
		// is stored as DealNum, and the bidding scene is opened.
		RankedGame<MiniHelper>.Instance.getDealPlayedById(idDeal, delegate(Deal deal) {
			PopupManager.Instance.HideLoading();
            Animations.BtnPress(_btnCloseRt, () => {
				Debug.Log("Im gonna replay hand " + deal.getId() + " - " + Utils.DictionaryToPBN(deal.getHand(), deal.getDealer()) + " / " + deal.getVulnerability() + " / " + deal.getDealer());
				ConnectionHelper<DealManager>.Instance.loadDeal(gamesMode.replayMini, delegate() {}, delegate(Exception e) {}, new Deal(Utils.DictionaryToPBN(deal.getHand(), deal.getDealer()), deal.getVulnerability(), deal.getDealer()));
				DataStorage.gameDataSession.DealNum = deal.getId();
				SceneManager.LoadScene(FenroTor.Scenes.Scenes.SceneData[SceneBridge.Bidding].Name);
            });

		}, delegate(Exception e) {
			PopupManager.Instance.HideLoading();
		});
	}
#endregion 
	#region Sorting
	public void ChangeFilter(ResultsFilter _filter)
	{
		// Name and Contract differ only in which switch is lit. Each reprints the status unless
		// the deal is played, slides the panels back when leaving the wall, and passes the filter
		// to every row. Wall slides and loads comments only if it is not already open.
		switch(_filter)
		{
			case ResultsFilter.Name:
				ResultsMiniManagerRefs.filterResultsLogic.ActivateNameSwitch();
				if (status != StatusHands.played) PrintStatus();
				if(filter == ResultsFilter.Wall)
				{
					resultsHolderRt.DOAnchorPos(Vector2.zero, Timing.changeSectionDuration);
					wallHolderRt.DOAnchorPos(sectionsOffset, Timing.changeSectionDuration);
					ResultsMiniManagerRefs.wallLogic.ResetRowComments();
				}
				foreach(MiniResultRow row in rows) row.ChangeFilter(_filter);
				break;
			case ResultsFilter.Contract:
				ResultsMiniManagerRefs.filterResultsLogic.ActivateContractSwitch();
				if (status != StatusHands.played) PrintStatus();
				if(filter == ResultsFilter.Wall)
				{
					resultsHolderRt.DOAnchorPos(Vector2.zero, Timing.changeSectionDuration);
					wallHolderRt.DOAnchorPos(sectionsOffset, Timing.changeSectionDuration);
					ResultsMiniManagerRefs.wallLogic.ResetRowComments();
				}
				foreach(MiniResultRow row in rows) row.ChangeFilter(_filter);
				break;
			case ResultsFilter.Wall:
				ResultsMiniManagerRefs.filterResultsLogic.ActivateWallSwitch();
				if (filter != ResultsFilter.Wall)
				{
					if(errorLabel.gameObject.activeSelf) errorLabel.gameObject.SetActive(false);
					resultsHolderRt.DOAnchorPos(-sectionsOffset, Timing.changeSectionDuration);
					wallHolderRt.DOAnchorPos(Vector2.zero, Timing.changeSectionDuration);
					ResultsMiniManagerRefs.wallLogic.LoadComments();
				}
				break;
		}

		// Assigned last because every case compares against the previous filter.
		filter = _filter;
	}

	public void ReloadFilter()
	{
		// Resizes the switch and relights the current filter, without moving panels or touching
		// rows.
		ResultsMiniManagerRefs.switchResultsResizeLogic.UpdateSwitchSize();
		ResultsMiniManagerRefs.filterResultsLogic.ResizeSwitch();
		switch(filter)
		{
			case ResultsFilter.Name:
				ResultsMiniManagerRefs.filterResultsLogic.ActivateNameSwitch();
				break;
			case ResultsFilter.Contract:
				ResultsMiniManagerRefs.filterResultsLogic.ActivateContractSwitch();
				break;
			case ResultsFilter.Wall:
				ResultsMiniManagerRefs.filterResultsLogic.ActivateWallSwitch();
				break;
		}
	}

	public void BlockWallFilter()
	{
		// The wall filter is usable only for a played deal. Otherwise an open wall falls back to
		// Name; for a played deal, an open wall reloads its comments.
		if (status != StatusHands.played)
		{
			wallFilter.enabled = false;
			if(filter==ResultsFilter.Wall) ChangeFilter(ResultsFilter.Name);

		}
		else
		{
			wallFilter.enabled = true;
			if(filter==ResultsFilter.Wall)
			{
				ResultsMiniManagerRefs.wallLogic.ResetRowComments();
				ResultsMiniManagerRefs.wallLogic.LoadComments();
			}
		}
	}

	public void LoadNumComments()
	{
		// Updates only the stored count; the counter text is left as it is.
		Deal actualDeal = GetDealSelected();
		if(actualDeal!=null)
			RankedGame<MiniHelper>.Instance.commentsForGameId(actualDeal.getId(),
		delegate(List<Comment> comments){
			this.numComments = comments.Count;
		},
		delegate(Exception e) {
		});
	}
#endregion

	#region helper
	private void PrintStatus()
	{
		// Each status sets a localized message and the state of the buttons. Only played hides the
		// error, shows the result rows and refreshes the top bar.
		switch(status)
		{
			case StatusHands.errorloading:
				ActivateReplayActual(false);
				errorLabel.gameObject.SetActive(true);
				errorLabel.text = L.GetText("error.NotDataLoad") + "\n" + L.GetText("error.TapRetry");
				break;
			case StatusHands.nojoined:
				// The buttons are hidden inside a try, so a failure is logged and the message
				// still appears.
				try
				{
					DeactivateNext();
					DeactivatePrev();
					ActivateReplayActual(false);
				}
				catch(Exception e) { Debug.Log(e.ToString()+"\n"+e.InnerException); }
				errorLabel.gameObject.SetActive(true);
				errorLabel.text = L.GetText("results.NotPlayed");
				break;
			case StatusHands.notfinished:
				ActivateReplayActualInteractivity(false);
				errorLabel.gameObject.SetActive(true);
				errorLabel.text = L.GetText("error.NotFinished");
				RefreshTopHandBar();
				break;
			case StatusHands.pendingupload:
				ActivateReplayActualInteractivity(false);
				errorLabel.gameObject.SetActive(true);
				errorLabel.text = L.GetText("popup.Body.PendingUpload");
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

    #region status helpers
    private void changeStatusDeal()
    {
		// Refetches the deals and grades the one at index: played if it is finished. If it is the
		// last deal, it becomes pendingupload or notfinished depending on DealManager; any other
		// case leaves status unchanged. The status is printed unless the wall is open, and the
		// wall filter is updated even on failure.
		RankedGame<MiniHelper>.Instance.currentDealsPlayed(delegate (List<Deal> deals)
		{
			this.dealsLoaded = new List<Deal>(deals);
			if (this.dealsLoaded.ElementAt<Deal>(this.index).isPlayed())
			{
				this.status = StatusHands.played;
			}
			else if (this.index == this.dealsLoaded.Count - 1)
			{
				if(ConnectionHelper<DealManager>.Instance.isPendingUpload(gamesMode.mini))
					this.status = StatusHands.pendingupload;
				else
					this.status = StatusHands.notfinished;
			}
			if (filter != ResultsFilter.Wall) PrintStatus();
			BlockWallFilter();
		}, delegate (Exception e)
		{
			if (filter != ResultsFilter.Wall) PrintStatus();
			BlockWallFilter();
		});
    }
    #endregion
    #endregion
}
