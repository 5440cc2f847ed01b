/*
 * On construction, subscribes to five notifications on the RPC listener. Each payload dictionary
 * becomes a chat, generic, time or deal message for NotificationsMasterManager, and
 * sendNotification sends the local user's chat message the other way. The constructor reads
 * UnetManager.RpcListener, which is set only between UnetManager.Connect and Disconnect.
 * removeNotifications unregisters the same five names and handler methods.
 */
using ZentaRa.UNET;
using ZentaRa.Client;
using System.Collections.Generic;
using UnityEngine;
using ZentaRa.ConnectionManager;

namespace ZentaRa
{
    public class MasterNotificationConnection
    {

        #region Constructor 
        public MasterNotificationConnection()
        {
            var listener = UnetManager.Instance.RpcListener;
            listener.addNotificationListener("chatNotification", new Unity_RPC.NotificationAction(chatNotification));
            listener.addNotificationListener("genericNotification", new Unity_RPC.NotificationAction(genericNotification));
            listener.addNotificationListener("timeNotification", new Unity_RPC.NotificationAction(timeNotification));
            listener.addNotificationListener("timerOver", new Unity_RPC.NotificationAction(timeOverNotification));
            listener.addNotificationListener("dealUploaded", new Unity_RPC.NotificationAction(dealUploadedNotification));

        }
        #endregion
        #region Public methods
        public void removeNotifications()
        {
            var listener = UnetManager.Instance.RpcListener;
            // Each new delegate wraps the same method on this instance, and C# delegate equality
            // treats it as equal to the one registered.
            listener.removeNotificationListener("chatNotification", new Unity_RPC.NotificationAction(chatNotification));
            listener.removeNotificationListener("genericNotification", new Unity_RPC.NotificationAction(genericNotification));
            listener.removeNotificationListener("timeNotification", new Unity_RPC.NotificationAction(timeNotification));
            listener.removeNotificationListener("timerOver", new Unity_RPC.NotificationAction(timeOverNotification));
            listener.removeNotificationListener("dealUploaded", new Unity_RPC.NotificationAction(dealUploadedNotification));
        }
        #endregion
        #region Private methods

        private void chatNotification(IDictionary<string, object> data)
        {
            try
            {
                // chatMessage is a message number: sendNotification sends it as a string, and it
                // is parsed back here.
                int chatMessage = int.Parse(data["chatMessage"].ToString());

                int idUser = int.Parse(data["idUser"].ToString());
                int idAvatar = int.Parse(data["avatar_id"].ToString());
                int masterpoints = int.Parse(data["masterpoints"].ToString());
                string userName = data["name"].ToString();
                string userSurname = data["surname"].ToString();

                string fullName = userName + " " + userSurname;
                NotificationsMasterManager.Instance.SetOpponentMessage(idAvatar, masterpoints, idUser, fullName, chatMessage);
            }
            catch
            {
                // A missing key or a non-numeric field drops the whole message, leaving only this
                // log.
                Debug.Log("Not a valid message");
            }
        }

        private void genericNotification(IDictionary<string, object> data)
        {
            // This is read outside the try, so a payload without a message key is not caught by
            // the fallback below.
            string message = data["message"].ToString();

            try
            {
                // If enemy is absent or not a Dictionary<string, object>, enemyData is null and
                // the next line throws. Control then reaches the fallback after the catch.
                Dictionary<string, object> enemyData = data["enemy"] as Dictionary<string, object>;

                int idEnemy     = int.Parse(enemyData["idUser"].ToString());
                int avatarEnemy = int.Parse(enemyData["avatar_id"].ToString());
                string name     = enemyData["name"].ToString();
                string surname  = enemyData["surname"].ToString();

                string fullName = name + " " + surname;

                NotificationsMasterManager.Instance.SetGenericMessageLabel(message, avatarEnemy, idEnemy, fullName);
                return;
            }
            catch { }

            // Fallback with no sender: both ids are -1 and the name is null.
            NotificationsMasterManager.Instance.SetGenericMessageLabel(message, -1, -1, null);
        }

        

        private void timeNotification(IDictionary<string, object> data)
        {
            int timeLeft = int.Parse(data["timeLeft"].ToString());

            // Only 1 and 5 produce a label; any other timeLeft is ignored.
            if (timeLeft == 1)
            {
                // Passes a localization key, while dealUploadedNotification localizes its text
                // itself before calling SetGenericMessage.
                NotificationsMasterManager.Instance.SetGenericMessageLabel("chat.message.1MinuteLeft", -1, -1, null);
            }
            else if (timeLeft == 5)
            {
                NotificationsMasterManager.Instance.SetGenericMessageLabel("chat.message.5MinutesLeft", -1, -1, null);
            }
        }

        private void timeOverNotification(IDictionary<string, object> data)
        {
            NotificationsMasterManager.Instance.SetGenericMessageLabel("chat.message.TimeOver", -1, -1, null);
        }

        private void dealUploadedNotification(IDictionary<string, object> data)
        {
            string statusGame = data["statusGame"].ToString();
            int userIdEnemy = int.Parse(data["idUser"].ToString());
            // An upload by the local user shows no message. A finished game also resets the
            // ranking cache and switches mmHelper to the API data connection.
            if (userIdEnemy == ConnectionHelper<UserHelper>.Instance.userInfo.UserID)
            {
                if (statusGame == "finish")
                {
                    mmHelper.Instance.resetRankingCache();
                    mmHelper.Instance.dataConnection = DataConnection.API;
                }
                return;
            }
            Dictionary<string, object> enemyData = data["enemy"] as Dictionary<string, object>;

            // idEnemy holds the value under idAvatar, not a user id; the user id comes from the
            // top-level idUser.
            int idEnemy = int.Parse(enemyData["idAvatar"].ToString());
            string name = enemyData["name"].ToString();
            string surname = enemyData["surname"].ToString();

            string fullName = name + " " + surname;

            int dealNumberPos = int.Parse(data["dealNumberPos"].ToString());
            // Builds "<name> <localized HasFinishedHand text> <dealNumberPos>.", so position 3
            // ends in " 3.". Only the first name goes into the text, and the full name is passed
            // separately.
            NotificationsMasterManager.Instance.SetGenericMessage(name + " " + FenroTor.Localization.LocalizationManager.instance.GetTextValue("chat.message.HasFinishedHand") + " " + dealNumberPos + ".", idEnemy, userIdEnemy, fullName);
        }

        #endregion
        #region Public methods 

        public void sendNotification(int chatMessage)
        {
            int idDeal = mmHelper.Instance.idDeal;
            int idGame = mmHelper.Instance.idGame;
            UserInfo userInfo = ConnectionHelper<UserHelper>.Instance.userInfo;

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The game and deal come from mmHelper's current values, and the sender's details from
            // ConnectionHelper's user info.
            parameters["idGame"] = idGame;
            parameters["idDeal"] = idDeal;
            parameters["idUser"] = userInfo.UserID;
            parameters["avatar_id"] = userInfo.AvatarID;
            parameters["masterpoints"] = userInfo.MasterPoints;
            parameters["name"] = userInfo.Name;
            parameters["surname"] = userInfo.Surname;
            parameters["chatMessage"] = chatMessage.ToString();

            UnetManager.Instance.client.sendNotification("notificationSend", parameters);
        }
        #endregion
    }
}
