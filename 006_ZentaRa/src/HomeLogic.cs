/*
 * Drives the home menu scene, where the Home, Play and Practise panels sit side by side on one
 * holder and switching section slides that holder by a precomputed offset. Start makes sure the
 * shared top bar and notification canvas exist, then fires three asynchronous rank requests; each
 * callback stores its result in a field and refreshes its own label, while master points and
 * remaining hands are shown at once. SetSection swaps the active panel, the top bar back button,
 * the credits button and the logo layout. The mode buttons store the chosen game mode in the
 * session data before loading the scene looked up from that mode.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using DG.Tweening;
using FenroTor.Functions;
using FenroTor.Sound;
using UnityEngine.SceneManagement;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.UNET;
using System.Collections.Generic;
using System;
using FenroTor;
using FenroTor.Scenes;
using FenroTor.Values;
using FenroTor.Definitions;
using GameAnalyticsSDK;
using UnityEngine.UI;
using TMPro;

public class HomeLogic : MonoBehaviour
{
	public RectTransform sectionsHolderRt;
	public RectTransform homeHolderRt;
	public RectTransform playHolderRt;
	public RectTransform practiseHolderRt;
	public TextMeshProUGUI txtLeaguePercent;
	public TextMeshProUGUI txtBlitzPoints;
	public TextMeshProUGUI txtBlitzPos;
	public TextMeshProUGUI txtHands;
	public TextMeshProUGUI txtMiniPercent;
	public MasterPointsController masterPoints;
	public MasterRankBar masterRankBar;
	public RectTransform logoImgRt;
	public RectTransform logoHolderRt;

	/// <summary>
	/// Target anchored positions for sectionsHolderRt, filled once in InitLayout and indexed by the
	/// result of SectionToInt.
	/// </summary>
	private Vector2[] sectionsOffset;
	private SceneSection currentSection;
	private User tempU;
	/// <summary>
	/// The next four fields stay null until their request returns; the print methods treat null as
	/// "no data yet".
	/// </summary>
	private LeagueRank miniRank = null;
	private LeagueRank leagueR = null;
	private List<BlitzRank> ranking = null;
	private BlitzRank userRankBlitz = null;

	public RectTransform sectionsHolder;
	public RectTransform playHolder;
	public GameObject creditsBtn;
	public RectTransform creditsBtnRt;
	public RectTransform playBtnRt;
	public RectTransform practiseBtnRt;
	public RectTransform topBanditsBtnRt;
	public RectTransform lessonBtnRt;
	public RectTransform miniBtnRt;
	public RectTransform masterBtnRt;
	public GameObject masterBtnBlock;
	public RectTransform leagueBtnRt;
	public RectTransform blitzBtnRt;

	public SceneSection CurrentSection { get { return currentSection; } }

	/// <summary>
	/// The layout is computed here, before Start, so the panels are already off-screen on the first
	/// frame.
	/// </summary>
	void Awake ()
	{
		currentSection = SceneSection.Home;
		InitLayout ();
	}
	/// <summary>
	/// Polled every frame: the overlay on the master button is shown while disconnected and hidden
	/// once connected, and is only toggled when its state has to change.
	/// </summary>
	void Update(){
		if (!UnetManager.Instance.isConnected && !masterBtnBlock.activeSelf) {
			masterBtnBlock.SetActive (true); 
		} else if (UnetManager.Instance.isConnected && masterBtnBlock.activeSelf) {
			masterBtnBlock.SetActive (false); 
		}
	}
	void Start()
	{


		DataStorage.googleAnalytics.LogScreen("Home");

		//Istanzio la topbar
		if ( GameObject.Find("TopBar(Clone)") == null)
		{
			Instantiate(Resources.Load(Paths.prefabsFolder + "Common/TopBar"));


		}

		//Istanzio le notifiche fullscreen
		if (NotificationsMasterManager.Instance == null)
		{

			Instantiate(Resources.Load(Paths.prefabsFolder + "Master/CanvasMasterNotifications"));
		}

		//Inizializzo le notifiche fullscreen
		NotificationsFullScreenManager.Manager.loadNotifications(NotificationScene.Main);


		ErrorConnection onError = (e) =>
		{
		};

		// The three requests run independently, so their labels can update in any order.
		RankedGame<LeagueHelper>.Instance.getUserRankAsync(leagueR =>
		{
			this.leagueR = leagueR;
			printLeagueData();
		},
		onError);

		RankedGame<MiniHelper>.Instance.getUserRankAsync(miniR =>
		{
			miniRank = miniR;
			printMiniData();
		},
		onError);
		ConnectionHelper<BlitzHelper>.Instance.getBlitzDailyRanking(blitzRank =>
			{
				ranking = blitzRank;

				// Find returns null when the current user is not in today's ranking, which makes
				// printBlitzData show "-".
				userRankBlitz = ranking.Find(r =>
					r.IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID);
				printBlitzData();
			},
			onError);

		// These two values need no request and are shown straight away.
		printMasterData ();
		printHandsData ();

	}

	/// <summary>
	/// Both side panels start 1.5 screen widths to the right, and each offset is the negation of
	/// that position, so moving the holder by it brings the panel to the origin; with a 1080 px
	/// wide screen a panel sits at x = 1620 and its offset is x = -1620. Entry 0 stays zero for the
	/// home view.
	/// </summary>
	void InitLayout()
	{
		sectionsOffset = new Vector2[3];

		sectionsOffset[0] = Vector2.zero;
		playHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0);
		sectionsOffset[1] = -playHolderRt.anchoredPosition;
		practiseHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0);
		sectionsOffset[2] = -practiseHolderRt.anchoredPosition;
	}
	/// <summary>
	/// Shows three states: "-" when not joined, "- %" when joined but no rank has arrived,
	/// otherwise the average rounded up, so 62.3 becomes "63%".
	/// </summary>
	public void printMiniData(){
		if (!RankedGame<MiniHelper>.Instance.isJoined())
				{
					txtMiniPercent.text = "-";
					// After every text change the SwitchBg sibling is resized to fit the new
					// label.
					txtMiniPercent.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
		
				}
				else
				{
		
					if (miniRank == null)
					{
						txtMiniPercent.text = "- %";
						txtMiniPercent.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
						
					}
					else
					{
						txtMiniPercent.text = string.Format("{0}%", (int)Math.Ceiling(miniRank.AvgPercentage));
						txtMiniPercent.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
						
						
					}
		
				}
	}
	private void printMasterData(){
		masterPoints.LoadMasterPoints (1f);
	}

	private void printLeagueData()
	{
		if (!RankedGame<LeagueHelper>.Instance.isJoined())
		{

			txtLeaguePercent.text = "-";
			txtLeaguePercent.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);

		}
		else
		{

			if (leagueR == null)
			{
				txtLeaguePercent.text = "- %";
				txtLeaguePercent.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);


			}
			else
			{
				txtLeaguePercent.text = string.Format("{0}%", (int)Math.Ceiling(leagueR.AvgPercentage));
				txtLeaguePercent.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);


			}


		}
	}
	/// <summary>
	/// The position is the user's zero-based index in the list plus one, so the first entry shows
	/// "#1".
	/// </summary>
	public void printBlitzData(){
		if (userRankBlitz == null)
		{
			txtBlitzPoints.text = "-";
			txtBlitzPoints.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
			txtBlitzPos.text = " ";
			
		}
		else
		{
			txtBlitzPoints.text = userRankBlitz.Score.ToString();
			txtBlitzPoints.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
			txtBlitzPos.text = "#" + (ranking .FindIndex(r => r.IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID) + 1);
			
			
			
		}
	}
	public void printHandsData(){
		UserInfo userInfo1 = ConnectionHelper<UserHelper>.Instance.userInfo;
		// A DaysLeft of -1 is shown as 0.
		int handsRemaining = userInfo1.DaysLeft == -1 ? 0 : userInfo1.DaysLeft;
		txtHands.text = handsRemaining.ToString();
		txtHands.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
	}

	public void CreditsButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(creditsBtnRt, Scenes.SceneData[SceneBridge.Credits].Name);
	}

	public void PlayButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(playBtnRt, delegate()
		{

			SetSection(SceneSection.Play);

		});
	}

	public void PractiseButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(practiseBtnRt, delegate()
		{
			SetSection(SceneSection.Practise);
		});
	}

	public void TopBanditsButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(topBanditsBtnRt, Scenes.SceneData[SceneBridge.TopBandits].Name);
	}

	public void LessonButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		Animations.BtnPress(lessonBtnRt, Scenes.SceneData[SceneBridge.Lessons].Name);
	}

	/// <summary>
	/// The mode is set before the scene name is looked up, because resultScene is indexed by the
	/// session's current mode; the loading popup appears before the press animation starts.
	/// </summary>
	public void MiniButton()
	{
		DataStorage.gameDataSession.setGameMode(gamesMode.mini);
		PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);
		SoundManager.Instance.PlaySound(Sound.Tap);

		Animations.BtnPress(miniBtnRt, Scenes.SceneEnumToName(Scenes.resultScene[DataStorage.gameDataSession.getGameMode()]));
	}

	public void MasterButton()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		// The connection is checked inside the callback, after the press animation, so the state
		// at that moment decides between loading the scene and showing the client's error popup.
		Animations.BtnPress(masterBtnRt, delegate()
			{

				if (UnetManager.Instance.isConnected)
				{
					DataStorage.gameDataSession.setGameMode(gamesMode.master);
					PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);
					SceneManager.LoadScene(Scenes.SceneEnumToName(Scenes.resultScene[DataStorage.gameDataSession.getGameMode()]));
				}
				else
				{
					UnetManager.Instance.client.showErrorPopup();
					
				}
		}
		);

	}

	public void LeagueButton()
	{
		DataStorage.gameDataSession.setGameMode(gamesMode.league);
		PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);
		SoundManager.Instance.PlaySound(Sound.Tap);

		Animations.BtnPress(leagueBtnRt, Scenes.SceneEnumToName(Scenes.resultScene[DataStorage.gameDataSession.getGameMode()]));
	}

	public void BlitzButton()
	{
		DataStorage.gameDataSession.setGameMode(gamesMode.blitz);
		PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);
		SoundManager.Instance.PlaySound(Sound.Tap);

		Animations.BtnPress(blitzBtnRt, Scenes.SceneEnumToName(Scenes.resultScene[DataStorage.gameDataSession.getGameMode()]));
	}

	/// <summary>
	/// Each case activates one panel, sets the back button, resizes the logo and then slides the
	/// holder; the work left for OnComplete runs only once the slide has ended.
	/// </summary>
	public void SetSection(SceneSection _section)
	{
		currentSection = _section;
		switch (_section)
		{
			case SceneSection.Home:
				homeHolderRt.gameObject.SetActive(true);
				playHolderRt.gameObject.SetActive(false);
				practiseHolderRt.gameObject.SetActive(false);
				txtHands.transform.parent.FindChild("SwitchBg").GetComponent<SwitchBgResize>().UpdateSize(false);
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().backBtn.SetActive(false);
				ResizeLogo(1);
				sectionsHolderRt.DOAnchorPos(sectionsOffset[Scenes.SceneData[SceneBridge.Home].SectionToInt(_section)], Timing.changeSectionDuration).SetEase(Ease.OutSine).OnComplete(() =>
					{
						// Credits are restored only after the slide back home has finished.
						DisableCreditsBtn(false);
					});
				break;
			case SceneSection.Play:
				homeHolderRt.gameObject.SetActive(false);
				playHolderRt.gameObject.SetActive(true);
				practiseHolderRt.gameObject.SetActive(false);
				DisableCreditsBtn(true);
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().backBtn.SetActive(true);
				ResizeLogo(2);
				sectionsHolderRt.DOAnchorPos(sectionsOffset[Scenes.SceneData[SceneBridge.Home].SectionToInt(_section)], Timing.changeSectionDuration).SetEase(Ease.OutSine).OnComplete(() =>
					{
						// The master rank bar reloads each time the Play panel finishes sliding
						// in.
						masterRankBar.LoadData();
					});
				break;
			case SceneSection.Practise:
				homeHolderRt.gameObject.SetActive(false);
				playHolderRt.gameObject.SetActive(false);
				practiseHolderRt.gameObject.SetActive(true);
				DisableCreditsBtn(true);
				GameObject.Find("TopBar(Clone)").GetComponent<topbarLogic>().backBtn.SetActive(true);
				ResizeLogo(3);
				sectionsHolderRt.DOAnchorPos(sectionsOffset[Scenes.SceneData[SceneBridge.Home].SectionToInt(_section)], Timing.changeSectionDuration).SetEase(Ease.OutSine).OnComplete(() =>
					{
					});
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// The fade has zero duration, so it applies at once. When showing, the button is activated
	/// before it fades in; when hiding, it is deactivated only in the completion callback.
	/// </summary>
	private void DisableCreditsBtn(bool _value)
	{
		if (!_value)
			creditsBtn.SetActive (true);
		creditsBtn.GetComponent<Image>().DOFade(_value ? 0 : 1, 0).OnComplete(() =>
				{
			if (_value)
				creditsBtn.SetActive (!_value);
				});
	}
	/// <summary>
	/// Sizes 1, 2 and 3 are the layouts used for Home, Play and Practise. Any other value leaves
	/// both scales at 0 and the anchor at zero.
	/// </summary>
	private void ResizeLogo(int _size){
		float imgScale = 0;
		Vector2 newPos = Vector2.zero;
		float imgFinalScale = 0;
		switch (_size) {
		case 1:
			imgScale = 1f;
			imgFinalScale = 1;
			newPos = new Vector2(0, 0.45f);//sotto
			break;
		case 2:
			imgScale = 0.95f;
			imgFinalScale = 0.75f;
			newPos = new Vector2(0, 0.725f);//sopra
			break;
		case 3:
			imgScale = 0.95f;
			imgFinalScale = 1f;
			newPos = new Vector2(0, 0.55f);//al centro
			break;
		}
		logoHolderRt.DOScale (imgScale,0.25f);
		
		// Only anchorMin is tweened, over the same 0.25 s as both scale tweens.
		DOTween.To(()=> logoHolderRt.anchorMin, x=> logoHolderRt.anchorMin = x, newPos, 0.25f);
		logoImgRt.DOScale(imgFinalScale, 0.25f);
	}
}
