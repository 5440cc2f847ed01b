/*
 * Wraps the game server's HTTP interface in static calls. Each call builds a parameter dictionary
 * and a header dictionary, sends them through APICall's GET, POST or PUT to ServerURL plus a
 * resource path, and turns the reply into Newtonsoft JSON or into model objects via JsonParser and
 * the model constructors. The only shared state is ServerURL, which every call reads.
 * Authenticated calls take a User and send its Auth.AccessToken as a bearer token, so that token
 * must already be set. The auth methods only return the server's raw JSON and store nothing. An
 * optional deviceID is sent as "device" only when it is not the empty string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Mail;
using ZentaRa.Model;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Net;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;


namespace ZentaRa.Client
{
    public static class APIZentaRa
    {
        /// <summary>
        /// Address of the game server, read by every call below. The environment variable
        /// ZENTARA_SERVER_URL, or setting this before the first call, points the client at another
        /// server, e.g. one on this machine.
        /// </summary>
        public static String ServerURL { get; set; } = Environment.GetEnvironmentVariable("ZENTARA_SERVER_URL") ?? "http://api.zentara.example";

        #region GAMES
        /// <summary>
        /// Returns the raw deal JSON. If the reply is a JSON array, its first element is used;
        /// otherwise the reply is read as a single object. Any failure on the array path falls back
        /// to parsing the whole reply as one object: the reply is not an array, the array is empty,
        /// or its first element is not an object. If that parse also fails, the exception reaches
        /// the caller.
        /// </summary>
        public static JObject getDealInfo(int id, User user, String deviceID="")
        {
            Dictionary<String, Object> data = new Dictionary<string, object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("id", id);
            // An empty deviceID leaves the "device" key out entirely rather than sending an empty
            // value. Every method below follows the same rule.
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            // The token goes under the header name "Authentication" with a "Bearer " prefix. user
            // and user.Auth must be non-null, or this line throws before any request is made.
            header.Add("Authentication","Bearer " + user.Auth.AccessToken);
            String answer = APICall.GET(ServerURL + "/deal", data, header);
            JObject response;
            try
            {
                JArray jsonArray = JArray.Parse(answer);
                response = (JObject)jsonArray[0];
            }
            catch
            {
                response=JObject.Parse(answer);
            }
            return response;
        }

        /// <summary>
        /// This overload is chosen when a bool is passed third. It accepts either an array reply or
        /// a single object, like getDealInfo. Any failure is printed to the console and turns into
        /// a null result, so callers must check for null. That includes the request itself, both
        /// parses and the Deal constructor.
        /// </summary>
        public static Deal getDealByID(Int32 ID, User user,bool encrypted, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<string, object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("id", ID);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            // The flag is sent as the integer 1 or 0, not as a JSON boolean.
            data.Add("encrypted", encrypted ? 1 : 0);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            try
            {
                String answer = APICall.GET(ServerURL + "/deal", data, header);
                JObject dealJSON;
                try
                {
                    JArray jsonArray = JArray.Parse(answer);
                    dealJSON = (JObject)jsonArray[0];
                }
                catch
                {
                    dealJSON = JObject.Parse(answer);
                }
                // The third Deal argument is true here and in the other single-deal getters;
                // getDeals passes false.
                Deal deal = new Deal(dealJSON, user,true);
                return deal;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }
        /// <summary>
        /// This overload sends no "encrypted" key at all. Unlike the overload above, it accepts
        /// only an array reply. A single-object reply fails the JArray parse and, like any other
        /// error, is printed and gives null.
        /// </summary>
        public static Deal getDealByID(Int32 ID, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<string, object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("id", ID);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            try
            {
                String answer = APICall.GET(ServerURL + "/deal", data, header);
                JArray jsonArray = JArray.Parse(answer);
                JObject dealJSON = (JObject)jsonArray[0];
                Deal deal = new Deal(dealJSON, user, true);
                return deal;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same request and parsing as getDealInfo's fallback pattern, with "id_user" added to name
        /// another user's deal while authenticating as the given user. It accepts an array or
        /// object reply and returns null on any failure.
        /// </summary>
        public static Deal getDealOfUserByID(Int32 ID, int idUser, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<string, object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("id", ID);
            data.Add("id_user", idUser);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            try
            {
                String answer = APICall.GET(ServerURL + "/deal", data, header);
                JObject dealJSON;
                try
                {
                    JArray jsonArray = JArray.Parse(answer);
                    dealJSON = (JObject)jsonArray[0];
                }
                catch
                {
                    dealJSON = JObject.Parse(answer);
                }                
                Deal deal = new Deal(dealJSON, user, true);
                return deal;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Posts a new game of the given type and returns its ID from "id_game". The request and
        /// the JSON parse sit outside the try, so network errors and non-JSON replies propagate.
        /// When the reply lacks a usable "id_game", the reply is handed to ServerResponse and, if
        /// that returns, the result is -1.
        /// </summary>
        public static int createGame(GameType gameType, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<string, object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            // For an int-based enum, GetHashCode equals the member's underlying value, so a member
            // with value 2 is sent as 2.
            data.Add("gametype", gameType.GetHashCode());
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            String answer = APICall.POST(ServerURL + "/game", data, header);
            JObject response = JObject.Parse(answer);
            try
            {
                int gameId = (int)response["id_game"];
                return gameId;
            }
            catch
            {
                ServerResponse serverResponse = new ServerResponse(response);
            }
            return -1;
        }

        /// <summary>
        /// Asks /game for a league by including the "leagues" key; the value 0 carries no meaning
        /// in this code. It returns "id_game" and copies "join" into isJoined. The reply is first
        /// read as an array, and its first element is used.
        /// </summary>
        public static int getLeagueAvailable(User user, out bool isJoined, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<string, object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("leagues", 0);

            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            try
            {
                String answer = APICall.GET(ServerURL + "/game", data, header);
                JArray jsonArray = JArray.Parse(answer);
                JObject response = (JObject)jsonArray[0];
                int gameId = (int)response["id_game"];
                isJoined = (Boolean)response["join"];
                return gameId;
            }
            catch
            {
                // The catch sends the same GET a second time and reads this new reply as a single
                // object; any failure here propagates. Both paths assign isJoined before
                // returning, as the out parameter requires.
                String answer = APICall.GET(ServerURL + "/game", data, header);
                JObject response = JObject.Parse(answer);
                int gameId = (int)response["id_game"];
                isJoined = (Boolean)response["join"];
                return gameId;
            }
        }

        /// <summary>
        /// Same two-request flow as getLeagueAvailable, but the request is flagged with
        /// "minibridge" instead of "leagues".
        /// </summary>
        public static int getMiniLeagueAvailable(User user, out bool isJoined, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<string, object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("minibridge", 0);

            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            try
            {
                String answer = APICall.GET(ServerURL + "/game", data, header);
                JArray jsonArray = JArray.Parse(answer);
                JObject response = (JObject)jsonArray[0];
                int gameId = (int)response["id_game"];
                isJoined = (Boolean)response["join"];
                return gameId;
            }
            catch
            {
                String answer = APICall.GET(ServerURL + "/game", data, header);
                JObject response = JObject.Parse(answer);
                int gameId = (int)response["id_game"];
                isJoined = (Boolean)response["join"];
                return gameId;
            }
        }

        /// <summary>
        /// Lists the deals of a game as a raw JSON array. A reply that is not an array yields an
        /// empty JArray rather than an error, so only a failure of the request itself reaches the
        /// retry below.
        /// </summary>
        public static JArray getDealsOfGame(int gameID, User user, int window= 20, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<String, String>();

            data.Add("id_game", gameID);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            String answer;
            try
            {
                answer = APICall.GET(ServerURL + "/deal", data, header);
                JArray response;
                try
                {
                    response = JArray.Parse(answer);
                }
                catch
                {
                    // Manage error... no corresponding json
                    response = new JArray();
                }
                return response;    
            }
            catch (Exception e)
            {
                // window is never sent; it acts only as a retry counter that doubles after each
                // failed request. The call throws TimeoutException once the request at 160 fails:
                // from the default 20 that means 20, 40, 80, 160, four requests in all. The
                // recursion ends this way only for a start value that reaches exactly 160 by
                // doubling.
                if (window == 160)
                {
                    throw new System.TimeoutException("El servidor no responde: " + e.ToString());
                }
                else
                {
                    // Retries pass String.Empty, so they go out without the "device" parameter.
                    return getDealsOfGame(gameID, user, window * 2,String.Empty);
                }
            }            
        }

        /// <summary>
        /// Same as getDealsOfGame with "id_user" added. Non-array replies also become an empty
        /// array, and the doubling retry likewise ends with TimeoutException after the request at
        /// window 160 fails.
        /// </summary>
        public static JArray getDealsOfGameForUser(int gameID,int idUser, User user, int window = 20, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<String, String>();

            data.Add("id_game", gameID);
            data.Add("id_user", idUser);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            String answer;
            try
            {
                answer = APICall.GET(ServerURL + "/deal", data, header);
                JArray response;
                try
                {
                    response = JArray.Parse(answer);
                }
                catch
                {
                    // Manage error... no corresponding json
                    response = new JArray();
                }
                return response;
            }
            catch (Exception e)
            {
                if (window == 160)
                {
                    throw new System.TimeoutException("El servidor no responde: " + e.ToString());
                }
                else
                {
                    return getDealsOfGameForUser(gameID, idUser, user, window * 2, String.Empty);
                }
            }
        }

        /// <summary>
        /// Requests only new deals of a game. "onlynew" is always sent and "more" only when more is
        /// true, both with value 0, so only their presence varies. Request errors propagate; there
        /// is no retry here. A non-array reply is parsed as an object and handed to ServerResponse,
        /// and if that returns, the result is null.
        /// </summary>
        public static JArray getOnlyNewDeal(Boolean more,int gameID, User user, int window = 20, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<String, String>();

            data.Add("id_game", gameID);
            data.Add("onlynew", 0);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);            
            if (more)
                data.Add("more", 0);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            String answer = APICall.GET(ServerURL + "/deal", data, header);
            try
            {
                JArray response = JArray.Parse(answer);
                return response;
            }
            catch
            {
                ServerResponse response = new ServerResponse(JObject.Parse(answer));
            }
            return null;
        }

        /// <summary>
        /// Fetches numDeals deals in one request and builds each with the Deal flag set to false,
        /// keeping server order. An empty array gives an empty list. A non-array reply, or an
        /// element that is not an object, throws.
        /// </summary>
        public static List<Deal> getDeals(int numDeals, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<string, object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("number", numDeals);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            String answer = APICall.GET(ServerURL + "/deal", data, header);

            JArray jsonArray = JArray.Parse(answer);
            
            List<Deal> result = new List<Deal>();
            foreach (JObject answerDeal in jsonArray)
            {
                Deal deal = new Deal(answerDeal,user,false);
                result.Add(deal);
            }
            return result;
        }
        #endregion

        #region NOTIFICATIONS 
        /// <summary>
        /// "unread" is sent as the string "true". One Notification is built per array element, in
        /// the order the server returns them; a non-array reply throws.
        /// </summary>
        public static List<Notification> getNotifications(User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("unread", "true");
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);

            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            String answer = APICall.GET(ServerURL + "/notifications", data, header);
            JArray jsonArray = JArray.Parse(answer);
            
            List<Notification> response=new List<Notification>();
            foreach (JObject notification in jsonArray)
            {
                Notification not = new Notification(notification, user);
                response.Add(not);
            }
            return response;
        }

        /// <summary>
        /// APICall.PUT already returns a ServerResponse, so no wrapping is needed here, unlike the
        /// POST-based methods.
        /// </summary>
        public static ServerResponse readNotification(int notificationID, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("id", notificationID);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            return APICall.PUT(ServerURL + "/notifications", data, header);
        }
        #endregion

        #region SETTINGS
        /// <summary>
        /// Returns the whole settings reply as one object; a reply that is not a JSON object
        /// throws.
        /// </summary>
        public static JObject loadPreferences(User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            return JObject.Parse(APICall.GET(ServerURL + "/settings", data, header));
        }

        /// <summary>
        /// The settings travel as their serialized JSON text under "data", not as separate
        /// parameters, and are PUT to the same /settings path that loadPreferences reads.
        /// </summary>
        public static ServerResponse editPreferences(JObject jsonSettings, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("data", jsonSettings.ToString());
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            return APICall.PUT(ServerURL + "/settings", data, header);
        }
        #endregion

        #region SOCIAL
        #region FOLLOWERS
        /// <summary>
        /// Follows the given user by posting "id_user" to /followers. APICall.POST returns the
        /// reply as a string, which ServerResponse wraps.
        /// </summary>
        public static ServerResponse addFollower(int idUser, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("id_user", idUser);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/followers", data, header));
        }

        /// <summary>
        /// Shares the /followers POST with addFollower. The only difference in the request is that
        /// the ID is sent under "delete" instead of "id_user".
        /// </summary>
        public static ServerResponse removeFollower(int idUser, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("delete", idUser);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/followers", data, header));
        }

        /// <summary>
        /// Each element of the reply array is turned into a Follower by JsonParser.parseFollower.
        /// The request differs from getFollowers only in lacking the "reverse" key.
        /// </summary>
        public static List<Follower> getFollowings(User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonFollowings = JArray.Parse(APICall.GET(ServerURL + "/followers", data, header));
            List<Follower> followings = new List<Follower>();
            foreach (JObject jsonFollowing in jsonFollowings)
            {
                followings.Add(JsonParser.parseFollower(jsonFollowing));
            }
            return followings;
        }

        public static List<Follower> getFollowers(User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            // The "reverse" key, whose value 0 carries no meaning here, is the only difference
            // from getFollowings' request.
            data.Add("reverse", 0);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonFollowers = JArray.Parse(APICall.GET(ServerURL + "/followers", data, header));
            List<Follower> followers = new List<Follower>();
            foreach (JObject jsonFollower in jsonFollowers)
            {
                followers.Add(JsonParser.parseFollower(jsonFollower));
            }
            return followers;
        }

        /// <summary>
        /// Adds "suggest" = "true" to the same /followers GET; the reply elements are parsed into
        /// the same Follower shape.
        /// </summary>
        public static List<Follower> suggestFollowing(User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            data.Add("suggest", "true");
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);

            JArray answer = JArray.Parse(APICall.GET(ServerURL + "/followers", data, header));
            List<Follower> response = new List<Follower>();
            foreach (JObject followerJSON in answer)
            {
                response.Add(JsonParser.parseFollower(followerJSON));
            }
            return response;
        }
        #endregion

        #region COMMENTS
        /// <summary>
        /// Reads the comments for one deal. Unlike parseFollower, parseComment also receives the
        /// user.
        /// </summary>
        public static List<Comment> getWallForDeal(int idDeal, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            data.Add("id_deal", idDeal);

            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray wallJSON = JArray.Parse(APICall.GET(ServerURL + "/comments", data, header));
            List<Comment> comments = new List<Comment>();
            foreach (JObject jsonComment in wallJSON)
            {
                comments.Add(JsonParser.parseComment(jsonComment, user));
            }
            return comments;
        }

        /// <summary>
        /// The comment text is posted as given; this method does no length or emptiness check.
        /// </summary>
        public static ServerResponse publishComment(int idDeal, String comment, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("id_deal", idDeal);
            data.Add("comment", comment);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/comments", data, header));
        }

        /// <summary>
        /// Mirrors removeFollower: the same /comments POST as publishComment, with the ID under
        /// "delete".
        /// </summary>
        public static ServerResponse removeComment(int idComment, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("delete", idComment);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/comments", data, header));
        }

        /// <summary>
        /// Reports a comment by posting its ID to /reports.
        /// </summary>
        public static ServerResponse reportAbuse(int idComment, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("id_comment", idComment);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/reports", data, header));
        }
        #endregion
        #endregion

        #region AUTHENTICATION
        /// <summary>
        /// Registers an account. isValid checks the email before anything is built, so a malformed
        /// address throws EmailException and no request is sent. The five fields are nested as one
        /// JObject under "data". A reply that is not a JSON object throws from JObject.Parse.
        /// </summary>
        public static ServerResponse createUser(string email, String password, String nickname, String name,String surname, String deviceID = "")
        {
            JObject data;
            if (isValid(email))
            {
                data=new JObject(new JProperty("email", email),
                    new JProperty("password",password),
                    new JProperty("nickname", nickname),
                    new JProperty("name",name),
                    new JProperty("surname",surname));
            }
            else
            {
                throw new EmailException();
            }
            Dictionary<String, Object> regData = new Dictionary<String, Object>();
            regData.Add("data", data);
            // Every auth call sends the same client identification set: "client", "key",
            // "grant_type" and "app_version", with app_version fixed at 7.
            regData.Add("client", "zentara");
            regData.Add("key", "YOUR_CLIENT_KEY");
            regData.Add("grant_type", "direct");
            regData.Add("app_version",7);
            if (deviceID != String.Empty)
                regData.Add("device", deviceID);

            // Headers are passed as null here, where most other calls pass a dictionary, because
            // no access token exists yet.
            String registerAnswer = APICall.POST(ServerURL + "/auth", regData, null);
            JObject response = JObject.Parse(registerAnswer);
            ServerResponse serverResponse=new ServerResponse(response);
            return serverResponse;
        }
        /// <summary>
        /// Registration through a Facebook access token. The body is identical to loginFBUser's,
        /// except that "device_model" is never sent. Returns the raw reply.
        /// </summary>
        public static JObject signUpFBUser(String FBToken, String deviceID = "")
        {
            Dictionary<String, Object> fbAuthData = new Dictionary<String, Object>();
            fbAuthData.Add("client", "zentara");
            fbAuthData.Add("key", "YOUR_CLIENT_KEY");
            fbAuthData.Add("grant_type", "direct");
            fbAuthData.Add("app_version", 7);
            fbAuthData.Add("fb_access_token", FBToken);
            if (deviceID != String.Empty)
                fbAuthData.Add("device", deviceID);

            Dictionary<String, String> header = new Dictionary<string, string>();

            String fbAuthAnswer = APICall.POST(ServerURL + "/auth", fbAuthData, header);
            JObject json = JObject.Parse(fbAuthAnswer);
            return json;
        }
        /// <summary>
        /// Logs in with a Facebook access token by a POST to /auth. The parameter named appVersion
        /// is sent under "device_model"; "app_version" always carries 7 regardless.
        /// </summary>
        public static JObject loginFBUser(String FBToken,String appVersion="",String deviceID="")
        {
            Dictionary<String, Object> fbAuthData = new Dictionary<String, Object>();
            fbAuthData.Add("client", "zentara");
            fbAuthData.Add("key", "YOUR_CLIENT_KEY");
            fbAuthData.Add("grant_type", "direct");
            fbAuthData.Add("app_version", 7);
            fbAuthData.Add("fb_access_token", FBToken);
            if (deviceID != String.Empty)
                fbAuthData.Add("device", deviceID);
            if (appVersion != String.Empty)
                fbAuthData.Add("device_model", appVersion);

            Dictionary<String, String> header = new Dictionary<string, string>();
            
            String fbAuthAnswer = APICall.POST(ServerURL + "/auth", fbAuthData, header);
            JObject json= JObject.Parse(fbAuthAnswer);
            return json;
        }
        /// <summary>
        /// Logs in with a Google authorization code sent as "go_auth_code". Unlike the other auth
        /// calls, every device field is added even when empty, and a null argument is passed on as
        /// a null value.
        /// </summary>
        public static JObject loginGoogleUser(String googleToken, String device, String deviceModel ,String devicePush, String os )
        {
            Dictionary<String, Object> googleAuthData = new Dictionary<String, Object>();
            googleAuthData.Add("client", "zentara");
            googleAuthData.Add("key", "YOUR_CLIENT_KEY");
            googleAuthData.Add("grant_type", "direct");
            googleAuthData.Add("app_version", 7);
            googleAuthData.Add("device", device);
            googleAuthData.Add("devicemodel", deviceModel);
            googleAuthData.Add("devicepush", devicePush);
            googleAuthData.Add("os", os);
            googleAuthData.Add("go_auth_code", googleToken);

            Dictionary<String, String> header = new Dictionary<string, string>();
            
            String googleAuthAnswer = APICall.POST(ServerURL + "/auth", googleAuthData, header);
            JObject json = JObject.Parse(googleAuthAnswer);
            return json;
        }

        /// <summary>
        /// Password login by GET. The credentials go in an HTTP Basic header: "nickname:password"
        /// is encoded as UTF-8 and then Base64, so "nick:pw" becomes "Basic bmljazpwdw==". A Basic
        /// decoder splits at the first colon, so a colon inside the nickname would split the
        /// credentials in the wrong place.
        /// </summary>
        public static JObject loginUser(String nickname, String password, String appVersion="", String deviceID="")
        {

            String authToken = nickname + ":" + password;
            byte[] authBuffer = Encoding.UTF8.GetBytes(authToken);
            authToken = Convert.ToBase64String(authBuffer);
            authToken="Basic "+authToken;

            Dictionary<String, Object> data = new Dictionary<string, object>();
            data.Add("client", "zentara");
            data.Add("key", "YOUR_CLIENT_KEY");
            data.Add("grant_type", "direct");
            if (deviceID!=String.Empty)
                data.Add("device", deviceID);
            if (appVersion != String.Empty)
                data.Add("device_model", appVersion);
            data.Add("app_version", 7);

            Dictionary<String, String> header = new Dictionary<string, string>();
            // This is the only request that uses the standard "Authorization" header; the
            // bearer-token calls use the name "Authentication".
            header.Add("Authorization", authToken);

            String answer = APICall.GET(ServerURL + "/auth",data,header);
            JObject json= JObject.Parse(answer);
            return json;
        }

        /// <summary>
        /// Exchanges a refresh token using grant_type "refresh_token" and no headers, so it needs
        /// no current access token. Returns the raw reply.
        /// </summary>
        public static JObject refreshUser(String refreshToken, String deviceID="")
        {   
            Dictionary<String, Object> data = new Dictionary<string, object>();
            data.Add("client", "zentara");
            data.Add("key", "YOUR_CLIENT_KEY");
            data.Add("grant_type", "refresh_token");
            data.Add("app_version", 7);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            data.Add("refresh_token", refreshToken);
            String refreshAnswer = APICall.GET(ServerURL + "/auth", data, null);
            JObject json = JObject.Parse(refreshAnswer);
            return json;
        }
        #endregion

        #region USER
        /// <summary>
        /// Takes a bare access token rather than a User. A userID of 0 leaves "id" out of the
        /// query, so 0 cannot be used to name a user with that ID.
        /// </summary>
        public static JObject userInfo(String accessToken, int userID = 0, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (userID != 0)
                data.Add("id", userID);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add ("Authentication", "Bearer " + accessToken);
            return JObject.Parse(APICall.GET(ServerURL + "/user", data, header));
        }

        /// <summary>
        /// Serializes userInfo with JsonParser.userInfo2JSON under "data" and PUTs it to /user with
        /// the given token; no device parameter is sent.
        /// </summary>
        public static ServerResponse updateUserInfo(UserInfo userInfo, String accessToken)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("data",JsonParser.userInfo2JSON(userInfo));
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + accessToken);
            return APICall.PUT(ServerURL + "/user", data,header);
        }


        /// <summary>
        /// The posted value is the user's ID with "__share" appended, so ID 42 gives "42__share".
        /// user.getInfo() must return a non-null object or this line throws.
        /// </summary>
        public static ServerResponse postShareFacebook(User user)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("share", user.getInfo().UserID + "__share");
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/user", data, header));
        }

        /// <summary>
        /// Same POST to /user as postShareFacebook, but with the key "fbfriends" and the suffix
        /// "__fbfriends", so ID 42 gives "42__fbfriends".
        /// </summary>
        public static ServerResponse postFacebookInviteFriends(User user)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            data.Add("fbfriends", user.getInfo().UserID + "__fbfriends");
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/user", data, header));
        }

        /// <summary>
        /// Sends "points" = "1" and "limit" = topNum, and parses each reply element into a
        /// UserInfo. The GET goes to ServerURL itself, with no resource path appended.
        /// </summary>
        public static List<UserInfo> getTopBandits(User user, int topNum, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            data.Add("points", "1");
            data.Add("limit", topNum);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);

            JArray answer= JArray.Parse(APICall.GET(ServerURL, data, header));

            List<UserInfo> result = new List<UserInfo>();
            foreach (JObject userJSON in answer)
            {
                result.Add(JsonParser.parseUserInfo(userJSON));
            }
            return result;
        }
        #endregion

        #region DISCOVERY
        /// <summary>
        /// Validates the address first; a malformed one throws EmailException with its own message.
        /// Otherwise the address is PUT under "remember" to /auth, with no headers.
        /// </summary>
        public static ServerResponse rememberPW(String email, String deviceID = "")
        {
            if (isValid(email))
            {
                Dictionary<String, Object> data = new Dictionary<String, Object>();
                if (deviceID != String.Empty)
                    data.Add("device", deviceID);
                data.Add("remember", email);
                return APICall.PUT(ServerURL + "/auth", data,null);
            }
            throw new EmailException("Formato invalido de mail");       
        }

        /// <summary>
        /// The address is validated before the headers are built, so an invalid one throws before
        /// the user's token is read.
        /// </summary>
        public static ServerResponse inviteFriend(String email, User user)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (isValid(email)) data.Add("email", email);
            else throw new EmailException();
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/invitation", data, header));
        }

        /// <summary>
        /// The MailAddress constructor does the parsing, so any form it accepts counts as valid,
        /// including a display name with an address in angle brackets. Only FormatException is
        /// caught. A null or empty argument raises ArgumentNullException or ArgumentException from
        /// MailAddress, which propagates instead of returning false.
        /// </summary>
        private static bool isValid(string emailaddress)
        {
            try
            {
                MailAddress m = new MailAddress(emailaddress);

                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #endregion

        #region TAVOLO
        /// <summary>
        /// Joins the game through a PUT to /game, the same path createGame POSTs to; the reply
        /// comes back as APICall.PUT's ServerResponse.
        /// </summary>
        public static ServerResponse addPlayerToGame(int gameID, User user, String deviceID = "")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<String, String>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            data.Add("id_game", gameID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            return APICall.PUT(ServerURL + "/game", data, header);
        }
        #endregion

        #region CHALLENGE

        /// <summary>
        /// Reads avatar points from /avatar with an empty parameter set.
        /// JsonParser.JArrayToAvatarScore turns the array into a per-Avatar map.
        /// </summary>
        public static Dictionary<Avatar, int> getAvatarPoints(User user, String deviceID = "")
        {
            Dictionary<String, String> header = new Dictionary<String, String>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonAvatarPoints = JArray.Parse(APICall.GET(ServerURL + "/avatar", new Dictionary<String, Object>(), header));
            Dictionary<Avatar, int> avatarPoints = JsonParser.JArrayToAvatarScore(jsonAvatarPoints);
            return avatarPoints;
        }

        #endregion

        #region MANAGE PROMOTIONS
        /// <summary>
        /// Returns the list that JsonParser.JArrayToPromoCode builds from the /codes array; a
        /// non-array reply throws.
        /// </summary>
        public static List<PromoCode> getPromoCodes(User user, String deviceID = "")
        {
            List<PromoCode> response=new List<PromoCode>();
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonArray = JArray.Parse(APICall.GET(ServerURL + "/codes", data, header));
            response = JsonParser.JArrayToPromoCode(jsonArray);
            return response;
        }

        /// <summary>
        /// Redeems a code with a POST to /codes, the same path that getPromoCodes reads.
        /// </summary>
        public static ServerResponse redeemCode(String code, User user,String deviceID="")
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("code", code);
            if (deviceID!=String.Empty)
                data.Add("device",deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/codes", data, header));
        }
        #endregion

        #region MAKE PURCHASES
        /// <summary>
        /// Registers a store purchase with a POST to /hands, sending store.ToString() as the enum
        /// member's name. The store checks run after store, token and device are filled in but
        /// before any request. Android without product, or Amazon without userAmazon, throws
        /// ServerException 412.
        /// </summary>
        public static ServerResponse makePurchase(String purchaseToken, Store store, User user,String product=null, String userAmazon=null, String deviceID = "")
        {

            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("store", store.ToString());
            data.Add("token", purchaseToken);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            if (store == Store.android && product == null) throw new ServerException(412, "Android necesita un product");
            if (store == Store.amazon && userAmazon == null) throw new ServerException(412, "Amazon necesita un user propio");
            // "user" is attached only for Amazon or Android, and only when given. For example,
            // Store.android with product "p" and userAmazon null passes the checks and sends no
            // "user".
            if (store == Store.amazon || store == Store.android) if (userAmazon != null) data.Add("user", userAmazon);
            if (product != null) data.Add("product", product);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            
            return new ServerResponse(APICall.POST(ServerURL + "/hands", data, header));
        }

        /// <summary>
        /// Buys a lesson through a POST to /lessons, with all checks run before any request and
        /// each failing with ServerException 412. In order: Android needs productId, Amazon needs
        /// userAmazon, then at least one of productId or purchaseToken must be present. With
        /// Store.android and both null, the Android message is the one thrown.
        /// </summary>
        public static ServerResponse purchaseLesson(Store store, User user, String productId=null,String purchaseToken = null, String userAmazon = null)
        {
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("store", store.ToString());
            if (purchaseToken!=null) data.Add("token", purchaseToken);
            if (store == Store.android && productId == null) throw new ServerException(412, "Android necesita un product");
            if (store == Store.amazon && userAmazon == null) throw new ServerException(412, "Amazon necesita un user propio");
            if (store == Store.amazon || store == Store.android) if (userAmazon != null) data.Add("user", userAmazon);
            if (productId == null && purchaseToken==null) throw new ServerException(412, "Se necesita un token o un product ID");
            if (productId != null) data.Add("product", productId);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            return new ServerResponse(APICall.POST(ServerURL + "/lessons", data, header));
        }

        #endregion

        #region ASSET BUNDLES

        /// <summary>
        /// Returns the list JsonParser builds from the /assetbundles array; a non-array reply
        /// throws.
        /// </summary>
        public static List<AssetBundleBB> getAssetBundlesBB(User user, String deviceID = "")
        {
            List<AssetBundleBB> listAssetBundles = new List<AssetBundleBB>();
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonArray = JArray.Parse(APICall.GET(ServerURL + "/assetbundles", data, header));
            listAssetBundles = JsonParser.JArrayToAssetBundlesBB(jsonArray);
            return listAssetBundles;
        }
        #endregion

        #region HISTORIC
        //Reading scores
        public static String getScoreOfGame(int gameID, User user, String deviceID = "")
        {
            // The reply is an array and the loop overwrites score on every element, so the last
            // element's "score" wins. An empty array returns String.Empty, and a last element
            // without "score" yields null.
            String score = String.Empty;
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("id", gameID);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonArray = JArray.Parse(APICall.GET(ServerURL + "/game", data, header));
            foreach (JObject json in jsonArray)
            {
                score = (string)json["score"];
            }


            return score;
        }
        /// <summary>
        /// Fetches the game history for one type, sent as gameType.GetHashCode() (the numeric value
        /// for an int-based enum). Each element becomes a HistoricScore via composeHistoricScore
        /// with the user.
        /// </summary>
        public static List<HistoricScore> getGamesOfUser(GameType gameType, User user, String deviceID = "")
        {
            List<HistoricScore> listHistoric = new List<HistoricScore>();
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("type",gameType.GetHashCode());
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonArray = JArray.Parse(APICall.GET(ServerURL + "/game", data, header));
            foreach (JObject json in jsonArray)
            {
                listHistoric.Add(JsonParser.composeHistoricScore(json, user));
            }
            return listHistoric;
        }
        /// <summary>
        /// Fixes the type at 1 instead of taking a GameType, and composes HistoricMasterScore
        /// entries; getMasterRanking uses the same code 1.
        /// </summary>
        public static List<HistoricMasterScore> getMasterGamesOfUser(User user, String deviceID = "")
        {
            List<HistoricMasterScore> listHistoric = new List<HistoricMasterScore>();
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("type", 1);//Master's number
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonArray = JArray.Parse(APICall.GET(ServerURL + "/game", data, header));
            foreach (JObject json in jsonArray)
            {
                listHistoric.Add(JsonParser.composeHistoricMasterScore(json, user));
            }
            return listHistoric;
        }
        #endregion

        #region RANKING
        //Ranking
        public static List<BlitzRank> getBlitzRanking(RankingType rank, User user, DateTime date, bool filterFollowers,String deviceID = "")
        {
            // The reply array and filterFollowers go straight to JsonParser.composeBlitzRank,
            // which builds the returned list; a non-array reply throws before that.
            List<BlitzRank> listRank = new List<BlitzRank>();
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("type", 2);//Blitz's number code for HistoricScore and Ranking
            // rank.ToString() sends the RankingType member's name, not its number.
            data.Add("range", rank.ToString());
            // In a .NET custom format, "/" is the current culture's date separator. Day 5 of month
            // 3 is sent as 05/03 plus the year only under a "/" culture; other cultures use their
            // own separator, such as "." or "-".
            data.Add("value", date.ToString("dd/MM/yyyy"));
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonArray = JArray.Parse(APICall.GET(ServerURL + "/ranking", data, header));
            listRank = JsonParser.composeBlitzRank(jsonArray,filterFollowers);
            return listRank;
        }

        /// <summary>
        /// Same request as getBlitzRanking but with type code 1; the rows are composed by
        /// composeMasterRank.
        /// </summary>
        public static List<MasterRank> getMasterRanking(RankingType rank, User user, DateTime date, bool filterFollowers,String deviceID = "")
        {
            List<MasterRank> listRank = new List<MasterRank>();
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("type", 1);//Master's number code for HistoricScore and Ranking
            data.Add("range", rank.ToString());
            data.Add("value", date.ToString("dd/MM/yyyy"));
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonArray = JArray.Parse(APICall.GET(ServerURL + "/ranking", data, header));
            listRank = JsonParser.composeMasterRank(jsonArray,filterFollowers);
            return listRank;
        }

        /// <summary>
        /// Reads a league table that arrives as a single JSON object; a non-object reply throws
        /// before any parsing. The rows come from its "open" array; if composing them throws, the
        /// "closed" array is tried. If that also throws, the error is printed and an empty list is
        /// returned.
        /// </summary>
        public static List<LeagueRank> getRankingLeague(int idLeague, User user, bool filterFollowers, out double mpUp, out double mpDown, String deviceID = "")
        {
            List<LeagueRank> listRank = new List<LeagueRank>();
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            data.Add("league", idLeague);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JObject json = JObject.Parse(APICall.GET(ServerURL + "/ranking", data, header));
            try
            {
                listRank = JsonParser.composeLeagueRank((JArray)json["open"],filterFollowers);
            }
            catch
            {
                try
                {
                    listRank = JsonParser.composeLeagueRank((JArray)json["closed"], filterFollowers);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            // Both out values must be set on every path. If either field is missing or not
            // numeric, both become -1, even when "mp_up" had already been read.
            try
            {
                mpUp = (double)json["mp_up"];
                mpDown = (double)json["mp_down"];
            }
            catch
            {
                mpUp = -1;
                mpDown = -1;
            }
            return listRank;
        }
        #endregion

        #region LESSONS
        /// <summary>
        /// Lang.def and Store.none leave their filters out. Otherwise the enum value itself goes
        /// into the dictionary, and APICall determines how it is written. Rows are parsed by
        /// JArrayToProfessor.
        /// </summary>
        public static List<Professor> getProfessorsLessons(User user, Lang language=Lang.def,Store os=Store.none, String deviceID = "")
        {
            List<Professor> listProfessors = new List<Professor>();
            Dictionary<String, Object> data = new Dictionary<String, Object>();
            Dictionary<String, String> header = new Dictionary<string, string>();
            if (language != Lang.def) data.Add("lang", language);
            if (os != Store.none) data.Add("os", os);
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            header.Add ("Authentication", "Bearer " + user.Auth.AccessToken);
            JArray jsonArray = JArray.Parse(APICall.GET(ServerURL + "/lessons", data, header));
            listProfessors = JsonParser.JArrayToProfessor(jsonArray);
            return listProfessors;
        }
        #endregion

        #region RESULTS
        /// <summary>
        /// Sends a played deal's result. composeResult builds the JSON, Crypto encrypts it into a
        /// temporary file, and sendFile uploads that file and deletes it. Any failure along this
        /// chain, including the upload, repeats the whole chain with window doubled. As in
        /// getDealsOfGame, it ends with TimeoutException after the attempt at 160.
        /// </summary>
        public static ServerResponse sendResults(User user, int dealID, int gameId, Position declarer,
            Contract contract, List<BidCard> auction, List<Trick> play, int result, int score, int window = 20,String deviceID="")
        {

            try
            {
                JObject postResult = JsonParser.composeResult(dealID, gameId, auction, declarer, contract, play, result, score);
                // EncryptPgpData receives only the file name, and sendFile prefixes Crypto's
                // getOutputPath(), so the two must name the same file; deal 7 uses "_temp7.tmp".
                Crypto.getInstance().EncryptPgpData(postResult.ToString(),"_temp" + dealID + ".tmp");
                ServerResponse response = sendFile(Crypto.getInstance().getOutputPath() + "_temp" + dealID + ".tmp", user, true);
                return response;
            }
            catch (Exception e)
            {
                if (window == 160)
                {
                    throw new System.TimeoutException("El servidor no responde: " + e.ToString());
                }
                else
                {
                    return sendResults(user, dealID, gameId, declarer, contract, auction, play, result, score, window * 2,String.Empty);
                }
            }            
        }

        /// <summary>
        /// Uploads a file's text as the "deal_data" field of a PUT to /deal. The file is read whole
        /// as UTF-8, and a read IOException is rethrown with the path in its message. The field is
        /// added only when Crypto recognizes the text as a PGP message; otherwise the PUT goes out
        /// without "deal_data".
        /// </summary>
        public static ServerResponse sendFile(string fileName, User user, bool eraseAfterSending,String deviceID="")
        {
            String subfix = "";
            try
            {
                using (StreamReader sr = new StreamReader(fileName,System.Text.Encoding.UTF8))
                {
                    subfix = sr.ReadToEnd();
                }
            }
            catch (IOException e)
            {
                // The new IOException carries the original exception only as text in its message,
                // not as its InnerException.
                throw new IOException("No se ha encontrado el archivo en la ubicación: " + fileName + ". Exception: " + e.ToString());
            }

            Dictionary<String, Object> data = new Dictionary<String, Object>();
            if (Crypto.getInstance().isPGPMessage(subfix))
            {
                // Only the cut string from cutPGPString is sent; the full file text is never sent.
                data.Add("deal_data", Crypto.getInstance().cutPGPString(subfix));
            }
            if (deviceID != String.Empty)
                data.Add("device", deviceID);
            Dictionary<String, String> header = new Dictionary<string, string>();
            header.Add("Authentication", "Bearer " + user.Auth.AccessToken);
            ServerResponse response = APICall.PUT(ServerURL + "/deal", data, header);
            // The file is deleted only after PUT returns. If PUT throws, the file stays on disk,
            // and a retry in sendResults encrypts to the same name again.
            if (eraseAfterSending)
            {
                File.Delete(fileName);
            }
            return response;
        }
        #endregion

    }
}
