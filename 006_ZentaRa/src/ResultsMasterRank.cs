/*
 * Loads the master ranking from the server and shows it in a recycling InfiniteScroll list,
 * filtered to followed players or to all. Awake wires the scroll callbacks that fill reused rows
 * by index from the cached list. LoadRank clears the list, shows the loading popup and requests
 * data, and ShowRanking or errorConnection handles the reply. ChangeFilter updates the switch,
 * stores the filter and reloads, while ReloadFilter only resizes and re-highlights the switch
 * without fetching.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;

using FenroTor.Localization;
using ZentaRa;

using TMPro;
using FenroTor.Values;
using PathologicalGames;
using Debug = ZentaRa.Debug;

public class ResultsMasterRank : MonoBehaviour
{
    public RectTransform listRank;
    /// <summary>
    /// Cached server reply. The scroll callbacks index into it, so it must be set before the scroll
    /// is initialised.
    /// </summary>
    private List<MasterRank> masterRank;
    public RectTransform rankRowHeigthTemplate;
    public InfiniteScroll rankScroll;
    public float RankRowHeigth { get; set; }
    public GameObject errorRank;
    private MasterRankFilter filter;
    public MasterRankFilter Filter
    {
        get { return filter; }
    }

    void OnEnable()
    {
        // Each enable resets the filter to All and re-highlights the switch, but does not fetch
        // the ranking.
        filter = MasterRankFilter.All;

        ReloadFilter();
    }
    void Awake()
    {
        rankScroll.onCreateListElement += (_gameObject) =>
        {
            _gameObject.GetComponent<MasterRankRow>().SetHeight(RankRowHeigth);
        };

        // Rows are reused while scrolling, so each row moved to either end receives the entry at
        // its new index.
        rankScroll.onMoveElementToStart += (_gameObject, _index) =>
        {
            _gameObject.GetComponent<MasterRankRow>().SetData(this.masterRank[_index], _index);
        };
        rankScroll.onMoveElementToEnd += (_gameObject, _index) =>
        {
            _gameObject.GetComponent<MasterRankRow>().SetData(this.masterRank[_index], _index);
        };

    }

    // Use this for initialization
    void Start()
    {
        filter = MasterRankFilter.All;

        ReloadFilter();
    }

    public void LoadRank()
    {

        rankScroll.Reset();

        PopupManager.Instance.ShowLoading();
        errorRank.SetActive(false);

        bool filterFollowed = (filter == MasterRankFilter.Followed) ? true : false;

        mmHelper.Instance.getRanking(filterFollowed, ShowRanking, errorConnection);
    }

    private void ShowRanking(List<MasterRank> rank)
    {
        masterRank = rank;

        // An empty ranking hides the loading popup here and shows the localised not-played message
        // in place of the list.
        if (masterRank.Count == 0)
        {
            PopupManager.Instance.HideLoading();
            errorRank.GetComponent<TextMeshProUGUI>().text = LocalizationManager.instance.GetTextValue("results.NotPlayed");
            errorRank.SetActive(true);
        }
        else
        {
            errorRank.SetActive(false);

            int myIndex = -1;
            // The loop keeps scanning after a match, so the last row carrying the user's ID wins.
            // myIndex stays -1 when the user is not in the ranking.
            for (int i = 0; i < masterRank.Count; i++)
            {
                if (((GameRank)masterRank[i]).IDUser == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
                {
                    myIndex = i;
                }
            }


            // Once the scroll reports its usable elements, this handler fills the first visible
            // rows with entries 0, 1, 2… and hides the loading popup.
            rankScroll.onInit += (_usableElements) =>
            {

                int i = 0;
                foreach (var element in _usableElements)
                {
                    element.GetComponent<MasterRankRow>().SetData(this.masterRank[i], i);
                    i++;
                }

                PopupManager.Instance.HideLoading();
            };

            rankScroll.Init(this.masterRank.Count, myIndex);
        }
    }

    public void ChangeFilter(MasterRankFilter _filter)
    {
        switch (_filter)
        {
            case MasterRankFilter.Followed:
                ResultsMasterManagerRefs.rankFilterLogic.ActivateFollowedSwitch();
                break;
            case MasterRankFilter.All:
                ResultsMasterManagerRefs.rankFilterLogic.ActivateAllSwitch();
                break;
        }

        this.filter = _filter;

        LoadRank();
    }

    public void ReloadFilter()
    {
        // Nothing happens until the master screen's switch references are registered.
        if (ResultsMasterManagerRefs.switchRankResizeLogic != null)
        {
            ResultsMasterManagerRefs.switchRankResizeLogic.UpdateSwitchSize();
            ResultsMasterManagerRefs.rankFilterLogic.ResizeSwitch();

            switch (this.filter)
            {
                case MasterRankFilter.Followed:
                    ResultsMasterManagerRefs.rankFilterLogic.ActivateFollowedSwitch();
                    break;
                case MasterRankFilter.All:
                    ResultsMasterManagerRefs.rankFilterLogic.ActivateAllSwitch();
                    break;
            }
        }
    }
    private void errorConnection(Exception e)
    {

        // Clearing the list and hiding the loading popup before showing the error leaves no stale
        // rows behind it.
        rankScroll.Reset();
        PopupManager.Instance.HideLoading();

        errorRank.SetActive(true);

        Debug.Log(e.ToString() + "\n" + (e.InnerException != null ? e.InnerException.ToString() : ""));
    }
}
