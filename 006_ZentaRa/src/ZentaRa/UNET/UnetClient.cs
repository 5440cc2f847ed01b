/*
 * Connects to the match server named by MatchServer and sends each outgoing JSON message wrapped
 * with the current user id. After a connect or disconnect event, the first network error triggers
 * one silent disconnect and reconnect. Any further error before the next such event shows a
 * connection popup, unless Blocked was set to true. showErrorPopup picks the popup's buttons from
 * the current scene.
 */
using ZentaRa.ConnectionManager;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Networking;
using Unity_RPC;
using UnityEngine.SceneManagement;
using PopupButton = System.Collections.Generic.KeyValuePair<string[], PopupManager.execute>;

namespace ZentaRa.UNET
{
    public class UnetClient : ClientNetworking
    {
        #region Constructor

        /// <summary>
        /// Set through Blocked. While true, a second error neither reconnects nor shows the popup.
        /// </summary>
        private bool _blocked;
        /// <summary>
        /// Starts true, so the first error after creation also retries silently.
        /// </summary>
        private bool _hotReconnection = true;
        /// <summary>
        /// Address (host:port) of the match server, read by each new client (UnetManager.Connect).
        /// The environment variable ZENTARA_MATCH_SERVER, or setting this before the log-in, points
        /// the client at another server, e.g. one on this machine.
        /// </summary>
        public static string MatchServer { get; set; } = Environment.GetEnvironmentVariable("ZENTARA_MATCH_SERVER") ?? "203.0.113.10:7777";
        /// <summary>
        /// Splits MatchServer at ':' into host and port: "name:7777" gives host name and port 7777.
        /// A value with no colon throws when index 1 is read.
        /// </summary>
        public UnetClient(IRPCParser parser, IRPCListener listener) : base(parser, MatchServer.Split(':')[0], int.Parse(MatchServer.Split(':')[1]))
        {

        }
        #endregion

        #region Overrided
        protected override void OnConnected(byte[] buffer, int connectionId)
        {
            base.OnConnected(buffer, connectionId);
            // Both the connect and disconnect events re-arm the silent reconnect and clear
            // Blocked.
            _hotReconnection = true;
            _blocked = false;
        }

        protected override void OnDisconnected(byte[] buffer, int connectionId)
        {
            base.OnDisconnected(buffer, connectionId);
            _hotReconnection = true;
            _blocked = false;
        }

        protected override void OnError(NetworkError networkError, int connectionId)
        {
            base.OnError(networkError, connectionId);
                     
            // For example: an error triggers a reconnect, and a second error before OnConnected
            // shows the popup.
            if (_hotReconnection)
            {
                _hotReconnection = false;
                disconnect();
                connect();
            }

            else if (!_blocked)
            {
                showErrorPopup();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Write-only. Setting true stops later errors from opening the popup, until the next
        /// connect or disconnect event clears it.
        /// </summary>
        public bool Blocked
        {
            set
            {
                _blocked = value;
            }
        }

        public void showErrorPopup()
        {
            // cardplay or bidding, you will lose the game.
            if (NavigationManager.ActualScene == FenroTor.Scenes.SceneBridge.Bidding || NavigationManager.ActualScene == FenroTor.Scenes.SceneBridge.Cardplay || NavigationManager.ActualScene == FenroTor.Scenes.SceneBridge.MasterLobby)
            {
                // MasterLobby is handled the same way: the only button, Back, loads the Home
                // scene.
                PopupManager.Instance.showPopupCustomButtons(FenroTor.Localization.LocalizationManager.instance.GetTextValue("popup.Title.NotConnectMaster"), FenroTor.Localization.LocalizationManager.instance.GetTextValue("popup.Body.NotConnectMaster"), PopupType.Reconnect, new Dictionary<string[], PopupManager.execute>()
                {
                    {
                        new string[] { "Sprites/Common/Popups/btnPopUpCancel", FenroTor.Localization.LocalizationManager.instance.GetTextValue("popup.Button.Back").ToUpper() },
                        () => {
                            SceneManager.LoadScene(FenroTor.Scenes.Scenes.SceneData[FenroTor.Scenes.SceneBridge.Home].Name);
                        }
                    }
                }
                );
            }
            // in any other scene, just try to reconnect.
            else
            {              
                // Each entry pairs a sprite path and an upper-cased localized label with its
                // action.
                PopupManager.Instance.showPopupCustomButtons(FenroTor.Localization.LocalizationManager.instance.GetTextValue("popup.Title.NotConnectMaster"), FenroTor.Localization.LocalizationManager.instance.GetTextValue("popup.Body.NotConnectMaster"), PopupType.Reconnect, new Dictionary<string[], PopupManager.execute>()
                {
                    {
                        new string[] { "Sprites/Common/Popups/btnPopUpAccept", FenroTor.Localization.LocalizationManager.instance.GetTextValue("popup.Button.Reconnect").ToUpper() },
                        () => {
                            // Reconnects by hand, but the silent retry stays used up until
                            // OnConnected or OnDisconnected runs.
                            PopupManager.Instance.hidePopUp();
                            disconnect();
                            connect();
                        }
                    },
                    {
                        // cancel will close the popup
                        new string[] { "Sprites/Common/Popups/btnPopUpCancel", FenroTor.Localization.LocalizationManager.instance.GetTextValue("popup.Button.Dismiss").ToUpper() },
                        () => {
                            PopupManager.Instance.hidePopUp();
                        }
                    }
                }
                );
            }
        }
        protected override void sendToServer(string json)
        {
            byte error;
            // The buffer is replaced by the serialized bytes, and only their length is sent.
            byte[] buffer = new byte[1024];
            int len = 1024;
            // jsonStringWithUserId is [Serializable], which BinaryFormatter needs in order to
            // write it.
            jsonStringWithUserId json_uiserId = new jsonStringWithUserId();
            json_uiserId.userId = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
            json_uiserId.json = json;

            MemoryStream stream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(stream, json_uiserId);
            buffer = stream.ToArray();
            len = buffer.Length;

            // Sends on channel 0 over the host and connection held by ClientNetworking.
            NetworkTransport.Send(_hostId, _connectionId, 0, buffer, len, out error);
            NetworkError netError = (NetworkError)error;
            if (netError != NetworkError.Ok)
            {
                // A failed send goes through OnError, so it can start the silent reconnect or show
                // the popup.
                OnError(netError, _connectionId);
            }
            else
            {
                // Logs the JSON text, not the serialized bytes.
                Debug.Log(string.Format("[Network Layer] Sended '{0}' message to {1}:{2} with hostId: {3}, connectionId: {4},", json, _ip, _port, _hostId, _connectionId));
            }
        }

        #endregion

    }
}
