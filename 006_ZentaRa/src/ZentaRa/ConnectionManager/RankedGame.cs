/*
 * Gives the logged-in user's league or mini tournament to the screens through asynchronous calls
 * that take a success callback and an optional error callback. resetLeague must run first, since
 * it builds the ObjectCaches that the rankings, followed rankings, historic scores and played
 * deals are read from; each cache fills itself from leagueSync on first use or after its
 * forceRefresh flag is set. Other calls queue a job on ConnectionManagerServer.Manager, whose body
 * fills a captured local that the success callback then hands on. Loading a ranking also stores
 * the promotion and relegation marks returned by getMpUp and getMpDown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Client;
using FenroTor.Definitions;

namespace ZentaRa.ConnectionManager
{
    /// <summary>
    /// The league and mini tournaments of the logged-in user: the current game, its rankings, the
    /// deals played and their scores and comments, over ObjectCaches.
    /// </summary>
    public abstract class RankedGame<T> : ConnectionHelper<T> where T : class
    {
        protected League _league;
        protected ObjectCache<List<HistoricScore>> historicScoresCache;
        private ObjectCache<List<LeagueRank>> rankingCache;
        private ObjectCache<List<LeagueRank>> followedRankingCache;
        private ObjectCache<List<Deal>> dealsPlayedCache;
        /// <summary>
        /// Both stay -1 until a ranking cache loads, then hold the values read from _league at the
        /// latest load, whichever of the two rankings it was.
        /// </summary>
        private double mpUp = -1, mpDown = -1;

        protected User user { get { return ConnectionHelper<UserHelper>.Instance.User; } }

        protected abstract gamesMode gameMode { get; }
        protected abstract League leagueSync { get; }
        protected abstract void setUpHistoricScoresCache();
        protected abstract void createLeagueObject();

        /// <summary>
        /// Sets _league to null and replaces all four caches, so anything cached for the previous
        /// league is dropped.
        /// </summary>
        protected void resetLeague()
        {
            _league = null;
            setUpHistoricScoresCache();
            rankingCache = new ObjectCache<List<LeagueRank>>(1, () => loadRanking(false));
            followedRankingCache = new ObjectCache<List<LeagueRank>>(1, () => loadRanking(true));
            dealsPlayedCache = new ObjectCache<List<Deal>>(1, () => leagueSync.getDeals(true).Where(d => d.isPlayed()).ToList());
        }

        /// <summary>
        /// Always fetches fresh from the server, because the cache decides when to call it; the
        /// marks are read in the same load so they match the list returned.
        /// </summary>
        private List<LeagueRank> loadRanking(bool filterFollowers)
        {
            List<LeagueRank> rank = leagueSync.getRanking(true, filterFollowers);
            mpUp = _league.getMpUp(false);
            mpDown = _league.getMpDown(false);
            return rank;
        }

        /// <summary>
        /// Turns a missing error callback into one that does nothing, so the call sites never test
        /// onError for null.
        /// </summary>
        private static ErrorConnection orIgnore(ErrorConnection onError)
        {
            return onError ?? (e => { });
        }

        public bool isJoined()
        {
            return leagueSync.IsJoined;
        }

        public double getMpUp() { return mpUp; }

        public double getMpDown() { return mpDown; }

        /// <summary>
        /// Marks all three ranking-related caches stale whatever followed is; each reloads on its
        /// next request.
        /// </summary>
        public void refreshRankings(bool followed)
        {
            rankingCache.forceRefresh = true;
            followedRankingCache.forceRefresh = true;
            historicScoresCache.forceRefresh = true;
        }

        public void refreshDealsPlayed()
        {
            dealsPlayedCache.forceRefresh = true;
        }

        public void getRankAsync(bool filterFollowers, Action<List<LeagueRank>> onSuccess, ErrorConnection onError = null)
        {
            (filterFollowers ? followedRankingCache : rankingCache).GetObject(onSuccess, orIgnore(onError), "get rank");
        }

        public void getUserRankAsync(Action<LeagueRank> onSuccess, ErrorConnection onError = null)
        {
            // Searches the unfiltered ranking, so the user is found even when not followed; Find
            // hands null to onSuccess when the user is not ranked.
            rankingCache.GetObject(rank => onSuccess(rank.Find(r => r.IDUser == user.getInfo().UserID)), orIgnore(onError), "get user rank");
        }

        public void getOldRank(int idGame, bool filterFollowers, Action<List<LeagueRank>> onSuccess, ErrorConnection onError = null)
        {
            List<LeagueRank> rank = null;
            ConnectionManagerServer.Manager.addConnection("get old rank", () =>
            {
                double up, down;
                // The up and down values of that past game are dropped here, so getMpUp and
                // getMpDown keep the current game's.
                rank = APIZentaRa.getRankingLeague(idGame, user, filterFollowers, out up, out down);
            }, () => onSuccess(rank), orIgnore(onError));
        }

        public void getHistoricScoreAsync(Action<List<HistoricScore>> onSuccess, ErrorConnection onError = null)
        {
            historicScoresCache.GetObject(onSuccess, orIgnore(onError), "get historic");
        }

        public void currentDealsPlayed(Action<List<Deal>> onSuccess, ErrorConnection onError = null)
        {
            dealsPlayedCache.GetObject(onSuccess, orIgnore(onError), "get deals played");
        }

        public void getDealPlayedById(int idDeal, Action<Deal> onSuccess, ErrorConnection onError = null)
        {
            // Reuses the played-deals cache; onSuccess receives null when no played deal has that
            // id.
            currentDealsPlayed(deals => onSuccess(deals.Find(d => d.getId() == idDeal)), onError);
        }

        public void mpScoreForGameId(int idDeal, Action<List<MPLocal>> onSuccess, ErrorConnection onError = null)
        {
            List<MPLocal> scores = null;
            // Two steps: the deal is looked up in the cache, then its scores are fetched in a
            // separate connection job.
            getDealPlayedById(idDeal, deal => ConnectionManagerServer.Manager.addConnection("get mp score",
                () => { scores = deal.getMPScore(); }, () => onSuccess(scores), orIgnore(onError)), onError);
        }

        public void commentsForGameId(int idDeal, Action<List<Comment>> onSuccess, ErrorConnection onError = null)
        {
            List<Comment> comments = null;
            getDealPlayedById(idDeal, deal => ConnectionManagerServer.Manager.addConnection("get comments",
                () => { comments = deal.getListComments(); }, () => onSuccess(comments), orIgnore(onError)), onError);
        }

        /// <summary>
        /// Taking a deal joins the user to the current tournament.
        /// </summary>
        public void getNewDeal(Action<Deal> onSuccess, ErrorConnection onError)
        {
            Deal deal = null;
            ConnectionManagerServer.Manager.addConnection("get new deal", () =>
            {
                // The user is added to the league before the deal is requested, in the same job.
                leagueSync.addUserToLeague();
                deal = _league.getNewDeal();
            }, () => onSuccess(deal), onError);
        }

        public void getDealNumber(Action<int> onSuccess, ErrorConnection onError)
        {
            int number = 0;
            // Counts the played deals and adds one, the number of the next deal: with 3 played it
            // gives 4.
            ConnectionManagerServer.Manager.addConnection("get deal number",
                () => { number = leagueSync.getDeals(true).Count(d => d.isPlayed()) + 1; }, () => onSuccess(number), onError);
        }

        public void isValidDeal(Deal deal, Action<bool> onSuccess, ErrorConnection onError)
        {
            // Answers at once, without a connection job, by comparing the deal's game with the
            // current one.
            onSuccess(deal.getIdGame() == leagueSync.GameID);
        }

        public void sendDeal(Deal deal, SuccessConnection onSuccess, ErrorConnection onError)
        {
            // The caches are marked stale in the job, as soon as the deal reads as played: a screen
            // opened before the success callback runs would read the old rankings and deals.
            ConnectionManagerServer.Manager.addConnection("send deal", () =>
            {
                leagueSync.sendDealResult(deal);
                refreshRankings(false);
                refreshDealsPlayed();
            }, onSuccess, onError);
        }
    }
}
