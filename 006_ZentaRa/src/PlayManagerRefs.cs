/*
 * Publishes scene components through static fields so other scripts can reach them without a
 * reference: in Awake, each holder object assigned in the inspector is resolved to one component.
 */
using UnityEngine;
using DG.Tweening;
using ZentaRa.Play;
using GameUtils;
using FenroTor.Sound;
using FenroTor.Definitions;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using FenroTor.Values;
using UnityEngine.Networking;
using ZentaRa;

public class PlayManagerRefs : MonoBehaviour {

    public GameObject sceneManager;
    public static PlayLogic playManager;
    public GameObject tableHolder;
    public static Table tableManager;
    public GameObject signalHolder;
    public static SignallingLogic signalManager;
    public GameObject turnMarker;
    public static TurnMarkerLogic turnMarkerManager;
    public GameObject dataBarHolder;
    public static DataBar dataBarManager;
    public GameObject bidAbstractHolder;
    public static BidAbstract bidAbstractManager;
    public GameObject scoreHolder;
    public static Score scoreManager;

    /// <summary>
    /// The statics stay null until this Awake runs, and PlayPlayer reads playManager from here. A
    /// second instance would overwrite them. GetComponent yields null when a holder lacks that
    /// component.
    /// </summary>
    private void Awake()
    {
        playManager = sceneManager.GetComponent<PlayLogic>();
        tableManager = tableHolder.GetComponent<Table>();
        turnMarkerManager = turnMarker.GetComponent<TurnMarkerLogic>();
        signalManager = signalHolder.GetComponent<SignallingLogic>();
        dataBarManager = dataBarHolder.GetComponent<DataBar>();
        bidAbstractManager = bidAbstractHolder.GetComponent<BidAbstract>();
        scoreManager = scoreHolder.GetComponent<Score>();
    }
}
