/*
 * Handles the mini mode, which works the same way as the league helper. It fixes gameMode to mini,
 * rebuilds its Mini object whenever the mini end date moves forward, caches historic scores ending
 * with the current mini, and forwards the inherited deal operations through IGameCommons for
 * DealManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Client;
using FenroTor.Definitions;

namespace ZentaRa.ConnectionManager
{
    public class MiniHelper : RankedGame<MiniHelper>, IGameCommons
    {
        protected MiniHelper()
        {
            resetLeague();
        }


        protected override gamesMode gameMode
        {
            get
            {
                return gamesMode.mini;
            }
        }

        /// <summary>
        /// The mini end date seen when the Mini object was last created; a later current end date
        /// triggers a rebuild.
        /// </summary>
        private DateTime lastCurrentEndDate;
        protected override League leagueSync
        {
            get
            {
                var currentEndDate = CountDownManager.currentMiniEndDate();
                // A later mini end date means a new tournament, so the Mini object is rebuilt, once
                // for the jobs running in parallel.
                lock (this)
                if (this._league == null || currentEndDate > lastCurrentEndDate)
                {
                    createLeagueObject();
                }

                return this._league;
            }
        }

        /// <summary>
        /// Casts leagueSync to Mini; the objects built by createLeagueObject are Mini instances, so
        /// the cast holds for them.
        /// </summary>
        Mini miniAsync
        {
            get
            {
                return (Mini)leagueSync;
            }
        }
        protected override void setUpHistoricScoresCache()
        {
            // Loads the user's mini history. If it is empty, or its last entry is not for the
            // current GameID, a zero-score entry is appended so the list ends with the mini in
            // play.
            historicScoresCache = new ObjectCache<List<HistoricScore>>(1, () =>
            {
                List<HistoricScore> ls = Mini.getListHistoricScore(this.user);
                if (ls.Count == 0 || ls.Last().IdGame != this.leagueSync.GameID)
                {
                    ls.Add(new HistoricScore(this.leagueSync.GameID, 0, DateTime.Now, DateTime.Now, CountDownManager.currentLeagueEndDate(), this.user));
                }
                return ls;
            });

        }


        /// <summary>
        /// Stores the mini end date before building the Mini, so leagueSync compares later end
        /// dates against it.
        /// </summary>
        protected override void createLeagueObject()
        {
            lastCurrentEndDate = CountDownManager.currentMiniEndDate();
            this._league = new Mini(user);
        }
        /// <summary>
        /// Forwards to the inherited RankedGame method, as do the other IGameCommons members below.
        /// </summary>
        void IGameCommons.getNewDeal(Action<Deal> onSucess, ErrorConnection onError)
        {
            getNewDeal(onSucess, onError);
        }

        void IGameCommons.getDealNumber(Action<int> onSuccess, ErrorConnection onError)
        {
            getDealNumber(onSuccess, onError);
        }

        void IGameCommons.isValidDeal(Deal deal, Action<bool> onSuccess, ErrorConnection onError) { isValidDeal(deal, onSuccess, onError); }

        void IGameCommons.sendDeal(Deal deal, SuccessConnection onSuccess, ErrorConnection onError)
        {
            sendDeal(deal, onSuccess, onError);
        }


    }
}
