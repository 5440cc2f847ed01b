/*
 * Runs the players screen, which has a following panel, a followers panel and a suggested-players
 * overlay. InitLayout places the followers panel to the right of the screen and the suggested
 * panel above it, and stores the target positions in sectionsOffset. The section holder tweens to
 * one of those positions to bring a panel into view. Each Load*Rows method clears its rows, shows
 * a loader and asks the user helper for the list. On success its Print method builds the rows and
 * updates the counts; on failure an error label and button are enabled. Start depends on Awake's
 * offsets and measures the row height before the first load.
 */
using System.Collections.Generic;
using DG.Tweening;
using FenroTor.Functions;
using ZentaRa;
using UnityEngine;
using UnityEngine.UI;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;
using FenroTor.Sound;
using FenroTor.Scenes;
using FenroTor.Values;
using FenroTor.Localization;
using TMPro;

public class PlayersLogic : MonoBehaviour {
    private const string tracePrefix = "[PLAYERS LOGIC] - ";
    public RectTransform templateHeight;
    public Transform followingVerticalList;
    public Transform followersVerticalList;
    public Transform suggestedVerticalList;
    public RectTransform sectionsHolderRt;
    public RectTransform followingHolderRt;
    public RectTransform followersHolderRt;
    public RectTransform suggestedHolderRt;
    public Image whiteHolderImg;
    public TextMeshProUGUI totalText;
    public Button suggestBtn;
    public Button closeSuggestBtn;

    //Follow
    private List<Follower> followingList;
    /// <summary>
    /// Row controllers that are currently built for the following list. The list is cleared each
    /// time the rows are reloaded.
    /// </summary>
    private List<PlayersRowController> followingRows;

    public TextMeshProUGUI followingErrorLabel;

    //Followers
    public TextMeshProUGUI followersErrorLabel;

    //Suggested
    public TextMeshProUGUI suggestedErrorLabel;
    /// <summary>
    /// Holder positions that show each section, indexed by section number: 0 is origin, 1 brings
    /// the followers panel to the origin, and 2 is the hidden position of the suggested panel.
    /// </summary>
    private Vector2[] sectionsOffset;
    private PlayersFilter filter;
    /// <summary>
    /// Minimum height given to every row. It is measured from templateHeight in Start, before any
    /// rows are printed.
    /// </summary>
    private float heightRow;

    //followers
    private List<Follower> followersList;
    private List<PlayersRowController> followersRows;

    //suggested
    private List<Follower> suggestedList;
    private List<PlayersRowController> suggestedRows;

    public Button followingErrorBtn;
    public Button followersErrorBtn;
    public Button suggestedErrorBtn;

    /// <summary>
    /// The following count that the total label shows. Print methods reset it to the fetched count,
    /// and row controllers adjust it after follow or unfollow.
    /// </summary>
    private int numFollowing;
    private int numFollowers;

    public bool notFollowing;
    public bool notFollowers;
    public bool notSuggested;

    public FilterPlayers filterPlayersLogic;
    public SwitchResize switchPlayersResizeLogic;

    public PlayersFilter Filter {
        get {
            return filter;
        }
    }

    public int NumFollowing {
        get {
            return numFollowing;
        }

        set {
            numFollowing = value;
        }
    }

    public int NumFollowers {
        get {
            return numFollowers;
        }

        set {
            numFollowers = value;
        }
    }

    // Use this for initialization
    void Awake() {
        followingList = new List<Follower>();
        followingRows = new List<PlayersRowController>();

        followersList = new List<Follower>();
        followersRows = new List<PlayersRowController>();

        suggestedList = new List<Follower>();
        suggestedRows = new List<PlayersRowController>();

        InitLayout();
    }
    // Use this for initialization
    void Start() {

        // The filter must be set before ReloadFilter and LoadSection, because both of them read
        // it.
        filter = PlayersFilter.Following;

        ReloadFilter();

        notFollowing = false;
        notFollowers = false;

        numFollowing = 0;
        numFollowers = 0;

        followingErrorLabel.gameObject.SetActive(false);
        followersErrorLabel.gameObject.SetActive(false);
        suggestedErrorLabel.gameObject.SetActive(false);

        followingErrorBtn.interactable = false;
        followersErrorBtn.interactable = false;
        suggestedErrorBtn.interactable = false;
        // The height is the absolute difference of the template's rect edges, so it stays positive
        // whatever the pivot is.
        heightRow = Mathf.Abs(templateHeight.rect.yMin - templateHeight.rect.yMax);

        // The enum value is used as an index into sectionsOffset, so it must be 0, 1 or 2.
        LoadSection((int)filter);

        LoadFollowingRows();
    }

    void InitLayout() {
        sectionsOffset = new Vector2[3];
        sectionsOffset[0] = Vector2.zero;

        // The panel is placed 1.5 screen widths to the right, so it stays fully off screen. With a
        // width of 1080 px it sits at x = 1620, and the holder moves to x = -1620 to show it.
        followersHolderRt.anchoredPosition = new Vector2(ResolutionManager.Instance.ScreenSizePx.x * 1.5f, 0);
        sectionsOffset[1] = -followersHolderRt.anchoredPosition;

        // The suggested panel itself moves, not the holder, so its offscreen position is stored
        // unnegated and reused by LoadSuggested(false).
        suggestedHolderRt.anchoredPosition = new Vector2(0, ResolutionManager.Instance.ScreenSizePx.y * 1.5f);
        sectionsOffset[2] = suggestedHolderRt.anchoredPosition;
    }

    public void ReloadFilter() {
        // The switch is resized before it is colored. Filter values other than Following and
        // Followed leave the colors as they were.
        switchPlayersResizeLogic.UpdateSwitchSize();
        filterPlayersLogic.ResizeSwitch();

        switch (filter) {
            case PlayersFilter.Following:
                filterPlayersLogic.ActivateFollowingSwitch();
                break;
            case PlayersFilter.Followed:
                filterPlayersLogic.ActivateFollowersSwitch();
                break;
        }
    }

    public void FilterFollowing() {
        SoundManager.Instance.PlaySound(Sound.Tap);
        filterPlayersLogic.ActivateFollowingSwitch();
        // The filter is assigned before the load starts, so LoadSection((int)filter) in the
        // success callback slides to the newly chosen section.
        filter = PlayersFilter.Following;

        LoadFollowingRows();
    }

    public void FilterFollowers() {
        SoundManager.Instance.PlaySound(Sound.Tap);

        filterPlayersLogic.ActivateFollowersSwitch();
        filter = PlayersFilter.Followed;
        LoadFollowersRows();
    }

    public void FindPlayers(RectTransform _rectTransform) {
        SoundManager.Instance.PlaySound(Sound.Tap);
        // LoadSuggestedRows runs from the callback given to Animations.BtnPress instead of being
        // called directly.
        Animations.BtnPress(_rectTransform, delegate {
            LoadSuggestedRows();
        });
    }

    void LoadSection(int _section) {
        sectionsHolderRt.DOAnchorPos(sectionsOffset[_section], Timing.changeSectionDuration).SetEase(Ease.InOutQuart);
    }

    public void CloseFindButton(RectTransform _button) {
        Animations.BtnPress(_button, delegate {
            // Closing the overlay hides the suggested panel and then reloads the following list,
            // which also slides back to the current filter's section.
            LoadSuggested(false);
            LoadFollowingRows();
        });
    }

    public void LoadSuggested(bool _value) {
        // true moves the panel to the origin and fades the white backdrop in. false sends the
        // panel back to sectionsOffset[2] and fades the backdrop out. The move takes 1.5 times the
        // section duration and the fade takes 0.75 times.
        Vector2 tmpVector = _value ? Vector2.zero : sectionsOffset[2];
        float tmpFloat = _value ? 1 : 0;
        whiteHolderImg.DOFade(tmpFloat, Timing.changeSectionDuration * 0.75f);
        suggestedHolderRt.DOAnchorPos(tmpVector, Timing.changeSectionDuration * 1.5f).SetEase(Ease.InOutQuart);
        // While the overlay is shown, the close button replaces the suggest button, and the
        // reverse when it is hidden.
        LoadFindFooter(!_value);
    }

    void SetTotal(int _numPlayers) {
        totalText.text = _numPlayers.ToString();
    }

    /// <summary>
    /// Row controllers call this after a follow or unfollow so the label reflects the adjusted
    /// count for whichever filter is active.
    /// </summary>
    public void UpdateTotal() {
        if (filter == PlayersFilter.Following) {
            totalText.text = numFollowing.ToString();
        } else {
            totalText.text = numFollowers.ToString();
        }
    }

    void LoadFindFooter(bool _value) {
        suggestBtn.gameObject.SetActive(_value);
        closeSuggestBtn.gameObject.SetActive(!_value);
    }

    //FOLLOWING
    public void LoadFollowingRows() {
        // Destroy only takes effect at the end of the frame, so DetachChildren is called as well.
        // This takes the old rows out of the list right away, before the new rows are parented.
        foreach (Transform child in followingVerticalList) {
            Destroy(child.gameObject);
        }
        followingVerticalList.DetachChildren();
        followingRows.Clear();

        followingErrorLabel.gameObject.SetActive(false);
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.White);

        // The success callback replaces followingList, rebuilds the rows and slides to the current
        // filter's section. The failure callback keeps the old list and rows cleared and shows a
        // localized retry message. Both callbacks hide the loader.
        ConnectionHelper<UserHelper>.Instance.getListFollowingAsync((list) => {
            followingList = list;
            followingErrorLabel.gameObject.SetActive(false);
            PrintFollowingRowsOnSucces();
            followingErrorBtn.interactable = false;

            LoadSection((int)filter);

            PopupManager.Instance.HideLoading();
        }, (e) => {
            followingErrorLabel.text = LocalizationManager.instance.GetTextValue("error.NotDataLoad") + "\n" + LocalizationManager.instance.GetTextValue("error.TapRetry");
            followingErrorLabel.gameObject.SetActive(true);
            followingErrorBtn.interactable = true;

            PopupManager.Instance.HideLoading();
        });

    }

    //FOLLOWERS
    public void LoadFollowersRows() {
        foreach (Transform child in followersVerticalList) {
            Destroy(child.gameObject);
        }
        followersVerticalList.DetachChildren();
        followersRows.Clear();

        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.White);

        // This mirrors LoadFollowingRows, except that the error label is not hidden before the
        // request; it is only hidden on success.
        ConnectionHelper<UserHelper>.Instance.getListFollowersAsync((list) => {
            followersList = list;
            followersErrorLabel.gameObject.SetActive(false);
            PrintFollowersRowsOnSucces();
            followersErrorBtn.interactable = false;

            LoadSection((int)filter);

            PopupManager.Instance.HideLoading();
        }, (e) => {
            followersErrorLabel.text = LocalizationManager.instance.GetTextValue("error.NotDataLoad") + "\n" + LocalizationManager.instance.GetTextValue("error.TapRetry");
            followersErrorLabel.gameObject.SetActive(true);
            followersErrorBtn.interactable = true;

            PopupManager.Instance.HideLoading();
        });

    }

    //SUGGESTED
    public void LoadSuggestedRows() {
        foreach (Transform child in suggestedVerticalList) {
            Destroy(child.gameObject);
        }
        suggestedVerticalList.DetachChildren();
        suggestedRows.Clear();

        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.White);

        // On success the overlay slides in through LoadSuggested(true). On failure the panel stays
        // hidden and the error text is set here without localization.
        ConnectionHelper<UserHelper>.Instance.getListSuggestedFollowingsAsync((list) => {
            suggestedList = list;
            suggestedErrorLabel.gameObject.SetActive(false);
            PrintSuggestedRowsOnSucces();
            suggestedErrorBtn.interactable = false;

            LoadSuggested(true);

            PopupManager.Instance.HideLoading();
        }, (e) => {
            suggestedErrorLabel.text = "Error while loading suggested players.";
            suggestedErrorLabel.gameObject.SetActive(true);
            suggestedErrorBtn.interactable = true;

            PopupManager.Instance.HideLoading();
        });

    }
    void PrintFollowingRowsOnSucces() {
        // The row prefab is loaded from Resources. Each row receives a 1-based index, which its
        // controller uses to alternate backgrounds.
        GameObject rowTemplate = (GameObject)Resources.Load(FenroTor.Paths.prefabsFolder + "Follow/FollowerRow");
        int count = 0;
        foreach (Follower follower in followingList) {
            count++;
            rowTemplate = (GameObject)Instantiate(rowTemplate, new Vector3(0f, 0f, 0f), transform.rotation);
            rowTemplate.GetComponent<LayoutElement>().minHeight = heightRow;
            rowTemplate.transform.SetParent(followingVerticalList, false);

            // Everyone in the following list is already followed, so true is passed and every row
            // shows the following icon.
            rowTemplate.GetComponent<PlayersRowController>().setData(
                count, follower, true
            );

            followingRows.Add(rowTemplate.GetComponent<PlayersRowController>());
            rowTemplate.name = "RowRank" + count;
        }
        // An empty result shows the localized empty-state message and sets notFollowing.
        if (count == 0) {
            followingErrorLabel.text = LocalizationManager.instance.GetTextValue("profile.Follow.NotFollowing");
            followingErrorLabel.gameObject.SetActive(true);

            notFollowing = true;
        }

        SetTotal(count);
        // The count is reset from the fresh list, so later follow and unfollow adjustments start
        // from the fetched value.
        numFollowing = count;
    }

    //FOLLOWERS
    void PrintFollowersRowsOnSucces() {
        GameObject rowTemplate = (GameObject)Resources.Load(FenroTor.Paths.prefabsFolder + "Follow/FollowerRow");
        int count = 0;
        foreach (Follower follower in followersList) {
            count++;
            rowTemplate = (GameObject)Instantiate(rowTemplate, new Vector3(0f, 0f, 0f), transform.rotation);
            rowTemplate.GetComponent<LayoutElement>().minHeight = heightRow;
            rowTemplate.transform.SetParent(followersVerticalList, false);

            // Whether each follower is followed back comes from follower.IsFollowing, and this
            // sets the icon on the row.
            rowTemplate.GetComponent<PlayersRowController>().setData(
                count, follower, follower.IsFollowing
            );


            followersRows.Add(rowTemplate.GetComponent<PlayersRowController>());
            rowTemplate.name = "RowRank" + count;
        }
        if (count == 0) {
            followersErrorLabel.text = LocalizationManager.instance.GetTextValue("profile.Follow.NotFollowers");
            followersErrorLabel.gameObject.SetActive(true);

            notFollowers = true;
        }

        SetTotal(count);
        // Shares the total label with the following count. Whichever list printed last decides the
        // displayed number.
        numFollowers = count;
    }

    //SUGGESTIONS
    void PrintSuggestedRowsOnSucces() {
        GameObject rowTemplate = (GameObject)Resources.Load(FenroTor.Paths.prefabsFolder + "Follow/FollowerRow");
        int count = 0;
        foreach (Follower follower in suggestedList) {
            count++;
            rowTemplate = (GameObject)Instantiate(rowTemplate, new Vector3(0f, 0f, 0f), transform.rotation);
            rowTemplate.GetComponent<LayoutElement>().minHeight = heightRow;
            rowTemplate.transform.SetParent(suggestedVerticalList, false);

            rowTemplate.GetComponent<PlayersRowController>().setData(
                count, follower, follower.IsFollowing
            );

            suggestedRows.Add(rowTemplate.GetComponent<PlayersRowController>());
            rowTemplate.name = "RowRank" + count;
        }

        // Unlike the other two lists, no total or counter is updated for suggestions.
        if (count == 0) {
            suggestedErrorLabel.text = "There isn't any player suggested.";
            suggestedErrorLabel.gameObject.SetActive(true);
            notSuggested = true;
        }
    }
}
