/*
 * Sends bidding actions for the current game and deal. Each request carries idGame and idDeal from
 * mmHelper plus the user id, then either a bid card or a contract with its declarer.
 */
using System.Collections.Generic;
using UnityEngine;
using ZentaRa.Client;
using ZentaRa;
using ZentaRa.ConnectionManager;
using ZentaRa.UNET;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

namespace ZentaRa
{
    public class mmBiddingConnection
    {
        #region Public methods

        public void sendBidcard(BidCard card)
        {
            int idDeal = mmHelper.Instance.idDeal;
            int idGame = mmHelper.Instance.idGame;
            int userId = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
            Dictionary<string, object> paramsRequest = new Dictionary<string, object>();
            paramsRequest["idGame"] = idGame;
            paramsRequest["idDeal"] = idDeal;
            paramsRequest["idUser"] = userId;
            // isSpecial is always sent. A special card adds its special name, and any other card
            // adds its suit and value, each as ToString text.
            if (card.IsSpecial)
            {
                paramsRequest["isSpecial"] = card.IsSpecial;
                paramsRequest["special"] = card.Special.ToString();
            }
            else
            {
                paramsRequest["isSpecial"] = card.IsSpecial;
                paramsRequest["bidSuit"] = card.BidSuit.ToString();
                paramsRequest["value"] = card.Value.ToString();
            }

            // No reply is handled in this class.
            UnetManager.Instance.client.sendRequest("playBidCard", "resultPlayBidCard", paramsRequest);

        }

        public void sendContract(Contract c, Position declarer)
        {
            int idDeal = mmHelper.Instance.idDeal;
            int idGame = mmHelper.Instance.idGame;
            int userId = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
            Dictionary<string, object> paramsRequest = new Dictionary<string, object>();
            paramsRequest["idGame"] = idGame;
            paramsRequest["idDeal"] = idDeal;
            paramsRequest["idUser"] = userId;
            // Unlike in sendBidcard, the contract and declarer go in as objects, not strings,
            // leaving their encoding to the client's parser.
            paramsRequest["contract"] = c;
            paramsRequest["declarer"] = declarer;

            UnetManager.Instance.client.sendRequest("setContract", "setContractResult", paramsRequest);
        }

        #endregion
    }
}
