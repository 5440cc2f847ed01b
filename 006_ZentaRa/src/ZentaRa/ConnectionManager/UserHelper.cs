/*
 * Keeps the session's one User object behind the ConnectionHelper singleton; for each server call
 * the work step calls User and stores the result in a local that the success step hands to the
 * caller. A log-in loads the data session and sets up the blitz, notifications and Master helpers
 * and the following list. userInfo is whatever User last holds and is reloaded only after
 * forceUpdateUserInfo; following is a local list refreshed at log-in and by getListFollowingAsync.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Client;
using ZentaRa.Model;

namespace ZentaRa.ConnectionManager
{
    /// <summary>
    /// The logged-in user: log-in, profile, avatar points, followers and sharing, each call run as a
    /// job of ConnectionManagerServer.
    /// </summary>
    public class UserHelper : ConnectionHelper<UserHelper>
    {
        /// <summary>
        /// How many players getTopBandits asks for.
        /// </summary>
        private const int numTopBandits = 100;

        public User User { get; private set; }

        public UserInfo userInfo { get { return User.getInfo(); } }

        /// <summary>
        /// Replaced at log-in and by getListFollowingAsync; followUser and unFollowUser change only
        /// the server, not this list.
        /// </summary>
        public List<Follower> following = new List<Follower>();

        /// <summary>
        /// Set by forceUpdateUserInfo and cleared by getUserInfo after a reload.
        /// </summary>
        private bool userInfoStale;

        protected UserHelper()
        {
            // The User object is created once here and kept across log-outs and log-ins.
            User = new User();
        }

        public void LogIn(string nick, string password, bool rememberPass, SuccessConnection onSuccess, ErrorConnection onError)
        {
            // The nickname, password and auto-login choice are stored only in the success step, so
            // a failed log-in leaves the saved credentials as they were; the Facebook and Google
            // log-ins store nothing.
            logInJob("log in", () => User.LoginAsync(nick, password, DataStorage.bundleVersion), () =>
            {
                DataStorage.appInit.Nck = nick;
                DataStorage.appInit.Password = password;
                DataStorage.appInit.AutoLogIn = rememberPass;
                DataStorage.saveAppInit();
                onSuccess();
            }, onError);
        }

        public void LogInFacebook(string token, SuccessConnection onSuccess, ErrorConnection onError)
        {
            logInJob("log in facebook", () => User.FacebookLoginAsync(token, DataStorage.bundleVersion), onSuccess, onError);
        }

        public void LogInGoogle(string code, SuccessConnection onSuccess, ErrorConnection onError)
        {
            // Besides the code it sends Unity's device model and operating system, with empty
            // strings in the other two places.
            logInJob("log in google", () => User.GoogleLogin(code, string.Empty, UnityEngine.SystemInfo.deviceModel, string.Empty, UnityEngine.SystemInfo.operatingSystem), onSuccess, onError);
        }

        /// <summary>
        /// After the server accepts the log-in, the user's data session is read and the blitz,
        /// notifications and Master helpers are set up for the user; then the user's settings.
        /// </summary>
        private void logInJob(string name, executeCode logIn, SuccessConnection onSuccess, ErrorConnection onError)
        {
            // Steps run in order: if logIn throws, IsLoggedIn is not set and nothing after it
            // runs. The success step follows the whole work step, so Master, the UNET connection
            // and the settings are set up only once the session, blitz, notifications and
            // following list are loaded.
            ConnectionManagerServer.Manager.addConnection(name, () =>
            {
                logIn();
                DataStorage.IsLoggedIn = true;
                DataStorage.loadDataSession();
                ConnectionHelper<BlitzHelper>.Instance.setUpBlitzSync(User);
                ConnectionHelper<NotificationsHelper>.Instance.setUpNotifications(User);
                following = User.getListFollowing();
            }, () =>
            {
                Singleton<mmHelper>.Instance.setUpMaster(User);
                ZentaRa.UNET.UnetManager.Instance.Connect();
                DataStorage.loadGameSettings();
                DataStorage.loadSystemSettings();
                onSuccess();
            }, onError);
        }

        public void LogOut()
        {
            // Runs at once, not as a job, and only the blitz helper is reset here.
            User.logOut();
            ConnectionHelper<BlitzHelper>.Instance.resetBlitz();
            DataStorage.IsLoggedIn = false;
        }

        /// <summary>
        /// The user's info as last read; after forceUpdateUserInfo, read again from the server.
        /// </summary>
        public void getUserInfo(Action<UserInfo> onSuccess, ErrorConnection onError)
        {
            // The flag is cleared only after ReloadData returns, so if it throws the next call
            // tries again; without the flag ReloadData is not called.
            ConnectionManagerServer.Manager.addConnection("get user info", () => { if (userInfoStale) User.ReloadData(); userInfoStale = false; }, () => onSuccess(userInfo), onError);
        }

        public void forceUpdateUserInfo()
        {
            userInfoStale = true;
        }

        public void getUserInfoById(int idUser, Action<UserInfo> onSuccess, ErrorConnection onError)
        {
            UserInfo info = null;
            ConnectionManagerServer.Manager.addConnection("get user info by id", () => { info = User.getUserInfoByIDAsync(idUser); }, () => onSuccess(info), onError);
        }

        public void updateUserInfo(UserInfo info, SuccessConnection onSuccess, ErrorConnection onError)
        {
            ConnectionManagerServer.Manager.addConnection("update user info", () => User.editUser(info), onSuccess, onError);
        }

        public void updateBandit(int idAvatar, SuccessConnection onSuccess, ErrorConnection onError)
        {
            // The avatar id is set on the info taken from userInfo and the whole info is sent
            // through updateUserInfo; null callbacks become empty delegates.
            UserInfo info = userInfo;
            info.AvatarID = idAvatar;
            updateUserInfo(info, onSuccess ?? delegate { }, onError ?? delegate { });
        }

        public Dictionary<Avatar, int> GetAvatarScore()
        {
            // Calls User directly, outside any job.
            return User.getAvatarScore();
        }

        public void getListFollowingAsync(Action<List<Follower>> onSuccess, ErrorConnection onError)
        {
            List<Follower> list = null;
            // The following field is replaced only when the load succeeds.
            ConnectionManagerServer.Manager.addConnection("get following", () => { list = User.getListFollowing(); }, () => { following = list; onSuccess(list); }, onError);
        }

        public void getListFollowersAsync(Action<List<Follower>> onSuccess, ErrorConnection onError)
        {
            List<Follower> list = null;
            ConnectionManagerServer.Manager.addConnection("get followers", () => { list = User.getListFollower(); }, () => onSuccess(list), onError);
        }

        public void getListSuggestedFollowingsAsync(Action<List<Follower>> onSuccess, ErrorConnection onError)
        {
            List<Follower> list = null;
            ConnectionManagerServer.Manager.addConnection("get suggested", () => { list = User.getSuggestedFollowings(); }, () => onSuccess(list), onError);
        }

        public void followUser(int idUser, SuccessConnection onSuccess, ErrorConnection onError)
        {
            ConnectionManagerServer.Manager.addConnection("follow user", () => User.followUser(idUser), onSuccess, onError);
        }

        public void unFollowUser(int idUser, SuccessConnection onSuccess, ErrorConnection onError)
        {
            ConnectionManagerServer.Manager.addConnection("unfollow user", () => User.unfollowUser(idUser), onSuccess, onError);
        }

        public void getTopBandits(Action<List<UserInfo>> onSuccess, ErrorConnection onError)
        {
            List<UserInfo> list = null;
            ConnectionManagerServer.Manager.addConnection("get top bandits", () => { list = User.getTopBandits(numTopBandits); }, () => onSuccess(list), onError);
        }

        public void ShareFacebook(SuccessConnection onSuccess, ErrorConnection onError)
        {
            ConnectionManagerServer.Manager.addConnection("share facebook", () => User.shareFacebook(), onSuccess, onError);
        }

        public void InviteFacebook(SuccessConnection onSuccess, ErrorConnection onError)
        {
            ConnectionManagerServer.Manager.addConnection("invite facebook", () => User.inviteFriendsFacebook(), onSuccess, onError);
        }
    }
}
