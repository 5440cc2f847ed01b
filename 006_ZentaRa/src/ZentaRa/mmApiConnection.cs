/*
 * Loads the data for a match between the current user and an opponent and hands it to a callback.
 * loadMMData reads the opponent, game id and stored match points from the shared mmHelper
 * singleton. It then chains three named server connections, each added only from the previous
 * one's success handler: refresh match points from the user's latest historic score, fetch the
 * user's game, then fetch the opponent's game. After the last step succeeds, both games are turned
 * into deal lists and passed to setDataGame. The error handler of any step reports through
 * onErrorLookingMM. Locals captured by the lambdas carry results from one step to the next.
 */
using System.Collections.Generic;
using ZentaRa.ConnectionManager;
using ZentaRa.Client;
namespace ZentaRa
{
    public class mmApiConnection
    {
        private ImmConnectionCallback _callback;
        public mmApiConnection(ImmConnectionCallback callback)
        {
            _callback = callback;
        }

        private static ZentaRa.ConnectionManager.ErrorConnection _errorConnection;

        public void loadMMData()
        {
            User user = ConnectionHelper<UserHelper>.Instance.User;

            Master userGame = null, enemyGame = null;
            int idEnemy = Singleton<mmHelper>.Instance.idEnemy;
            int idGame = Singleton<mmHelper>.Instance.idGame;

            string nameEnemy = Singleton<mmHelper>.Instance.nameEnemy;
            int idAvatarEnemy = Singleton<mmHelper>.Instance.idAvatarEnemy;
            int enemyMasterPoints = Singleton<mmHelper>.Instance.masterPointsEnemy;
            int matchPoints = Singleton<mmHelper>.Instance.matchPoints;

            //Match points
            ConnectionManagerServer.Manager.addConnection("getGameData", () =>
            {
                int numberRows = 0;
                List<HistoricMasterScore> historics = Master.getListHistoricMasterScore(user, 1, out numberRows);
                if (historics != null && historics.Count > 0)
                {
                    HistoricMasterScore historic = historics[0];
                    // The historic difference is used only when the latest record belongs to this
                    // game. For example, if the latest IdGame is 7 and idGame is 9, the stored
                    // singleton value is kept.
                    if (historic != null && historic.IdGame == idGame)
                    {
                        matchPoints = historic.DiffMasterPoints;
                    }
                    else
                    {
                        matchPoints = Singleton<mmHelper>.Instance.matchPoints;
                    }
                }
                else
                    matchPoints = Singleton<mmHelper>.Instance.matchPoints;

                // Writing the value back lets later readers of the singleton see the refreshed
                // match points.
                Singleton<mmHelper>.Instance.matchPoints = matchPoints;
            }, () =>
             {
                 ConnectionManagerServer.Manager.addConnection("getUserGame", () =>
                 {
                     userGame = user.getMasterGame(idGame);
                 }, () =>
                 {
                     ConnectionManagerServer.Manager.addConnection("getEnemyGame", () =>
                     {
                         enemyGame = user.getMasterForUser(idGame, idEnemy);
                     }, () =>
                     {
                         // userGame and enemyGame were set by the two earlier steps, whose success
                         // handlers led here.
                         List<DealMM> dealsUserGame = getDealsMMFromGame(userGame);
                         List<DealMM> dealsEnemyGame = getDealsMMFromGame(enemyGame);
                         _callback.setDataGame(user.getInfo().MasterPoints, idEnemy, nameEnemy, idAvatarEnemy, enemyMasterPoints, 0, matchPoints, dealsUserGame, dealsEnemyGame);
                     }, (e) =>
                      {
                          _callback.onErrorLookingMM(e);
                      });
                 }, (e) =>
                  {
                      _callback.onErrorLookingMM(e);
                  });
             }, (e) =>
              {
                  _callback.onErrorLookingMM(e);
              });
        }

        /// <summary>
        /// Wraps each deal of the game in a DealMM, keeping their order and marking each one
        /// notPlayed or completed according to getNotPlayed.
        /// </summary>
        private List<DealMM> getDealsMMFromGame(Master master)
        {
            List<DealMM> newDeals = new List<DealMM>();
            Deal[] deals = master.getDeals().ToArray();
            foreach (Deal d in deals)
            {
                DealMM newDeal = new DealMM();
                newDeal.deal = d;
                if (d.getNotPlayed())
                    newDeal.status = DealMMStatus.notPlayed;
                else
                    newDeal.status = DealMMStatus.completed;

                newDeals.Add(newDeal);
            }
            return newDeals;
        }
    }
}
