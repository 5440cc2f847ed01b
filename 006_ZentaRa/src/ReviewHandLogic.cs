/*
 * Drives a panel that replays a finished deal one trick at a time. Init stores the deal and builds
 * the per-seat layouts. LoadReview then fills the player name, the bidding and the card suits, and
 * animates the first trick after a delay. Next and Prev swap tricks with UnmarkTrick followed by
 * MarkTrick, both working on the shared actualTrick, tricks, Players and the two tween sequences.
 * When a deal must be fetched first, GetDeal queues a server call and onConnectionSuccess resumes
 * the load. Row buttons only move actualHandId and raise onChangeHand; the hand itself is loaded
 * by whoever handles that callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenroTor.Sound;
using ZentaRa;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Client;
using FenroTor.Functions;
using PathologicalGames;
using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using FenroTor.Localization;
using DG.Tweening;

public partial class ReviewHandLogic : MonoBehaviour, IConnectionCallback
{
    private const string tracePrefix = "[REVIEW HAND] - ";
    /// <summary>
    /// Inspector references. normalRefCardRt is the layout cell that is measured to size the cards,
    /// and canvasGroup is the root whose alpha, interactable and blocksRaycasts flags the Activate
    /// and Show methods switch.
    /// </summary>
    public RectTransform normalRefCardRt;
    public GameObject[] playersLayout;
    public TextMeshProUGUI playerName;
    public GameObject nextRow;
    public GameObject prevRow;
    public GameObject trickButtonsHolder;
    public GameObject nextTrick;
    public GameObject prevTrick;
    public TextMeshProUGUI trickCounter;
    public CanvasGroup canvasGroup;
    public GameObject cardsCamera;
    public RectTransform btnCloseRt;
    
    /// <summary>
    /// Raised by NextReviewRow and PrevReviewRow with the new row index, after the index has
    /// already changed.
    /// </summary>
    public delegate void DoOnChangeHand(int _index);
    public delegate void OnInit(List<GameObject> _usableElements);
    
    /// <summary>
    /// Off-screen instance of the review card prefab, created in Awake. InitRefCardSize reads its
    /// ReviewCardReal to derive the small card size.
    /// </summary>
    private GameObject refPlayCard;
    private Vector2 cardSizeSmallPx = Vector2.zero;

    /// <summary>
    /// Static, so these hold the values from whichever instance last ran InitRefCardSize.
    /// </summary>
    static private Vector2 originalCellSize;
    static private Vector3 cardSizeSmall = Vector3.zero;

    public Deal deal;
    private int dealId;
    private Dictionary<Position, List<Card>> hand;

    public Dictionary<Position, ReviewPlayer> Players;
    private ReviewBidding reviewBidding;

    /// <summary>
    /// Number of review rows. Init defaults it to -1, and in that case the row guards in
    /// NextReviewRow and CheckRowButtons never allow moving forward.
    /// </summary>
    private int numReviewHands;
    /// <summary>
    /// Index of the row being shown. -1 means a single review with both row buttons hidden.
    /// </summary>
    private int actualHandId;
    private int actualUserId;
    private int actualUserPosition;
    private string actualUserName;

    private List<Trick> tricks;
    /// <summary>
    /// 1-based trick number shown in the counter. MarkTrick and UnmarkTrick take the 0-based index,
    /// so trick 1 is tricks[0].
    /// </summary>
    private int actualTrick;
    /// <summary>
    /// Kept as fields so that DestroyActualSequence can complete whichever one is still playing
    /// when a new deal arrives.
    /// </summary>
    private Sequence unmarkTrickSeq;
    private Sequence markTrickSeq;

    /// <summary>
    /// No-op defaults, so the callbacks can be invoked without a null check.
    /// </summary>
    public OnInit onInit = (_ => { });

    public DoOnChangeHand onChangeHand = (_ => { });

    private bool isReviewVisible;
    private LoadingColor loadingColor;

    /// <summary>
    /// Handle of the MarkTrick coroutine started from MarkTrickDelayed, NextTrick or PrevTrick.
    /// MarkTrick clears it one frame after building its tweens.
    /// </summary>
    private Coroutine actualCoroutine;

    /// <summary>
    /// Runs when the connection queued by GetDeal succeeds, with deal already replaced. A pending
    /// MarkTrick is stopped and a running tween is snapped to its end, so the old deal's animation
    /// cannot move cards while the new one loads. The parameterless LoadReview then uses the user,
    /// row and position stored by the public overload.
    /// </summary>
    void IConnectionCallback.onConnectionSuccess(string functionName)
    {
        ZentaRa.Debug.Log(tracePrefix + "onConnectionSuccess()");
        if (actualCoroutine != null)
        {
            StopCoroutine(actualCoroutine);
            actualCoroutine = null;
        }
        DestroyActualSequence();
        LoadReview();
    }

    /// <summary>
    /// Errors and loading state from the connection manager get no handling here. The loading popup
    /// is shown by LoadReview and ShowReviewWhileLoading, and hidden by ShowReview.
    /// </summary>
    void IConnectionCallback.onConnectionError(string functionName, Exception e)
    {
    }

    void IConnectionCallback.showLoading(string functionName)
    {
    }

    void IConnectionCallback.hideLoading(string functionName)
    {
    }

    /// <summary>
    /// Sizes measured by InitRefCardSize. They are Vector2.zero or Vector3.zero until Start has run
    /// on some instance.
    /// </summary>
    static public Vector2 OriginalCellSize { get { return originalCellSize; } }
    static public Vector3 CardSizeSmall { get { return cardSizeSmall; } }
    public Vector2 CardSizeSmallPx { get { return cardSizeSmallPx; } }
    public int ActualUserId { get { return actualUserId; } }

    /// <summary>
    /// The reference card must exist before Start, because InitLayout measures with it. actualTrick
    /// starts at 1 because the counter and trick buttons treat 1 as the first trick.
    /// </summary>
    void Awake()
    {
        ZentaRa.Debug.Log(tracePrefix + "Doing Awake()");
        refPlayCard = Instantiate(
            Resources.Load(FenroTor.Paths.prefabsFolder + "ReviewHand/ReviewCard"),
            new Vector3(Screen.width, Screen.height),
            new Quaternion()
        ) as GameObject;

        reviewBidding = GetComponentInChildren<ReviewBidding>();
        actualHandId = 0;
        actualTrick = 1;
    }

    /// <summary>
    /// Order matters: the layout is measured while the panel is still active, and only afterwards
    /// is the panel deactivated and faded out.
    /// </summary>
    void Start()
    {
        isReviewVisible = false;
        InitLayout();
        ActivateReview(false);
        ShowReview(false);
    }

    public void InitLayout()
    {
        // Forces a canvas layout pass, so that the rect and world corners read next reflect the
        // current screen size instead of stale values.
        Canvas.ForceUpdateCanvases();
        InitRefCardSize();
    }

    private void InitRefCardSize()
    {
        // originalCellSize uses the rect in local units. cardSizeSmallPx below uses world-space
        // corner distances, so the two differ whenever the canvas is scaled.
        originalCellSize = new Vector2(normalRefCardRt.rect.width, normalRefCardRt.rect.height);

        Vector2 rtSize = Vector2.zero;
        Vector3[] corners = new Vector3[4];

        normalRefCardRt.GetWorldCorners(corners);
        // The width comes from the top edge between corners 1 and 2. Corners 0 and 1 give the
        // left edge, which is the height.
        rtSize.x = Vector3.Distance(corners[1], corners[2]);
        rtSize.y = Vector3.Distance(corners[0], corners[1]);

        cardSizeSmallPx = new Vector2(rtSize.x, rtSize.y);
        // ReviewCardReal turns the measured cell size into the card size stored in cardSizeSmall.
        cardSizeSmall = refPlayCard.GetComponent<ReviewCardReal>().CalculateSize(rtSize);
        ZentaRa.Debug.Log(tracePrefix + "Initialazing refCard size...\n\t- Original cell size: " + OriginalCellSize.ToString() + "\n\t- Card size (small): " + cardSizeSmall.ToString());
    }

    /// <summary>
    /// Despawning every pooled review card before InitPlayers keeps cards from the previous deal
    /// out of the new layout. dealId is kept so that a later LoadReview with _loadDeal can fetch
    /// the same deal id for another user. The panel stays inactive until LoadReview.
    /// </summary>
    public void Init(Deal _deal, int _numReviewHands = -1)
    {
        numReviewHands = _numReviewHands;
        deal = _deal;
        dealId = _deal.getId();

        Dictionary<Position, List<Card>> _hand = _deal.getHand();

        PathologicalGames.PoolManager.Pools["reviewCards"].DespawnAll();
        InitPlayers(_hand);

        ActivateReview(false);
    }

    /// <summary>
    /// Turns the whole panel GameObject on or off. The two methods below only toggle input on the
    /// canvas group.
    /// </summary>
    public void ActivateReview(bool _value)
    {
        ZentaRa.Debug.Log(tracePrefix + "Review is " + (_value ? "active" : "inactive"));
        canvasGroup.gameObject.SetActive(_value);
    }

    public void ActivateReviewInteractable(bool _value)
    {
        ZentaRa.Debug.Log(tracePrefix + "Review is now " + (_value ? string.Empty : "NOT") + " interactable.");
        canvasGroup.interactable = _value;
    }

    public void ActivateReviewBlocking(bool _value)
    {
        ZentaRa.Debug.Log(tracePrefix + "Review is now " + (_value ? string.Empty : "NOT") + " blocking.");
        canvasGroup.blocksRaycasts = _value;
    }

    /// <summary>
    /// Hiding switches off bidding, camera and input at once and then fades to 0 over 0.1 s.
    /// Showing fades to 1 first, and only in OnComplete hides the loading popup and enables
    /// bidding, camera and input, so taps are ignored during the fade-in. The top bar is hidden
    /// while the review shows, but only if an object named "TopBar(Clone)" exists.
    /// </summary>
    public void ShowReview(bool _show)
    {
        ZentaRa.Debug.Log(tracePrefix + "Review is now " + (_show ? string.Empty : "NOT") + " visible.");
        isReviewVisible = _show;

        if (GameObject.Find("TopBar(Clone)") != null)
        {
            GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().HideTopBar(_show);
        }

        if (_show == false)
        {
            reviewBidding.ShowReviewBidding(_show, true);
            cardsCamera.SetActive(_show);
            ActivateReviewInteractable(_show);
            ActivateReviewBlocking(_show);
        }

        canvasGroup.DOFade(_show ? 1f : 0f, 0.1f).OnComplete(
            () =>
            {
                if (_show)
                {
                    PopupManager.Instance.HideLoading();
                    reviewBidding.ShowReviewBidding(_show, false);
                    cardsCamera.SetActive(_show);
                    ActivateReviewInteractable(_show);
                    ActivateReviewBlocking(_show);
                }
            }
        );
    }

    /// <summary>
    /// Used while a new row loads. Hiding shows a white loading popup without background and hides
    /// the trick buttons holder in every case. blocksRaycasts is left untouched, so the panel still
    /// swallows taps underneath it.
    /// </summary>
    private void ShowReviewWhileLoading(bool _show)
    {
        ZentaRa.Debug.Log(tracePrefix + "Review is now " + (_show ? string.Empty : "NOT") + " visible (while loading).");

        if (_show == false)
        {
            PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, false);
        }

        reviewBidding.ShowReviewBidding(_show, true);
        trickButtonsHolder.SetActive(false);
        cardsCamera.SetActive(_show);
        ActivateReviewInteractable(_show);
    }

    /// <summary>
    /// Work happens in the press-animation callback, after the button animation. In MasterLobby
    /// with the UNET data connection, the chat button is shown again with a 0.35 argument when a
    /// "chatHolder" object exists.
    /// </summary>
    public void CloseReview()
    {
		 SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(btnCloseRt, () =>
        {
            ShowReview(false);
            ActivateReview(false);

            if (NavigationManager.ActualScene == FenroTor.Scenes.SceneBridge.MasterLobby &&
                mmHelper.Instance.dataConnection == ZentaRa.DataConnection.UNET)
            {
                GameObject chatHolder = GameObject.Find("chatHolder");
                if (chatHolder != null)
                {
                    chatHolder.GetComponent<ChatBtn>().ShowChatButton(true, 0.35f);
                }
            }
        });
    }

    /// <summary>
    /// Stores who and which row is being reviewed; these fields are read by the private LoadReview.
    /// With _loadDeal, the loading popup is shown and the deal for _userId is fetched under the
    /// stored dealId. The load then continues in onConnectionSuccess. Otherwise the deal already
    /// held is used at once.
    /// </summary>
    public void LoadReview(int _userId, string _userName, int _position = -1, int _reviewIndex = -1, bool _loadDeal = false, bool _loadingHasBackground = false)
    {
        actualUserId = _userId;
        actualHandId = _reviewIndex;
        actualUserPosition = _position;
        actualUserName = _userName;

        if (_loadDeal)
        {
            PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, _loadingHasBackground);
            GetDeal(_userId, dealId, "getDeal");
        }
        else
        {
            LoadReview();
        }
    }

    /// <summary>
    /// Order matters: actualTrick is reset and the bidding and suit orders are set from the deal
    /// before the suits are shown and the counter reads "1 | 13". Any exception in that block is
    /// logged and CloseReview is called. A passed contract has no tricks, so only the row buttons
    /// are enabled and both trick arrows are hidden. Otherwise the first trick is marked after a
    /// 1.5 s delay.
    /// </summary>
    private void LoadReview()
    {
        ActivateReview(true);

        // A single review (-1) hides both row arrows. CheckRowButtons also handles -1, so both
        // branches agree on that case.
        if (actualHandId == -1)
        {
            ActivatePrevRow(false);
            ActivateNextRow(false);
        }
        else
        {
            CheckRowButtons();
        }

        // Position -1 becomes an empty string, so the label reads " name" with a leading space.
        // Position 2 gives "2 name".
        FillName((actualUserPosition == -1) ? string.Empty : actualUserPosition.ToString(), actualUserName);

        try
        {
            actualTrick = 1;
            tricks = deal.getPlay();

            reviewBidding.Deal = deal;
            reviewBidding.generateBidding();

            Dictionary<Position, List<Card>> _hand = deal.getHand();

            foreach (KeyValuePair<Position, ReviewPlayer> entry in Players)
            {
                // Each seat's layout takes its suit order from that seat's cards. A seat missing
                // from the hand throws KeyNotFoundException, which is caught below.
                entry.Value.SetSuitsOrder(_hand[entry.Key]);
            }

            ShowCardsSuits();
            UpdateTrickCounter();
            trickButtonsHolder.SetActive(true);
        }
        catch (Exception e)
        {
            ZentaRa.Debug.LogError("Error on review hand\n" + e.ToString());
            CloseReview();
        }

        if (deal.getContract().isPass() == false)
        {
            CheckTrickButtons();

            // Started by name with index actualTrick - 1, which is 0 after the reset above. Unlike
            // MarkTrick, its handle is not kept in actualCoroutine.
            StartCoroutine(
                "MarkTrickDelayed",
                actualTrick - 1
            );
        }
        else
        {
            ActivateRowBtns(true);
            ActivateNextTrick(false);
            ActivatePrevTrick(false);
        }

        ShowReview(true);
    }

    /// <summary>
    /// The guard runs before the press animation. Inside the callback, the name, row and trick
    /// buttons are disabled and the loading popup is shown before the index moves. Loading the new
    /// hand is left to the onChangeHand handler.
    /// </summary>
    public void NextReviewRow()
    {
        if (actualHandId < (numReviewHands - 1))
        {
			SoundManager.Instance.PlaySound(Sound.Tap);
            Animations.BtnPress(nextRow.GetComponent<RectTransform>(), () =>
            {
                ActivateName(false);
                ActivateRowBtns(false);
                ActivateTrickBtns(false);
                ShowReviewWhileLoading(false);
                actualHandId++;
                onChangeHand(actualHandId);
            });
        }
    }

    /// <summary>
    /// Mirror of NextReviewRow: row 0 is the lower bound, and the index is decremented before
    /// onChangeHand is raised.
    /// </summary>
    public void PrevReviewRow()
    {
        if (actualHandId > 0)
        {
			SoundManager.Instance.PlaySound(Sound.Tap);
            Animations.BtnPress(prevRow.GetComponent<RectTransform>(), () =>
            {
                ActivateName(false);
                ActivateRowBtns(false);
                ActivateTrickBtns(false);
                ShowReviewWhileLoading(false);
                actualHandId--;
                onChangeHand(actualHandId);
            });
        }
    }

    /// <summary>
    /// Hides the arrow at each end and shows an inner arrow only when it is inactive. Example with
    /// numReviewHands 3: row 0 shows next only, row 1 shows both, row 2 shows prev only. With
    /// numReviewHands -1 and row 0, neither arrow ends up shown.
    /// </summary>
    private void CheckRowButtons()
    {
        ZentaRa.Debug.Log(tracePrefix + "Checking row buttons.");
        ZentaRa.Debug.Log("Checking row buttons with actualHandId [" + actualHandId.ToString() + "] and numReviewHands [" + numReviewHands.ToString() + "]");

        if (actualHandId == -1)
        {
            ActivatePrevRow(false);
            ActivateNextRow(false);

        }
        else
        {
            if (actualHandId == 0)
            {
                ActivatePrevRow(false);
            }

            if (actualHandId == (numReviewHands - 1))
            {
                ActivateNextRow(false);
            }

            if (actualHandId >= 1 && prevRow.activeSelf == false)
            {
                ActivatePrevRow(true);
            }

            if (actualHandId < (numReviewHands - 1) && nextRow.activeSelf == false)
            {
                ActivateNextRow(true);
            }
        }
    }

    private void ActivateNextRow(bool _value)
    {
        nextRow.SetActive(_value);
    }

    private void ActivatePrevRow(bool _value)
    {
        prevRow.SetActive(_value);
    }

    /// <summary>
    /// Only changes whether the arrows respond to taps. ActivateNextRow and ActivatePrevRow change
    /// whether they are visible at all.
    /// </summary>
    private void ActivateRowBtns(bool _value)
    {
        nextRow.GetComponent<Button>().interactable = _value;
        prevRow.GetComponent<Button>().interactable = _value;
    }

    private void ShowRowBtns(bool _show = true)
    {
        nextRow.SetActive(_show);
        prevRow.SetActive(_show);
    }

    /// <summary>
    /// Casts 0–3 to Position and Suit, so Players must hold all four seats. Suits that are missing
    /// or hold no cards are skipped rather than shown.
    /// </summary>
    private void ShowCardsSuits()
    {
        for (int i = 0; i < 4; i++)
        {
            Position _position = (Position)i;

            for (int j = 0; j < 4; j++)
            {
                if (Players[_position].Suits.ContainsKey((Suit)j) == true && 
                    Players[_position].Suits[(Suit)j].EmptySuit() == false)
                {
                    Players[_position].Suits[(Suit)j].ShowSuit();
                }
            }
        }
    }

    /// <summary>
    /// ForceMeshUpdate rebuilds textInfo for the new text before the last character is read. When
    /// that character is an ellipsis, the text overflowed, so it is left-aligned to keep the start
    /// visible; otherwise it is centred.
    /// </summary>
    private void FillName(string _position, string _name)
    {
        ActivateName(true);

        playerName.text = _position + " " + _name;
        playerName.ForceMeshUpdate();

        if (playerName.textInfo.characterInfo[playerName.textInfo.characterCount - 1].character == '…')
        {
            playerName.alignment = TextAlignmentOptions.Left;
        }
        else
        {
            playerName.alignment = TextAlignmentOptions.Center;
        }
    }

    /// <summary>
    /// Deactivating also clears the text, so a stale name cannot flash when the label is
    /// reactivated before FillName runs.
    /// </summary>
    private void ActivateName(bool _activate = true)
    {
        if (_activate == false)
        {
            playerName.text = string.Empty;
        }

        playerName.gameObject.SetActive(_activate);
    }

    /// <summary>
    /// MarkTrick builds its whole tween sequence before its first yield. The sequence therefore
    /// exists by the time the row and trick buttons are re-enabled on the next lines.
    /// </summary>
    IEnumerator MarkTrickDelayed(int _numTrick)
    {
        ZentaRa.Debug.Log(tracePrefix + "MarkTrickDelayed()");
        yield return new WaitForSeconds(1.5f);
        actualCoroutine = StartCoroutine(
                "MarkTrick",
                _numTrick
            );
        ActivateRowBtns(true);
        ActivateTrickBtns(true);
    }

    /// <summary>
    /// Walks the four seats of trick _numTrick starting at its opener, advancing with
    /// Utils.nextPlayer. Each played card is tweened from its current local position by a seat
    /// offset over 0.2 s, with starts staggered by 0.075 s. The opener's card is tagged as opener,
    /// and a leftover played mark is cleared.
    /// </summary>
    IEnumerator MarkTrick(int _numTrick)
    {
        ZentaRa.Debug.Log(tracePrefix + "MarkTrick()");
        Position _playerPos = tricks[_numTrick].Opener;

        float insertTweenPos = 0f;
        markTrickSeq = DOTween.Sequence();

        for (int i = 0; i < 4; i++)
        {
            Card _playedCard = tricks[_numTrick].getCard(_playerPos);

            // A value of 0 or less stands for no card, shown as a claim or surrender row on the
            // bidding panel of the active scene, with the next-trick arrow hidden. The seat is not
            // advanced in this branch, so later iterations look at the same seat.
            if (_playedCard.Value <= 0)
            {
                string claimText = string.Empty;
                switch (deal.getStatusClaim())
                {
                    case Claim.surrender:
                        claimText = LocalizationManager.instance.GetTextValue("play.Surrender").ToUpper();
                        break;
                    default:
                        claimText = LocalizationManager.instance.GetTextValue("play.Claim").ToUpper();
                        break;
                }

                if (SceneManager.GetActiveScene().name == FenroTor.Scenes.Scenes.SceneEnumToName(FenroTor.Scenes.Scenes.resultScene[FenroTor.Definitions.gamesMode.league]))
                {
                    ResultsLeagueManagerRefs.ReviewBiddingLogic.ActivateSurrenderClaimRow(true, claimText);
                }
                else if (SceneManager.GetActiveScene().name == FenroTor.Scenes.Scenes.SceneEnumToName(FenroTor.Scenes.Scenes.resultScene[FenroTor.Definitions.gamesMode.mini]))
                {
                    ResultsMiniManagerRefs.ReviewBiddingLogic.ActivateSurrenderClaimRow(true, claimText);
                }
                else if (SceneManager.GetActiveScene().name == FenroTor.Scenes.Scenes.SceneEnumToName(FenroTor.Scenes.SceneBridge.MasterLobby))
                {
                    reviewBidding.ActivateSurrenderClaimRow(true, claimText);
                }

                ActivateNextTrick(false);
            }

            else
            {
                // The layout card is found by suit and value within that seat's suit. The played
                // card has to be present there for the moves below to work.
                ReviewCard _layoutCard = Players[_playerPos].Suits[_playedCard.Suit].Cards.Find(x => (x.Card.Suit == _playedCard.Suit && x.Card.Value == _playedCard.Value));

                // E and W shift horizontally by a quarter of the small card width, and N and S
                // vertically by 40% of its height. Example with a width of 80: an E card moves by
                // -20 in x, a W card by +20.
                Vector3 offset = Vector3.zero;
                switch (_playerPos)
                {
                    case Position.E:
                        offset.x -= cardSizeSmallPx.x * 0.25f;
                        break;

                    case Position.W:
                        offset.x += cardSizeSmallPx.x * 0.25f;
                        break;

                    case Position.S:
                        offset.y -= cardSizeSmallPx.y * 0.40f;
                        break;

                    case Position.N:
                        offset.y += cardSizeSmallPx.y * 0.40f;
                        break;
                }

                if (tricks[_numTrick].Opener == _playerPos)
                {
                    markTrickSeq.Insert(
                        insertTweenPos, 
                        _layoutCard.GetRealCard().transform.DOLocalMove(_layoutCard.GetRealCard().transform.localPosition + offset, 0.2f)
                    );
                    _layoutCard.GetRealCard().GetComponent<ReviewCardReal>().MarkAsOpener(true, _playerPos);
                }
                else
                {
                    markTrickSeq.Insert(
                        insertTweenPos,
                        _layoutCard.GetRealCard().transform.DOLocalMove(_layoutCard.GetRealCard().transform.localPosition + offset, 0.2f)
                    );
                }

                if (_layoutCard.GetRealCard().GetComponent<ReviewCardReal>().IsPlayed)
                {
                    _layoutCard.GetRealCard().GetComponent<ReviewCardReal>().MarkAsPlayed(false);
                }
                CheckAllPlayedSuit(_playerPos, _playedCard.Suit);

                // With the 0.075 s stagger, the fourth card starts at 0.225 s and ends at 0.425 s.
                insertTweenPos += 0.075f;
                _playerPos = ZentaRa.Utilities.Utils.nextPlayer(_playerPos);
            }
        }

        // actualCoroutine is cleared one frame after the sequence was built, so StopCoroutine in
        // onConnectionSuccess only matters within that frame or during the delay before it.
        yield return null;
        actualCoroutine = null;
    }

    /// <summary>
    /// Reverses MarkTrick for trick _numTrick: each card is tweened back to its layout world
    /// position and the opener tag is removed. The played flag is set to _markAsPlayed, which is
    /// true when stepping forward past the trick and false when stepping back before it. Waiting
    /// for the sequence lets the next MarkTrick start only after the cards have returned.
    /// </summary>
    public IEnumerator UnmarkTrick(int _numTrick, bool _markAsPlayed)
    {
        ZentaRa.Debug.Log(tracePrefix + "UnmarkTrick()");
        Position _playerPos = tricks[_numTrick].Opener;

        float insertTweenPos = 0f;
        unmarkTrickSeq = DOTween.Sequence();

        for (int i = 0; i < 4; i++)
        {
            Card _playedCard = tricks[_numTrick].getCard(_playerPos);

            if (_playedCard.Value <= 0)
            {
                if (SceneManager.GetActiveScene().name == FenroTor.Scenes.Scenes.SceneEnumToName(FenroTor.Scenes.Scenes.resultScene[FenroTor.Definitions.gamesMode.league]))
                {
                    ResultsLeagueManagerRefs.ReviewBiddingLogic.ActivateSurrenderClaimRow(false, string.Empty);
                }
                else if (SceneManager.GetActiveScene().name == FenroTor.Scenes.Scenes.SceneEnumToName(FenroTor.Scenes.Scenes.resultScene[FenroTor.Definitions.gamesMode.mini]))
                {
                    ResultsMiniManagerRefs.ReviewBiddingLogic.ActivateSurrenderClaimRow(false, string.Empty);
                }
                else if (SceneManager.GetActiveScene().name == FenroTor.Scenes.Scenes.SceneEnumToName(FenroTor.Scenes.SceneBridge.MasterLobby))
                {
                    reviewBidding.ActivateSurrenderClaimRow(false, string.Empty);
                }

                // Re-evaluating the trick buttons brings back the next arrow that MarkTrick hid
                // for the claim row.
                CheckTrickButtons();
            }

            else
            {
                ReviewCard _layoutCard = Players[_playerPos].Suits[_playedCard.Suit].Cards.Find(x => (x.Card.Suit == _playedCard.Suit && x.Card.Value == _playedCard.Value));

                if (tricks[_numTrick].Opener == _playerPos)
                {
                    unmarkTrickSeq.Insert(
                        insertTweenPos,
                        _layoutCard.GetRealCard().transform.DOMove(_layoutCard.GetPosition(), 0.2f)
                    );
                    _layoutCard.GetRealCard().GetComponent<ReviewCardReal>().MarkAsOpener(false, _playerPos);
                }
                else
                {
                    unmarkTrickSeq.Insert(
                        insertTweenPos,
                        _layoutCard.GetRealCard().transform.DOMove(_layoutCard.GetPosition(), 0.2f)
                    );
                }

                _layoutCard.GetRealCard().GetComponent<ReviewCardReal>().MarkAsPlayed(_markAsPlayed);
                CheckAllPlayedSuit(_playerPos, _playedCard.Suit);

                insertTweenPos += 0.075f;
                _playerPos = ZentaRa.Utilities.Utils.nextPlayer(_playerPos);
            }
        }

        yield return unmarkTrickSeq.WaitForCompletion();
    }

    /// <summary>
    /// Counts the played cards of one seat's suit and puts the "suit played" marker on or off. The
    /// marker sits on card 0 for N and S, and on the last card for E and W. Example: an E suit of 3
    /// with all 3 played sets the marker on Cards[2]. Callers pass the suit of a card just moved,
    /// so the suit is never empty.
    /// </summary>
    private void CheckAllPlayedSuit(Position _position, Suit _suit)
    {
        int numPlayed = 0;

        foreach (ReviewCard card in Players[_position].Suits[_suit].Cards)
        {
            if (card.GetRealCard().GetComponent<ReviewCardReal>().IsPlayed == true)
            {
                numPlayed++;
            }
        }

        int _index = 0;
        if (_position == Position.E || _position == Position.W)
        {
            _index = Players[_position].Suits[_suit].NumCards() - 1;
        }

        if (numPlayed == Players[_position].Suits[_suit].NumCards())
        {
            Players[_position].Suits[_suit].Cards[_index].GetRealCard().GetComponent<ReviewCardReal>().MarkSuitAsPlayed(true);
        }
        else
        {
            Players[_position].Suits[_suit].Cards[_index].GetRealCard().GetComponent<ReviewCardReal>().MarkSuitAsPlayed(false);
        }
    }

    /// <summary>
    /// Trick arrows stay disabled from the press until NextTrick finishes, so taps cannot overlap
    /// the animations.
    /// </summary>
    public void NextTrickWrapper()
    {
		SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(nextTrick.GetComponent<RectTransform>(), () =>
        {
            ActivateTrickBtns(false);
            StartCoroutine(NextTrick());
        });
    }

    /// <summary>
    /// Moves from trick n to n+1. Example at trick 3: actualTrick becomes 4, index 2 (trick 3) is
    /// unmarked and flagged played, then index 3 (trick 4) is marked. The counter updates before
    /// the animation. At 13 nothing moves, but the arrows are re-enabled.
    /// </summary>
    public IEnumerator NextTrick()
    {
        if (actualTrick < 13)
        {
            actualTrick++;
            CheckTrickButtons();
            UpdateTrickCounter();
            yield return StartCoroutine(UnmarkTrick(actualTrick - 2, true));
            actualCoroutine = StartCoroutine(
                "MarkTrick",
                actualTrick - 1
            );
        }
        ActivateTrickBtns(true);
    }

    public void PrevTrickWrapper()
    {
		SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(prevTrick.GetComponent<RectTransform>(), () =>
        {
            ActivateTrickBtns(false);
            StartCoroutine(PrevTrick());
        });
    }

    /// <summary>
    /// Moves from trick n to n-1. Example at trick 4: actualTrick becomes 3, index 3 (trick 4) is
    /// unmarked with played cleared, then index 2 (trick 3) is marked. MarkTrick also clears the
    /// played flags that were set when stepping forward past trick 3.
    /// </summary>
    public IEnumerator PrevTrick()
    {
        if (actualTrick > 1)
        {
            ZentaRa.Debug.Log(tracePrefix + "PrevTrick()");
            actualTrick--;
            CheckTrickButtons();
            UpdateTrickCounter();
            yield return StartCoroutine(UnmarkTrick(actualTrick, false));
            actualCoroutine = StartCoroutine(
                "MarkTrick",
                actualTrick - 1
            );
        }
        ActivateTrickBtns(true);
    }

    private void ActivateTrickBtns(bool _value)
    {
        ZentaRa.Debug.Log(tracePrefix + "Trick buttons are now " + (_value ? string.Empty : "NOT") + " active.");
        nextTrick.GetComponent<Button>().interactable = _value;
        prevTrick.GetComponent<Button>().interactable = _value;
    }

    private void ShowTrickBtns(bool _show = true)
    {
        nextTrick.SetActive(_show);
        prevTrick.SetActive(_show);
    }

    /// <summary>
    /// Same scheme as CheckRowButtons with fixed bounds 1 and 13: the arrows at the ends are
    /// hidden, and inner arrows are shown only when they are inactive.
    /// </summary>
    private void CheckTrickButtons()
    {
        ZentaRa.Debug.Log(tracePrefix + "CheckTrickButtons()");

        if (actualTrick == 1)
        {
            ActivatePrevTrick(false);
        }

        if (actualTrick == 13)
        {
            ActivateNextTrick(false);
        }

        if (actualTrick > 1 && prevTrick.activeSelf == false)
        {
            ActivatePrevTrick(true);
        }

        if (actualTrick < 13 && nextTrick.activeSelf == false)
        {
            ActivateNextTrick(true);
        }
    }

    private void ActivateNextTrick(bool _value)
    {
        ZentaRa.Debug.Log(tracePrefix + "NextTrick is now " + (_value ? string.Empty : "NOT") + " active.");
        nextTrick.SetActive(_value);
    }

    private void ActivatePrevTrick(bool _value)
    {
        ZentaRa.Debug.Log(tracePrefix + "PrevTrick is now " + (_value ? string.Empty : "NOT") + " active.");
        prevTrick.SetActive(_value);
    }

    private void UpdateTrickCounter()
    {
        // Shows the 1-based trick against a fixed 13, for example "4 | 13".
        trickCounter.text = actualTrick.ToString() + " | 13";
    }

    private void ActivateTrickCounter(bool _activate)
    {
        trickCounter.gameObject.SetActive(_activate);
    }

    /// <summary>
    /// Queues a server call named _funcName, with this object as callback. The delegate replaces
    /// deal with the user's deal for idDeal, and a successful call comes back through
    /// onConnectionSuccess.
    /// </summary>
    public void GetDeal(int idUser, int idDeal, string _funcName)
    {
        ConnectionManagerServer.Manager.addConnection(_funcName, this,
            delegate ()
            {
                deal = ConnectionHelper<UserHelper>.Instance.User.getDealOfUser(idDeal, idUser);
            }
        );
    }

    /// <summary>
    /// Jumps the playing sequence to its end, so cards land at their final positions before the
    /// next deal loads. The unmark sequence is checked first, and at most one sequence is completed
    /// per call.
    /// </summary>
    private void DestroyActualSequence()
    {
        if (unmarkTrickSeq != null && unmarkTrickSeq.IsPlaying())
        {
            unmarkTrickSeq.Complete();
            return;
        }
        if (markTrickSeq != null && markTrickSeq.IsPlaying())
        {
            markTrickSeq.Complete();
            return;
        }
    }
}
