using Newtonsoft.Json.Linq;
using ZentaRa.Model;

namespace ZentaRa.Client
{
    /// <summary>
    /// One of the user's best league results, one per property of "best_league_pos": the key is
    /// the id of that league game (nothing reads it) and the value holds "league_type" (numbered
    /// from 1 by the server), "position", "avgpercentage" and "mini". Fields are parsed on first use.
    /// </summary>
    public class BestLeague
    {
        #region Atributos
        private JObject json;
        private int leagueType;
        private LeagueType leagueTypeEnum;
        private bool isMiniLoad;
        private bool isMini;
        private LeagueRank leagueRank;
        #endregion

        #region Constructor
        public BestLeague(int key, JObject json)
        {
            this.json = json;
            this.leagueType = -1;
            this.isMiniLoad = false;
            this.isMini = false;
            this.leagueRank = null;
        }
        #endregion

        #region Carga datos
        private void loadLeagueType()
        {
            if (this.leagueType == -1)
            {
                // The server numbers league types from 1 and the enum from 0, as in UserInfo.
                this.leagueType = int.Parse(this.json["league_type"].ToString()) - 1;
                this.leagueTypeEnum = (LeagueType)this.leagueType;
            }
        }

        private void loadIsMini()
        {
            if (!this.isMiniLoad)
            {
                // A missing flag means an ordinary league.
                try
                {
                    this.isMini = bool.Parse(this.json["mini"].ToString());
                }
                catch
                {
                    this.isMini = false;
                }
                this.isMiniLoad = true;
            }
        }

        private void loadLeagueRank()
        {
            if (this.leagueRank == null)
            {
                this.leagueRank = new LeagueRank(int.Parse(this.json["position"].ToString()), this.json);
            }
        }
        #endregion

        #region Getters
        public bool IsMini
        {
            get { loadIsMini(); return this.isMini; }
        }

        public LeagueType GetLeagueType
        {
            get { loadLeagueType(); return this.leagueTypeEnum; }
        }

        public LeagueRank GetLeagueRank
        {
            get { loadLeagueRank(); return this.leagueRank; }
        }
        #endregion
    }
}
