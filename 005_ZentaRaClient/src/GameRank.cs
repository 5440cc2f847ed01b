/*
 * Base type for ranking entries. It holds one JSON object from the server plus a position supplied
 * by the caller. It exposes the user id, user name, following flag and avatar id through getters
 * that parse the JSON on first access and cache the result. Subclasses read the same protected
 * json field for their own lazily loaded values. Position is the only value not taken from the
 * JSON.
 */
using ZentaRa.Utilities;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    public class GameRank
    {
        #region Atributos
        protected JObject json;
        protected int position;
        protected int idUser;
        protected string userName;

        protected bool isFollowingLoad;
        protected bool following;
        protected int avatarID;
        #endregion

        #region Constructor
        public GameRank(int position, JObject json)
        {
            this.json = json;
            this.position = position;
            this.userName = null;
            // bool has no spare value to mean "not loaded", so following needs its own
            // isFollowingLoad flag.
            this.isFollowingLoad = false;
            this.following = false;
            this.idUser = -1;
            this.avatarID = -1;
        }
        #endregion

        #region Carga datos
        private void loadUserInfo()
        {
            // The id and the name are loaded together, guarded only by idUser; a missing key or a
            // non-integer id throws to the caller.
            if (this.idUser == -1)
            {
                this.idUser = int.Parse(this.json["id_user"].ToString());
                this.userName = Utils.toTitleCase(this.json["user_name"].ToString());
            }
        } 


        private void loadFollowing()
        {
            if (!this.isFollowingLoad)
            {
                this.following = bool.Parse(this.json["following"].ToString());
                this.isFollowingLoad = true;
            }
        }

        private void loadAvatar()
        {
            if (this.avatarID == -1)
            {
                // A missing or invalid avatar_id leaves -1, so the parse is tried again on every
                // AvatarID read.
                try
                {
                    this.avatarID = int.Parse(this.json["avatar_id"].ToString());
                }
                catch { this.avatarID = -1; }
            }
        }
        #endregion

        #region Getter
        public string UserName
        {
            get { loadUserInfo(); return this.userName; }
        }

        public int Position
        {
            get { return this.position; }
        }

        public bool Following{
            get{ loadFollowing(); return this.following; }
        }

        public int AvatarID
        {
            get { loadAvatar(); return this.avatarID; }
        }

        public int IDUser
        {
            get { loadUserInfo(); return this.idUser; }
        }
        #endregion

        public override string ToString()
        {
            return string.Format(this.position.ToString() + ".- " + this.UserName);
        }
    }
}
