using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;

namespace ZentaRa.Client
{
    /// <summary>
    /// Class that represents a master game
    /// </summary>
    public class Master : Game
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idGame">Id of the game</param>
        /// <param name="user">User associated with the game</param>
        public Master(int idGame, User user)
            : base(idGame, user)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idGame">Id of the game</param>
        /// <param name="idUser">Id of the user associated with the game</param>
        /// <param name="user">User associated with the game</param>
        public Master(int idGame, int idUser, User user)
            : base(idGame, idUser, user)
        {
        }

        /// <summary>
        /// List of the deals
        /// </summary>
        /// <returns>List of the deals</returns>
        public List<Deal> getDeals()
        {
            // This returns the game's own list, not a copy, so changes made by the caller affect
            // this game.
            return deals;
        }

        /// <summary>
        /// Handler of historic master score
        /// </summary>
        /// <param name="user">User</param>
        /// <param name="numRecentScores">Number of recent game scores to retrieve</param>
        /// <param name="totalBars">Total number of historic scores that this user has</param>
        /// <returns>List of historic master scores</returns>
        public static List<HistoricMasterScore> getListHistoricMasterScore(User user, int numRecentScores, out int totalBars)
        {
            List<HistoricMasterScore> result = ZentaRa.Client.APIZentaRa.getMasterGamesOfUser(user, String.Empty);
            // totalBars counts every score received, before the list is trimmed.
            totalBars = result.Count;
            // Only the first numRecentScores entries are kept. For example, 25 scores with
            // numRecentScores 10 give 10 entries and totalBars 25. When there are fewer scores
            // than asked for, all of them are returned. A negative count makes GetRange throw.
            if (result.Count < numRecentScores)
            {
                return result;
            }
            else
            {
                return result.GetRange(0, numRecentScores);
            }
        }

        /// <summary>
        /// Handler of ranking master
        /// </summary>
        /// <param name="rank">Type of master ranking</param>
        /// <param name="user">User</param>
        /// <param name="date">Element of date for, if necessary, weekly or monthly ranking</param>
        /// <param name="filterFollowers">Tells whether the filter by followers has been selected</param>
        /// <returns>List of master ranks</returns>
        public static List<MasterRank> getRanking(RankingType rank, User user, DateTime date, bool filterFollowers)
        {
            return ZentaRa.Client.APIZentaRa.getMasterRanking(rank, user, date, filterFollowers, String.Empty);
        }


    }
}
