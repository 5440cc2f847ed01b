/*
 * Lists the master deals the user has played in a recycling InfiniteScroll. LoadResults clears the
 * list, shows the loading popup and requests the played deals. ShowResults copies the reply, drops
 * the deal still in progress and initialises the scroll, whose callbacks from Awake fill reused
 * rows by index from the copy. A request error clears the list and shows the error object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using FenroTor.Values;

using TMPro;
using PathologicalGames;
using Debug = ZentaRa.Debug;

public class ResultsMasterResults : MonoBehaviour
{

    public RectTransform listResults;
    private List<HistoricMasterScore> masterRank;
    public RectTransform resultRowHeigthTemplate;
    public InfiniteScroll resultScroll;
    public float ResultRowHeigth { get; set; }
    public GameObject errorResult;
    void Awake()
    {

        resultScroll.onCreateListElement += (_gameObject) =>
        {
            _gameObject.GetComponent<MasterResultRow>().SetHeight(ResultRowHeigth);
        };

        resultScroll.onMoveElementToStart += (_gameObject, _index) =>
        {
            _gameObject.GetComponent<MasterResultRow>().SetData(this.masterRank[_index], _index);
        };
        resultScroll.onMoveElementToEnd += (_gameObject, _index) =>
        {
            _gameObject.GetComponent<MasterResultRow>().SetData(this.masterRank[_index], _index);
        };
    }

    public void LoadResults()
    {

        resultScroll.Reset();

        PopupManager.Instance.ShowLoading();
        errorResult.SetActive(false);

        mmHelper.Instance.getDealsPlayed(ShowResults, errorConnection);
    }

    private void ShowResults(List<HistoricMasterScore> rank)
    {
        // Copying keeps the RemoveAt below from changing the list the helper passed in.
        masterRank = new List<HistoricMasterScore>(rank);

        // While a game is in progress, only the first entry is compared with its ID. The Count
        // guard keeps an empty reply from throwing.
        if (mmHelper.Instance.status == mmStatus.playing)
        {
            //quitar la mano que se esta jugando actualmente si aparece
            if (masterRank.Count > 0 && masterRank[0].IdGame == mmHelper.Instance.idGame)
            {
                masterRank.RemoveAt(0);
            }
        }

        errorResult.SetActive(false);

        // Registered on every call. The handler fills the visible rows from the copy and hides the
        // loading popup.
        resultScroll.onInit += (_usableElements) =>
        {

            int i = 0;
            foreach (var element in _usableElements)
            {
                element.GetComponent<MasterResultRow>().SetData(this.masterRank[i], i);
                i++;
            }

            PopupManager.Instance.HideLoading();
        };

        // An empty list initialises the scroll with 0 rows, and no message is shown because
        // errorResult was just turned off.
        resultScroll.Init(this.masterRank.Count);
    }


    private void errorConnection(System.Exception e)
    {

        resultScroll.Reset();
        PopupManager.Instance.HideLoading();

        errorResult.SetActive(true);

        Debug.Log(e.ToString() + "\n" + (e.InnerException != null ? e.InnerException.ToString() : ""));
    }
}
