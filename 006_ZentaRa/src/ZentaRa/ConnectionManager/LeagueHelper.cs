/*
 * Handles the league mode. It fixes gameMode to league, keeps a League object that is rebuilt
 * whenever the league end date moves forward, and builds a cache of historic scores that always
 * ends with the current league. It also exposes the inherited RankedGame deal operations through
 * IGameCommons, which DealManager uses.
 */
using System;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using FenroTor.Definitions;
using System.Collections.Generic;
using System.Linq;


namespace ZentaRa.ConnectionManager
{
	public class LeagueHelper:RankedGame<LeagueHelper>, IGameCommons
	{
        protected LeagueHelper()
		{
            resetLeague();
        }

        
        protected override gamesMode gameMode
        {
            get
            {
                return gamesMode.league;
            }
        }

		/// <summary>
		/// The league end date seen when _league was last created; leagueSync compares it with the
		/// current end date to detect that a new league has started.
		/// </summary>
		private DateTime lastCurrentEndDate;
		protected override League leagueSync
		{
			get
			{
				var currentEndDate = CountDownManager.currentLeagueEndDate();
				// Jobs run in parallel: one League is made for all, or a job joins a league object that
				// another job's replaces.
				lock (this)
				if(this._league == null || currentEndDate > lastCurrentEndDate)
				{
					createLeagueObject();
				}
				
				return this._league;
			}
		}
		
		
		protected override void setUpHistoricScoresCache()
		{
			// Loads the user's league history. If the list is empty, or its last entry is not for
			// the current league's GameID, a zero-score entry for the current league is appended,
			// so the list always ends with the league in play.
			historicScoresCache = new ObjectCache<List<HistoricScore>>(1, () => 
                                                                {
                                                                    List<HistoricScore> ls = League.getListHistoricScore(this.user);
                                                                    if (ls.Count == 0 || ls.Last().IdGame != this.leagueSync.GameID)
                                                                    {
                                                                        ls.Add(new HistoricScore(this.leagueSync.GameID, 0, DateTime.Now, DateTime.Now, CountDownManager.currentLeagueEndDate(), this.user));
                                                                    }
                                                                    return ls;
                                                                });
                                                               
		}
		
		
		/// <summary>
		/// Stores the end date before building the League, so the next leagueSync read has a value
		/// to compare against and does not rebuild again.
		/// </summary>
		protected override void createLeagueObject() 
		{
			lastCurrentEndDate = CountDownManager.currentLeagueEndDate();
			this._league = new League(user); 
		}

        /// <summary>
        /// Each explicit IGameCommons member forwards to the inherited RankedGame method of the
        /// same name, so DealManager can treat league, mini and blitz alike.
        /// </summary>
        void IGameCommons.getNewDeal(Action<Deal> onSucess, ErrorConnection onError)
        {
            getNewDeal(onSucess, onError); 
        }

        void IGameCommons.getDealNumber(Action<int> onSuccess, ErrorConnection onError) {
            getDealNumber(onSuccess, onError);
        }

        void IGameCommons.isValidDeal(Deal deal, Action<bool> onSuccess, ErrorConnection onError) { isValidDeal(deal, onSuccess, onError);    }

        void IGameCommons.sendDeal(Deal deal, SuccessConnection onSuccess, ErrorConnection onError) {
            sendDeal(deal, onSuccess, onError); 
        }
    }
}
