/*
 * Runs one lesson on screen, from loading to conclusion. Start shows a loading indicator, waits
 * for LoadLesson, then hands InitPlay to the connection manager. On success, onConnectionSuccess
 * creates the LearnStateMachine, measures the card layout, marks vulnerability and dealer, and
 * opens the introduction. After that, Update polls the state machine every frame and starts a
 * pending task while a section is executing; the section buttons move the machine forward or back
 * by loading saved states. The card methods move cards between each player's suits, the shared
 * trick holder and the "learncards" pool, stepping StateMachine.actualPlayer forward on a play and
 * back on an undo.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using FenroTor;
using FenroTor.Definitions;
using FenroTor.Functions;
using FenroTor.Sound;
using FenroTor.Values;

using UnityEngine;
using Resources = UnityEngine.Resources;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using ZentaRa.Utilities;
using ZentaRa.Model;
using Debug = ZentaRa.Debug;

/**
 *  @file LearningLogic.cs
 *  @brief Defines the LearningLogic script, which is the main script that controls the flow of a lesson
 */
public partial class LearningLogic : Pause, ZentaRa.ConnectionManager.IConnectionCallback
{
    /// <summary>
    /// Put in front of log messages so this component's traces can be told apart.
    /// </summary>
    private const string tracePrefix = "<b>[LEARN LOGIC]</b> - ";

    #region EXTERNAL REFS
    /// <summary>
    /// Measured by CalculateWorldSize.
    /// </summary>
    public RectTransform mainCanvas;
    /// <summary>
    /// Reference rect for the normal card cell; InitRefCardSize reads its local size for the layout
    /// and its world corners for the card scale.
    /// </summary>
    public RectTransform normalCardRT;
	/// <summary>
	/// Reference rect for the enlarged card cell, measured the same way as normalCardRT to give
	/// cardSizeBig.
	/// </summary>
	public RectTransform expandedCardRT;
    /// <summary>
    /// Each entry must have a child named "emptySuitsHolder" with a vertical or horizontal layout
    /// group, or SetRefCardSize throws.
    /// </summary>
    public GameObject[] playersLayoutGo;
	public TextMeshProUGUI lessonTitleText;
    public TextMeshProUGUI lessonSectionText;
    public GameObject loading;
    public Camera cardsCamera;
    #endregion

    #region PRIVATE PROPERTIES
    private gamesMode gameMode;
    private LessonMode lessonMode;
    private ZentaRa.Client.Deal dealPlayed;
    private ZentaRa.Bidding.ExtendedModel.Contract contract;
    private LearnStateMachine stateMachine;
    private LessonDefinition lessonDefinition;
    /// <summary>
    /// actualSection is a 1-based counter used only for the "x / y" label. It is separate from
    /// StateMachine.ActualSection, which names the saved states and uses -1 for the point before
    /// the first section.
    /// </summary>
    private int actualSection, totalSections;
    #endregion

    #region VARIABLES
    /// <summary>
    /// Keyed by seat; the card methods index it with StateMachine.actualPlayer, so every seat that
    /// can play must be present.
    /// </summary>
    public Dictionary<Position, LearnPlayer> Players;
    /// <summary>
    /// Off-screen instance created in Awake and used only to turn a cell size into a card scale.
    /// </summary>
    private GameObject refPlayCard;
    private Vector2 originalCellSize, expandedCellSize;
    public Vector3 cardSizeSmall = Vector3.zero;
    public Vector3 cardSizeBig = Vector3.zero;
    public Dictionary<Position, Dictionary<Suit, Vector3[]>> showCardsPositions;
    public Button nextLessonSectionBtn, forwardLessonSectionBtn, prevLessonSectionBtn, rewindLessonSectionBtn;
    private bool mustShakeNextLessonSectionBtn;
    private float timeShakeNextLessonSectionBtn;
    private Coroutine highlightCoroutine;
    /// <summary>
    /// Collects the tweener arrays returned by the highlight calls; created in Start and emptied by
    /// ClearHighlightAnimsList.
    /// </summary>
    public List<Tweener[]> highlightAnims;
    public Coroutine resetPlayCardCoroutine;
    public Sequence resetPlayCardSequence;
    /// <summary>
    /// True only while the body of RemoveTrickHolderCards runs; readable through
    /// RemoveTrickHolderCardsStarted.
    /// </summary>
    private bool removeTrickHolderCardsStarted = false;
    #endregion

    #region PROPERTIES
    public gamesMode GameMode
    {
        get { return gameMode; }
        private set { gameMode = value; }
    }

    public LessonMode LessonMode
    {
        get { return lessonMode; }
        private set { lessonMode = value; }
    }
    public ZentaRa.Client.Deal DealPlayed
    {
        get { return dealPlayed; }
        private set { dealPlayed = value; }
    }

    /// <summary>
    /// Reads from DealPlayed, which stays null until InitPlay has run.
    /// </summary>
    public Position Declarer
    {
        get { return DealPlayed.getDeclarer(); }
    }

    public ZentaRa.Bidding.ExtendedModel.Contract Contract
    {
        get { return contract; }
        set { contract = value; }
    }

    public LearnStateMachine StateMachine
    {
        get { return stateMachine; }
        private set { stateMachine = value; }
    }

    /// <summary>
    /// Reports Error while no state machine exists, which holds until the InitPlay success callback
    /// creates one.
    /// </summary>
    public LearnState SectionState
    {
        get
        {
            if (StateMachine != null)
                return StateMachine.SectionState;
            else
                Debug.Log("StateMachine is null.");
                return LearnState.Error;
        }
    }

    /// <summary>
    /// Same fallback as SectionState: Error until the state machine has been added.
    /// </summary>
    public LearnState TaskState
    {
        get
        {
            if (StateMachine != null)
                return StateMachine.TaskState;
            else
                Debug.Log("StateMachine is null.");
                return LearnState.Error;
        }
    }

    public Vector2 OriginalCellSize
    {
        get { return originalCellSize; }
        private set { originalCellSize = value; }
    }

    public Vector2 ExpandedCellSize
    {
        get { return expandedCellSize; }
        private set { expandedCellSize = value; }
    }
    #endregion

    #region EXTERNAL CALLS
    /// <summary>
    /// Runs before Start, so the measuring card exists by the time InitLayout needs it.
    /// </summary>
    private void Awake()
    {
        Debug.Log("Awake()");
        mustShakeNextLessonSectionBtn = false;
        timeShakeNextLessonSectionBtn = 0f;
        this.showCardsPositions = new Dictionary<Position, Dictionary<Suit, Vector3[]>>();

        // Placed at the screen's top-right pixel coordinates as a world position, away from the
        // lesson view.
        refPlayCard = Instantiate(Resources.Load(Paths.prefabsFolder + "Play/PlayCard"), 
                        new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height), default(Quaternion)) as GameObject;
    }

    private IEnumerator Start()
    {
        Debug.Log(tracePrefix + "Start()");
        // _paused is inherited from Pause.
        _paused = false;

        highlightAnims = new List<Tweener[]>();

        showLoading("LoadingLesson");
        this.lessonDefinition = new LessonDefinition();
        // Waits until LoadLesson is done, because InitPlay builds the deal from lessonDefinition's
        // Pbn, Vulnerability and Dealer.
        yield return StartCoroutine(LoadLesson());
        hideLoading("LoadingLesson");

        // The name "InitPlay" must match the cases in onConnectionSuccess and onConnectionError,
        // since the result comes back only through those callbacks.
        ZentaRa.ConnectionManager.ConnectionManagerServer.Manager.addConnection(10000, "InitPlay", 
            this, InitPlay);
    }

    /// <summary>
    /// Does nothing until the state machine exists. A task is started only in a frame where the
    /// section is Executing and its task is Pending.
    /// </summary>
    private void Update()
    {
        if (StateMachine != null)
        {
            if (SectionState == LearnState.Executing)
            {
                if (TaskState == LearnState.Pending)
                {
                    StateMachine.ExecuteTask();
                }
            }
        }

        // Indicate the player to click on the Next Btn if it is lit off (btn gives info about the state)
        if (mustShakeNextLessonSectionBtn)
        {
            // The timer adds deltaTime every frame. At 60 fps (about 0.0167 s per frame) it passes
            // 3.5 after about 211 frames, shakes the button and restarts from 0, so the shake
            // repeats until NextLessonSection clears the flag.
            if (timeShakeNextLessonSectionBtn > 3.5f)
            {
                ShakeNextLessonSectionBtn();
                timeShakeNextLessonSectionBtn = 0;
            }
            else
            {
                timeShakeNextLessonSectionBtn += Time.deltaTime;
            }
        }
    }
    #endregion

    #region INIT
    /// <summary>
    /// Forces a layout rebuild first, so the reference rects hold their current sizes before they
    /// are measured.
    /// </summary>
    public void InitLayout()
    {
        Canvas.ForceUpdateCanvases();
        InitRefCardSize();
    }

    /// <summary>
    /// Cell sizes come from the rects' local sizes; card scales come from their world corners, so
    /// the card matches the cell as the camera sees it.
    /// </summary>
    private void InitRefCardSize()
    {
        // Calc Normal cell size
        Vector2 temp = new Vector2(normalCardRT.rect.width, normalCardRT.rect.height);
        originalCellSize = temp;
     
        // Calc Expanded cell size
        temp = new Vector2(expandedCardRT.rect.width, expandedCardRT.rect.height);
        this.expandedCellSize = temp;

        // Calc refPlayCard size with Normal cell size
        temp = Vector2.zero;
        Vector3[] corners = new Vector3[4];
        // Unity returns the corners bottom-left, top-left, top-right, bottom-right. For an
        // unrotated rect 2 units wide and 3 high this gives temp = (2, 3).
        normalCardRT.GetWorldCorners(corners);
        // corners[0] to corners[3] is the width and corners[0] to corners[1] is the height.
        temp.x = Vector3.Distance(corners[0], corners[3]);
        temp.y = Vector3.Distance(corners[0], corners[1]);
        // PlayCard and UnplayCard use the x component of this result as a uniform DOScale target.
        cardSizeSmall = refPlayCard.GetComponent<PlayCardReal>().CalculateSize(temp);

        // Calc refPlayCard size with Expanded cell size
        temp = Vector2.zero;
        corners = new Vector3[4];
        expandedCardRT.GetWorldCorners(corners);
        temp.x = Vector3.Distance(corners[0], corners[3]);
        temp.y = Vector3.Distance(corners[0], corners[1]);
        cardSizeBig = refPlayCard.GetComponent<PlayCardReal>().CalculateSize(temp);

        Debug.Log(tracePrefix + "Initialazing refCard size...\t- Original cell size: " + OriginalCellSize.ToString()
            + "\t- Expanded cell size: " + ExpandedCellSize.ToString()
            + "\t- Card size (small): " + cardSizeSmall.ToString()
            + "\t- Card size (big): " + cardSizeBig.ToString());

        // Has to come after the measurements above, because it spreads originalCellSize over the
        // player layouts.
        SetRefCardSize();
    }

    private void SetRefCardSize()
    {
        /*
            Horizontal/Vertical Layout Groups and Grid Layout Groups 
            - Set the space between their elements
            - Set their cells size

            Layout Elements
            - Set cards' height and width
        */

        Transform temp;
        GridLayoutGroup tempGrid;
        LayoutElement tempLayoutElement;

        Debug.Log(tracePrefix + "Setting VLG's/HLG's spacing, GLG's cell sizes and LE's sizes");
        // Vertical stacks get spacing of 5% of the cell height and horizontal rows 10% of the cell
        // width. For an 80×120 cell that is 6 and 8 respectively.
        foreach (GameObject player in playersLayoutGo)
        {
            temp = player.transform.Find("emptySuitsHolder");
            // Unity components convert to false when missing. If neither layout group is present,
            // the else branch throws a NullReferenceException.
            if (temp.GetComponent<VerticalLayoutGroup>())
            {
                temp.GetComponent<VerticalLayoutGroup>().spacing = originalCellSize.y * 0.05f;
            }
            else
            {
                temp.GetComponent<HorizontalLayoutGroup>().spacing = originalCellSize.x * 0.1f;
            }

            // Walks suit children, then their card children; children without a grid or layout
            // element are skipped.
            foreach (Transform suit in temp)
            {
                tempGrid = suit.GetComponent<GridLayoutGroup>();
                if (tempGrid)
                {
                    tempGrid.cellSize = originalCellSize;
                }

                foreach (Transform card in suit)
                {
                    tempLayoutElement = card.GetComponent<LayoutElement>();
                    if (tempLayoutElement)
                    {
                        tempLayoutElement.preferredWidth = originalCellSize.x;
                        tempLayoutElement.preferredHeight = originalCellSize.x;
                    }
                }
            }
        }
    }
    #endregion

    #region AUX
    /// <summary>
    /// Runs through the connection manager. It only records the mode and builds the Deal; the
    /// remaining setup waits for onConnectionSuccess.
    /// </summary>
    private void InitPlay()
    {
        this.GameMode = gamesMode.learning;
        this.DealPlayed = new ZentaRa.Client.Deal(lessonDefinition.Pbn, lessonDefinition.Vulnerability, lessonDefinition.Dealer);
    }

    /// <summary>
    /// Returns distances between the main canvas's world corners, so the result is in world units
    /// rather than pixels.
    /// </summary>
    public Vector2 CalculateWorldSize()
    {
        Vector2 temp = Vector2.zero;
        Vector3[] corners = new Vector3[4];
        mainCanvas.GetWorldCorners(corners);
        temp.x = Vector3.Distance(corners[0], corners[2]);
        temp.y = Vector3.Distance(corners[0], corners[1]);
        return temp;
    }
    #endregion

    #region LESSON FLOW
    private void InitLessonTitle(string _title)
    {
        lessonTitleText.text = _title;
    }

    /// <summary>
    /// Starts the label at section 1 of _numSections.
    /// </summary>
    private void InitLessonSection(int _numSections)
    {
        this.actualSection = 1;
        this.totalSections = _numSections;
        UpdateLessonSection();
    }

    private void UpdateLessonSection()
    {
        lessonSectionText.text = actualSection + " / " + totalSections;
    }

    private void ShowLessonTitleSection(bool _show)
    {
        // Fades only the title text over 0.35 s; the section label keeps its alpha.
        lessonTitleText.DOFade(_show ? 1f : 0f, 0.35f); 
    }
    #endregion

    #region INTRODUCTION
    /// <summary>
    /// Starts the show animation and enables the introduction's interaction in the same frame.
    /// </summary>
    public void ShowLessonIntroductionWrapper()
    {
        StartCoroutine(LearningManagerRefs.introductionManager.ShowLessonIntroduction(true));
        LearningManagerRefs.introductionManager.ActivateLessonIntroduction(true);
    }

    /// <summary>
    /// StartLesson runs from the button animation's completion callback, so the lesson begins only
    /// after the press effect.
    /// </summary>
    public void StartLessonWrapper(RectTransform _rectTransform)
    {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(_rectTransform, () =>
        {
            StartCoroutine(StartLesson());
        });
    }

    private IEnumerator StartLesson()
    {
        Debug.Log(tracePrefix + "StartLesson()");
        // actualSection stays 0 until InitLessonSection runs, and PrevLessonSection can bring it
        // back to 0. Passing totalSections back in resets only the counter to 1 and refreshes the
        // label.
        if (actualSection <= 0)
        {
            InitLessonSection(totalSections);
        }

        LearningManagerRefs.introductionManager.ActivateLessonIntroduction(false);
        // Interaction is switched off first, then the introduction's hide animation is awaited
        // before the title comes in.
        yield return StartCoroutine(LearningManagerRefs.introductionManager.ShowLessonIntroduction(false));

        yield return new WaitForSeconds(0.25f);
        ShowLessonTitleSection(true);

        yield return new WaitForSeconds(0.1f);
        // Puts the machine into its section-executing state; Update picks up the pending task from
        // the next frame on.
        StateMachine.ExecuteSection();
    }
    #endregion

    /// <summary>
    /// Reverses StartLesson: hides the next button and title, removes the bid table only in Bid or
    /// BidPlay mode, waits 1 s, then brings the introduction back.
    /// </summary>
    private IEnumerator UndoStartLesson()
    {
        ActivateNextLessonSectionBtn(false, false);

        ShowLessonTitleSection(false);

        if (LessonMode == LessonMode.Bid || LessonMode == LessonMode.BidPlay)
        {
            yield return StartCoroutine(LearningManagerRefs.tableManager.ShowBidTable(false, false));
        }
        yield return new WaitForSeconds(1f);

        LearningManagerRefs.introductionManager.ActivateLessonIntroduction(true);
        StartCoroutine(LearningManagerRefs.introductionManager.ShowLessonIntroduction(true));
    }
    #region CONCLUSION
    public void EndLessonWrapper()
    {
        StartCoroutine(EndLesson());
    }
    /// <summary>
    /// After 2.5 s, starts hiding the table, text and win/lose bar without waiting for them, then
    /// shows the conclusion 0.5 s later.
    /// </summary>
    private IEnumerator EndLesson()
    {
        yield return new WaitForSeconds(2.5f);

        cardsCamera.gameObject.SetActive(false);
        LearningManagerRefs.lessonTextManager.HideLessonText();
        StartCoroutine(LearningManagerRefs.tableManager.ShowBidTable(false, false));
        StartCoroutine(LearningManagerRefs.tableManager.ShowPlayTable(false, false));
        LearningManagerRefs.dataBarManager.ShowWinLose(false);

        yield return new WaitForSeconds(0.5f);

        LearningManagerRefs.conclusionManager.gameObject.SetActive(true);
        LearningManagerRefs.conclusionManager.ActivateLessonConclusion(true);
        StartCoroutine(LearningManagerRefs.conclusionManager.ShowLessonConclusion(true));
    }
    #endregion

    public void StopLesson()
    {
        // Cancels any pending Invoke of a method named "EndExecuteTask" on this component before
        // the current task is stopped.
        CancelInvoke("EndExecuteTask");
        StateMachine.StopTask();
    }

    #region BTN CALLBACKS
    /// <summary>
    /// Clears the shake first so the button stops pulsing once pressed. NextSection must run before
    /// ExecuteSection so the new section is the one executed.
    /// </summary>
    public void NextLessonSection()
    {
        this.mustShakeNextLessonSectionBtn = false;
        this.timeShakeNextLessonSectionBtn = 0;
        actualSection++;
        UpdateLessonSection();

        StateMachine.NextSection();
        StateMachine.ExecuteSection();
    }

    public void PrevLessonSection()
    {
        // Only the label counter drops here; the state machine steps back itself through
        // PrevSection.
        actualSection--;
        StateMachine.StopTask();
        StateMachine.PrevSection();
        // An index of -1 means the machine is back before the first section, so the initial saved
        // state is loaded instead of a numbered one.
        if(StateMachine.ActualSection == -1)
        {
            StateMachine.LoadState("sectionState_Initial");
        }
        else
        {
            StateMachine.LoadState("sectionState_" + StateMachine.ActualSection);
        }        
    }

    /// <summary>
    /// Restores the saved state named after the machine's current index, for example
    /// "sectionState_3" when ActualSection is 3, without calling NextSection.
    /// </summary>
    public void ForwardLessonSection()
    {
        actualSection++;
        StateMachine.StopTask();
        StateMachine.LoadState("sectionState_" + StateMachine.ActualSection);
    }

    /// <summary>
    /// Same as ForwardLessonSection apart from lowering the label counter; the state key again
    /// comes from the machine's current index.
    /// </summary>
    public void RewindLessonSection()
    {
        actualSection--;
        StateMachine.StopTask();
        StateMachine.LoadState("sectionState_" + StateMachine.ActualSection);
    }
    #endregion

    #region UTILITY BTN
    /// <summary>
    /// Turns on the periodic shake in Update only when the button is both shown and clickable;
    /// hiding it here leaves the flag as it was.
    /// </summary>
    public void ActivateNextLessonSectionBtn(bool _activate, bool _interactable)
    {
        nextLessonSectionBtn.interactable = _interactable;
        nextLessonSectionBtn.gameObject.SetActive(_activate);

        if (_activate && _interactable)
            mustShakeNextLessonSectionBtn = true;
    }

    public void ActivateForwardLessonSectionBtn(bool _activate, bool _interactable)
    {
        forwardLessonSectionBtn.interactable = _interactable;
        forwardLessonSectionBtn.gameObject.SetActive(_activate);
    }

    public void ActivatePrevLessonSectionBtn(bool _activate, bool _interactable)
    {
        prevLessonSectionBtn.interactable = _interactable;
        prevLessonSectionBtn.gameObject.SetActive(_activate);
    }

    public void ActivateRewindLessonSectionBtn(bool _activate, bool _interactable)
    {
        rewindLessonSectionBtn.interactable = _interactable;
        rewindLessonSectionBtn.gameObject.SetActive(_activate);
    }

    private void ShakeNextLessonSectionBtn()
    {
        // Punches the scale by 0.35 on every axis for 0.5 s with 10 vibrations and elasticity 1.
        nextLessonSectionBtn.transform.DOPunchScale(new Vector3(0.35f, 0.35f, 0.35f), 0.5f, 10, 1);
    }
    #endregion

    #region CARDS AND SUITS
    /// <summary>
    /// Plays a card whose LearnCard is already known. The card is reparented to the trick holder
    /// keeping its world position, so it flies from the hand to the seat's trick position over 0.35
    /// s. _animDuration only decides whether the play sound is played.
    /// </summary>
    public void PlayCard(LearnCard _card, float _animDuration)
    {
        Debug.Log(tracePrefix + "Playing Card (LearnCard)[" + _card.name + "] actualPlayer [" + StateMachine.actualPlayer.ToString() + "]");

        _card.associatedCard.SetActive(true);
        _card.associatedCard.transform.DOScale(LearningManagerRefs.learningManager.cardSizeSmall.x, 0.25f);
        GameObject card = _card.associatedCard;
        card.transform.SetParent(LearningManagerRefs.tableManager.trickHolder, true);
        StartCoroutine(_card.ShowRealCard(true, true, false));
        StartCoroutine(_card.GetRealCard().GetComponent<LearnCardReal>().ShowValue(false, false));
        StartCoroutine(_card.GetRealCard().GetComponent<LearnCardReal>().ShowValue(true, false));

        // The card is disabled in its suit before PlaceCards re-lays the hand, so the gap closes.
        Players[StateMachine.actualPlayer].Suits[_card.Card.Suit].EnableCard(_card, false);

        if (_animDuration == 0)
        {
            card.GetComponent<LearnCardReal>().MoveToPosition(LearningManagerRefs.tableManager.trickPositions[StateMachine.actualPlayer], 0.35f);
            Debug.Log("\tlearnCard/anim0! card " + _card.ToString() + " position after: " + card.transform.position.ToString() + " localPos: " + card.transform.localPosition.ToString() + " /supposed pos: " + LearningManagerRefs.tableManager.trickPositions[StateMachine.actualPlayer].ToString());

            if (!StateMachine.playedTricks[StateMachine.actualTrick].Complete)
            {
                LearningManagerRefs.turnMarkerManager.MarkTurn(StateMachine.actualPlayer);
            }
        }
        else
        {
            SoundManager.Instance.PlaySound(Sound.PlayCard);
            card.GetComponent<LearnCardReal>().MoveToPosition(LearningManagerRefs.tableManager.trickPositions[StateMachine.actualPlayer], 0.35f);

            // only marked if trick is not full
            if (!StateMachine.playedTricks[StateMachine.actualTrick].Complete)
            {
                LearningManagerRefs.turnMarkerManager.MarkTurn(StateMachine.actualPlayer);
            }
        }

        StartCoroutine(Players[StateMachine.actualPlayer].PlaceCards(false));
        // Advancing the seat comes last, because every lookup above uses the seat that played the
        // card; UnplayCard steps back with previousPlayer.
        StateMachine.actualPlayer = Utils.nextPlayer(StateMachine.actualPlayer);
    }

    /// <summary>
    /// Plays a card given only its rank and suit, looking up the LearnCard in the current seat's
    /// suit. The card is reparented without keeping its world position, and the LearnCard is
    /// returned so the caller can later pass it to UnplayCard.
    /// </summary>
    public LearnCard PlayCard(Card _card, float _animDuration)
    {
        Debug.Log("Playing Card (Card)[" + _card.getName() + "] actualPlayer [" + StateMachine.actualPlayer.ToString() + "]");

        LearnCard learnCard = Players[StateMachine.actualPlayer].Suits[_card.Suit].GetCard(_card);
        GameObject card = learnCard.associatedCard;
        card.transform.SetParent(LearningManagerRefs.tableManager.trickHolder, false);
        try
        {
            // Activation and the scale tween happen only for a hidden card. Any exception while
            // showing it is logged, and the play still goes on.
            if(!card.activeSelf)
            {
                card.SetActive(true);
                card.transform.DOScale(LearningManagerRefs.learningManager.cardSizeSmall.x, 0.25f);
            }
            StartCoroutine(learnCard.ShowRealCard(true, true, false));
            StartCoroutine(card.GetComponent<LearnCardReal>().ShowValue(false, false));
            StartCoroutine(card.GetComponent<LearnCardReal>().ShowValue(true, false));
        }
        catch (Exception e)
        {
            Debug.Log("Error because LearnCard deactivated. " + e.ToString());
        }
        Players[StateMachine.actualPlayer].Suits[_card.Suit].EnableCard(learnCard, false);

        if (_animDuration == 0)
        {
            card.GetComponent<LearnCardReal>().MoveToPosition(LearningManagerRefs.tableManager.trickPositions[StateMachine.actualPlayer], 0.35f);
            // only marked if trick is not full
            if (!StateMachine.playedTricks[StateMachine.actualTrick].Complete)
            {
                LearningManagerRefs.turnMarkerManager.MarkTurn(StateMachine.actualPlayer);
            }
        }
        else
        {
            SoundManager.Instance.PlaySound(Sound.PlayCard);
            card.GetComponent<LearnCardReal>().MoveToPosition(LearningManagerRefs.tableManager.trickPositions[StateMachine.actualPlayer], 0.35f);

            if (!StateMachine.playedTricks[StateMachine.actualTrick].Complete)
            {
                LearningManagerRefs.turnMarkerManager.MarkTurn(StateMachine.actualPlayer);
            }
        }

        StartCoroutine(Players[StateMachine.actualPlayer].PlaceCards(false));
        StateMachine.actualPlayer = Utils.nextPlayer(StateMachine.actualPlayer);

        return learnCard;
    }

    /// <summary>
    /// Undoes a play: re-enables the card in the suit of the seat held in actualPlayer at call
    /// time, returns it to the pool's transform and tweens it to its stored hand position over
    /// _animDuration.
    /// </summary>
    public void UnplayCard(LearnCard _card, float _animDuration)
    {
        Debug.Log("Unplaying Card (Card)[" + _card.name + "] actualPlayer [" + StateMachine.actualPlayer.ToString() + "]");

        Players[StateMachine.actualPlayer].Suits[_card.Card.Suit].EnableCard(_card, true);
        _card.associatedCard.transform.SetParent(PathologicalGames.PoolManager.Pools["learncards"].transform, true);
        _card.associatedCard.SetActive(true);
        _card.associatedCard.transform.DOMove(_card.GetPosition(), _animDuration);
        _card.associatedCard.transform.DOScale(LearningManagerRefs.learningManager.cardSizeSmall.x, 0.25f);
        // A hand that is not visible gets its card turned face-down again; a visible hand has its
        // value refreshed instead.
        if(!Players[StateMachine.actualPlayer].isVisible)
        {
            StartCoroutine(_card.ShowRealCard(false, false, false));
        }
        else
        {
            StartCoroutine(_card.GetRealCard().GetComponent<LearnCardReal>().ShowValue(false, false));
            StartCoroutine(_card.GetRealCard().GetComponent<LearnCardReal>().ShowValue(true, false));
        }
        StartCoroutine(Players[StateMachine.actualPlayer].PlaceCards(false));
        StateMachine.actualPlayer = Utils.previousPlayer(StateMachine.actualPlayer);
    }

    /// <summary>
    /// Only the latest highlight coroutine is kept, so StopHighlightCoroutine can stop only that
    /// one.
    /// </summary>
    public void HighlightCardWrapper(Position _position, string[] _cards, float _delay, float _duration, bool _immediately = false)
    {
        highlightCoroutine = StartCoroutine(HighlightCard(_position, _cards, _delay, _duration, _immediately));
    }

    /// <summary>
    /// For each suit of the seat and each card, checks every requested name. A match lowers
    /// zDisplacement by 0.1 both before and after its tweens, so matches in one suit stack toward
    /// the camera.
    /// </summary>
    private IEnumerator HighlightCard(Position _position, string[] _cards, float _delay, float _duration, bool _immediately = false)
    {
        foreach (KeyValuePair<Suit, LearnSuit> suit in Players[_position].Suits)
        {
            // The offset restarts at 0 for each suit, so stacking only applies within a suit.
            float zDisplacement = 0f;
            foreach (LearnCard card in suit.Value.Cards)
            {
                // Example with names {"AS","KS"} and a hand holding the ace first: at i=0 the ace
                // matches and gets z -0.1, leaving -0.2; at i=1 it does not match and gets another
                // z tween at -0.2. A card can therefore get one z tween per name.
                for (int i = 0; i < _cards.Length; i++)
                {
                    if (suit.Value.HasCard(_cards[i]) && ((UnityEngine.Object)card).name == _cards[i])
                    {
                        zDisplacement -= 0.1f;
                        highlightAnims.Add(card.associatedCard.GetComponent<LearnCardReal>().HighlightAlterZPos(zDisplacement, _delay, _duration, _immediately));
                        highlightAnims.Add(card.associatedCard.GetComponent<LearnCardReal>().Highlight(_delay, _duration, _immediately));
                        zDisplacement -= 0.1f;

                        // Comment this line if you want to animate all cards at the same time
                        if(!_immediately)
                            yield return new WaitForSeconds(0.1f);
                    }
                    else
                    {
                        highlightAnims.Add(card.associatedCard.GetComponent<LearnCardReal>().HighlightAlterZPos(zDisplacement, _delay, _duration, _immediately));
                    }
                }
            }
        }
        // Yields once more so the coroutine still suspends when no card matched.
        yield return null;
    }

    public void StopHighlightCoroutine()
    {
        if(highlightCoroutine != null)
        {
            StopCoroutine(highlightCoroutine);
        }
    }

    public void ClearHighlightAnimsList()
    {
        highlightAnims.Clear();
    }

    public bool RemoveTrickHolderCardsStarted
    {
        get
        {
            return removeTrickHolderCardsStarted;
        }
    }

    /// <summary>
    /// The trick's winner becomes the seat to act next. N and S count for the NS side and every
    /// other seat for WE.
    /// </summary>
    public void EndTrick(bool _immediately)
    {
        StateMachine.actualPlayer = StateMachine.playedTricks[StateMachine.actualTrick].Winner;
        if (StateMachine.actualPlayer == Position.S || StateMachine.actualPlayer == Position.N)
        {
            StateMachine.numTricksNS += 1;
        }
        else
        {
            StateMachine.numTricksWE += 1;
        }
        Debug.Log(tracePrefix + "Ending trick...\t- Winner [" + StateMachine.actualPlayer.ToString() 
                    + "]\t- NumWinNS [" + StateMachine.numTricksNS 
                    + "] NumWinsWE [" + StateMachine.numTricksWE + "]");

        StartCoroutine(LearningManagerRefs.dataBarManager.UpdateTrickWinLose(false, _immediately));
        // Keeps the handle so StopResetPlayCardCoroutine can cancel the collection.
        resetPlayCardCoroutine = StartCoroutine(ResetPlayCard(_immediately));
    }

    /// <summary>
    /// Puts the seat back to the one before the trick's opener and takes the trick back from the
    /// side of the recorded winner. The trick at actualTrick must still hold its Winner.
    /// </summary>
    public void UndoEndTrick()
    {
        StateMachine.actualPlayer = Utils.previousPlayer(StateMachine.playedTricks[StateMachine.actualTrick].Opener);
        StartCoroutine(LearningManagerRefs.dataBarManager.UpdateTrickWinLose(true, true));

        if (StateMachine.playedTricks[StateMachine.actualTrick].Winner == Position.S || StateMachine.playedTricks[StateMachine.actualTrick].Winner == Position.N)
        {
            StateMachine.numTricksNS -= 1;
        }
        else
        {
            StateMachine.numTricksWE -= 1;
        }

        LearningManagerRefs.dataBarManager.UpdateTrickWinLoseCounter();

        Debug.Log(tracePrefix + "Undoing ending trick\t- Winner was [" + StateMachine.actualPlayer.ToString() 
                    + "]\t- NumWinNS [" + StateMachine.numTricksNS 
                    + "] NumWinsWE [" + StateMachine.numTricksWE + "]");
    }

    public void StopResetPlayCardCoroutine()
    {
        if (resetPlayCardCoroutine != null)
        {
            StopCoroutine(resetPlayCardCoroutine);
        }
    }

    /// <summary>
    /// Collects the trick after Timing.autoCollectTricksDelay, or at once when _immediately is set.
    /// Each card moves to the current seat's empty suits holder, which after EndTrick is the
    /// winner's.
    /// </summary>
    public IEnumerator ResetPlayCard(bool _immediately)
    {
        if (!_immediately)
        {
            yield return new WaitForSeconds(Timing.autoCollectTricksDelay);
        }

        foreach (Transform card in LearningManagerRefs.tableManager.trickHolder)
        {
            Vector2 endPosition = Vector2.zero;

            endPosition = Players[StateMachine.actualPlayer].emptySuitsHolder.position;
            card.GetComponent<LearnCardReal>().MoveToPosition(endPosition, _immediately ? 0f : Timing.autoCollectTricksDuration)
                .OnStart(() =>
            {
                if (!_immediately)
                {
                    SoundManager.Instance.PlaySound(Sound.ClearTrick);
                }
            });
            // The completion callback is set per card, so RemoveTrickHolderCards and MarkTurn run
            // once for every collected card.
            card.GetComponent<LearnCardReal>().Scale(Vector3.zero, _immediately ? 0f : Timing.autoCollectTricksDuration, () =>
            {
                RemoveTrickHolderCards();
                LearningManagerRefs.turnMarkerManager.MarkTurn(StateMachine.actualPlayer);
            });

            // Staggers the cards by 0.05 s, then waits a further 0.6 s at the end so the coroutine
            // outlasts the animations.
            if (!_immediately)
            {
                yield return new WaitForSeconds(.05f);
            }
        }

        if (!_immediately)
        {
            yield return new WaitForSeconds(.6f);
        }
    }

    /// <summary>
    /// Moves every card out of the trick holder into the "learncards" pool, keeping world
    /// positions.
    /// </summary>
    public void RemoveTrickHolderCards()
    {
        removeTrickHolderCardsStarted = true;

        // Reparenting changes the trick holder's children. Save them to a temporal array.
        Transform[] playedCards = new Transform[LearningManagerRefs.tableManager.trickHolder.childCount];
        for (int i = 0; i < LearningManagerRefs.tableManager.trickHolder.childCount; i++)
        {
            playedCards[i] = LearningManagerRefs.tableManager.trickHolder.GetChild(i);
        }

        // Count() on an array is its length, so each saved child is visited once.
        for (int i = 0; i < playedCards.Count(); i++)
        {
            playedCards[i].SetParent(PathologicalGames.PoolManager.Pools["learncards"].transform, true);
        }

        // Detaches anything still parented to the trick holder after the loop.
        LearningManagerRefs.tableManager.trickHolder.DetachChildren();

        removeTrickHolderCardsStarted = false;
    }
    #endregion

    #region CONNECTION CALLBACKS

    // Code executed after a call to a connection manager is executed succesfully. 
    // The function name is neccesary in case multiple connections are used at the same time.
    public void onConnectionSuccess(string functionName)
    {
        // Only the "InitPlay" result is handled; other names are ignored.
        switch (functionName)
        {
            case "InitPlay":
                try
                {
                    Debug.Log(tracePrefix + "Finished InitPlay async");
                    // Must run before anything reads StateMachine; Update starts polling from the
                    // next frame on. The first seat to act is the one after the dealer.
                    StateMachine = gameObject.AddComponent<LearnStateMachine>();
                    StateMachine.Init(lessonDefinition.Tasks, lessonDefinition.SavedStates);
                    this.StateMachine.actualPlayer = Utils.nextPlayer(DealPlayed.getDealer());
                    // If a later step throws, the catch only logs it, and the remaining setup
                    // steps and the introduction are skipped.
                    hideLoading("InitPlay");

                    // Layout and game init
                    InitLayout();
                    LearningManagerRefs.tableManager.MarkVulnerability(DealPlayed.getVulnerability());
                    LearningManagerRefs.tableManager.MarkDealer(DealPlayed.getDealer());
                    LearningManagerRefs.quizManager.InitButtonsLayout();
                    LearningManagerRefs.bidAbstractManager.SetBlankSpaces();
                    InitPlayers();

                    // Lesson init
                    ShowLessonIntroductionWrapper();
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }

                break;
        }
    }

    // Code executed after a call to a connection manager is executed unsuccesfully.
    // The function name is neccesary in case multiple connections are used at the same time.
    public void onConnectionError(string functionName, Exception e)
    {
        // On failure, the loading indicator is removed and the exception is shown in a popup; no
        // state machine is created.
        switch (functionName)
        {
            case "InitPlay":
                Debug.Log(tracePrefix + "Error on InitPlay async");
                hideLoading("InitPlay");
                PopupManager.Instance.showPopupNormal(e);
                break;
        }
    }

    // Start executing this function before the call to connection manager.
    public void showLoading(string functionName)
    {
        // Only "LoadingLesson" fades in the full loading overlay; every call also shows the small
        // popup spinner.
        if (functionName == "LoadingLesson")
        {
            loading.GetComponent<CanvasGroup>().DOFade(1f, 0.35f);
        }
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.White, false);
    }

    // Start executing this function after the call to connection manager has been made succesfully or not.
    public void hideLoading(string functionName)
    {
        // The overlay fades out over 0.15 s and is then deactivated; the popup spinner is hidden
        // on every call.
        if (functionName == "LoadingLesson")
        {
            loading.GetComponent<CanvasGroup>().DOFade(0f, 0.15f)
                .OnComplete(() =>
                {
                    loading.SetActive(false);
                });
        }
        PopupManager.Instance.HideLoading();
    }
    #endregion

    /// <summary>
    /// Holds the lesson data that LoadLesson is expected to fill before InitPlay and the state
    /// machine read it.
    /// </summary>
    public class LessonDefinition
    {
        // Lesson parameters
        public int Id;
        public string Pbn;
        public Vulnerability Vulnerability;
        public Position Dealer;
        public LearnTask[][] Tasks;
        public List<LearnSectionState> SavedStates;

        /// <summary>
        /// Defaults: Id -1, no PBN, no vulnerability, dealer N, and null tasks and saved states
        /// until loading replaces them.
        /// </summary>
        public LessonDefinition()
        {
            this.Id = -1;
            this.Pbn = null;
            this.Vulnerability = Vulnerability.None;
            this.Dealer = Position.N;
            this.Tasks = null;
            this.SavedStates = null;
        }
    }
}
