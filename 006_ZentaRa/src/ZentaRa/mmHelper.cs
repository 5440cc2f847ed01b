/*
 * Singleton store for the current game against an opponent and for cached ranking and history
 * lists. mmConnection and mmCardplayConnection write and read the game, deal and enemy fields
 * through the properties. setUpMaster must run before any ranking, history or reset call, because
 * it creates both ObjectCache instances; until then they are null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FenroTor.Localization;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using String = System.String;


namespace ZentaRa
{
    public class mmHelper : Singleton<mmHelper>
    {

		/// <summary>
		/// Ids of the game and deal the helper currently points at; mmCardplayConnection sends both
		/// with every request.
		/// </summary>
		private int _idGame, _idDeal;

        private mmStatus _status;
        private FenroTor.Scenes.SceneBridge _sceneLoad;

        private int _idEnemy;

        private string _nameEnemy;

        private int _idAvatarEnemy;

        private int _masterPointsEnemy;

        private int _matchPoints;

        private DataConnection _dataConnection;

        private User _user;

        private ObjectCache<System.Collections.Generic.List<MasterRank>> rankingCache;
        private ObjectCache<System.Collections.Generic.List<HistoricMasterScore>> dealsPlayedCache;

        public mmHelper()
		{

		}

        public void setUpMaster(User user) 
        {

            _user = user;

            // Both caches are recreated on every call, so whatever they held is dropped, and their
            // loaders read the _user set just above.
            rankingCache = new ObjectCache<List<MasterRank>>(5, () => Master.getRanking(RankingType.all, _user, DateTime.Now, false), null);
            dealsPlayedCache = new ObjectCache<List<HistoricMasterScore>>(5, () =>
            {
                int nullInt;
                // History is requested with int.MaxValue as the limit, and the out value is
                // discarded.
                return Master.getListHistoricMasterScore(_user, int.MaxValue, out nullInt);

            }, null);
        }

        public void getRanking(Action<List<MasterRank>> onSuccess, ErrorConnection onError)
        {
            rankingCache.GetObject(onSuccess, onError, "get ranking master");
        }

        /// <summary>
        /// Filtering runs on the result after the cache returns it, so the cache keeps the full
        /// ranking.
        /// </summary>
        public void getRanking(bool followingActive, Action<List<MasterRank>> onSuccess, ErrorConnection onError)
        {
            rankingCache.GetObject(rank =>
            {
                if (followingActive)
                    rank = filterFollowing(rank);
                onSuccess(rank);
            }, onError, "get ranking master");
        }

        /// <summary>
        /// Keeps the ranking entries of followed users, drops followers who are absent from the
        /// ranking, and sorts by ascending Position; followed users at positions 12 and 3 come back
        /// as 3, then 12.
        /// </summary>
        private List<MasterRank> filterFollowing(List<MasterRank> rank)
        {
            List<MasterRank> following = new List<MasterRank>();

            List<Follower> followers = ConnectionHelper<UserHelper>.Instance.following;

            foreach (Follower f in followers)
            {
                MasterRank aux = rank.FirstOrDefault(r => r.IDUser == f.UserID);
                if (aux != null)
                {
                    following.Add(aux);
                }
            }

            following.Sort((a, b) => a.Position - b.Position);

            return following;
        }

        /// <summary>
        /// Sets forceRefresh on both caches, the history as well as the ranking.
        /// </summary>
        public void resetRankingCache()
        {
            rankingCache.forceRefresh = true;
            dealsPlayedCache.forceRefresh = true;
        }

        public void getDealsPlayed(Action<List<HistoricMasterScore>> onSuccess, ErrorConnection onError)
        {
            dealsPlayedCache.GetObject(onSuccess, onError, "get deals played in master");
        }

        public int masterPointsEnemy
        {
            get => _masterPointsEnemy;
            set => _masterPointsEnemy = value;
        }

        public int matchPoints
        {
            get => _matchPoints;
            set => _matchPoints = value;
        }

        public DataConnection dataConnection
        {
            get => _dataConnection;
            set => _dataConnection = value;
        }

        public int idAvatarEnemy
        {
            get => _idAvatarEnemy;
            set => _idAvatarEnemy = value;
        }

        public string nameEnemy
        {
            get => _nameEnemy;
            set => _nameEnemy = value;
        }

        public int idEnemy
        {
            get => _idEnemy;
            set => _idEnemy = value;
        }

        public int idGame
        {
            get => _idGame;
            set => _idGame = value;
        }

		public int idDeal
        {
            get => _idDeal;
            set => _idDeal = value;
        }

        public FenroTor.Scenes.SceneBridge sceneLoad
        {
            get => _sceneLoad;
            set => _sceneLoad = value;
        }

        public mmStatus status
        {
            get => _status;
            set => _status = value;
        }


        /// <summary>
        /// Marks the data as coming from the API and overwrites the game and enemy fields; idDeal,
        /// sceneLoad and status are left as they were.
        /// </summary>
        public void setDataOldGameAPI(int idGame, int idEnemy, string nameEnemy, int idAvatarEnemy, int enemyMasterPoints, int matchPoints)
        {
            _dataConnection = DataConnection.API;

            _idGame = idGame;
            _idEnemy = idEnemy;
            _nameEnemy = nameEnemy;
            _idAvatarEnemy = idAvatarEnemy;
            _masterPointsEnemy = enemyMasterPoints;
            _matchPoints = matchPoints;

        }


		
	}
}
