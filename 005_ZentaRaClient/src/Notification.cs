using ZentaRa.Model;
using Newtonsoft.Json.Linq;
using System;

namespace ZentaRa.Client
{
	/// <summary>
	/// Wraps one server notification JSON object; each field is parsed from it on first access and
	/// cached.
	/// </summary>
	public class Notification
	{
		#region Atributos
		private JObject json = null;
		private User user = null;

		/// <summary>
		/// checkPopup guards both popup and email, which are read together.
		/// </summary>
		private bool checkPopup;
		private bool popup;
		private bool email;

		private bool checkDate;
		private DateTime date;

		private int notificationID;
		private int notificationIDType;
		private NotificationType notType;
		private string title;
		private string message;
		#endregion

        #region Constructores
		public Notification(JObject json, User user)
		{
			this.json = json;
			this.user = user;

			this.checkPopup = false;
			this.popup = false;
			this.email = false;
            this.checkDate = false;
            // -1 marks "not yet parsed" for both IDs, so a server value of -1 would be parsed
            // again on every access.
            this.notificationID = -1;
            this.notificationIDType = -1;
            this.title = null;
            this.message = null;
		}
		#endregion

		#region Carga datos
		private void loadPopup()
		{
			if (!this.checkPopup)
			{
				// Boolean.Parse accepts only "True"/"False" in any case and throws on anything
				// else, including a missing key.
				this.popup = Boolean.Parse (this.json ["popup"].ToString ());
                this.email = Boolean.Parse(this.json["email"].ToString());
				this.checkPopup = true;

			}
		}

		private void loadNotificationID()
		{
			// Retried on every call until a value other than -1 is read.
			if (this.notificationID == -1)
			{
				this.notificationID = Int32.Parse (this.json ["id_notification"].ToString ());
			}
		}

		private void loadNotificationType()
		{
			if (this.notificationIDType == -1)
			{
				// The numeric ID must be stored before checkNotificationType runs, because that
				// method reads idNotificationType and would otherwise re-enter this loader.
				this.notificationIDType = Int32.Parse (this.json ["id_notification_type"].ToString ());
                this.notType = checkNotificationType();
			}
		}

		private void loadTitle()
		{
			// A null title means "not loaded", so it is fetched again while it stays null.
			if (this.title == null)
			{
				this.title = this.json ["title"].ToString ();
			}
		}

		private void loadMessage()
		{
			if (this.message == null)
			{
                this.message = this.json["message"].ToString();
			}
		}

		private void loadDate()
		{
			// On a parse failure checkDate stays false, Date returns default(DateTime), and the
			// next access tries again.
			if (!this.checkDate)
			{
				try
				{
                    this.date = DateTime.Parse(this.json["date"].ToString());
					this.checkDate = true;
				}
				catch
				{
					this.checkDate = false;
				}
			}
		}
		#endregion

        #region Get-et
		public int NotificationID
		{
            get { loadNotificationID(); return this.notificationID; }
		}

		public NotificationType NotificationType
		{
            get { loadNotificationType(); return this.notType; }
		}

        public int idNotificationType
        {
            get { loadNotificationType(); return this.notificationIDType; }
        }

		public bool IsPopup
		{
			get{ loadPopup (); return this.popup; }
		}

        public bool IsEmail
        {
            get { loadPopup(); return this.email; }
        }

		public DateTime Date
		{
			get{ loadDate (); return this.date; }
		}

		public String Title
		{
			get { loadTitle (); return this.title; }
		}

		public String Message
		{
            get { loadMessage(); return this.message; }
		}
		#endregion

        /// <summary>
        /// Picks the league from the message text. The first match wins, and C is returned both for
        /// "C league" and when nothing matches.
        /// </summary>
        public LeagueType getLeagueType()
        {
            if (this.Message.Contains("C league"))
            {
                return LeagueType.C;
            }

            if (this.Message.Contains("D league"))
            {
                return LeagueType.D;
            }

            if (this.Message.Contains("H league"))
            {
                return LeagueType.H;
            }

            if (this.Message.Contains("S league"))
            {
                return LeagueType.S;
            }

            if (this.Message.Contains("NT league"))
            {
                return LeagueType.NT;
            }

            if (this.Message.Contains("BB league"))
            {
                return LeagueType.BB;
            }

            return LeagueType.C;
        }

        /// <summary>
        /// Maps message text to an avatar by substring. Order matters because the first match wins:
        /// a message naming both "Pearl" and "Capone" gives the Pearl avatar. Short keys like "Kid"
        /// or "Ned" also match inside longer words. None is returned when nothing matches.
        /// </summary>
        public Avatar getAvatar()
        {
            if (this.Message.Contains("Calico"))
                return Avatar.BonitaAndCassidy_Calico;
            if (this.Message.Contains("Hon-Cho"))
                return Avatar.BonitaAndCassidy_Hon_Cho;
            if (this.Message.Contains("Machine"))
                return Avatar.BonitaAndCassidy_Machine;
            if (this.Message.Contains("Pearl"))
                return Avatar.BonitaAndCassidy_Pearl;
            if (this.Message.Contains("Dick"))
                return Avatar.BonitaAndCassidy_Dick;
            if (this.Message.Contains("Parker"))
                return Avatar.BonitaAndCassidy_Parker;
            if (this.Message.Contains("Jesse"))
                return Avatar.BonitaAndCassidy_Jesse;
            if (this.Message.Contains("Bonny"))
                return Avatar.BonitaAndCassidy_Bonny;
            if (this.Message.Contains("Wallace"))
                return Avatar.Capone_Wallace;
            if (this.Message.Contains("Cassidy"))
                return Avatar.Capone_Cassidy;
            if (this.Message.Contains("Bonita"))
                return Avatar.Capone_Bonita;
            if (this.Message.Contains("Pancho"))
                return Avatar.Capone_Pancho;
            if (this.Message.Contains("Villon"))
                return Avatar.Capone_Villon;
            if (this.Message.Contains("Marie-Antoinette"))
                return Avatar.Villon_Marie_Antoinette;
            if (this.Message.Contains("Barbarossa"))
                return Avatar.Blackbeard_Barbarossa;
            if (this.Message.Contains("Ned"))
                return Avatar.Blackbeard_Ned;
            if (this.Message.Contains("Bloody"))
                return Avatar.Blackbeard_BloodyMary;
            if (this.Message.Contains("Capone"))
                return Avatar.Blackbeard_Capone;
            if (this.Message.Contains("Drake"))
                return Avatar.Barbarossa_Drake;
            if (this.Message.Contains("Kid"))
                return Avatar.Barbarossa_Kid;
            if (this.Message.Contains("Hood"))
                return Avatar.Ned_Hood;
            if (this.Message.Contains("Belle"))
                return Avatar.Villon_Fleur_de_Belle;
            if (this.Message.Contains("Dillinger"))
                return Avatar.Hood_Dillinger;
            if (this.Message.Contains("Blackbeard"))
                return Avatar.Hood_Blackbeard;
            if (this.Message.Contains("Pirate"))
                return Avatar.Bloody_Mary_Pirate;
            if (this.Message.Contains("Gangster"))
                return Avatar.KidAndDrake_MafiaGangster;
            if (this.Message.Contains("Medieval"))
                return Avatar.KidAndDrake_MedievalBarbarian;
            if (this.Message.Contains("Sheriff"))
                return Avatar.KidAndDrake_OldWestSheriff;
            if (this.Message.Contains("Joker"))
                return Avatar.JokerBandit;
            if (this.Message.Contains("Tester"))
                return Avatar.Tester;
            return Avatar.None;
        }

        /// <summary>
        /// Asks the server to mark this notification as read, using the lazily parsed ID.
        /// </summary>
        public ServerResponse readNotification(){
            return APIZentaRa.readNotification(this.NotificationID, this.user, string.Empty);
        }

        /// <summary>
        /// Classifies by title keywords. Within the Blitz and League groups the checks run in
        /// order, and the first match wins. Titles in a group that match none of its keys fall
        /// through to the later checks.
        /// </summary>
        private NotificationType checkNotificationType()
        {
            if (this.Title.Contains("Blitz"))
            {
                if (this.Title.Contains("10%"))
                {
                    return NotificationType.BLITZ;
                }

                if (this.Title.Contains("of the day"))
                {
                    return NotificationType.BLITZ_OF_THE_DAY;
                }

                if (this.Title.Contains("current"))
                {
                    return NotificationType.BLITZ_BEST_TIME_CHANGED;
                }
            }

            if (this.Title.Contains("League"))
            {

                if (this.Title.Contains("promotion"))
                {
                    return NotificationType.LEAGUE_PROMOTION;
                }

                if (this.Title.Contains("maintain"))
                {
                    return NotificationType.LEAGUE_MAINTENANCE;
                }

                if (this.Title.Contains("demotion"))
                {
                    return NotificationType.LEAGUE_DEMOTION;
                }

                // Checked after promotion/maintain/demotion, so a title with both "promotion" and
                // "1%" is LEAGUE_PROMOTION.
                if (this.Title.Contains("1%"))
                {
                    return NotificationType.LEAGUE1;
                }

                if (this.Title.Contains("5%"))
                {
                    return NotificationType.LEAGUE5;
                }

                if (this.Title.Contains("leader"))
                {
                    return NotificationType.LEAGUE_LEADER;
                }

            }

            if (this.Title.Contains("Accumulated"))
            {
                return NotificationType.BANDITPOINTS_ARRIVED;
            }

            if (this.Title.Contains("Unlocked"))
            {
                return NotificationType.ELITEBANDIT_UNLOCKED;
            }

            if (this.Title.Contains("specialoffer"))
            {
                return NotificationType.SPECIAL_OFFER;
            }

            if (this.Title.Contains("Birthday"))
            {
                return NotificationType.HAPPY_BIRTHDAY;
            }

            if (this.Title.Contains("Hands"))
            {
                return NotificationType.HANDS;
            }

            // The numeric type is used only once no title keyword has matched.
            if (this.idNotificationType == 16)
            {
                return NotificationType.WELCOME;

            }

            if (this.idNotificationType == 17)
            {
                return NotificationType.CALCULATING_SCORE;
            }

            return NotificationType.NO_NOTIFICATION;
        }
	}
}
