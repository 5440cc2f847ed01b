using System.Collections.Generic;
using ZentaRa.Model;

namespace ZentaRa.Client
{
    /// <summary>
    /// Mini league, yeah!
    /// </summary>
    public class Mini : League
    {
        /// <summary>
        ///  Public and <see cref="League"/> constructor
        /// </summary>
        /// <param name="user"></param>
        public Mini(User user)
        {
           
            this.isJoined = false;
            this.mpUp = -1d;
            this.mpDown = -1d;
            this.user = user;
            this.listLeagueRank = new List<LeagueRank>();
            this.deals = new List<Deal>();

            //Load the actual game
            loadAvailableMiniLeague(true);

        }

        /// <summary>
        /// Load the game opened of mini league and check if the user is in that game
        /// </summary>
        /// <param name="refresh"></param>
        private bool loadAvailableMiniLeague(bool refresh)
        {
            // With refresh false the server is asked only while no game is known (gameID is -1).
            if (refresh || gameID == -1)
            {
                // isJoined is overwritten by this call even when the returned game id is the same
                // as before.
                int idGame = APIZentaRa.getMiniLeagueAvailable(this.user, out this.isJoined, string.Empty);

                if (idGame != this.gameID)
                {
                    this.gameID = idGame;

                    // True only when the open game changed; an unchanged id returns false even
                    // after a refresh.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get all history games
        /// </summary>
        /// <returns>
        /// Historic of all game played by the user
        /// </returns>
        public static List<HistoricScore> getListHistoricScore(User user)
        {
            ZentaRa.Model.Logger.PrintLog("We are in MINI");
            return APIZentaRa.getGamesOfUser(GameType.Mini, user, string.Empty);
        }
    }
}
