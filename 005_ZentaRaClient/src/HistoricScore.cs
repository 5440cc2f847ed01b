/*
 * Holds one past game result for a user and, on demand, fetches that game's league ranking through
 * APIZentaRa.getRankingLeague. The ranking list and the mpUp/mpDown values arrive from the same
 * call. They stay cached until a refresh is requested, the list is empty, or getListLeagueRank is
 * called with a different follower filter.
 */
using ZentaRa.Model;
using System;
using System.Collections.Generic;

namespace ZentaRa.Client
{
    public class HistoricScore
    {
        #region Atributos
        int idGame;
        int score;
        DateTime dateJoin;
        DateTime dateStart;
        DateTime dateEnd;
        User user;
        double mpUp;
        double mpDown;

        List<LeagueRank> listLeagueRank;
        bool listFilterFollowers;
        #endregion

        #region Constructores
        public HistoricScore(int idGame, int score, DateTime dateJoin, DateTime dateStart, DateTime dateEnd, User user)
        {
            this.idGame = idGame;
            this.score = score;
            this.dateJoin = dateJoin;
            this.dateStart = dateStart;
            this.dateEnd = dateEnd;
            this.user = user;
            // mpUp and mpDown stay -1 until the first ranking load fills them through the out
            // parameters.
            this.mpUp = -1;
            this.mpDown = -1;
            this.listLeagueRank = new List<LeagueRank>();
        }
        #endregion

        #region Getters

        public int IdGame
        {
            get
            {
                return this.idGame;
            }
        }

        public int Score
        {
            get
            {
                return this.score;
            }
        }

        public DateTime DateJoin
        {
            get
            {
                return this.dateJoin;
            }
        }

        public DateTime DateStart
        {
            get
            {
                return this.dateStart;
            }
        }

        public DateTime DateEnd
        {
            get
            {
                return this.dateEnd;
            }
        }

        private void loadListLeagueRank(bool refresh, bool filterFollowers)
        {
            // An empty list counts as not loaded, so a game whose ranking comes back empty is
            // fetched again on each call.
            if (refresh || this.listLeagueRank.Count == 0)
            {
                this.listLeagueRank = APIZentaRa.getRankingLeague(this.idGame, this.user, filterFollowers, out this.mpUp, out this.mpDown, string.Empty);
                this.listFilterFollowers = filterFollowers;
            }
        }

        public List<LeagueRank> getListLeagueRank(bool refresh, bool filterFollowers)
        {
            // A change of filter forces a reload: after a load with filterFollowers false, a call
            // with true fetches again and records true as the cached filter.
            this.loadListLeagueRank(refresh || this.listFilterFollowers != filterFollowers, filterFollowers);
            return this.listLeagueRank;
        }

        public double getMpUp(bool refresh)
        {
            // This passes filterFollowers false but does not compare it with the cached filter.
            // Without refresh, the values come from whichever load ran last, filtered or not. With
            // refresh, the cached filter becomes false.
            this.loadListLeagueRank(refresh, false);
            return this.mpUp;
        }

        public double getMpDown(bool refresh)
        {
            this.loadListLeagueRank(refresh, false);
            return this.mpDown;
        }
        #endregion

        public override string ToString()
        {
            // In the date format, "/" is replaced by the current culture's date separator, and HH
            // gives 24-hour time.
            return String.Format("[RankGame]: id: " + this.idGame + " Score: " + this.score + " Fecha: " + this.dateEnd.ToString("dd/MM/yyyy HH:mm:ss"));
        }
    }
}
