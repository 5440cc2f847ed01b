/*
 * Wraps one user's entry from a follower or following list and turns its JSON into typed,
 * read-only properties. Each field is parsed on first read and cached: every getter calls its load
 * method, which parses only while the field still holds its "not loaded" value. The constructor
 * sets those values to -1 for numbers, null for strings and false for the check flags. Avatar,
 * points and the two flags fall back silently when parsing fails, while user ID and the three
 * names have no catch, so their failures reach the caller.
 */
using System;
using Newtonsoft.Json.Linq;

namespace ZentaRa.Client
{
    /// <summary>
    /// Informations about a follower/following
    /// </summary>
    public class Follower
    {
        /// <summary>
        /// Source object for every lazily read field; it is kept for the object's whole life
        /// because values are pulled from it on demand.
        /// </summary>
        private JObject json;
        /// <summary>
        /// The int fields use -1 to mean "not loaded yet", so a stored value of -1 is parsed again
        /// on every read.
        /// </summary>
        private int userID;
        private int avatarID;
        private int masterPoints;
        private String nickname;
        private String name;
        private String surname;
        /// <summary>
        /// A separate flag is needed because false is both the default and a valid answer; follower
        /// is trusted only once this is true.
        /// </summary>
        private Boolean checkedFollower;
        private Boolean follower;
        private Boolean checkedFollowing;
        private Boolean following;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="json">JSON data of the follower</param>
        public Follower(JObject json)
        {
            this.json = json;
            this.userID = -1;
            this.avatarID = -1;
            this.masterPoints = -1;
            this.nickname = null;
            this.name = null;
            this.surname = null;
            checkedFollowing = false;
            following = false;
            checkedFollower = false;
            follower = false;
        }

        private void loadUserID()
        {
            if (userID == -1)
            {
                // No catch here, so a missing or non-numeric "id_user" throws on each read instead
                // of yielding a default.
                userID = int.Parse(json["id_user"].ToString());
            }
        }
        private void loadAvatarID()
        {
            if (avatarID == -1)
            {
                try
                {
                    avatarID = int.Parse(json["avatar_id"].ToString());
                }
                catch
                {
                    // The fallback equals the "not loaded" marker, so the next read of AvatarID
                    // tries parsing again.
                    avatarID = -1;
                }
            }
        }
        private void loadMasterPoints()
        {
            if (masterPoints == -1)
            {
                try
                {
                    masterPoints = int.Parse(json["master_points"].ToString());
                }
                catch
                {
                    masterPoints = -1;
                }
            }
        }
        private void loadNickname()
        {
            // A null string means "not loaded"; unlike the int fields, a failed read leaves it
            // null and the exception propagates.
            if (nickname == null)
            {
                nickname = json["nickname"].ToString();
            }
        }
        private void loadName()
        {
            if (name == null)
            {
                name = json["name"].ToString();
            }
        }
        private void loadSurname()
        {
            if (surname == null)
            {
                surname = json["surname"].ToString();
            }
        }
        private void loadFollower()
        {
            if (!checkedFollower)
            {
                try
                {
                    // Boolean.Parse ignores case, so a JSON true whose text form is "True" yields
                    // true, while a number or other text throws and lands in the catch.
                    follower = Boolean.Parse(json["follower"].ToString());
                    // Set only after a successful parse, so a failure leaves the value unchecked.
                    checkedFollower = true;
                }
                catch
                {
                    follower = false;
                    // Left unchecked so every later read of IsFollower retries the parse and
                    // returns false while it keeps failing.
                    checkedFollower = false;
                }
            }
        }
        private void loadFollowing()
        {
            if (!checkedFollowing)
            {
                try
                {
                    following = Boolean.Parse(json["following"].ToString());
                    checkedFollowing = true;
                }
                catch
                {
                    following = false;
                    checkedFollowing = false;
                }
            }
        }

        /// <summary>
        /// User Id of the follower
        /// </summary>
        public int UserID
        {
            get
            {
                // Load first, then return the cached field; every property below follows the same
                // two-step pattern.
                loadUserID();
                return userID;
            }
        }

        /// <summary>
        /// Avatar Id of the follower
        /// </summary>
        public int AvatarID
        {
            get
            {
                loadAvatarID();
                return avatarID;
            }
        }

        /// <summary>
        /// Master points of the follower
        /// </summary>
        public int MasterPoints
        {
            get
            {
                loadMasterPoints();
                return masterPoints;
            }
        }

        /// <summary>
        /// Nickname of the follower
        /// </summary>
        public String Nickname
        {
            get
            {
                loadNickname();
                return nickname;
            }
        }

        /// <summary>
        /// Name of the follower
        /// </summary>
        public String Name
        {
            get
            {
                loadName();
                return name;
            }
        }

        /// <summary>
        /// Surname of the follower
        /// </summary>
        public String Surname
        {
            get
            {
                loadSurname();
                return surname;
            }
        }

        /// <summary>
        /// Tells whether the user is a follower
        /// </summary>
        public Boolean IsFollower
        {
            get
            {
                loadFollower();
                return follower;
            }
        }

        /// <summary>
        /// Tells whether the user is a following
        /// </summary>
        public Boolean IsFollowing
        {
            get
            {
                loadFollowing();
                return following;
            }
        }

    }
}
