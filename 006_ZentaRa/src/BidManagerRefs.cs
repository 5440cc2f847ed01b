/*
 * Assigns static references in Awake to the bidding logic, bid box, bid info panel, table and turn
 * marker, taken from GameObjects set in the inspector, so other scripts reach them through this
 * class. The fields stay null until this Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using ZentaRa.Play;
using ZentaRa.Model;
using DG.Tweening;

public class BidManagerRefs : MonoBehaviour {

    public GameObject sceneManager;
    public static BiddingLogic bidManager;

    public GameObject bidboxHolder;

    public static Bidbox bidboxManager;

    public GameObject bidinfoDataHolder;

    public static BidInfoLogic bidInfoManager;

    public GameObject tableHolder;

    public static BidTableLogic bidTableManager;

    public GameObject turnMarker;
    public static TurnMarkerLogic turnMarkerManager;

    void Awake()
    {
        bidManager = this.sceneManager.GetComponent<BiddingLogic>();

        bidboxManager = this.bidboxHolder.GetComponent<Bidbox>();

        bidInfoManager = this.bidinfoDataHolder.GetComponent<BidInfoLogic>();

        bidTableManager = this.tableHolder.GetComponent<BidTableLogic>();

        turnMarkerManager = this.turnMarker.GetComponent<TurnMarkerLogic>();
    }
}
