using System;
using System.Collections.Generic;

namespace ZentaRa
{
    /// <summary>
    /// The Master lobby, told by mmConnection and mmApiConnection how the matchmaking goes.
    /// </summary>
    public interface ImmConnectionCallback
    {
        void onStartLookingMM();
        void onEndLookingMM(int idEnemy, string nameEnemy, int idAvatarEnemy, int masterPointsEnemy, int timeLeft);
        void onErrorLookingMM(Exception e);
        void setDataGame(int masterPoints, int idEnemy, string nameEnemy, int idAvatarEnemy, int masterPointsEnemy, int timeLeft,
            int matchPoints, IList<DealMM> userDeals, IList<DealMM> enemyDeals);
    }
}
