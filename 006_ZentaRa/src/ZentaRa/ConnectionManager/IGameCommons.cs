using System;
using ZentaRa.Client;

namespace ZentaRa.ConnectionManager
{
    /// <summary>
    /// The deal operations that DealManager uses alike for blitz, league and mini.
    /// </summary>
    public interface IGameCommons
    {
        void getNewDeal(Action<Deal> onSucess, ErrorConnection onError);
        void getDealNumber(Action<int> onSuccess, ErrorConnection onError);
        void isValidDeal(Deal deal, Action<bool> onSuccess, ErrorConnection onError);
        void sendDeal(Deal deal, SuccessConnection onSuccess, ErrorConnection onError);
    }
}
