/*
 * Singleton that owns the single UnetClient and the RPCHandler that serves as its listener.
 * Connect builds both and registers an answer to sendUserData requests, and FixedUpdate pumps the
 * client. Disconnect drops both, so client and RpcListener stay null until the next Connect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity_RPC;
using ZentaRa.ConnectionManager;

namespace ZentaRa.UNET
{
    public class UnetManager : Singleton<UnetManager>
    {
        #region Fields
        UnetClient _client;
        IRPCListener _rpcListener;

        #endregion

        public IRPCListener RpcListener
        {
            get
            {
                return _rpcListener;
            }
        }

        public UnetClient client
        {
            get
            {
                return _client;
            }
        }

        public bool isConnected
        {
            get
            {
                return _client != null && _client.isConnected;
            }
        }

        void FixedUpdate()
        {
            // Polling runs at the fixed timestep and stops while no client exists.
            if (_client == null)
                return;
            _client.Update();
        }
        #region Public methods
        public void Connect()
        {
            // The same RPCHandler is passed to the parser and exposed as RpcListener.
            RPCHandler rpcHandler = new RPCHandler();
            RPCParser parser = new RPCParser(rpcHandler);

            _rpcListener = rpcHandler;
            _client = new UnetClient(parser, rpcHandler);

            client.connect();  
            rpcHandler.addRequestListener("sendUserData", responseUserData);
        }

        public void Disconnect()
        {
            // Needs a prior Connect; with no client this throws.
            _client.disconnect();  
            _rpcListener = null;
            _client = null;
        }
        public void ResetConnection()
        {
            Disconnect();
            Connect();
        }
        #endregion


        #region Private method


        private object responseUserData(IDictionary<string, object> param)
        {
            string name = ConnectionHelper<UserHelper>.Instance.userInfo.Name;
            Dictionary<string, object> d = new Dictionary<string, object>();
            // Replies with the user id only.
            d["userId"] = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
            return d;
        }
        #endregion
    }
}
