/*
 * Runs a given callback each time the RPC listener delivers a timerOver notification, from
 * construction until removeListener unregisters the handler. Constructing one needs
 * UnetManager.RpcListener to be set.
 */
using ZentaRa.UNET;
using System;
using System.Collections;
using System.Collections.Generic;
using Unity_RPC;

namespace ZentaRa
{
    public class TimeOverListener
    {

        #region Fields
        private Action _onTimeOver;
        #endregion

        #region Constructor
        public TimeOverListener(Action onTimeOver)
        {
            _onTimeOver = onTimeOver;

            var listener = UnetManager.Instance.RpcListener;
            // Passed as a method group, so the conversion in removeListener equals this one.
            listener.addNotificationListener("timerOver", handleGameTimerOverNotification);

        }
        #endregion
        #region Private methods
        private void handleGameTimerOverNotification(IDictionary<string, object> param)
        {
            // The notification's payload is ignored.
            _onTimeOver();
        }
        #endregion

        #region Public methods
        public void removeListener()
        {
            IRPCListener listener = UnetManager.Instance.RpcListener;
            listener.removeNotificationListener("timerOver", handleGameTimerOverNotification);

        }
        #endregion

    }
}
