/*
 * Drives a hand-review panel that replays one result row's deal, trick by trick, on a four-seat
 * card layout. LoadReview picks a row and requests its deal through the connection manager. The
 * onConnectionSuccess callback then orders and shows each seat's suits, stores the tricks, builds
 * the bidding view and, after a delay, marks the current trick and re-enables navigation. Moving
 * between tricks unmarks the old trick and waits for its tween before marking the new one, while
 * moving between rows reloads a whole deal. actualTrick is a 1-based counter from 1 to 13 over the
 * 0-based tricks list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Utilities;
using ZentaRa.Model;
using DG.Tweening;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using TMPro;
using FenroTor.Sound;
using FenroTor.Functions;
using FenroTor.Localization;

public class MiniReviewHandLogic : MonoBehaviour, IConnectionCallback
{
	private const string tracePrefix = "[REVIEW HAND] - ";

	/// <summary>
	/// Used in this class to compute the small card size from the reference cell; it is placed at
	/// (Screen.width, Screen.height).
	/// </summary>
	public GameObject refPlayCard; // Generated through instantiation on Awake
	public RectTransform normalRefCardRt; // Normal Card Holder (Stops when HandView appears)
	public GameObject[] playersLayoutGo; // Player layout view array

	// Player Name text (TOP)
	public TextMeshProUGUI playerName;

	// Navigation buttons
	public GameObject nextRow;
	public GameObject prevRow;
	public GameObject nextTrick;
	public GameObject prevTrick;
	public TextMeshProUGUI trickCounter;

	public CanvasGroup reviewCv;
	public GameObject cardsCamera;
	public RectTransform btnCloseRt;

	/// <summary>
	/// Size returned by ReviewCardReal.CalculateSize for the reference cell, set in
	/// InitRefCardSize.
	/// </summary>
	public Vector3 cardSizeSmall = Vector3.zero;

	/// <summary>
	/// World-space width and height of the reference cell, used for the trick offsets in MarkTrick.
	/// </summary>
	public Vector2 cardSizeSmallPx = Vector2.zero;

	// Streaming assets path
	private string streamingAssetsPath;

	// Real size of cells depending Screen resolution
	private Vector2 originalCellSize;
	public Vector2 OriginalCellSize {
		get { return originalCellSize; }
		private set { originalCellSize = value; }
	}

	// DEAL info (it will load several deals)
	public Deal deal;
	
	// Deal hand (position, list<card>)
	private Dictionary<Position, List<Card>> hand;

	// Review Players
	public Dictionary<Position, ReviewPlayer> Players;

	/// <summary>
	/// Matched against each row's RowId, not used as a list index.
	/// </summary>
	private int actualRowId;
	private int actualUserId;
	public int ActualUserId { get { return actualUserId; } }

	// Tricks (because were tested offline)
	private List<Trick> tricks;
	/// <summary>
	/// 1-based trick number shown in the counter; the matching tricks index is actualTrick - 1.
	/// </summary>
	private int actualTrick;

	// MarkTrick
	private Sequence unmarkTrickSeq;
	/// <summary>
	/// Kept so DestroyActualSequence can finish a running animation before a new deal is laid out.
	/// </summary>
	private Sequence markTrickSeq;

	void Awake ()
	{
		ZentaRa.Debug.Log(tracePrefix + "Doing Awake().");
		streamingAssetsPath = Application.streamingAssetsPath;

		// Set reference to prefabs
		refPlayCard = Instantiate(Resources.Load(FenroTor.Paths.prefabsFolder + "Results/ReviewCard"), new Vector3(Screen.width, Screen.height), new Quaternion()) as GameObject;

		// Init variables
		actualRowId	= 0;
		actualTrick	= 1;
	}

	void Start ()
	{
		isReviewVisible = false;
	}

	public void InitLayout() 
	{
		// Forces layout to run so normalRefCardRt reports its current rect before it is measured.
		Canvas.ForceUpdateCanvases();
		InitRefCardSize();
	}

	// Init ref card size
	private void InitRefCardSize()
	{
		// Cell size in the rect's local units, used for grid cells and layout spacing.
		originalCellSize = new Vector2(normalRefCardRt.rect.width, normalRefCardRt.rect.height);

		// Get card sizes (depending resolution)
		Vector2 cardAux = Vector2.zero;
		Vector3[] corners = new Vector3[4];
		normalRefCardRt.GetWorldCorners(corners);

		// Corners run bottom-left, top-left, top-right, bottom-right, so 0 to 3 is the width
		// and 0 to 1 is the height.
		cardAux.x = Vector3.Distance(corners[0], corners[3]);
		cardAux.y = Vector3.Distance(corners[0], corners[1]);

		cardSizeSmallPx = new Vector2(cardAux.x, cardAux.y);

		cardSizeSmall = refPlayCard.GetComponent<ReviewCardReal>().CalculateSize(cardAux);

		ZentaRa.Debug.Log(tracePrefix + "Initialazing refCard size...\n\t- Original cell size: " + OriginalCellSize.ToString() + "\n\t- Card size (small): " + cardSizeSmall.ToString());

		// Set review card size
		SetRefCardSize();
	}

	// Set refCard & review cards size
	private void SetRefCardSize()
	{
		// Spacing in each seat's "emptySuitsHolder" is 5% of cell height for a vertical layout and
		// 10% of cell width for a horizontal one; a 100x140 cell gives 7 and 10.
		foreach(GameObject gameObj in playersLayoutGo)
		{
			Transform trans = gameObj.transform.Find("emptySuitsHolder");
			if(trans.GetComponent<VerticalLayoutGroup>())
				trans.GetComponent<VerticalLayoutGroup>().spacing = originalCellSize.y * 0.05f;
			else
			trans.GetComponent<HorizontalLayoutGroup>().spacing = originalCellSize.x * 0.1f;

			foreach(Transform child in trans)
			{
				// Grid rows get cells of the reference size, and each subchild layout element gets
				// preferred width and height from the cell width.
				GridLayoutGroup gLayout = child.GetComponent<GridLayoutGroup>();
				if(gLayout)
					gLayout.cellSize = originalCellSize;

				LayoutElement param = null;
				foreach(Transform subchild in child)
				{
					// This reads the LayoutElement from subchild.
					param = subchild.GetComponent<LayoutElement>();
					if(param)
					{
						param.preferredWidth = originalCellSize.x;
						param.preferredHeight = originalCellSize.x;
					}
				}
			}
		}
	}

	// Activate review panel
	public void ActivateReview(bool _value)
	{
		reviewCv.gameObject.SetActive(_value);
	}

	// Interactable
	public void ActivateReviewInteractable(bool _value)
	{
		reviewCv.interactable = _value;
	}

	// Blocks raycasts
	public void ActivateReviewBlocking(bool _value)
	{
		reviewCv.blocksRaycasts = _value;
	}

	// Show review panel
	private bool isReviewVisible;
	public void ShowReview(bool _value)
	{
		isReviewVisible = _value;

		// When the top bar is found by its instance name, it is hidden while the review shows and
		// restored when it closes.
		if (GameObject.Find("TopBar(Clone)") != null) {
			GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().HideTopBar(_value);
		}

		// The fade takes 0.1 s, but the camera and input switches apply at once without waiting
		// for it.
		reviewCv.DOFade(_value?1f:0f, 0.1f);
		cardsCamera.SetActive(_value);

		// Interactable, blocks, anything
		ActivateReviewInteractable(_value);
		ActivateReviewBlocking(_value);
	}

	// Show review while loading
	private void ShowReviewWhileLoading(bool _value)
	{
		// Fades the bidding view's canvas group rather than the review canvas and leaves raycast
		// blocking as it is, so the panel stays up while the next deal loads.
		ResultsMiniManagerRefs.ReviewBiddingLogic.BiddingVL.GetComponent<CanvasGroup>().DOFade(_value?1f:0f, 0.1f);
		cardsCamera.SetActive(_value);

		// Interactable
		ActivateReviewInteractable(_value);
	}

	// Close button
	public void CloseReview()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		// Hiding and deactivation run only after the press animation finishes.
		Animations.BtnPress(btnCloseRt, ()=> {
			ShowReview(false);
			ActivateReview(false);
		});
	}

	public void LoadReview(int _id, bool _firstLoad)
	{
		// Activate rows buttons
		if (_firstLoad) {
			ActivateRowBtns (false);
			ActivateTrickBtns (false);
		}

		actualRowId		= _id;
		// Each row starts again from trick 1, so the counter and trick buttons are reset before
		// the deal arrives.
		actualTrick 	= 1;

		UpdateTrickCounter();
		CheckTrickButtons();
		var selectedResultRow = ResultsMiniManagerRefs.resultsLogic.ResultsRows.Find(x=>x.RowId==_id);
		actualUserId = selectedResultRow.IdUser;
		// The function name is handed back to the callbacks; both names show the same small white
		// loading indicator.
		GetDeal(selectedResultRow.IdUser, ResultsMiniManagerRefs.resultsLogic.IdDealSelected, _firstLoad ? "GetDealFirstLoad" : "GetDeal");
		FillName(selectedResultRow.GetComponent<MiniResultRow>().positionTxt.text, selectedResultRow.GetComponent<MiniResultRow>().nameTxt.text);
		ZentaRa.Debug.Log(tracePrefix + "Loading row with id = " + _id + " (username " + selectedResultRow.GetComponent<MiniResultRow>().nameTxt.text + ")");
	}

	public void NextReviewRow()
	{
		// The id may grow up to ResultsRows.Count; CheckRowButtons hides the next button at that
		// value.
		if(actualRowId < ResultsMiniManagerRefs.resultsLogic.ResultsRows.Count)
		{
			SoundManager.Instance.PlaySound(Sound.Tap);
			Animations.BtnPress(nextRow.GetComponent<RectTransform>(), () => {
				ActivateRowBtns(false);
				ActivateTrickBtns(false);

				// onConnectionSuccess fades the bidding view back in once the new deal is laid
				// out.
				ShowReviewWhileLoading(false);	// FADE

				actualRowId++;
				LoadReview(actualRowId, false);
			});
		}
		
	}

	public void PrevReviewRow()
	{
		if(actualRowId > 0)
		{
			SoundManager.Instance.PlaySound(Sound.Tap);
			Animations.BtnPress(prevRow.GetComponent<RectTransform>(), () => {
				ActivateRowBtns(false);
				ActivateTrickBtns(false);

				ShowReviewWhileLoading(false);	// FADE

				actualRowId--;
				LoadReview(actualRowId, false);
			});
		}
	}

	private void CheckRowButtons()
	{
		// Row 1 hides the previous button and row Count hides the next one; away from those ends a
		// hidden button is shown again.
		if (actualRowId == 1)
			ActivatePrevRow (false);
		
		if (actualRowId == ResultsMiniManagerRefs.resultsLogic.ResultsRows.Count)
			ActivateNextRow (false);

		if (actualRowId > 1 && !prevRow.activeSelf)
			ActivatePrevRow (true);

		if (actualRowId < ResultsMiniManagerRefs.resultsLogic.ResultsRows.Count && !nextRow.activeSelf)
			ActivateNextRow (true);
	}
	private void ActivateNextRow(bool _value)
	{
		nextRow.SetActive(_value);
	}

	private void ActivatePrevRow(bool _value)
	{
		prevRow.SetActive(_value);
	}

	private void ActivateRowBtns(bool _value)
	{
		nextRow.GetComponent<Button>().interactable = _value;
		prevRow.GetComponent<Button>().interactable = _value;
	}

	// Iterates throw players and asks them to Show Suits
	// this will organize cards and activate rows inside deck suit
	// Called after UpdateDeal
	private void ShowCardsSuits()
	{
		// Positions and suits are both cast from 0 to 3; a suit absent from a seat's dictionary,
		// or with no cards, is skipped.
		for(int i = 0; i < 4; i++)
		{
			Position position = (Position) i;
			for(int j = 0; j < 4; j++)
			{	
				if(Players[position].Suits.ContainsKey((Suit) j))
				{
					if(!Players[position].Suits[(Suit)j].EmptySuit()) {
						Players[position].Suits[(Suit)j].ShowSuit();
					}
				}
			}
		}
	}

	private void FillName(string _position, string _name)
	{
		playerName.text = _position + " " + _name;

		// Refreshes textInfo so the last rendered character can be read; text truncated with an
		// ellipsis is left-aligned so the start stays visible, otherwise it is centred.
		playerName.ForceMeshUpdate ();
		if (playerName.textInfo.characterInfo [playerName.textInfo.characterCount - 1].character == '…')
			playerName.alignment = TextAlignmentOptions.Left;
		else
			playerName.alignment = TextAlignmentOptions.Center;
	}

	IEnumerator MarkTrickDelayed(int _numTrick)
	{
		// Waits for the deal to be laid out and faded in; the buttons are re-enabled only after
		// marking has started.
		yield return new WaitForSeconds(1.5f);
		actualCoroutine = StartCoroutine("MarkTrick", _numTrick);
		ActivateRowBtns(true);
		ActivateTrickBtns(true);
	}

	private Coroutine actualCoroutine;
	/// <summary>
	/// Moves each card of the trick out of its seat's layout, starting with the opener and
	/// following the seat order given by Utils.nextPlayer.
	/// </summary>
	IEnumerator MarkTrick(int _numTrick)
	{
		Position _playerPos 				= tricks[_numTrick].Opener;
		float insertTweenPos				= 0f;

		// Animate mark trick
		markTrickSeq		= DOTween.Sequence();

		for(int i = 0; i < 4; i++) 
		{
			Card _playedCard = tricks[_numTrick].getCard(_playerPos);
			// A card value of 0 or less stands for a trick ended by claim or surrender: the
			// bidding view shows the matching row and the next-trick button is hidden.
			if (_playedCard.Value <= 0) {
				// Activates claim/surrender row over the bidding of the selected row
				string _value = string.Empty;
				// Only surrender gets its own label; refused, accepted and any other status show
				// the claim label.
				switch (deal.getStatusClaim ()) {
				case Claim.surrender:
					_value = LocalizationManager.instance.GetTextValue ("play.Surrender").ToUpper ();
					break;
				
				case Claim.refused:
				case Claim.accepted:
				default:
					_value = LocalizationManager.instance.GetTextValue ("play.Claim").ToUpper ();
					break;
				}
				ResultsMiniManagerRefs.ReviewBiddingLogic.ActivateSurrenderClaimRow (true, _value);
				ActivateNextTrick (false);
			} else {
				ReviewCard _layoutCard = Players[_playerPos].Suits[_playedCard.Suit].Cards.Find(x => x.Card.Suit == _playedCard.Suit && x.Card.Value == _playedCard.Value);

				// Offset
				Vector3 offset = Vector3.zero;
				// East moves left and west right by 25% of card width, north down and south up by
				// 40% of card height; a card 80 wide shifts 20 units.
				switch (_playerPos) {
				case Position.E:
					offset.x -= cardSizeSmallPx.x * 0.25f;
					break;
				case Position.N:
					offset.y -= cardSizeSmallPx.y * 0.40f;
					break;
				case Position.S:
					offset.y += cardSizeSmallPx.y * 0.40f;
					break;
				case Position.W:
					offset.x += cardSizeSmallPx.x * 0.25f;
					break;
				}
			
				if(tricks[_numTrick].Opener == _playerPos) {
					markTrickSeq.Insert(insertTweenPos, _layoutCard.GetRealCard().transform.DOLocalMove(_layoutCard.GetRealCard().transform.localPosition + offset, 0.2f));
					// Only the opener's card gets the opener mark.
					_layoutCard.GetRealCard().GetComponent<ReviewCardReal>().MarkAsOpener(true, _playerPos);
				} else {
					markTrickSeq.Insert(insertTweenPos, _layoutCard.GetRealCard().transform.DOLocalMove(_layoutCard.GetRealCard().transform.localPosition + offset, 0.2f));
				}

				// Going back re-marks a trick whose cards were flagged played when it was left
				// going forward, so the flag is cleared here.
				if(_layoutCard.GetRealCard().GetComponent<ReviewCardReal>().IsPlayed)
				{
					_layoutCard.GetRealCard().GetComponent<ReviewCardReal>().MarkAsPlayed(false);
				}

				CheckAllPlayedSuit(_playerPos, _playedCard.Suit);

				// Each seat's tween starts 0.075 s after the previous one, so four 0.2 s moves end
				// at 0.425 s.
				insertTweenPos += 0.075f;
			
				_playerPos = Utils.nextPlayer(_playerPos);
			}
		}

		yield return null;
		// Clears the handle so onConnectionSuccess does not stop a coroutine that has already
		// finished.
		actualCoroutine = null;
	}

	/// <summary>
	/// Returns a trick's cards to their layout positions in world space and sets their played flag:
	/// true when moving forward past the trick, false when going back before it. It uses the same
	/// seat order and timing as MarkTrick.
	/// </summary>
	public IEnumerator UnmarkTrick(int _numTrick, bool _markAsPlayed)
	{
		string log = tracePrefix + "Executing UnmarkTrick()\n";
		Position _playerPos 				= tricks[_numTrick].Opener;
		float insertTweenPos				= 0f;

		// Animate mark trick
		unmarkTrickSeq		= DOTween.Sequence();

		for(int i = 0; i < 4; i++) 
		{
			Card _playedCard = tricks[_numTrick].getCard(_playerPos);
			if (_playedCard.Value <= 0) {
				// Hides the extra bidding row and re-checks the trick buttons, which shows the
				// next button again if MarkTrick hid it.
				ResultsMiniManagerRefs.ReviewBiddingLogic.ActivateSurrenderClaimRow (false, string.Empty);
				CheckTrickButtons ();
			} else {
				ReviewCard _layoutCard = Players[_playerPos].Suits[_playedCard.Suit].Cards.Find(x => x.Card.Suit == _playedCard.Suit && x.Card.Value == _playedCard.Value);
				if(tricks[_numTrick].Opener == _playerPos) {
					unmarkTrickSeq.Insert(insertTweenPos, _layoutCard.GetRealCard().transform.DOMove(_layoutCard.GetPosition(), 0.2f));
					_layoutCard.GetRealCard().GetComponent<ReviewCardReal>().MarkAsOpener(false, _playerPos);
				} else {
					unmarkTrickSeq.Insert(insertTweenPos, _layoutCard.GetRealCard().transform.DOMove(_layoutCard.GetPosition(), 0.2f));
				}

				_layoutCard.GetRealCard().GetComponent<ReviewCardReal>().MarkAsPlayed(_markAsPlayed);

				CheckAllPlayedSuit(_playerPos, _playedCard.Suit);

				insertTweenPos += 0.075f;
				_playerPos = Utils.nextPlayer(_playerPos);
			}
		}

		// Callers yield on this, so the next MarkTrick starts only after every card is back in
		// place.
		yield return unmarkTrickSeq.WaitForCompletion();
	}

	/// <summary>
	/// Puts the suit-played marker on one card: the first card for north and south, the last for
	/// east and west (index 3 in a four-card suit). The marker is on only when every card in the
	/// suit is flagged played.
	/// </summary>
	private void CheckAllPlayedSuit(Position _position, Suit _suit)
	{
		int count = 0;
		foreach(ReviewCard _card in Players[_position].Suits[_suit].Cards)
		{
			if(_card.GetRealCard().GetComponent<ReviewCardReal>().IsPlayed)
				count++;
		}

		// EAST or WEST
		int i = 0;
		if(_position == Position.E || _position == Position.W)
		{
			i = Players[_position].Suits[_suit].NumCards() - 1;
		}

		if (count == Players[_position].Suits[_suit].NumCards()) {
			Players[_position].Suits[_suit].Cards [i].GetRealCard ().GetComponent<ReviewCardReal> ().MarkSuitAsPlayed (true);
		} else {
			Players[_position].Suits[_suit].Cards [i].GetRealCard ().GetComponent<ReviewCardReal> ().MarkSuitAsPlayed (false);
		}
	}

	public void NextTrickWrapper()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(nextTrick.GetComponent<RectTransform>(), ()=>{
			ActivateTrickBtns(false);
			StartCoroutine (NextTrick ());
		});
	}
	public IEnumerator NextTrick()
	{
		// Going from trick 3 to 4 unmarks index 2 as played, then marks index 3.
		if (actualTrick < 13) {
			actualTrick++;
			CheckTrickButtons ();
			UpdateTrickCounter ();
			yield return StartCoroutine (UnmarkTrick (actualTrick - 2, true));
			actualCoroutine = StartCoroutine ("MarkTrick", actualTrick - 1);
		}

		// Runs even at trick 13, so the buttons disabled by the wrapper always come back.
		ActivateTrickBtns(true);
	}

	public void PrevTrickWrapper()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(prevTrick.GetComponent<RectTransform>(), ()=>{
			ActivateTrickBtns(false);
			StartCoroutine (PrevTrick ());
		});
	}
	public IEnumerator PrevTrick()
	{
		if (actualTrick > 1) {
			ZentaRa.Debug.Log (tracePrefix + "PrevTrick()");
			actualTrick--;
			CheckTrickButtons ();
			UpdateTrickCounter ();
			// Going from trick 4 to 3 unmarks index 3 as not played, then marks index 2.
			yield return StartCoroutine (UnmarkTrick (actualTrick, false));
			actualCoroutine = StartCoroutine ("MarkTrick", actualTrick - 1);
		}

		ActivateTrickBtns(true);
	}

	private void ActivateTrickBtns(bool _value)
	{
		ZentaRa.Debug.Log (tracePrefix + "Trick buttons are now " + (_value?string.Empty:"NOT") + " active.");
		nextTrick.GetComponent<Button>().interactable = _value;
		prevTrick.GetComponent<Button>().interactable = _value;
	}
	
	private void CheckTrickButtons()
	{
		ZentaRa.Debug.Log(tracePrefix + "CheckTrickButtons()");

		// A deal has 13 tricks: trick 1 hides the previous button, trick 13 hides the next one,
		// and away from the ends a hidden button is shown again.
		if (actualTrick == 1)
			ActivatePrevTrick (false);
		
		if (actualTrick == 13)
			ActivateNextTrick (false);

		if (actualTrick > 1 && !prevTrick.activeSelf)
			ActivatePrevTrick (true);

		if (actualTrick < 13 && !nextTrick.activeSelf)
			ActivateNextTrick (true);
	}

	private void ActivateNextTrick(bool _value)
	{
		ZentaRa.Debug.Log(tracePrefix + "NextTrick is now " + (_value?string.Empty:"NOT") + " active.");
		nextTrick.SetActive(_value);
	}

	private void ActivatePrevTrick(bool _value)
	{
		ZentaRa.Debug.Log(tracePrefix + "PrevTrick is now " + (_value?string.Empty:"NOT") + " active.");
		prevTrick.SetActive(_value);
	}

	private void UpdateTrickCounter()
	{
		// Trick 4 shows as "4 | 13".
		trickCounter.text = actualTrick + " | 13";
	}

	// BBU: Connection
	void IConnectionCallback.onConnectionSuccess(string functionName)
	{
		ZentaRa.Debug.Log(tracePrefix + "onConnectionSuccess()");

		// Destroys old coroutines
		if (actualCoroutine != null) {
			StopCoroutine (actualCoroutine);
			actualCoroutine = null;
		}

		DestroyActualSequence ();
		// Set suits order to layout
		foreach(var item in Players) {
			// Orders each seat's suit rows from the hand in the newly received deal.
			item.Value.SetSuitsOrder(deal.getHand()[item.Key]);
		}

		ShowCardsSuits ();

		// Load tricks
		tricks							= deal.getPlay();

		// ReviewBiddingLogic
		ResultsMiniManagerRefs.ReviewBiddingLogic.Deal		= deal;
		ResultsMiniManagerRefs.ReviewBiddingLogic.generateBidding ();

		// if review is not visible, show it
		if (!isReviewVisible) {
			ShowReview (true);
		}
		ShowReviewWhileLoading (true);
		UpdateTrickCounter();
		// The delayed mark re-enables row and trick buttons; CheckRowButtons then sets row button
		// visibility for the new row.
		StartCoroutine("MarkTrickDelayed", actualTrick-1);
		CheckTrickButtons();
		CheckRowButtons();
	}
	void IConnectionCallback.onConnectionError(string functionName, Exception e)
	{
		ZentaRa.Debug.Log(tracePrefix + "onConnectionError(" + functionName + "): " + e);
		// Only the row buttons are re-enabled; the trick buttons keep their state.
		PopupManager.Instance.showPopupNormal(e);
		// Brings back the bidding view faded out by a row change, if the panel is still shown.
		if (isReviewVisible) {
			ShowReviewWhileLoading (true);
		}
		ActivateRowBtns(true);
	}
	void IConnectionCallback.showLoading(string functionName)
	{
		switch (functionName) {
		case "GetDealFirstLoad":
			PopupManager.Instance.ShowLoading (LoadingSize.Small, LoadingColor.White, false);
			break;
		case "GetDeal":
			PopupManager.Instance.ShowLoading (LoadingSize.Small, LoadingColor.White, false);
			break;
		}
	}

	void IConnectionCallback.hideLoading(string functionName)
	{
		switch (functionName) {
		case "GetDealFirstLoad":
			PopupManager.Instance.HideLoading ();
			break;
		
		case "GetDeal":
			PopupManager.Instance.HideLoading ();
			break;
		}
	}

	// BBU: Get deal
	public void GetDeal(int idUser, int idDeal, string _funcName) {
		// The connection manager runs the lambda, which stores the result in deal; success or
		// failure comes back through the IConnectionCallback methods with _funcName.
		ConnectionManagerServer.Manager.addConnection(_funcName, this,
			() => this.deal = ConnectionHelper<UserHelper>.Instance.User.getDealOfUser(idDeal, idUser)
		);
	}

	private void DestroyActualSequence()
	{
		// Finishes whichever sequence is playing, checking the unmark one first; Complete jumps
		// its tweens to their end positions.
		if (unmarkTrickSeq != null && unmarkTrickSeq.IsPlaying ()) {
			unmarkTrickSeq.Complete ();
		} else if (markTrickSeq != null && markTrickSeq.IsPlaying ()) {
			markTrickSeq.Complete ();
		}
	}
}
