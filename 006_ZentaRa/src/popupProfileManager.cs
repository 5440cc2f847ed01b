/*
 * Shows another player's profile card inside a popup. getInfoUser requests the user by id through
 * ConnectionHelper<UserHelper>. On success it stores the UserInfo, activates the parent popup,
 * fills name, avatar, rank and best scores, sets the follow button, resizes the score backgrounds
 * and starts the bandit-points flip counter. On failure it hides the popup. FollowUser relies on
 * uInfo, so it only works after a successful getInfoUser.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using FenroTor.Localization;
using static FenroTor.Tools;
using FenroTor.Values;

public class popupProfileManager : MonoBehaviour {

	#region constants
	private const string pathSprites = "Sprites/Common/BadgesSmall/";
	private const string tracePrefix = "[USER PROF. POPUP] - ";
	#endregion

	#region layout
	public Image avatarFollower;
	public TextMeshProUGUI nameFollower;
	public Image rangeIcon;
	public Image leagueIcon;
	public Image leagueBg;

	public TextMeshProUGUI miniLabel;
	public TextMeshProUGUI miniBestLabel;

	public TextMeshProUGUI masterLabel;
	public TextMeshProUGUI masterBestLabel;

	public TextMeshProUGUI leagueLabel;
	public TextMeshProUGUI leagueBestLabel;

	public TextMeshProUGUI blitzLabel;
	public TextMeshProUGUI blitBestLabel;

	public TextMeshProUGUI playedLabel;
	public TextMeshProUGUI followersLabel;

	public TextMeshProUGUI miniResultBest;
	public TextMeshProUGUI miniPositionBest;

	public TextMeshProUGUI masterPointsBest;
	public TextMeshProUGUI masterPositionBest;

	public TextMeshProUGUI leagueResultBest;
	public TextMeshProUGUI leaguePositionBest;

	public TextMeshProUGUI blitzResultBest;
	public TextMeshProUGUI blitzPositionBest;

	public TextMeshProUGUI numHandsPlayed;
	public TextMeshProUGUI numFollowers;
	public TextMeshProUGUI followText;

	public Image followBgCenter;
	public Image followBgLeft;
	public Image followBgRight;

	public flipContainerController flipController;

	public Image headerBg;
	public Image footerBg;
	#endregion

	/// <summary>
	/// Sub-sprites of the roundCornerBg resource. Awake uses index 1 for the header and 0 for the
	/// footer, so at least two are needed.
	/// </summary>
	private Sprite[] backgroundsSprites;

	// user info
	private bool isFollowed;
	/// <summary>
	/// Assigned only in getInfoUser's success callback, and read by FollowUser and by the blitz
	/// check in SetUserInfo.
	/// </summary>
	private UserInfo uInfo;
	private GameObject parentPop;

	#region MonoBehaviour
	void Awake ()
	{
		// load backgrounds
		backgroundsSprites = Resources.LoadAll<Sprite> (ResolutionManager.Instance.AssetsPath + "General/roundCornerBg");
		headerBg.sprite = backgroundsSprites [1];
		footerBg.sprite = backgroundsSprites [0];
	}

	void Start ()
	{
		TranslateLabels ();
		InitLayout ();
	}
	#endregion

	void InitLayout ()
	{
		RectTransform rt = rangeIcon.GetComponent<RectTransform> ();
		// Moves the rank icon left by half its own width, e.g. a width of 80 gives x = -40.
		rt.anchoredPosition = new Vector2 (-rt.rect.width * 0.5f, 0f);
	}

	void TranslateLabels ()
	{
		LocalizationManager.SetTraslationUpper (miniLabel, "home.Mini");
		miniBestLabel.text = "(" + LocalizationManager.instance.GetTextValue ("profile.Card.Best") + ")";
		
		LocalizationManager.SetTraslationUpper (masterLabel, "home.Master");
		masterBestLabel.text = "(" + LocalizationManager.instance.GetTextValue ("profile.Card.Best") + ")";

		LocalizationManager.SetTraslationUpper (leagueLabel, "home.League");
		leagueBestLabel.text = "(" + LocalizationManager.instance.GetTextValue ("profile.Card.Best") + ")";

		LocalizationManager.SetTraslationUpper (blitzLabel, "home.Blitz");
		blitBestLabel.text = "(" + LocalizationManager.instance.GetTextValue ("profile.Card.Best") + ")";

		LocalizationManager.SetTraslationUpper (playedLabel, "profile.Follow.Played");
		LocalizationManager.SetTraslationUpper (followersLabel, "profile.Follow.Followers");
	}

	/// <summary>
	/// Sets the user info into the screen
	/// </summary>
	/// <param name="_uInfo">Target user profile</param>
	void SetUserInfo (UserInfo _uInfo)
	{
		nameFollower.text = (_uInfo.Name + " " + _uInfo.Surname).ToUpper ();
		// The avatar resource is named by AvatarID, e.g. 7 gives imgBadgeSmall7. If no such sprite
		// exists, imgBadgeSmall1 is used.
		Sprite avatarSprite = Resources.Load<Sprite> (pathSprites + "imgBadgeSmall" + _uInfo.AvatarID);
		if (avatarSprite == null) {
			avatarFollower.sprite = Resources.Load<Sprite> (pathSprites + "imgBadgeSmall1");
		} else {
			avatarFollower.sprite = avatarSprite;
		}

		try {
			bool mini = false;
			BestLeague bl = null;
			// Mini entries write the mini labels directly, so if there are several the last one
			// wins. Among the other entries the one with the highest LeagueType is kept, and a tie
			// keeps the earlier one.
			if (_uInfo.BestScore.BestLeagueList.Count > 0) {
				foreach (BestLeague currBl in _uInfo.BestScore.BestLeagueList) {
					if (currBl.IsMini) {
						mini = true;
						miniResultBest.text = ((int)currBl.GetLeagueRank.AvgPercentage).ToString () + "%";
						miniPositionBest.text = "#" + currBl.GetLeagueRank.Position.ToString ();
					} else {
						if (bl == null) {
							bl = currBl;
						} else if (currBl.GetLeagueType > bl.GetLeagueType) {
							bl = currBl;
						}
					}
				}
			}
			// With no mini entry, the result holder is hidden and the position label shows the
			// not-played text.
			if (!mini) {
				miniResultBest.transform.parent.gameObject.SetActive (false);
				LocalizationManager.SetTraslation (miniPositionBest, "results.NotPlayed");
			}

			rangeIcon.sprite = Atlas.MasterPointsToSprite (_uInfo.MasterPoints);
			// A stored -1 means no recorded best and is shown as 1000.
			masterPointsBest.text = (_uInfo.BestScore.BestMasterPoints == -1 ? "1000" :_uInfo.BestScore.BestMasterPoints.ToString());

			// A -1 position hides the label instead of showing it.
			if (_uInfo.BestScore.BestMasterPos != -1) {
				masterPositionBest.text = _uInfo.BestScore.BestMasterPos.ToString();
			} else {
				masterPositionBest.gameObject.SetActive (false);
			}

			if (bl == null) {
				leagueBg.gameObject.SetActive (false);
				leagueResultBest.transform.parent.gameObject.SetActive (false);
				LocalizationManager.SetTraslation (leaguePositionBest, "results.NotPlayed");
			} else {
				SetBestLeagueIcon (bl.GetLeagueType);
				leagueResultBest.text = ((int)bl.GetLeagueRank.AvgPercentage).ToString () + "%";
				leaguePositionBest.text = "#" + bl.GetLeagueRank.Position.ToString ();
			}


			// This check reads the field uInfo rather than the parameter. getInfoUser assigns the
			// field before calling, so both are the same object there. A score whose text contains
			// -1 counts as not played.
			if (!uInfo.BestScore.BestBlitzScore.ToString().Contains("-1")) {
				blitzResultBest.text = _uInfo.BestScore.BestBlitzScore.ToString ();
				blitzPositionBest.text = "#" + _uInfo.BestScore.BestBlitzPos.ToString ();
			} else {
				blitzResultBest.transform.parent.gameObject.SetActive (false);
				LocalizationManager.SetTraslation (blitzPositionBest, "results.NotPlayed");
			}
		} catch (Exception e) {
			ZentaRa.Debug.Log (tracePrefix + "Error setting user info. " + e.ToString ());
		}

		numHandsPlayed.text = _uInfo.PlayedHands.ToString();
		numFollowers.text = _uInfo.NumFollowers.ToString();
	}

	void UpdateUserInfoBgs ()
	{
		// Each holder's SwitchBg child is resized to fit its new text, so this must run after
		// SetUserInfo, as getInfoUser does.
		miniResultBest.transform.parent.FindChild ("SwitchBg").GetComponent<SwitchBgResize> ().UpdateSize (false);
		masterPointsBest.transform.parent.FindChild ("SwitchBg").GetComponent<SwitchBgResize> ().UpdateSize (false);
		leagueResultBest.transform.parent.FindChild ("SwitchBg").GetComponent<SwitchBgResize> ().UpdateSize (false);
		blitzResultBest.transform.parent.FindChild ("SwitchBg").GetComponent<SwitchBgResize> ().UpdateSize (false);
	}

	void SetBestLeagueIcon (ZentaRa.Model.LeagueType _leagueType)
	{
		try {
			ZentaRa.Model.LeagueType leagueType = _leagueType;
			leagueIcon.sprite = Resources.Load<Sprite> (ResolutionManager.Instance.AssetsPath + "General/leagueIcon" + leagueType.ToString ());
			leagueBg.sprite = Resources.Load<Sprite> (ResolutionManager.Instance.AssetsPath + "General/dataHolderBg");
			// The color comes from a map keyed by league type. A missing key throws and is logged
			// below, after the icon and background are already set.
			leagueBg.color = Colors.leagueTypeColors [leagueType];
		} catch (Exception e) {
		    ZentaRa.Debug.Log("Error setting user league. " + e.ToString());
		}
	}

	void SetFollow (bool _following)
	{
		isFollowed = _following;
		ConfigFollow ();
	}

	public void ConfigFollow ()
	{
		// A followed user gets grey container pieces and the Following label. Otherwise the white
		// follow-button pieces and the Follow label are shown.
		if (isFollowed) {
			followBgCenter.sprite = Resources.Load<Sprite> (ResolutionManager.Instance.AssetsPath + "General/Container/containerCenterImg");
			followBgLeft.sprite = Resources.Load<Sprite> (ResolutionManager.Instance.AssetsPath + "General/Container/containerLeftImg");
			followBgRight.sprite = Resources.Load<Sprite> (ResolutionManager.Instance.AssetsPath + "General/Container/containerRightImg");

			followBgCenter.color = Colors.darkGrey;
			followBgLeft.color = Colors.darkGrey;
			followBgRight.color = Colors.darkGrey;

			LocalizationManager.SetTraslationUpper(followText, "profile.Follow.Following");
			// The label's background is resized after the text changes so it fits the new wording.
			followText.transform.parent.FindChild ("SwitchBg").GetComponent<SwitchBgResize> ().UpdateSize (false);
		} else {
			followBgCenter.sprite = Resources.Load<Sprite> (ResolutionManager.Instance.AssetsPath + "General/Follow/followBtnCenterImg");
			followBgLeft.sprite = Resources.Load<Sprite> (ResolutionManager.Instance.AssetsPath + "General/Follow/followBtnLeftImg");
			followBgRight.sprite = Resources.Load<Sprite> (ResolutionManager.Instance.AssetsPath + "General/Follow/followBtnRightImg");

			followBgCenter.color = Color.white;
			followBgLeft.color = Color.white;
			followBgRight.color = Color.white;

			LocalizationManager.SetTraslationUpper(followText, "profile.Follow");
			followText.transform.parent.FindChild ("SwitchBg").GetComponent<SwitchBgResize> ().UpdateSize (false);
		}
	}

	public void FollowUser ()
	{
		if (!isFollowed) {
			// The state flips and the button redraws only in the success callback, so on failure
			// nothing changes.
			ConnectionHelper<UserHelper>.Instance.followUser (uInfo.UserID, () => {
				isFollowed = !isFollowed;
				ConfigFollow ();  
			}, (Exception e) => {
			});
		} else {
			ConnectionHelper<UserHelper>.Instance.unFollowUser (uInfo.UserID, () => {
				isFollowed = !isFollowed;
				ConfigFollow ();
			}, (Exception e) => {
			});
		}
	}

	public void getInfoUser (int idUser, GameObject pop, PopupManager.execute changeImage)
	{
		// Kept so the success callback can activate the popup only after the user data arrives.
		parentPop = pop;
		ConnectionHelper<UserHelper>.Instance.getUserInfoById(idUser, (UserInfo info) => {
			uInfo = info;
			parentPop.SetActive(true);
			SetUserInfo(uInfo);
			SetFollow(uInfo.Following);
			UpdateUserInfoBgs();
			ConfigFollow();
			// The counter starts from the user's bandit points. The third argument is 5% of the
			// screen width in pixels, e.g. a width of 1080 gives 54.
			flipController.setInitialNumber(uInfo.BanditPoints, true, ResolutionManager.Instance.ScreenSizePx.x*0.05f, true);
		}, (Exception e) => {
			// A failed lookup hides the popup through PopupManager instead of showing an empty
			// card.
			PopupManager.Instance.hidePopUp();
		});
	}
}
