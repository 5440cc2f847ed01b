using UnityEngine;
using DG.Tweening;
using ZentaRa.Play;
using GameUtils;
using BBTask;
using BBEvents;
using FenroTor.Managers;
using FenroTor.Sound;
using FenroTor.Sound.Speech;
using BBAlert;
using FenroTor.Actions;
using FenroTor.Definitions;
using BBNetwork.SocketIOManager;
using BBNetwork.Server.Play;
using BBNetwork.Server.Play.MessageDatagram;
using FenroTor.makeScreenshot;
using Client;
using Stores;
using Model;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using FenroTor.Values;
using ZentaRa.Sayer;
using ZentaRa.Sounds.Sayers;
using FenroTor.Sound.Speech.GT;
using UnityEngine.Networking;
using ZentaRa;

/// <summary>
/// Holds scene-wide static shortcuts to the play components, so other scripts reach them without a
/// scene lookup.
/// </summary>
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
    /// The statics stay null until this Awake runs, and each call overwrites them. Anything reading
    /// them earlier, or after another instance wakes, sees those values.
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
