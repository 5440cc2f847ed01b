/*
 * Wraps a user's profile JSON and exposes each field through a getter that parses it lazily on
 * first access and caches it. Not-yet-loaded values are marked by -1, null, default(Lang) or a
 * separate check flag. Every loader catches its own parse failure and leaves the marker or
 * fallback in place, so a missing or malformed field is tried again on the next access. Several
 * properties also have setters; a set value other than the marker is returned as is, and the JSON
 * field is no longer read. Password never comes from the JSON.
 */
using ZentaRa.Model;
using ZentaRa.Utilities;
using Newtonsoft.Json.Linq;
using System;

namespace ZentaRa.Client
{
	public class UserInfo
	{
        #region Atributos
		private JObject json = null;
        private int userID;
        private string nickname;
        private int avatarID;
        private int masterPoints;
        private string name;
        private string surname;
        private string birthday;
        private Lang language;
        private string email;
        private string gender;
        private string nationality;
        private int leagueType;
        private LeagueType leagueTypeEnum;
        private string leagueTypeName;
        private Best best;
        private int banditPoints;
        private int hands;
        private int numFollowings;
        private int numFollowers;
        private int playedHands;
        /// <summary>
        /// Boolean and enum fields use these check flags because they have no spare value; a flag
        /// turns true only after a successful parse.
        /// </summary>
        private bool subscriptionCheck;
        private SubscriptionType subscription;
        private int daysLeft;
        private bool followingCheck;
        private bool following;
        private bool testerCheck;
        private bool tester;
        private string password;
        #endregion

        #region Constructor
        /// <summary>
        /// Runs the parameterless constructor first so that every field starts at its not-loaded
        /// marker, then attaches the JSON.
        /// </summary>
        public UserInfo(JObject json) : this()
		{
            this.json = json;
		}

        /// <summary>
        /// Used alone, this leaves json null. Each loader's indexer access then throws inside its
        /// try and is caught, so the getters return their markers unless a setter supplied a value.
        /// </summary>
        public UserInfo()
        {
            this.userID = -1;
            this.nickname = null;
            this.avatarID = -1;
            this.masterPoints = -1;
            this.name = null;
            this.surname = null;
            this.birthday = null;
            // default(Lang) doubles as the not-loaded marker. A language that parses to that value
            // is parsed again on every read, and setting Language to it makes the next get read
            // the JSON again.
            this.language = default(Lang);
            this.email = null;
            this.gender = null;
            this.nationality = null;
            this.leagueType = -1;
            this.leagueTypeName = null;
            this.best = null;
            this.banditPoints = -1;
            this.hands = -1;
            this.numFollowings = -1;
            this.numFollowers = -1;
            this.playedHands = -1;
            this.subscriptionCheck = false;
            this.daysLeft = -1;
            this.followingCheck = false;
            this.following = false;
            this.testerCheck = false;
            this.tester = false;
            this.password = null;
        }
        #endregion

        #region Carga datos

        private void loadUserID()
		{
            if (this.userID == -1)
			{
                try
                {
                    this.userID = Int32.Parse(this.json["id_user"].ToString());
                }
                catch 
                {
                    this.userID = -1;
                }
			}
		}

		private void loadNickname()
		{
            if (this.nickname == null)
			{
				try
				{
					this.nickname = this.json ["nickname"].ToString ();
				}
				catch
				{
                    this.nickname = null;
				}
			}
		}

		private void loadAvatarID()
		{
            if (this.avatarID == -1)
			{
				try
				{
                    this.avatarID = Int32.Parse(this.json["avatar_id"].ToString());
				}
				catch
				{
					this.avatarID = -1;
				}
			}
		}
		private void loadMasterPoints()
		{
            if ( this.masterPoints == -1)
			{
				try
				{
                    this.masterPoints = Int32.Parse(this.json["master_points"].ToString());
				}
				catch
				{
                    this.masterPoints = -1;
				}
			}
		}
		/// <summary>
		/// Name, surname, birthday, gender and nationality all pass through Utils.toTitleCase
		/// before caching; nickname and email do not.
		/// </summary>
		private void loadName()
		{
            if (this.name == null)
			{
				try
				{
                    this.name = Utils.toTitleCase(this.json["name"].ToString());
				}
				catch
				{
                    this.name = null;
				}
			}
		}
		private void loadSurname()
		{
                if (this.surname == null)
                {
                    try
                    {
                        this.surname = Utils.toTitleCase(this.json["surname"].ToString());
                    }
                    catch
                    {
                        this.surname = null;
                    }
                }
		}
		private void loadBirthday()
		{
            if (this.birthday == null)
			{
				try
				{
                    this.birthday = Utils.toTitleCase(this.json["birthday"].ToString());
				}
				catch
				{
					this.birthday = null;
				}
			}
		}
		private void loadLanguage()
		{
            if (this.language == default(Lang))
			{
				try
				{
                    // The text is lowercased before Enum.Parse, which matches member names
                    // case-sensitively and also accepts numeric strings; an unknown name throws
                    // and is caught.
                    this.language = (Lang) Enum.Parse(typeof(Lang), this.json["lang"].ToString().ToLower());
				}
				catch
				{
					this.language = default(Lang);
				}
			}
		}
		private void loadEmail()
		{
            if (this.email == null)
			{
				try
				{
					// Email is stored lowercased; ToLower follows the current culture.
					this.email = this.json["email"].ToString().ToLower();
				}
				catch
				{
					this.email = null;
				}
			}
		}
		private void loadGender()
		{
            if (this.gender == null)
			{
				try
				{
                    this.gender = Utils.toTitleCase(this.json["gender"].ToString());
				}
				catch
				{
					this.gender = null;
				}
			}
		}
		private void loadNationality()
		{
            if (this.nationality == null)
			{
				try
				{
                    this.nationality = Utils.toTitleCase(this.json["nationality"].ToString());
				}
				catch
				{
                    this.nationality = null;
				}
			}
		}

		private void loadBest()
		{
			if (this.best == null)
			{
                try
                {
                    // ToString yields the raw text of the "best" token, which JObject.Parse reads
                    // into a new object for Best. This works when "best" is a nested object and
                    // when it is a string holding object JSON. Any other shape fails, and best
                    // stays null.
                    this.best = new Best(JObject.Parse(this.json["best"].ToString()));
                }
                catch 
                {
                    this.best = null;
                }
			}
		}

		private void loadLeagueType()
		{
			if (this.leagueType == -1)
			{
				try
				{
                    // The server value is shifted down by one before the cast to LeagueType, which
                    // checks no range: league_type "3" stores 2 and (LeagueType)2. A league_type
                    // of 0 becomes -1, the not-loaded marker, so it is parsed again on every read.
                    this.leagueType = Int32.Parse (this.json ["league_type"].ToString ()) - 1;
                    this.leagueTypeEnum = (LeagueType) this.leagueType;
					this.leagueTypeName = this.json ["league_type_name"].ToString ();
				}
				catch
				{
					// If reading league_type_name fails after the cast, leagueType returns to -1
					// and the whole step repeats on the next read, while leagueTypeEnum keeps the
					// value already cast.
					this.leagueType = -1;
					this.leagueTypeName = null;
				}

			}
		}

        private void loadBanditPoints()
        {
            if (this.banditPoints == -1)
            {
                try
                {
                    // Bandit points come from the upper-case key "BP".
                    this.banditPoints = Int32.Parse(this.json["BP"].ToString());
                }
                catch
                {
                    this.banditPoints = -1;
                }
            }
        }

        private void loadHands()
        {
            if (this.hands == -1)
            {
                try
                {
                    // "hands" and "playedHands" are separate keys cached in separate fields.
                    this.hands = Int32.Parse(this.json["hands"].ToString());
                }
                catch
                {
                    this.hands = -1;
                }
            }
        }

        private void loadNumFollowings()
        {
            if (this.numFollowings == -1)
            {
                try
                {
                    this.numFollowings = Int32.Parse(this.json["followings"].ToString());
                }
                catch
                {
                    this.numFollowings = -1;
                }
            }
        }

        private void loadNumFollowers()
        {
            if (this.numFollowers == -1)
            {
                try
                {
                    this.numFollowers = Int32.Parse(this.json["followers"].ToString());
                }
                catch
                {
                    this.numFollowers = -1;
                }
            }
        }

        private void loadPlayedHands()
        {
            if (this.playedHands == -1)
            {
                try
                {
                    // The key is camel-cased "playedHands", unlike snake-case keys such as
                    // days_left.
                    this.playedHands = Int32.Parse(this.json["playedHands"].ToString());
                }
                catch
                {
                    this.playedHands = -1;
                }
            }
        }
        
        private void loadSubscription()
        {
            if (!this.subscriptionCheck)
            {
                try
                {
                    // Unlike Language, the subscription text is not lowercased, so it must match a
                    // SubscriptionType name in its exact case.
                    this.subscription = (SubscriptionType) Enum.Parse(typeof(SubscriptionType), this.json["subscription"].ToString());
                    this.subscriptionCheck = true;
                }
                catch
                {
                    // Falls back to none but leaves subscriptionCheck false, so parsing is
                    // retried on the next access.
                    this.subscription = SubscriptionType.none;
                    this.subscriptionCheck = false;
                }
            }
        }

        private void loadDaysLeft()
        {
            if (this.daysLeft == -1)
            {
                try
                {
                    // A days_left of -1 in the JSON looks the same as not loaded and is parsed
                    // again on each read.
                    this.daysLeft = int.Parse(this.json["days_left"].ToString());
                }
                catch
                {
                    this.daysLeft = -1;
                }
            }
        }

        private void loadFollowing()
        {
            if (!this.followingCheck)
            {
                try
                {
                    this.following = bool.Parse(this.json["following"].ToString());
                    this.followingCheck = true;
                }
                catch
                {
                    this.following = false;
                    this.followingCheck = false;
                }
            }
        }

        private void loadTester()
        {
            if (!this.testerCheck)
            {
                try
                {
                    // IsTester returns false both for a non-tester and for a missing or unreadable
                    // flag; testerCheck tells these apart internally but is not exposed.
                    this.tester = bool.Parse(this.json["tester"].ToString());
                    this.testerCheck = true;
                }
                catch
                {
                    this.tester = false;
                    this.testerCheck = false;
                }
            }
        }
        #endregion

        #region Get-et
        public int UserID
		{
            get { loadUserID(); return this.userID;	}
		}

		public string Nickname
		{
            get { loadNickname(); return this.nickname;  }
		}

		public int AvatarID
		{
            // Setting -1 here, or null on the string setters below, makes the next get read the
            // JSON again.
            get { loadAvatarID(); return this.avatarID ;}
			set { this.avatarID = value; }
		}

		public int MasterPoints
		{
            get { loadMasterPoints(); return this.masterPoints; }
		}

		public LeagueType LeagueTypeEnum
		{
			// LeagueTypeEnum is default(LeagueType) until a league_type parse succeeds, since the
			// constructor never assigns it.
			get { loadLeagueType (); return this.leagueTypeEnum; }
		}

		public String Name
		{
            get { loadName(); return this.name; }
			set { this.name = value; }
		}

		public String Surname
		{
            get { loadSurname(); return this.surname; }
			set { this.surname = value; }
		}

		public String Birthday
		{
            get { loadBirthday(); return this.birthday; }
			set { this.birthday = value; }
		}

		public Lang Language
		{
            get { loadLanguage(); return this.language; }
			set { this.language = value; }
		}

		public String Email
		{
            get { loadEmail(); return this.email; }
			set { this.email = value; }
		}

		public String Gender
		{
            get { loadGender(); return this.gender; }
			set { this.gender = value; }
		}

		public String Nationality
		{
            get { loadNationality(); return this.nationality; }
			set { this.nationality = value; }
		}

		/// <summary>
		/// There is no setter; BestScore is null whenever "best" is absent or unreadable.
		/// </summary>
		public Best BestScore
		{
            get { loadBest(); return this.best; }
		}

        public int BanditPoints
        {
            get { loadBanditPoints(); return this.banditPoints; }
        }

        public int Hands
        {
            get { loadHands(); return this.hands; }
        }

        public int NumFollowings
        {
            get { loadNumFollowings(); return this.numFollowings; }
        }

        public int NumFollowers
        {
            get { loadNumFollowers(); return this.numFollowers; }
        }

        public int PlayedHands
        {
            get { loadPlayedHands(); return this.playedHands; }
        }

        public SubscriptionType Subscription
        {
            get { loadSubscription(); return this.subscription; }
        }

        public int DaysLeft
        {
            get { loadDaysLeft(); return this.daysLeft; }
        }

        public bool Following
        {
            get { loadFollowing(); return this.following; }
        }

        public bool IsTester
        {
            get { loadTester(); return this.tester; }
        }

        public string Password
        {
            // This is set only through this property; no loader reads it from the JSON.
            get { return this.password; }
            set { this.password = value; }
        }
        #endregion
	}
}
