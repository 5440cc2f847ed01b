/*
 * Runs the ranked-match lobby from searching for an opponent to showing the result. Start picks
 * the data source kept in mmHelper: the API path loads match data through mmApiConnection, while
 * the UNET path polls mmConnection and listens for "dealUploaded" notifications and a time-over
 * listener. Without a network, a popup sends the player back to the results scene. Both connection
 * objects are given this component, whose handlers onStartLookingMM, onEndLookingMM, setDataGame
 * and onErrorLookingMM update the screen. setDataGame fills three hand rows per player, sums
 * per-hand IMPs and, for API data, animates a gauge and a counter to the match points.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;
using ZentaRa;
using TMPro;
using FenroTor;
using FenroTor.Scenes;
using FenroTor.Sound;
using FenroTor.Functions;
using FenroTor.Values;
using ZentaRa.UNET;
using ZentaRa.Model;
using UnityEngine.SceneManagement;

public class MasterLobbyLogic : MonoBehaviour, ImmConnectionCallback
{
    /// <summary>
    /// UNET connection; it stays null on the API path, and OnDestroy only tears it down when it was
    /// set.
    /// </summary>
    private mmConnection connection;
    private mmApiConnection apiConnection;
    /// <summary>
    /// True from onStartLookingMM until setReadyToPlay clears it.
    /// </summary>
    public bool IsLooking {
        get{ return isLooking; }
    }
    private bool isLooking;
    /// <summary>
    /// Created only on the UNET path, with timeOver as its callback; OnDestroy removes it when
    /// present.
    /// </summary>
    private TimeOverListener mmTimeOver;

    public Image imgSceneBg;
    public MasterTimeBar gameClock;
    public CanvasGroup searchingHolderCv;
    public TextMeshProUGUI foundLabel;
    public MasterUserController playerFound;
    public MasterUserController playerYou;
    public MasterUserController playerOpponent;
    public RectTransform cancelSearchBtn;
    public RectTransform playBtn;
    public RectTransform continueBtn;
    public CanvasGroup handsHolder;
    public VerticalLayoutGroup playerOneHandsHolder;
    public VerticalLayoutGroup playerTwoHandsHolder;
    public VerticalLayoutGroup handsPointsHolder;
    public MinigameManager miniGameManager;
    public CanvasGroup resultHolder;
    public TextMeshProUGUI resultText;
    public RectTransform percentageMarkerRotation;
    public MasterHandRow[] handsUser;
    public MasterHandRow[] handsOpponent;
    public TextMeshProUGUI impLabel;
    public MasterHandPoints[] handsPoints;
    public TextMeshProUGUI handicapText;

    /// <summary>
    /// Point count at which the result gauge reaches its full 90-degree swing.
    /// </summary>
    private int maxPoints = 50;
    /// <summary>
    /// Match points stored by SetResult and read when ShowGameResult starts AnimateResult.
    /// </summary>
    private int points = 0;
    /// <summary>
    /// Chosen so that powerBase raised to maxPoints equals 90.
    /// </summary>
    private double powerBase;

    public void Awake(){
        // With maxPoints 50 this is 90^(1/50), about 1.094.
        powerBase = Math.Pow(90, (1f / maxPoints));
    }

    public IEnumerator Start () {
        // All setup runs one frame after the component starts.
        yield return null;
        InitLayout ();
        // Matchmaking status and ranking cache are reset before any connection is created.
        Singleton<mmHelper>.Instance.status = mmStatus.nothing;
        Singleton<mmHelper>.Instance.resetRankingCache();
        if (Singleton<mmHelper>.Instance.dataConnection == DataConnection.API) {
            apiConnection = new mmApiConnection(this);
            apiConnection.loadMMData ();
        } else {
            NetworkReachability internetaStatus = Application.internetReachability;
            // Only carrier data or a local network counts as connected; any other reachability
            // takes the popup branch.
            if(internetaStatus == NetworkReachability.ReachableViaCarrierDataNetwork || internetaStatus == NetworkReachability.ReachableViaLocalAreaNetwork){
                connection = new mmConnection(this);
                connection.checkMMStatus();
                this.mmTimeOver = new TimeOverListener(timeOver);
                // Deal uploads arrive as RPC notifications handled by onDealUploaded; OnDestroy
                // removes the same handler.
                Unity_RPC.IRPCListener listener = ZentaRa.Singleton<ZentaRa.UNET.UnetManager>.Instance.RpcListener;
                listener.addNotificationListener("dealUploaded", onDealUploaded);
            } else {
                PopupManager.Instance.showPopupNormal(FenroTor.Localization.LocalizationManager.GetText("popup.Title.InternetBroken"),
                    FenroTor.Localization.LocalizationManager.GetText("popup.Body.InternetBroken"), PopupCharacter.scientist, () => {
                        SceneManager.LoadScene(FenroTor.Scenes.Scenes.SceneData[SceneBridge.MasterResults].Name);
                    });
            }
        }
    }

    public void OnDestroy(){
        // The handler is removed whichever data path Start took.
        Unity_RPC.IRPCListener listener = ZentaRa.Singleton<ZentaRa.UNET.UnetManager>.Instance.RpcListener;
        listener.removeNotificationListener("dealUploaded", onDealUploaded);

        if (mmTimeOver != null)
            mmTimeOver.removeListener();
        if (connection != null) {
            connection.removeNotifications ();
        }
    }

    /// <summary>
    /// Spacing and points-cell sizes scale with screen width in pixels, e.g. at 1080 px the hand
    /// columns get 21.6 px spacing and each points cell is 81 px high and 70.2 px wide.
    /// </summary>
    private void InitLayout(){
        handsHolder.GetComponent<HorizontalLayoutGroup>().spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.01f;
        playerOneHandsHolder.GetComponent<VerticalLayoutGroup>().spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.02f;
        playerTwoHandsHolder.GetComponent<VerticalLayoutGroup>().spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.02f;
        handsPointsHolder.GetComponent<VerticalLayoutGroup>().spacing = ResolutionManager.Instance.ScreenSizePx.x * 0.02f;
        for (int i = 0; i < handsPoints.Length; i++) {
            handsPoints[i].GetComponent<LayoutElement>().preferredHeight = ResolutionManager.Instance.ScreenSizePx.x * 0.075f;
            handsPoints[i].GetComponent<LayoutElement>().preferredWidth = ResolutionManager.Instance.ScreenSizePx.x * 0.065f;
        }
    }
    /// <summary>
    /// LookingMatch UI
    /// </summary>
    public void Play () {
        SoundManager.Instance.PlaySound(Sound.Tap);
        // Passes the name of the scene keyed by mmHelper.sceneLoad to the press animation.
        Animations.BtnPress(playBtn, Scenes.SceneData[Singleton<mmHelper>.Instance.sceneLoad].Name);
    }
    public void CancelSearchButton(){
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(cancelSearchBtn, () => {
            CancelSearch();
        });
    }
    public void CancelSearch() {
        // Uses the UNET connection created in Start, then returns to the results scene.
        connection.leaveMM();
        SceneManager.LoadScene(Scenes.SceneData[SceneBridge.MasterResults].Name);
    }

    /// <summary>
    /// Results UI
    /// </summary>
    public void LeaveLobby () {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress (continueBtn, Scenes.SceneData [SceneBridge.MasterResults].Name);
    }
    private void ShowLookingMatch (bool _show, bool _immediately = false) {
        // A true _immediately gives a zero-length fade; otherwise the fade takes one second.
        searchingHolderCv.DOFade (_show ? 1f : 0, _immediately ? 0f : 1f);
    }
    private void ShowFoundLabel (bool _show, bool _immediately = false) {
        // After the fade-in ends, the label pulses to 1.3 and back over 0.4 s, three times.
        foundLabel.DOFade (_show ? 1f : 0, _immediately ? 0f : 1f).OnComplete (() => {
            if (_show) {
                var _seqMatchFoundAnim = DOTween.Sequence ();
                _seqMatchFoundAnim.Append (foundLabel.DOScale (1.3f, 0.2f).SetEase (Ease.OutSine));
                _seqMatchFoundAnim.Append (foundLabel.DOScale (1f, 0.2f).SetEase (Ease.OutSine));
                _seqMatchFoundAnim.SetLoops (3);
            }
        });
    }
    private void ShowPlayersHands (bool _show, bool _immediately = false) {
        // Objects are activated before fading in and deactivated only once the fade-out completes.
        if (_show) {
            handsHolder.gameObject.SetActive (true);
            impLabel.gameObject.SetActive (true);
        }
        handsHolder.DOFade (_show ? 1f : 0, _immediately ? 0f : 1f).SetEase(Ease.OutSine).OnComplete (() => {
            if (!_show)
                handsHolder.gameObject.SetActive (false);
        });
        impLabel.DOFade (_show ? 1f : 0, _immediately ? 0f : 1f).SetEase(Ease.OutSine).OnComplete (() => {
            if (!_show)
                impLabel.gameObject.SetActive (false);
        });
    }

    public void LoadTableBg(){
        Sprite _normal = Resources.Load<Sprite>("Sprites/Common/Tables/img" 
            + DataStorage.gameSettings.AppColor + "TableBg_Sliced"); //Se carga la imagen principal de cada mesa.
        imgSceneBg.sprite = _normal;
    }
    /// <summary>
    /// Ends the searching state; the countdown clock appears only for UNET matches.
    /// </summary>
    private void setReadyToPlay(int timeLeft) {
        isLooking = false;
        ShowLookingMatch (false, false);
        cancelSearchBtn.gameObject.SetActive (false);
        if (Singleton<mmHelper>.Instance.dataConnection == DataConnection.UNET) {
            gameClock.gameObject.SetActive (true);
            gameClock.LoadData (timeLeft);
        }
    }
    public void onStartLookingMM() {
        isLooking = true;
        Singleton<mmHelper>.Instance.status = mmStatus.looking;
        ShowLookingMatch (true, false);
        cancelSearchBtn.gameObject.SetActive (true);
        miniGameManager.StartMiniGames ();
    }
    /// <summary>
    /// Shows the found label and the opponent card, enables the play button and marks the status as
    /// playing.
    /// </summary>
    public void onEndLookingMM(int _opponentId, string _opponentName, int _opponenetBadgeId, int _opponentMasterPoints, int timeLeft) {
        ShowFoundLabel (true, false);
        Singleton<mmHelper>.Instance.status = mmStatus.playing;
        playerFound.SetData (_opponenetBadgeId, _opponentId, _opponentName, _opponentMasterPoints);
        playBtn.gameObject.SetActive (true);
        setReadyToPlay (timeLeft);
    }
    /// <summary>
    /// The loop reads indices 0 to 2, so userDeals, opponentDeals, handsUser, handsOpponent and
    /// handsPoints each need at least three entries.
    /// </summary>
    public void setDataGame(int userMasterPoints, int _opponentId, string _opponentName, int _opponentBadgeId, int _opponentMasterPoints, int timeLeft, int matchPoints, 
        IList<DealMM> userDeals, IList<DealMM> opponentDeals) {
        if(miniGameManager != null){
            miniGameManager.gameObject.SetActive (false);
        }
        ShowFoundLabel (false, false);
        // The chat button is shown only for UNET matches.
        if (Singleton<mmHelper>.Instance.dataConnection == DataConnection.UNET) {
            ZentaRa.Debug.Log ("setDataGame dataConnection UNET");
            GameObject chatGameObject = GameObject.Find("chatHolder");
            if (chatGameObject != null) {
                chatGameObject.GetComponent<ChatBtn>().ShowChatButton (true, 0.25f); 
            }
        } else {
            ZentaRa.Debug.Log ("setDataGame dataConnection API");
        }
        playerOpponent.SetData (_opponentBadgeId, _opponentId, _opponentName, _opponentMasterPoints);
        ZentaRa.Client.UserInfo _userInfo = ZentaRa.ConnectionManager.ConnectionHelper<ZentaRa.ConnectionManager.UserHelper>.Instance.userInfo;
        this.playerYou.SetData (_userInfo.AvatarID, _userInfo.UserID, _userInfo.Name + " " + _userInfo.Surname, userMasterPoints);
        // Running sum of per-hand IMPs, later subtracted from matchPoints for the handicap label.
        int _handicap = 0;

        // Under UNET, showResult and userFinishedPlaying drop when any user hand is unfinished,
        // and opponentFinishedPlaying drops when any opponent hand is incomplete.
        bool showResult = true, userFinishedPlaying = true, opponentFinishedPlaying = true;
        for (int i = 0; i < 3; i++) {
            DealMM _currentUserDeal = userDeals[i];
            setInfoFromDeal (_currentUserDeal, handsUser[i], _userInfo.Name + " " + _userInfo.Surname);
            DealMM _currentOpponentDeal = opponentDeals [i];

            int _impForHand = 0;
            // API data always scores the hand. UNET data scores it only once the user has
            // completed it; otherwise the opponent row shows only its status, with review
            // disabled.
            if (Singleton<mmHelper>.Instance.dataConnection == DataConnection.API || 
                _currentUserDeal.status == DealMMStatus.completed) {
                // When both hands are completed, the IMP compares the two deal scores. Under API,
                // a hand only one side played gives 15 to that side and -15 to the other. Any
                // other mix gives 0.
                if (_currentUserDeal.status == DealMMStatus.completed && _currentOpponentDeal.status == DealMMStatus.completed) {
                    ZentaRa.Debug.Log("scoreMe " + _currentUserDeal.deal.getScore().ToString() + 
                        " scoreOpponent " + _currentOpponentDeal.deal.getScore().ToString());
                    _impForHand = PointsCalculator.calculateIMP(_currentUserDeal.deal.getScore(), _currentOpponentDeal.deal.getScore());
                }
                else if (Singleton<mmHelper>.Instance.dataConnection == DataConnection.API) {
                    if (_currentUserDeal.status == DealMMStatus.notPlayed && _currentOpponentDeal.status == DealMMStatus.completed) {
                        _impForHand = -15;
                    } else if (_currentUserDeal.status == DealMMStatus.completed && _currentOpponentDeal.status == DealMMStatus.notPlayed) {
                        _impForHand = 15;
                    }
                }
                ZentaRa.Debug.Log("IMP " + _impForHand.ToString());
                _handicap += _impForHand;
                handsPoints [i].SetPoints (_impForHand);
                setInfoFromDeal (_currentOpponentDeal, handsOpponent[i], _opponentName);
            } else {
                userFinishedPlaying = false;
                showResult = false;
                handsOpponent[i].SetStatusMessage(_currentOpponentDeal);
                handsOpponent[i].ReviewEnabled = false;
            }
            if (Singleton<mmHelper>.Instance.dataConnection == DataConnection.UNET && _currentOpponentDeal.status != DealMMStatus.completed) {
                opponentFinishedPlaying = false;
            }
        }
        ZentaRa.Debug.Log("game is "+(userFinishedPlaying?"userFinishedPlaying ":"NOT userFinishedPlaying ")+(showResult?"showResult":"NOT showResult"));
        // If any hand is left to play, the play button stays; otherwise continue replaces it and
        // the status becomes finished.
        if (!userFinishedPlaying) {
            playBtn.gameObject.SetActive (true);
            Singleton<mmHelper>.Instance.status = mmStatus.playing;
        } else {
            playBtn.gameObject.SetActive (false);
            continueBtn.gameObject.SetActive (true);
            NotificationsMasterManager.Instance.ShowSendMessage(false);
            Singleton<mmHelper>.Instance.status = mmStatus.finished;
        }
        if (userFinishedPlaying && opponentFinishedPlaying) { // Significa que el jugador ya ha jugado y sabemos que el otro jugador también
            GameObject chatGameObject = GameObject.Find("chatHolder");
            if (chatGameObject != null) {
                chatGameObject.GetComponent<ChatBtn>().ShowChatButton (false, 0f, true);
            }
        }
        ShowPlayersHands (true, false);
        // The gauge appears only for API data; under UNET the panel stays as it is even when all
        // user hands are done.
        if (showResult) {
            if (Singleton<mmHelper>.Instance.dataConnection == DataConnection.API) {
                // Handicap is the match points not explained by hand IMPs, e.g. matchPoints 12
                // with IMPs summing to 9 shows "+3"; negatives carry their own minus sign.
                int _handicap2 = matchPoints - _handicap;
                handicapText.text = (_handicap2 >= 0 ? "+" : string.Empty) + _handicap2.ToString ();
                handicapText.gameObject.SetActive (true);
                SetResult (matchPoints);
                ShowGameResult (true, true, false);
            }
        } else {
            // Hides the result panel at once while a user hand is still unplayed.
            ShowGameResult (false, false, true);
        }
        setReadyToPlay (timeLeft);
    }
    /// <summary>
    /// A completed deal fills the row and allows review; any other status shows a status message
    /// and blocks review.
    /// </summary>
    private void setInfoFromDeal(DealMM dealMM, MasterHandRow row, string name) {
        if (dealMM.status == DealMMStatus.completed) {
            row.SetData(dealMM, name);
            row.ReviewEnabled = true;
        } else {
            row.SetStatusMessage(dealMM);
            row.ReviewEnabled = false;
        }
    }
    /// <summary>
    /// The payload must hold a "statusGame" key; "finish" moves to the API source and reloads, and
    /// any other value rechecks the UNET status.
    /// </summary>
    private void onDealUploaded (IDictionary<string, object> data) {
        string statusGame = data["statusGame"].ToString();
        if (statusGame == "finish") {
            Singleton<mmHelper>.Instance.dataConnection = DataConnection.API;
            apiConnection = new mmApiConnection(this);
            apiConnection.loadMMData ();
        } else {
            connection.checkMMStatus();
        }

    }
    public void onErrorLookingMM(Exception e) {
        PopupManager.Instance.HideLoading();
        PopupManager.Instance.showPopupNormal(e);
    }
    /// <summary>
    /// When time runs out, the source switches to API and the match is reloaded from there.
    /// </summary>
    private void timeOver() {
        Singleton<mmHelper>.Instance.dataConnection = DataConnection.API;
        apiConnection = new mmApiConnection(this);
        apiConnection.loadMMData ();
    }

    /// <summary>
    /// Points are stored first because the fade's completion passes this field to AnimateResult.
    /// </summary>
    public void SetResult (int _points) {
        points = _points;
        ShowGameResult (true, true, false);
    }

    /// <summary>
    /// Swings the gauge marker and counts the result text up or down to the final points.
    /// </summary>
    IEnumerator AnimateResult (int _points) {
        double _scoreAngle = 0;

        // Positive points are capped at maxPoints for the angle only; the counter still runs to
        // the full value.
        int _anglePoints = _points;
        if (_anglePoints > maxPoints)
            _anglePoints = maxPoints;


        // The angle is 90 - powerBase^(50 - |p|): 0 points gives 90 - 90 = 0, 25 gives about 90 -
        // 9.5 = 80.5, and 50 gives 90, so the marker moves most for small scores.
        if (_anglePoints == maxPoints)
            _scoreAngle = 90;
        else
            _scoreAngle = 90 - Math.Pow (powerBase, (maxPoints - Math.Abs (_anglePoints)));

        // Positive points rotate below 270 (25 points ends near 189.5) and negative ones above it;
        // for three-digit results, AlterFontSize(0.8f) runs on every tween update.
        percentageMarkerRotation.DOLocalRotate (new Vector3 (0f, 0f, (float)(270 + (_points > 0 ? -1 * _scoreAngle : _scoreAngle))), 0.75f).OnUpdate(() => {
            if (_points >= 100 || _points <= -100)
                resultText.GetComponent<FontSize>().AlterFontSize(0.8f);
        });
				
        // The counter steps by 10 while more than 50 remain, then by 1; for 73 it shows +10, +20,
        // +30, then +31 up to +73. Each step yields at least one frame.
        var _instaPoints = 0;
        if (_points >= 0) {
            while (_instaPoints < _points) {
                if (_points - _instaPoints > 50) {
                    _instaPoints += 10;
                    resultText.text = "+" + _instaPoints.ToString();
                    yield return new WaitForSeconds(0.001f);
                } else {
                    _instaPoints++;
                    resultText.text = "+" + _instaPoints.ToString();
                    yield return new WaitForSeconds(0.001f);
                }
            }
        } else {
            // Mirrors the stepping for negative totals; |_points| + _instaPoints is the distance
            // still to count.
            while (_instaPoints > _points) {
                if (Math.Abs (_points) + _instaPoints > 50) {
                    _instaPoints -= 10;
                    resultText.text = _instaPoints.ToString();
                    yield return new WaitForSeconds(0.001f);
                } else {
                    _instaPoints--;
                    resultText.text = _instaPoints.ToString();
                    yield return new WaitForSeconds(0.001f);
                }
            }
        }
    }
    /// <summary>
    /// Fades the result panel; when shown with _whitAnim, counting starts only after the fade
    /// completes.
    /// </summary>
    private void ShowGameResult (bool _show, bool _whitAnim = false, bool _immediately = false) {
        if (_show)
            resultHolder.gameObject.SetActive (true);
        resultHolder.DOFade (_show ? 1f : 0, _immediately ? 0f : 1f).SetEase(Ease.OutSine).OnComplete (() => {
            if (!_show)
                resultHolder.gameObject.SetActive (false);
            else if (_whitAnim) {
                // The coroutine is started by name, so this string must match the AnimateResult
                // method name.
                this.StartCoroutine ("AnimateResult", points); 
            }
        });
    }
}
