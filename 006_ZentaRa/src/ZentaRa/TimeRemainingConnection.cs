/*
 * Asks for a game's remaining time. The constructor registers a timeLeft response listener,
 * getTimeLeft stores the callback and sends the request, and readTimeUnet converts the reply to
 * int and calls the callback.
 */
using ZentaRa.UNET;
using System;
using System.Collections;
using System.Collections.Generic;
using Unity_RPC;

namespace ZentaRa
{
    public class TimeRemainingConnection
    {

        #region Fields
        private IRPCListener _listener;
        #endregion


        #region Constructor
        public TimeRemainingConnection()
        {
            _listener = UnetManager.Instance.RpcListener;
            _listener.addResponseListener("timeLeft", readTimeUnet, errorTimeUnet);
        }
        #endregion

        #region Fields
        Action<int> onTimeReceived;
        #endregion

        #region Public methods
        public void getTimeLeft(int idGame, Action<int> callback)
        {
            // Only the latest callback is kept, so a reply to an earlier request also goes to it.
            onTimeReceived = callback;

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("idGame", idGame);
            UnetManager.Instance.client.sendRequest("timeLeft", "timeLeft", parameters);
        }
        #endregion

        #region Private methods
        private void readTimeUnet(object timeObj)
        {
            // Convert.ToInt32 accepts a boxed long 300 and the string "300" alike.
            int timeLeft = Convert.ToInt32(timeObj);

            if (onTimeReceived != null)
            {
                onTimeReceived(timeLeft);
            }

        }

        /// <summary>
        /// Error responses are dropped, and the stored callback is not called for them.
        /// </summary>
        private void errorTimeUnet(int code, string errorMessage, IDictionary<string, object> errorData)
        {
        }
        #endregion
    }
}
