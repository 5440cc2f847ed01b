/*
 * Represents a signed-in player: it holds the access tokens, the profile, bidding preferences and
 * avatar scores, and passes itself or its token to APIZentaRa for each server request. Every login
 * method first replaces auth, then calls loadLoginData for avatar scores and preferences, then
 * ReloadData for the profile, so each fetch uses the new token. Methods whose names end in Async
 * still run to completion before returning. Logging out calls resetUser, which empties all cached
 * state, including the games list that newGame and getGame fill.
 */
using ZentaRa.Model;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Bidding;
using ZentaRa.Play;

namespace ZentaRa.Client
{
    public class User
    {
        /// <summary>
        /// Parsed profile; null until a login or ReloadData runs, and null again after logOut.
        /// </summary>
        UserInfo info;
        public List<Game> games;
        public List<User> friends;
        /// <summary>
        /// Raw JSON of the last profile fetched by loadUserInfoAync; the Facebook and Google logins
        /// parse their own fetch without updating it.
        /// </summary>
        JObject infoJson;
        Dictionary<Preferences, int> prefDic;
        /// <summary>
        /// Cache of avatar scores, fetched only while the map is empty.
        /// </summary>
        Dictionary<Avatar, int> avatarScore;
        /// <summary>
        /// The null initializer is replaced by resetUser in the constructor, so auth starts as a
        /// default Auth.
        /// </summary>
        Auth auth = null;

        /// <summary>
        /// It resets user info. It is called from constructor, this is why we need to pull out all overridable calls.
        /// </summary>
        public void resetUser() {
            // After a reset, auth is a default Auth rather than null, while info and infoJson stay
            // null until the next load.
            this.games = new List<Game>();
            this.friends = new List<User>();
            this.auth = new Auth();
            this.info = null;
            this.prefDic = new Dictionary<Preferences, int>();
            this.avatarScore = new Dictionary<Avatar, int>();
            this.infoJson = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZentaRa.Client.User"/> class.
        /// </summary>
        public User() {
            resetUser();
        }

        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <returns> <see cref="UserInfo" />. </returns>
        public UserInfo getInfo() {
            return info;
        }

        /// <summary>
        /// Refreshes only the profile; preferences and avatar scores are loaded by the login
        /// methods.
        /// </summary>
        public void ReloadData () {
            loadUserInfoAync();
        }

        /// <summary>
        /// Both calls read this user's auth, so they must run after auth has been set.
        /// </summary>
        void loadLoginData() {
            loadAvatarScoreAsync();
            loadPreferencesAsync();
        }

        void loadUserInfoAync() {
            // Needs a valid auth.AccessToken; the raw JSON is kept alongside the parsed result.
            infoJson = APIZentaRa.userInfo(auth.AccessToken);
            info = JsonParser.parseUserInfo(infoJson);
        }

        /// <summary>
        /// Loads the avatar score async.
        /// </summary>
        public void loadAvatarScoreAsync() {
            // Skips the fetch when scores are already cached. logOut empties the map, so the next
            // login fetches again, as does any call after the server returned an empty map.
            if (this.avatarScore.Count == 0) {
                avatarScore = APIZentaRa.getAvatarPoints(this);
            }
        }

        public void loadPreferencesAsync() {
            // Any failure while fetching or parsing is swallowed so login can continue; if it
            // happens before the assignment, prefDic keeps its previous value.
            try {
                JObject jsonPrefs = APIZentaRa.loadPreferences(this);
                // The BidSystemPref entry is turned back into text and parsed again as a JObject
                // before conversion; a missing entry throws and lands in the outer catch.
                this.prefDic = JsonParser.JsonToBidSysPref(JObject.Parse(jsonPrefs["BidSystemPref"].ToString()));

                // An unknown or missing system name falls back to BanditSystem rather than aborting
                // the load.
                try {
                    BidSystemPreferences.Instance.System = (SystemsBidding)System.Enum.Parse(typeof(SystemsBidding), jsonPrefs["BidSystem"].ToString());
                }
                catch {
                    BidSystemPreferences.Instance.System = SystemsBidding.BanditSystem;
                }

                // The singleton receives the bidding system first, then the parsed preference map.
                BidSystemPreferences.Instance.loadPrefences(this.prefDic);

            }
            catch {
                
            }
        }

        public UserInfo getUserInfoByIDAsync(int id) {
            // Fetches another user's profile with this user's token; unlike loadUserInfoAync, it
            // caches nothing.
            return JsonParser.parseUserInfo(APIZentaRa.userInfo(auth.AccessToken, id));
        }

        public ServerResponse followUser(int idUser) {
            return APIZentaRa.addFollower(idUser, this);
        }

        public ServerResponse unfollowUser(int idUser) {
            return APIZentaRa.removeFollower(idUser, this);
        }

        public List<Follower> getListFollowing() {
            return APIZentaRa.getFollowings(this);
        }

        public List<Follower> getListFollower() {
            return APIZentaRa.getFollowers(this);
        }

        public List<Follower> getSuggestedFollowings() {
            return APIZentaRa.suggestFollowing(this);
        }


        public Auth Auth {
            get {
                return this.auth;
            }
        }

        /// <summary>
        /// NewGame from game type
        /// </summary>
        /// <returns> <see cref="Game" />. </returns>
        /// <param name="gameType">Game type</param>
        public Game newGame(GameType gameType) {
            return newGame(gameType, true);
        }

        /// <summary>
        /// NewGame from game type, loading deals or not.
        /// </summary>
        /// <returns> <see cref="Game" />. </returns>
        /// <param name="gameType">Game type</param>
        /// <param name="loadDeals">If set to <c>true</c> we load all deals.</param>
        public Game newGame(GameType gameType, bool loadDeals) {
            // Each new game stays in games until logOut clears the list.
            Game game = new Game(gameType, this, loadDeals);
            games.Add(game);
            return game;
        }

        /// <summary>
        /// Gets the game.
        /// </summary>
        /// <returns> <see cref="Game" />. </returns>
        /// <param name="idGame">Id game.</param>
        public Game getGame(int idGame) {
            // Asking for the same id twice adds two separate Game objects to games.
            Game game = new Game(idGame, this);
            games.Add(game);
            return game;
        }

        public Master getMasterGame(int idGame) {
            // Masters, unlike games, are not added to any list kept by this user.
            return new Master(idGame, this);
        }

        public Master getMasterForUser(int idGame, int idUser) {
            return new Master(idGame, idUser, this);
        }

        public void LoginAsync (string nickname, string password, string appVersion, string deviceID = "") {
            // The parsed auth replaces the current one before the follow-up loads, which all send
            // the new token.
            auth = JsonParser.parseAuth(APIZentaRa.loginUser(nickname, password, appVersion, deviceID));
            loadLoginData();
            ReloadData();
        }

        public void LoginTokenAsync (string accessToken, string refreshToken) {
            // Builds auth straight from stored tokens with no login request; the loads that follow
            // are the first calls to use them.
            this.auth = new Auth(accessToken, refreshToken);
            loadLoginData();
            ReloadData();
        }

        public void FacebookLoginAsync(string FBToken, string appVersion, string deviceID = "")
        {
            auth = JsonParser.parseAuth(APIZentaRa.loginFBUser(FBToken, appVersion, deviceID));
            info = JsonParser.parseUserInfo(APIZentaRa.userInfo(auth.AccessToken));
            loadLoginData();
            ReloadData();
        }

        public void GoogleLogin(string googleToken, string device, string deviceModel, string devicePush, string os)
        {         
            this.auth = JsonParser.parseAuth(APIZentaRa.loginGoogleUser(googleToken, device, deviceModel, devicePush, os));
            info = JsonParser.parseUserInfo(APIZentaRa.userInfo(auth.AccessToken));
            loadLoginData();
            ReloadData();
        }

        public void logOut() {
            // Clears tokens and cached data without any server call.
            resetUser();
        }

        /// <summary>
        /// Static, so an account can be created without a logged-in user.
        /// </summary>
        public static ServerResponse createUser(string email, string password, string nickname, string name, string surname) {
            return  APIZentaRa.createUser(email, password, nickname, name, surname);
        }

        public ServerResponse editUser (UserInfo userInfo)
        {
            // The profile is fetched again after the update, so getInfo shows what the server
            // stored rather than the submitted object.
            ServerResponse resp = APIZentaRa.updateUserInfo(userInfo, auth.AccessToken);
            info = JsonParser.parseUserInfo(APIZentaRa.userInfo(auth.AccessToken));
            return resp;
        }

        public ServerResponse editUserAsync (UserInfo userInfo) {            
            // Same steps as editUser, and it also finishes before returning.
            ServerResponse resp = APIZentaRa.updateUserInfo(userInfo, auth.AccessToken);
            info = JsonParser.parseUserInfo(APIZentaRa.userInfo(auth.AccessToken));
            return resp;
        }

        /// <summary>
        /// Gets the preferences dictionary as HashMap
        /// </summary>
        /// <value>The preferences dictionary.</value>
        public Dictionary<Preferences, int> PrefDic {
            get { return this.prefDic; }
        }

        public ServerResponse sendSystemPref () {
            // The JSON comes from JsonParser.bidSystemPrefToJson(), which takes no arguments, so
            // prefDic is not read here.
            return APIZentaRa.editPreferences(JsonParser.bidSystemPrefToJson(), this);
        }

        /// <summary>
        /// Rememberpasswords an email.
        /// </summary>
        /// <returns> <see cref="ServerResponse" />. </returns>
        /// <param name="email">Email.</param>
        public static ServerResponse rememberPassword (string email) {            
            // Static; needs only the email, not a login.
            ServerResponse resp = APIZentaRa.rememberPW(email);
            return resp;
        }

        

        /// <summary>
        /// Gets all notifications.
        /// </summary>
        /// <returns> <see cref="List{Notification}" />. </returns>
        public List<Notification> getAllNotifications () {            
            List<Notification> notifications = APIZentaRa.getNotifications(this);
            return notifications;
        }

        /// <summary>
        /// Makes the purchase.
        /// </summary>
        /// <returns> <see cref="ServerResponse" />. </returns>
        /// <param name="purchaseToken">Purchase token.</param>
        /// <param name="store">Store.</param>
        /// <param name="product">Product.</param>
        /// <param name="userAmazon">User amazon.</param>
        public ServerResponse makePurchase ( string purchaseToken, Store store, string product = null, string userAmazon = null) {            
            ServerResponse response = APIZentaRa.makePurchase(purchaseToken, store, this, product, userAmazon);
            return response;
        }
        
        public ServerResponse purchaseLesson(Store store, string product = null, string purchaseToken = null, string userAmazon = null) {            
            ServerResponse response = APIZentaRa.purchaseLesson(store, this, product, purchaseToken, userAmazon);
            return response;
        }

        public Dictionary<Avatar, int> getAvatarScore () {
            return this.avatarScore;
        }

        public Deal getDealOfUser (int idDeal, int idUser) {
            return APIZentaRa.getDealOfUserByID(idDeal, idUser, this);
        }
        /// <summary>
        /// Testers always have BanditTester; otherwise the points must strictly exceed the stored score,
        /// and an avatar missing from the map throws KeyNotFoundException.
        /// </summary>
        public bool isUnblock (Avatar avatarUnblock, int BP) {
            if (avatarUnblock == Avatar.BanditTester && getInfo().IsTester) {
                return true;
            }
            // With a stored score of 100, BP 100 returns false and BP 101 returns true.
            if (BP > getAvatarScore()[avatarUnblock]) {
                return true;   
            }
            return false;
        }

        public List<PromoCode> getPromoCodes() {
            return APIZentaRa.getPromoCodes(this);
        }

        public ServerResponse redeemCode(string code) {
            return APIZentaRa.redeemCode(code, this);
        }

        public ServerResponse shareFacebook() {
            return APIZentaRa.postShareFacebook(this);
        }

        public ServerResponse inviteFriendsFacebook() {
            return APIZentaRa.postFacebookInviteFriends(this);
        }

        public ServerResponse inviteFriend(string email) {
            return APIZentaRa.inviteFriend(email, this);
        }

        public List<UserInfo> getTopBandits(int numTop) {
            return APIZentaRa.getTopBandits(this, numTop);
        }

        public List<Professor> getProfessorsLessons(Lang language = Lang.en, Store os = Store.none) {
            return APIZentaRa.getProfessorsLessons(this, language, os);
        }

        public List<AssetBundleBB> getAssetBundlesBB() {
            return APIZentaRa.getAssetBundlesBB(this);
        }

        public override bool Equals (object obj)
        {
            // Because runtime types are compared, a subclass instance never equals a plain User.
            if (obj == null || this.GetType () != obj.GetType ()) {
                return false;
            }

            User user = (User)obj;
            // Identity is the profile UserID, so both users need a loaded profile; getInfo()
            // returns null before login and after logOut.
            return this.getInfo ().UserID == user.getInfo ().UserID;
        }

        public override int GetHashCode ()
        {
            // The hash depends only on UserID, which matches Equals. For UserID 10: 32 + 10 = 42,
            // and 42 XOR 4 = 46. With unchecked, an ID near int.MaxValue wraps around instead of
            // throwing.
            unchecked {
                int hash = 32;
                hash += this.getInfo().UserID;
                hash ^= 4;
                return hash;
            }
        }
    }
}
