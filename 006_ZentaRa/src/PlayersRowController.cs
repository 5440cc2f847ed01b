/*
 * Shows one player row and toggles the follow state for that player. setData fills in the name,
 * the badge, the alternating background and the follow icon. followBtn calls follow directly, or
 * calls unfollow after a yes/no popup. On success it flips isMutual, swaps the icon and, when
 * PlayersManagerRefs holds a players screen, adjusts that screen's following total.
 */
using System;
using FenroTor.Sound;
using FenroTor.Values;
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using FenroTor.Functions;
using UnityEngine;
using UnityEngine.UI;

public class PlayersRowController : MonoBehaviour {
    private const string spritesCommonPath = "Sprites/Common/";
    private const string tracePrefix = "[PLAYER ROW] - ";

    public UserBadgeRangeController userBadgeRange;
    public TMPro.TextMeshProUGUI nameText;
    public Image followingImg;
    public Image rowBg;

    private int userID;
    /// <summary>
    /// True while the current user follows this row's player. This flag decides whether the button
    /// follows or unfollows.
    /// </summary>
    private bool isMutual;
    private Sprite[] followBtns;
    /// <summary>
    /// The field initializer runs when the component is created, before Awake, so
    /// ResolutionManager.Instance must already exist when any row is instantiated.
    /// </summary>
    private string spritesDynamicPath = ResolutionManager.Instance.AssetsPath;

    void Awake() {
        InitRow();
    }

    public void InitRow() {
        // LoadAll returns every sprite stored at the path. setFollowMutual then picks one of them
        // by name.
        followBtns = Resources.LoadAll<Sprite>(spritesDynamicPath + "General/Follow/followIcon");
    }

    public void setData(int id, Follower follow, bool isMutual) {
        this.isMutual = isMutual;
        // The id is 1-based, so odd rows show rowBg and even rows hide it. For example, row 1 is
        // shown and row 2 is hidden.
        if (id % 2 == 0) {
            rowBg.gameObject.SetActive(false);
        } else {
            rowBg.gameObject.SetActive(true);
        }

        userID = follow.UserID;
        nameText.text = follow.Name + " " + follow.Surname;
        // An AvatarID of -1 or 0 is replaced by 1 before it is passed to the badge.
        userBadgeRange.SetData(follow.AvatarID == -1 || follow.AvatarID == 0 ? 1 : follow.AvatarID, follow.MasterPoints);

        setFollowMutual(isMutual); //check if its mutual friends
    }
    /// <summary>
    /// Scans all loaded sprites by name. If none matches, the image keeps its sprite; if several
    /// match, the last one wins. Any exception, such as from unloaded sprites, is logged instead of
    /// being rethrown.
    /// </summary>
    void setFollowMutual(bool mutual) {
        try {
            if (mutual) {
                for (int i = 0; i < followBtns.Length; i++) {
                    if (followBtns[i].name == "followingIcon") {
                        followingImg.sprite = followBtns[i];
                    }
                }
            } else {
                for (int i = 0; i < followBtns.Length; i++) {
                    if (followBtns[i].name == "followIcon") {
                        followingImg.sprite = followBtns[i];
                    }
                }
            }
        } catch (Exception ex) {
            ZentaRa.Debug.Log(tracePrefix + "Error while setting up followIcon. " + ex.ToString());
        }


    }

    void setSprite(string path, Image img) {
        Sprite spr = UnityEngine.Resources.Load<Sprite>(path);
        if (spr) {
            img.sprite = spr;
        } else {
            ZentaRa.Debug.Log("Sprite not found " + path, this);
        }
    }

    public void showPopupProfile() {
        // Whenever the popup invokes this callback, isMutual and the icon are flipped.
        PopupManager.Instance.showPopupProfile(userID, delegate {
            isMutual = !isMutual;
            setFollowMutual(isMutual);
        });
    }
    public void followBtn() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        
        if (!isMutual) {
            ConnectionHelper<UserHelper>.Instance.followUser(
                userID,
                delegate {
                    // This guard ignores a success that arrives after the row is already marked as
                    // followed, so the total is not incremented twice.
                    if (isMutual) return;
                    isMutual = true;
                    setFollowMutual(isMutual);
                    ZentaRa.Debug.Log("Seguido OK");

                    if (PlayersManagerRefs.playersSceneLogic != null) {
                        PlayersManagerRefs.playersSceneLogic.NumFollowing++;
                        PlayersManagerRefs.playersSceneLogic.UpdateTotal();
                    }

                }, delegate (Exception e) {
                    ZentaRa.Debug.Log("ERROR: Siguiendo: " + e.ToString());

                }
            );

        } else {
            // Unfollowing needs confirmation. The popup is hidden right after the request starts,
            // without waiting for its result, and "no" only hides the popup.
            PopupManager.Instance.showPopupYesNo(TextTag.Unfollow, PopupCharacter.scientist,
                delegate {
                    ConnectionHelper<UserHelper>.Instance.unFollowUser(
                        userID,
                        delegate {
                            // This success callback flips the flag instead of setting it to false,
                            // then decrements the screen's following count.
                            isMutual = !isMutual;
                            setFollowMutual(isMutual);
                            ZentaRa.Debug.Log("Deseguido OK");

                            if (PlayersManagerRefs.playersSceneLogic != null) {
                                PlayersManagerRefs.playersSceneLogic.NumFollowing--;
                                PlayersManagerRefs.playersSceneLogic.UpdateTotal();
                            }

                        }, delegate (Exception e) {
                            ZentaRa.Debug.Log("ERROR: Unfollowing: " + e.ToString());

                        }
                    );

                    PopupManager.Instance.hidePopUp();
                },
                PopupManager.Instance.hidePopUp
            );
        }
        
    }

}
