using System.Collections.Generic;
using ZentaRa.Model;

namespace ZentaRa.Client
{
    /// <summary>
    /// One game on the server with its deals; base of <see cref="League"/>, <see cref="Mini"/>,
    /// <see cref="Blitz"/> and <see cref="Master"/>.
    /// </summary>
    public class Game
    {
        protected User user;
        protected List<LeagueRank> listLeagueRank;
        protected List<Deal> deals;
        /// <summary>
        /// -1 means no game yet; League and Mini ask the server for their game while it is -1.
        /// </summary>
        protected int gameID = -1;

        /// <summary>
        /// Constructor for subclasses, which fill the fields themselves
        /// </summary>
        protected Game()
        {
            this.listLeagueRank = new List<LeagueRank>();
            this.deals = new List<Deal>();
        }

        /// <summary>
        /// Creates a new game of this type on the server
        /// </summary>
        /// <param name="gameType">Type of the game</param>
        /// <param name="user">User who will play the game</param>
        /// <param name="loadDeals">If set to <c>true</c> the deals of the new game are loaded</param>
        public Game(GameType gameType, User user, bool loadDeals)
            : this()
        {
            this.user = user;
            this.gameID = APIZentaRa.createGame(gameType, user);
            if (loadDeals)
            {
                this.loadDeals(true);
            }
        }

        /// <summary>
        /// Opens an existing game and loads its deals
        /// </summary>
        /// <param name="idGame">Id of the game</param>
        /// <param name="user">User associated with the game</param>
        public Game(int idGame, User user)
            : this()
        {
            this.user = user;
            this.gameID = idGame;
            this.loadDeals(true);
        }

        /// <summary>
        /// Opens an existing game with the deals as another user played them
        /// </summary>
        /// <param name="idGame">Id of the game</param>
        /// <param name="idUser">Id of the user whose deals are loaded</param>
        /// <param name="user">User who asks</param>
        public Game(int idGame, int idUser, User user)
            : this()
        {
            this.user = user;
            this.gameID = idGame;
            this.deals = JsonParser.composeDealsOfGame(APIZentaRa.getDealsOfGameForUser(idGame, idUser, user), user);
        }

        /// <summary>
        /// Loads the deals of this game from the server
        /// </summary>
        /// <param name="refresh">If set to <c>true</c> the deals are asked again; otherwise only while there are none</param>
        protected void loadDeals(bool refresh)
        {
            if (refresh || this.deals.Count == 0)
            {
                this.deals = JsonParser.composeDealsOfGame(APIZentaRa.getDealsOfGame(this.gameID, this.user), this.user);
            }
        }

        public int GameID
        {
            get { return this.gameID; }
        }

        /// <summary>
        /// Sends the result of a deal of this game (a passed-out one as its pass result)
        /// </summary>
        /// <param name="deal">Deal played</param>
        public ServerResponse sendDealResult(Deal deal)
        {
            if (deal.getContract() != null && deal.getContract().isPass())
                return sendDealPassResult(deal);
            return deal.sendResult();
        }

        /// <summary>
        /// Sends a deal of this game that was passed out
        /// </summary>
        /// <param name="deal">Deal passed out</param>
        public ServerResponse sendDealPassResult(Deal deal)
        {
            return deal.sendPassResult();
        }
    }
}
