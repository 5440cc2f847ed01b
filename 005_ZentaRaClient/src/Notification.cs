/*
 * Wraps one notification's JSON for a user, parsing each field lazily on first access and caching
 * it. From the title text and the type id it derives a NotificationType. From the message text it
 * derives a LeagueType and an Avatar, in each case by ordered substring tests where the first
 * match wins. readNotification sends the notification's id with the stored user to
 * APIZentaRa.readNotification and returns its ServerResponse. Only the date loader catches
 * failures; the other loaders let a missing or malformed value throw from the getter.
 */
using ZentaRa.Model;
using Newtonsoft.Json.Linq;
using System;

namespace ZentaRa.Client
{
	public class Notification
	{
		#region Atributos
		private JObject json = null;
		private User user = null;

		/// <summary>
		/// checkPopup covers both popup and email, which are read together in one step.
		/// </summary>
		private bool checkPopup;
		private bool popup;
		private bool email;

		/// <summary>
		/// checkDate is set only after a successful parse, so date holds default(DateTime) until
		/// then.
		/// </summary>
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
            // -1 and null mark unloaded values; notType has no marker of its own and is filled
            // whenever the type id is loaded.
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
				// Both keys are parsed before the flag is set; if either throws, the exception
				// reaches the caller and the next access tries both again.
				this.popup = Boolean.Parse (this.json ["popup"].ToString ());
                this.email = Boolean.Parse(this.json["email"].ToString());
				this.checkPopup = true;

			}
		}

		private void loadNotificationID()
		{
			if (this.notificationID == -1)
			{
				this.notificationID = Int32.Parse (this.json ["id_notification"].ToString ());
			}
		}

		private void loadNotificationType()
		{
			if (this.notificationIDType == -1)
			{
				// The type id must be stored before checkNotificationType runs. That method reads
				// idNotificationType, whose getter calls back here and returns at once only when
				// the id is no longer -1.
				this.notificationIDType = Int32.Parse (this.json ["id_notification_type"].ToString ());
                this.notType = checkNotificationType();
			}
		}

		private void loadTitle()
		{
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
			if (!this.checkDate)
			{
				try
				{
                    // DateTime.Parse uses the current culture's formats. On failure, date keeps
                    // default(DateTime), the Date getter returns that, and the parse is retried on
                    // the next read.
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
        /// Picks the league from the message text by ordered substring tests. C is both the first
        /// test and the fallback, so a message with no league name also gives C. For example, a
        /// message containing "BB league" but none of the earlier keys returns BB.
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
        /// or "Ned" also match inside longer words. Default is returned when nothing matches.
        /// </summary>
        public Avatar getAvatar()
        {
            // Each test goes through the Message getter, which parses the JSON once and then
            // returns the cached string; string.Contains is ordinal and case-sensitive, so
            // "calico" would not match.
            if (this.Message.Contains("Calico"))
                return Avatar.CalicoJackRackham;
            if (this.Message.Contains("Hon-Cho"))
                return Avatar.LoHonCho;
            if (this.Message.Contains("Machine"))
                return Avatar.MachineGunKelly;
            if (this.Message.Contains("Pearl"))
                return Avatar.PearlHart;
            if (this.Message.Contains("Dick"))
                return Avatar.DickTurpin;
            if (this.Message.Contains("Parker"))
                return Avatar.BonnieParker;
            if (this.Message.Contains("Jesse"))
                return Avatar.JesseJames;
            if (this.Message.Contains("Bonny"))
                return Avatar.AnnyBonny;
            if (this.Message.Contains("Wallace"))
                return Avatar.WillianWallace;
            if (this.Message.Contains("Cassidy"))
                return Avatar.ButchCassidy;
            if (this.Message.Contains("Bonita"))
                return Avatar.MariaBonita;
            if (this.Message.Contains("Pancho"))
                return Avatar.PanchoVilla;
            if (this.Message.Contains("Villon"))
                return Avatar.FrançoisVillon;
            if (this.Message.Contains("Marie-Antoinette"))
                return Avatar.MarieAntoinettedAutriche;
            if (this.Message.Contains("Barbarossa"))
                return Avatar.Barbarossa;
            if (this.Message.Contains("Ned"))
                return Avatar.NedKelly;
            if (this.Message.Contains("Bloody"))
                return Avatar.BloodyMary;
            if (this.Message.Contains("Capone"))
                return Avatar.AlCapone;
            if (this.Message.Contains("Drake"))
                return Avatar.SirFrancisDrake;
            if (this.Message.Contains("Kid"))
                return Avatar.BillyTheKid;
            if (this.Message.Contains("Hood"))
                return Avatar.RobinHood;
            if (this.Message.Contains("Belle"))
                return Avatar.BelleStar;
            if (this.Message.Contains("Dillinger"))
                return Avatar.JohnDillinger;
            if (this.Message.Contains("Blackbeard"))
                return Avatar.Blackbeard;
            if (this.Message.Contains("Pirate"))
                return Avatar.PirateCaptain;
            if (this.Message.Contains("Gangster"))
                return Avatar.GangsterLord;
            if (this.Message.Contains("Medieval"))
                return Avatar.MedievalMaster;
            if (this.Message.Contains("Sheriff"))
                return Avatar.Sherif;
            if (this.Message.Contains("Joker"))
                return Avatar.Joker;
            if (this.Message.Contains("Tester"))
                return Avatar.BanditTester;
            return Avatar.Default;
        }

        /// <summary>
        /// Reading NotificationID here parses id_notification if it has not been read yet.
        /// </summary>
        public ServerResponse readNotification(){
            return APIZentaRa.readNotification(this.NotificationID, this.user, string.Empty);
        }

        /// <summary>
        /// Title tests come first. A title with "Blitz" but none of its three sub-keys falls
        /// through to the "League" test and the later tests rather than returning. Only when no
        /// title key matches is the numeric type id consulted.
        /// </summary>
        private NotificationType checkNotificationType()
        {
            if (this.Title.Contains("Blitz"))
            {
                // "10%" is tested before "of the day" and "current", so a title holding two of
                // these keys gets the earlier one.
                if (this.Title.Contains("10%"))
                {
                    return NotificationType.Blitz10;
                }

                if (this.Title.Contains("of the day"))
                {
                    return NotificationType.BlitzTop;
                }

                if (this.Title.Contains("current"))
                {
                    return NotificationType.BlitzCurrentHigh;
                }
            }

            // A title with both "Blitz" and "League" is classed under League only if none of the
            // Blitz sub-keys matched.
            if (this.Title.Contains("League"))
            {

                if (this.Title.Contains("promotion"))
                {
                    return NotificationType.LeaguePromotion;
                }

                if (this.Title.Contains("maintain"))
                {
                    return NotificationType.LeagueMaintain;
                }

                if (this.Title.Contains("demotion"))
                {
                    return NotificationType.LeagueDemotion;
                }

                // Checked after promotion/maintain/demotion, so a title with both "promotion" and
                // "1%" is LeaguePromotion.
                if (this.Title.Contains("1%"))
                {
                    return NotificationType.League1;
                }

                if (this.Title.Contains("5%"))
                {
                    return NotificationType.League5;
                }

                if (this.Title.Contains("leader"))
                {
                    return NotificationType.LeagueCurrentLeader;
                }

            }

            if (this.Title.Contains("Accumulated"))
            {
                return NotificationType.BPx1000;
            }

            if (this.Title.Contains("Unlocked"))
            {
                return NotificationType.NewBandit;
            }

            // "specialoffer" is matched as one lowercase word, and like every key here the test is
            // case-sensitive.
            if (this.Title.Contains("specialoffer"))
            {
                return NotificationType.SpecialOffer;
            }

            if (this.Title.Contains("Birthday"))
            {
                return NotificationType.BirthdayPresent;
            }

            if (this.Title.Contains("Hands"))
            {
                return NotificationType.HandsPurchase;
            }

            // Type ids 16 and 17 are reached only when no title key matched, so a title containing
            // "Hands" wins over id 17.
            if (this.idNotificationType == 16)
            {
                return NotificationType.Mentioned;

            }

            if (this.idNotificationType == 17)
            {
                return NotificationType.NewMessage;
            }

            // Returned when neither a title key nor one of the two ids matches.
            return NotificationType.DefaultNotification;
        }
	}
}
