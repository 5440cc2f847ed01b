/*
 * Loads the leaderboard and shows it in an InfiniteScroll that reuses TopBanditRow objects.
 * LoadTopBandits clears the scroll and the list, shows a loading popup and requests the ranking.
 * On success, ShowTopBanditsRows finds the signed-in user's index and initializes the scroll with
 * it; on failure, an error text asks the player to tap to retry. Awake wires the scroll callbacks
 * that size new rows and refill moved rows, and all of them read topBanditsList by index.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;
using FenroTor.Localization;

public class TopBanditsLogic : MonoBehaviour
{
    private const string tracePrefix = "[TOPBANDITS LOGIC] ";

    //init elements
    public RectTransform topBanditRowTemplate;
    public InfiniteScroll topBanditsScroll;
    public TextMeshProUGUI errorLabel;

    /// <summary>
    /// Measured from the template in Start before the first load, so rows created later receive it.
    /// </summary>
    private float topBanditRowHeight;
    private List<UserInfo> topBanditsList;

    // Unity functions
    private void Awake()
    {
        topBanditsList = new List<UserInfo>();
        errorLabel.gameObject.SetActive(false);

        // A newly created row only gets its height; its data comes later, either through onInit or
        // when the row is moved.
        topBanditsScroll.onCreateListElement += delegate (GameObject _gameObject) { _gameObject.GetComponent<TopBanditRow>().SetHeight(topBanditRowHeight); };
        // When a row is recycled to either end, it is refilled with the entry at the index the
        // scroll supplies.
        topBanditsScroll.onMoveElementToStart += delegate (GameObject _gameObject, int _index) { _gameObject.GetComponent<TopBanditRow>().SetData(_index, topBanditsList[_index]); };
        topBanditsScroll.onMoveElementToEnd += delegate (GameObject _gameObject, int _index) { _gameObject.GetComponent<TopBanditRow>().SetData(_index, topBanditsList[_index]); };
    }

    private void Start()
    {
        // Height is the distance between the rect's bottom and top; for example, yMin -40 and yMax
        // 40 give 80.
        topBanditRowHeight = Mathf.Abs(topBanditRowTemplate.rect.yMin - topBanditRowTemplate.rect.yMax);
        LoadTopBandits();
    }

    // Methods

    //events
    public void LoadTopBandits()
    {
        // Reset and Clear run first so stale rows and old data are dropped before the new request.
        topBanditsScroll.Reset();

        topBanditsList.Clear();

        errorLabel.gameObject.SetActive(false);
        PopupManager.Instance.ShowLoading(LoadingSize.Small, LoadingColor.Black, false);

        ConnectionHelper<UserHelper>.Instance.getTopBandits(delegate(List<UserInfo> info)
        {
            // The received list replaces the cleared one, so the row callbacks read the new data.
            topBanditsList = info;
            ShowTopBanditsRows();
        },
        delegate(Exception e) {
            // On failure the loading popup is hidden here; on success it is hidden in the onInit
            // handler.
            PopupManager.Instance.HideLoading();
            errorLabel.text = LocalizationManager.instance.GetTextValue("error.NotDataLoad") + "\n" + LocalizationManager.instance.GetTextValue("error.TapRetry");
            errorLabel.gameObject.SetActive(true);
        });
    }

    private void ShowTopBanditsRows()
    {
        // Stays -1 if the user is not in the ranking; if the id appears more than once, the last
        // match wins.
        int yourUserIndex = -1;

        for (int i = 0; i < topBanditsList.Count; i++)
        {
            if (topBanditsList[i].UserID == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
            {
                yourUserIndex = i;
            }
        }

        // Fills the rows the scroll hands over with entries 0, 1, 2 and so on, then hides the
        // loading popup.
        topBanditsScroll.onInit += delegate(List<GameObject> _usableElements) {

            int i = 0;
            foreach (GameObject topBanditRow in _usableElements)
            {
                topBanditRow.GetComponent<TopBanditRow>().SetData(i, topBanditsList[i]);
                i++;
            }

            PopupManager.Instance.HideLoading();
        };

        // Passes the entry count and the user's index, which is -1 when the user is not in the
        // list.
        topBanditsScroll.Init(topBanditsList.Count, yourUserIndex);
    }
}
