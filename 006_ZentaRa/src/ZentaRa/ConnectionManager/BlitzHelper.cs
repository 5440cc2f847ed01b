/*
 * Keeps a player's blitz challenge and its deals, history and rankings behind time-limited caches,
 * and hands them to callers through success and error callbacks. setUpBlitzSync must run first: it
 * stores the user, opens or resumes the challenge whose id is kept in DataStorage's session, and
 * builds the caches with loaders that call the Blitz API. Reads go through ObjectCache or
 * ObjectCacheList, which run each loader as a job on ConnectionManagerServer. Writes, such as
 * sendDeal and the new-challenge path in getNewDeal, are also queued there and mark caches for
 * refresh when they succeed. currentDealNumber is shared state that getNewDeal and getDealNumber
 * both rewrite.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZentaRa.Client;
using ZentaRa.Model;
using UnityEngine;

namespace ZentaRa.ConnectionManager
{
    public class BlitzHelper : ConnectionHelper<BlitzHelper>, IGameCommons
    {
        private const string tracePrefix = "[BLITZ HELPER] - ";

        private User _user;
        private Blitz _blitz;

        /// <summary>
        /// Position of the next deal in a round, from 1 to 3. It wraps back to 1 once three or more
        /// deals are played, and a freshly created challenge sets it to 1.
        /// </summary>
        public int currentDealNumber = 0;

        private ObjectCache<List<HistoricScore>> historicBlitz;
        private ObjectCache<List<Deal>> currentDeals;
        private ObjectCache<List<BlitzRank>> currentDailyRanking;
        private ObjectCache<List<BlitzRank>> currentAllRanking;

        /// <summary>
        /// Daily rankings for past dates, keyed by date, with a size limit of three.
        /// </summary>
        private ObjectCacheList<DateTime, List<BlitzRank>> allDailyRanking;

        [HideInInspector]
        public int blitzPlayedTotal = 0;

        protected BlitzHelper() : base() { }

        public void setUpBlitzSync(User user)
        {
            this._user = user;
            try
            {
                // A failure to create the challenge is only logged, so the caches are still built
                // and _blitz may stay null until the deals loader creates it again; isValidDeal
                // then reads the stored id.
                createBlitzSync();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            // Refresh intervals are in minutes, as DateRefresh measures them: history and rankings
            // go stale after 1 minute and deals after 10.
            historicBlitz = new ObjectCache<List<HistoricScore>>(1, () => { return Blitz.getListHistoricScore(this._user, 25, out this.blitzPlayedTotal); });
            currentDeals = new ObjectCache<List<Deal>>(10, () =>
            {
                // Recreates the challenge if setUpBlitzSync's attempt failed or resetBlitz cleared
                // it. This loader runs inside a queued connection, so an exception thrown here
                // reaches the caller's onError instead of escaping.
                if (this._blitz == null) createBlitzSync();
                Debug.Log("idgame from currentdeals: " + (this._blitz).GameID);
                List<Deal> deals = _blitz.getDeals(true);
                return deals;
            });
            currentDailyRanking = new ObjectCache<List<BlitzRank>>(1, () => { return Blitz.getRanking(RankingType.daily, this._user, DateTime.UtcNow, false); });
            currentAllRanking = new ObjectCache<List<BlitzRank>>(1, () => { return Blitz.getRanking(RankingType.all, this._user, DateTime.UtcNow, false); });
            allDailyRanking = new ObjectCacheList<DateTime, List<BlitzRank>>(3, (d) => { return Blitz.getRanking(RankingType.daily, this._user, d, false); });



        }
        /// <summary>
        /// Clears only the user and the challenge. The caches and the stored session id stay, so a
        /// later deals load rebuilds the challenge from whatever _user holds at that time.
        /// </summary>
        public void resetBlitz()
        {
            _user = null;
            _blitz = null;
        }
        /// <summary>
        /// Resumes the challenge whose id is in the session, or creates a new one when that id is
        /// -1, then writes the resulting id back. The log compares the two ids: stored 7 and
        /// returned 7 logs "using datasession id", while any other returned id logs the old one.
        /// </summary>
        private void createBlitzSync()
        {
            int blitzId = DataStorage.gameDataSession.CurrentBlitzId;
            if (blitzId == -1)
            {
                _blitz = new Blitz(_user);
            }
            else
            {
                _blitz = new Blitz(blitzId, _user);
            }
            DataStorage.gameDataSession.CurrentBlitzId = _blitz.GameID;
            Debug.Log(tracePrefix + "Blitz id [" + _blitz.GameID + "] " + ((blitzId == _blitz.GameID) ? "(using datasession id)" : "(new blitz created, old id[" + blitzId + "]"));
        }
        /// <summary>
        /// Marks four caches stale so each one's next read goes to the server. The per-date daily
        /// rankings in allDailyRanking are left as they are.
        /// </summary>
        public void refreshData()
        {
            historicBlitz.forceRefresh = true;
            currentDailyRanking.forceRefresh = true;
            currentAllRanking.forceRefresh = true;
            currentDeals.forceRefresh = true;
        }
        #region methodstocall
        public void getHistoric(Action<List<HistoricScore>> onSuccess, ErrorConnection onError)
        {
            historicBlitz.GetObject(onSuccess, onError);
        }
        public void getBlitzDailyRanking(Action<List<BlitzRank>> onSuccess, ErrorConnection onError)
        {
            currentDailyRanking.GetObject(onSuccess, onError);
        }
        public void getBlitzDailyRankingByDate(DateTime d, Action<List<BlitzRank>> onSuccess, ErrorConnection onError)
        {
            allDailyRanking.getObject(d, onSuccess, onError);
        }

        public void getBlitzAllRanking(Action<List<BlitzRank>> onSuccess, ErrorConnection onError)
        {
            currentAllRanking.GetObject(onSuccess, onError);
        }

        public void getCurrentDeals(Action<List<Deal>> onSuccess, ErrorConnection onError)
        {
            currentDeals.GetObject(onSuccess, onError);
        }

        public void getNewDeal(Action<Deal> onSuccess, ErrorConnection onError)
        {
            currentDeals.GetObject((deals) =>
            {
                int num = deals.Count((deal) => { return !deal.isPlayed(); });
                // With every deal played, a new challenge is created on the worker thread and its
                // id stored. Only after that succeeds is the deals cache forced to reload, so the
                // first unplayed deal of the new challenge is returned as deal 1. If no unplayed
                // deal exists, Find passes null to onSuccess.
                if (num == 0)
                {
                    //create a new Blitz
                    ConnectionManagerServer.Manager.addConnection("get new deal",
                        () => { _blitz = new Blitz(_user); DataStorage.gameDataSession.CurrentBlitzId = _blitz.GameID; },
                        () =>
                        {
                            DataStorage.saveDataSession();
                            this.currentDeals.forceRefresh = true;
                            this.currentDeals.GetObject((newDeals) =>
                            {
                                this.currentDealNumber = 1;
                                Deal newDeal = newDeals.Find(x => !x.isPlayed());
                                onSuccess(newDeal);
                            }, onError);
                        },
                        onError);

                }
                else
                {
                    Deal deal = deals.Find(x => !x.isPlayed());
                    // Example: with two deals played this gives 3. A count above 3 is wrapped back
                    // to 1 by the next line.
                    this.currentDealNumber = deals.Count(x => x.isPlayed()) + 1;
                    this.currentDealNumber = (this.currentDealNumber > 3) ? 1 : this.currentDealNumber;
                    onSuccess(deal);
                }
            }, onError);
            return;
        }

        /// <summary>
        /// Uses the same numbering as getNewDeal without picking a deal: one played deal gives 2,
        /// and three or more give 1.
        /// </summary>
        public void getDealNumber(Action<int> onSuccess, ErrorConnection onError)
        {
            currentDeals.GetObject((deals) =>
            {
                this.currentDealNumber = deals.Count((deal) => { return deal.isPlayed(); }) + 1;
                this.currentDealNumber = (this.currentDealNumber > 3) ? 1 : this.currentDealNumber;
                onSuccess(this.currentDealNumber);

            }, onError);
        }

        /// <summary>
        /// This runs synchronously with no server call; a deal counts as valid only if it belongs
        /// to the challenge now held in memory, or to the stored challenge while none is held.
        /// </summary>
        public void isValidDeal(Deal deal, Action<bool> onSuccess, ErrorConnection onError)
        {
            int gameId = (this._blitz != null) ? this._blitz.GameID : DataStorage.gameDataSession.CurrentBlitzId;
            if (deal.getIdGame() == gameId)
            {
                onSuccess.Invoke(true);
            }
            else
            {
                onSuccess.Invoke(false);
            }
        }

        /// <summary>
        /// Rebuilds the challenge object from the stored id before sending, so the send works even
        /// when _blitz is null. On success the session is saved and four caches are marked stale,
        /// so the next reads reflect the new result.
        /// </summary>
        public void sendDeal(Deal deal, SuccessConnection onSuccess, ErrorConnection onError)
        {
            ConnectionManagerServer.Manager.addConnection("send deal",
                () => { createBlitzSync(); _blitz.sendDealResult(deal); },
                () => { DataStorage.saveDataSession(); this.refreshData(); onSuccess(); },
                onError);
        }

        #endregion methodstocall

    }


    /// <summary>
    /// Minute-based staleness timer whose clock starts at construction.
    /// </summary>
    public class DateRefresh
    {
        private DateTime lastRefresh;
        private int refreshInterval = 0;

        public DateRefresh(int _refreshInterval)
        {
            this.lastRefresh = DateTime.Now;
            this.refreshInterval = _refreshInterval;

        }

        public void resetTimer()
        {
            this.lastRefresh = DateTime.Now;
        }



        /// <summary>
        /// Returns true once more than refreshInterval minutes have passed and restarts the clock
        /// at that moment, so a true result comes at most once per interval. With an interval of 0,
        /// any elapsed time counts.
        /// </summary>
        public bool isTimeToRefresh()
        {
            DateTime now = DateTime.Now;
            TimeSpan diff = now.Subtract(this.lastRefresh);
            bool doRefresh = diff.TotalMinutes > this.refreshInterval;
            if (doRefresh)
            {
                this.lastRefresh = DateTime.Now;
            }
            return doRefresh;
        }
    }
}
