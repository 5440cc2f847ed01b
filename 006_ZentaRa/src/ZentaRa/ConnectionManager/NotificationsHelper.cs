/*
 * Keeps a cached list of the user's notifications and serves counts, full lists and scene-based
 * subsets of it through callbacks. setUpNotifications must run before the other methods: it builds
 * the ObjectCache whose loader fetches from the User, then marks some notices read and drops them
 * from the result. Every getter goes through notifications.GetObject. deleteNotification removes
 * an entry from the cached list at once, then queues a server call and sets forceRefresh so the
 * next access reloads.
 */
using ZentaRa.Client;
using ZentaRa.Model;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ZentaRa.ConnectionManager
{
	public class NotificationsHelper : ConnectionHelper<NotificationsHelper>
	{
		private const string tracePrefix = "<b><color=#D77800FF>[NotificationsHelper]</color></b> - ";

		/// <summary>
		/// Starts as an empty lambda so it can be invoked without a null check; it fires after a
		/// deletion succeeds on the server.
		/// </summary>
		public static Action onNotificationNumberChange = () => {};

		private User _user;

		//ObjectCache
		private ObjectCache<List<Notification>> notifications;

		protected NotificationsHelper ()
		{
		}

		public void setUpNotifications(User user) {
			_user = user;
			// The loader runs when the cache needs data; it filters the fetched list before the
			// cache stores it.
			notifications = new ObjectCache<List<Notification>> (1, () => {
				List<Notification> lNotifications = _user.getAllNotifications();

				DateTime dUTN = System.DateTime.UtcNow;
				// Days elapsed since Monday: on Wednesday (3) this is 3 - 1 = 2; on Sunday (0) it
				// is -1, which the next step turns into 6.
				int diff = (int)dUTN.DayOfWeek - (int)DayOfWeek.Monday;

				if (diff < 0)
				{
					diff += 7;
				}
				// Midnight of the current UTC date; subtracting diff then gives midnight of this
				// week's Monday.
				DateTime l_startWeek = new System.DateTime(dUTN.Year, dUTN.Month, dUTN.Day, 0, 0, 0, 0);
				l_startWeek = l_startWeek.AddDays(-diff);

				List<Notification> lAux = new List<Notification> ();
				List<int> lCurrentIdNotisLeague = new List<int>();

				// Notices of type 16 or 17 dated at or before that Monday are queued for removal.
				// Among the remaining ones, only the first seen per parsed id is kept; later
				// repeats are queued too.
				for (int i = 0; i < lNotifications.Count; i++) {
					
					//Check ifleague promotion is from prev week
					if ((lNotifications [i].idNotificationType == 16 || lNotifications [i].idNotificationType == 17) && 
						lNotifications [i].Date.CompareTo(l_startWeek) <= 0) {

						//To erase Promotion notification from previous week
						lAux.Add (lNotifications[i]);

						continue;
					}

					//Check League tournament ID
					if ((lNotifications [i].idNotificationType == 16 || 
						lNotifications [i].idNotificationType == 17)) {
						// The id is the text after the first ':', so "x:42" gives 42; with no ':'
						// IndexOf returns -1 and the whole message is parsed. Int32.Parse throws
						// on non-numeric text.
						int lIdTournamentLeagueNoti = Int32.Parse(lNotifications [i].Message.Substring(lNotifications [i].Message.IndexOf(":") + 1));

						//Check that id is not in the list and add it to set it read
						if (!lCurrentIdNotisLeague.Contains (lIdTournamentLeagueNoti)) {
							lCurrentIdNotisLeague.Add (lIdTournamentLeagueNoti);
						} else {
							lAux.Add (lNotifications[i]);
						}
					} 
				}

				for (int i = 0; i < lAux.Count; i++) {
					lAux [i].readNotification ();
					lNotifications.Remove (lAux [i]);
					// Set inside the loader so that, after notices were marked read, the next
					// GetObject queries again; this only happens when at least one notice was
					// removed.
					notifications.forceRefresh = true;
				}

				lCurrentIdNotisLeague = null;
				lAux = null;
				return lNotifications;
			});
		}

		//This method forces that a new query is done in the next use
		public void ForceRefresh () { 
			// Before setUpNotifications there is no cache, and this call does nothing.
			if (notifications != null) {
				notifications.forceRefresh = true; 
			}
		}

		/// <summary>
		/// Keeps the notification with the latest Date and deletes the rest. For dates [Mon, Wed,
		/// Tue], Mon is held, Wed replaces it (Mon deleted), then Tue is older and deleted. Equal
		/// dates compare as 0, so neither is deleted.
		/// </summary>
		private void ClearDuplicatedNotificationsLeague(List<Notification> _notifications)
        {
            List<Notification> lToDelete = new List<Notification>();
            Notification lLoseTournamentNotification = null;

            for(int i = 0; i < _notifications.Count(); i++)
            {
                if(i == 0)
                {
                    lLoseTournamentNotification = _notifications[i];
                }
                else
                {
                    int diff = DateTime.Compare(_notifications[i].Date, lLoseTournamentNotification.Date);

                    if(diff < 0)
                    {
                        lToDelete.Add(_notifications[i]);
                    }
                    else if(diff > 0)
                    {
                        lToDelete.Add(lLoseTournamentNotification);
                        lLoseTournamentNotification = _notifications[i];
                    }
                }
            }

            foreach(Notification not in lToDelete)
            {
                // Passed empty callbacks, so the outcome of each deletion is not reported back
                // here.
                deleteNotification(not, () => { }, (Exception e) => { });
            }
        }

		private void FilterNotifications(NotificationMode _notificationMode, ref List<Notification> _notifications)
		{
			try
			{
				List<Notification> notiToDelete = new List<Notification>();

				for (int i = 0; i < _notifications.Count (); i++) {
					// With NotificationMode.All nothing is removed. Otherwise each type is looked
					// up, and an unlisted type throws, which the catch below rewraps.
					if (GetNotificationMode (_notifications [i].NotificationType) != _notificationMode && _notificationMode != NotificationMode.All) {
						notiToDelete.Add (_notifications [i]);
					}
				}

				foreach (Notification not in notiToDelete) {
					_notifications.Remove (not);
				}
			}
			catch (Exception e)
			{
				throw new Exception(tracePrefix + "Error while filtering notifications" +
					"\nException: " + e.ToString(), e.InnerException);
			}
		}

		/// <summary>
		/// Sorts each listed type into NotAuto or Auto; any other type throws.
		/// </summary>
		private NotificationMode GetNotificationMode(NotificationType _type)
		{
			switch (_type) 
			{
				case NotificationType.HandsPurchase:
				case NotificationType.Mentioned:
				case NotificationType.NewMessage:
				case NotificationType.Hands30:
					return NotificationMode.NotAuto;
				case NotificationType.Novelties:
				case NotificationType.SpecialOffer:
				case NotificationType.BirthdayPresent:
				case NotificationType.LeagueDemotion:
				case NotificationType.LeagueMaintain:
				case NotificationType.LeaguePromotion:
				case NotificationType.MasterPromotion:
				case NotificationType.DefaultNotification:
				case NotificationType.BlitzCurrentHigh:
				case NotificationType.LeagueTop:
				case NotificationType.LeagueCurrentLeader:
				case NotificationType.Blitz10:
				case NotificationType.BlitzTop:
				case NotificationType.League1:
				case NotificationType.League5:
				case NotificationType.BPx1000:
					return NotificationMode.Auto;
				default:
					throw new Exception("Unknown Notification mode for the type [" + _type + "]");
			}
		}

		//_notificationMode, onSuccess return number of notifications; onError manage error
		public void GetNumberNotifications (NotificationMode _notificationMode, Action<int> onSuccess, ErrorConnection onError) {
			//If notifications are in cache and forceRefresh is not activated, no DDBB access is done
			notifications.GetObject (
				notificationsList => {
					// For All the cached list's count is used directly, and GetNotificationMode is
					// never called, so unlisted types cannot throw here.
					if (_notificationMode != NotificationMode.All) {
						// This filters a copy, so the cached list keeps notices of every mode.
						notificationsList = new List<Notification> (notificationsList);
						FilterNotifications (_notificationMode, ref notificationsList);
					}

					onSuccess (notificationsList.Count);
				}, onError, "GetNumberNotifications");
		}


		//onSuccess return all notifications; onError manage error
		public void getAllNotifications (Action<List<Notification>> onSuccess, ErrorConnection onError) {
			notifications.GetObject (noti => {
				onSuccess (noti);
			}, onError, "GetAllNotifications");
		}

		//onSuccess return selected-type notications; onError manage error
		public void getNotificationsScene (NotificationScene ns, Action<List<Notification>> onSuccess, ErrorConnection onError) {
			notifications.GetObject (noti => {
				// If the cached value is null, neither onSuccess nor onError is called.
				if (noti != null) {
					//Clear duplicated notifications
					ClearDuplicatedNotificationsLeague(noti.FindAll(x => x.NotificationType == Model.NotificationType.LeaguePromotion || x.NotificationType == Model.NotificationType.LeagueMaintain || x.NotificationType == Model.NotificationType.LeagueDemotion));

					if (ns == NotificationScene.Profile) {
						// Profile takes type ids 0–2, Main 3–9, and League everything below 15, so
						// League overlaps the other two ranges.
						onSuccess (noti.Where (n => n.idNotificationType < 3).ToList ());
					} else if (ns == NotificationScene.Main) {
						onSuccess (noti.Where (n => n.idNotificationType >= 3 && n.idNotificationType < 10).ToList ());
					} else if (ns == NotificationScene.League) {
						onSuccess (noti.Where (n => n.idNotificationType < 15).ToList ());
					} else {
						onError (new System.Exception ("Called with wrong scene"));
					}
				}
			}, onError, "GetNotificationsScene");
		}

		public void deleteNotification(Notification not, Action onSuccess, ErrorConnection onError) {
			notifications.GetObject (noti => {
				// Removed from the cached list before the server call, so a count taken right away
				// already excludes it.
				noti.Remove (not);

				// The queued work marks the notice read; only on success is the cache forced to
				// reload and the static event fired, before the caller's onSuccess.
				ConnectionManagerServer.Manager.addConnection ("delete notification", () => { 
					not.readNotification (); 
				}, () => {
                    notifications.forceRefresh = true;
					onNotificationNumberChange ();
					onSuccess ();
				}, onError);
			}, onError, "DeleteNotification");
		}

		/// <summary>
		/// Only ids 16 and 17 are mapped; any other id throws.
		/// </summary>
		public static NotificationType IntIdToNotificationType(int _id)
		{
			switch(_id)
			{
				case 16:
					return NotificationType.Mentioned;
				case 17:
					return NotificationType.NewMessage;
				default:
					throw new Exception("Error converting intId to NotificationType");
			}
		}
	}
}
