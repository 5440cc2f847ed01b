/*
 * Runs a social panel. It shows the follower and following counts taken from the cached user info,
 * opens the players scene and the invite popup, and uses the Facebook SDK for link sharing and app
 * invites. A share or invite that ends without cancellation or error is reported to the server
 * through the user helper, whose callbacks choose between a success popup and an error popup.
 */
using System;
using Facebook.Unity;
using FenroTor.Scenes;
using FenroTor.Sound;
using FenroTor.Functions;
using FenroTor.Values;
using FenroTor.Localization;
using UnityEngine;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;

public class SocialLogic : MonoBehaviour {
    public TMPro.TextMeshProUGUI numFollowers;
    public TMPro.TextMeshProUGUI numFollowing;
    public RectTransform shareFacebookBtn;
    public RectTransform inviteFacebookBtn;
    public RectTransform inviteMailBtn;
    public SwitchBgResize followersBg;
    public SwitchBgResize followingBg;
    UserInfo userInfo;
    public inviteFriendPop invitePop;

    /// <summary>
    /// The user info is read once, so the counts show the values cached when the scene starts.
    /// </summary>
    void Start() {
        userInfo = ConnectionHelper<UserHelper>.Instance.userInfo;
        SetFollowersNumber();
        SetFollowingNumber();
    }

    void SetFollowingNumber() {
        numFollowing.text = userInfo.NumFollowings.ToString();
        followersBg.UpdateSize(false);
    }

    void SetFollowersNumber() {
        numFollowers.text = userInfo.NumFollowers.ToString();
        followingBg.UpdateSize(false);
    }

    public void gotoPlayers(RectTransform _rectTransform) {
        SoundManager.Instance.PlaySound(Sound.Tap);
        // The Players scene name is looked up in the Scenes table and handed to
        // Animations.BtnPress.
        Animations.BtnPress(_rectTransform, Scenes.SceneData[SceneBridge.Players].Name);
    }

    public void inviteFriend() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(inviteMailBtn, delegate {
            PopupManager.Instance.showPopupInviteFriend();
        });

    }

    public void shareFacebook() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(shareFacebookBtn, delegate {
            // ShareCallback is given as the completion handler, so the result is handled there.
            FB.ShareLink(
                new Uri("https://fb.me/YOUR_APP_LINK_ID"),
                "Play ZentaRa",
                LocalizationManager.GetText("share.facebookPost"),
                null,
                ShareCallback
            );
        });
    }
    public void inviteFacebook() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Animations.BtnPress(inviteFacebookBtn, delegate {
            // FacebookInviteCallback receives the invite result.
            FB.Mobile.AppInvite(new Uri("https://fb.me/YOUR_APP_LINK_ID"), null, FacebookInviteCallback);
        });
    }
    /// <summary>
    /// Ignores the login result and issues a graph API POST; LikeCallback only logs the raw
    /// response.
    /// </summary>
    private void likePermissions(Facebook.Unity.ILoginResult result) {
        FB.API("zentara/likes", Facebook.Unity.HttpMethod.POST, LikeCallback);
    }
    private void LikeCallback(IGraphResult result) {
        ZentaRa.Debug.Log(result.RawResult);
    }

    /// <summary>
    /// Opens the page through Application.OpenURL instead of a Facebook SDK call.
    /// </summary>
    public void likeFacebook () {
        SoundManager.Instance.PlaySound(Sound.Tap);
        Application.OpenURL("https://www.facebook.com/zentara");
    }

    /// <summary>
    /// Cancelled is checked first, so a cancelled share is never shown as an error. An error string
    /// produces a generic error popup. Any other result counts as success and is reported with
    /// ShareFacebook, whose success or failure picks the popup.
    /// </summary>
    private void ShareCallback(IShareResult result) {
        if (result.Cancelled) {
            ZentaRa.Debug.Log("User Canceled share facebook");
        } else if (!String.IsNullOrEmpty(result.Error)) {
            ZentaRa.Debug.Log("ShareLink Error: " + result.Error);
            PopupManager.Instance.showPopupNormal(
                LocalizationManager.GetText("popup.Title.GenericError"),
                LocalizationManager.GetText("popup.Body.GenericError"),
                PopupCharacter.scientist
             );
        } else {
            ConnectionHelper<UserHelper>.Instance.ShareFacebook(delegate {
                PopupManager.Instance.showPopupNormal(
               LocalizationManager.GetText("share.inviteFriendFinishTitle"),
               LocalizationManager.GetText("share.shareFacebookSuccess"),
               PopupCharacter.bandit
            );
            }, delegate (Exception e) {
                PopupManager.Instance.showPopupNormal(
                LocalizationManager.GetText("popup.Title.CommentReportError"),
                LocalizationManager.GetText("share.shareFacebookError"),
                PopupCharacter.scientist
                );
            });
        }

    }
    /// <summary>
    /// Follows the same three-way pattern as ShareCallback, reporting success through
    /// InviteFacebook. Its failure popup reuses the share error texts.
    /// </summary>
    private void FacebookInviteCallback(IAppInviteResult result) {
        if (result.Cancelled) {
            ZentaRa.Debug.Log("User Canceled");
        } else if (!String.IsNullOrEmpty(result.Error)) {
            ZentaRa.Debug.Log("ShareLink Error: " + result.Error);
            PopupManager.Instance.showPopupNormal(
               LocalizationManager.GetText("popup.Title.GenericError"),
               LocalizationManager.GetText("popup.Body.GenericError"),
               PopupCharacter.scientist
            );

        } else {
            ConnectionHelper<UserHelper>.Instance.InviteFacebook(delegate {
                PopupManager.Instance.showPopupNormal(
              LocalizationManager.GetText("share.inviteFriendFinishTitle"),
              LocalizationManager.GetText("share.inviteFriendFinish"),
              PopupCharacter.bandit
           );
            }, delegate (Exception e) {
                PopupManager.Instance.showPopupNormal(
               LocalizationManager.GetText("popup.Title.CommentReportError"),
               LocalizationManager.GetText("share.shareFacebookError"),
               PopupCharacter.scientist
                );
            });
        }
    }
}
