/*
 * Reports card play to the server. Each method packs mmHelper's current game and deal ids and the
 * user's id with its own fields, then sends a request whose reply comes back under the second
 * event name.
 */
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using ZentaRa.UNET;
using ZentaRa.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZentaRa
{
	public class mmCardplayConnection
	{
		public mmCardplayConnection()
		{
		}

		public void sendPlayedCard(Position player, Card card)
		{
			int idDeal = mmHelper.Instance.idDeal;
			int idGame = mmHelper.Instance.idGame;
			int idUser = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["idGame"] = idGame;
			dictionary["idDeal"] = idDeal;
			dictionary["idUser"] = idUser;
			// The suit and value are sent as strings, while the Position enum value goes into the
			// dictionary as is.
			dictionary["player"] = player;
			dictionary["suit"] = card.Suit.ToString();
			dictionary["value"] = card.Value.ToString();
			UnetManager.Instance.client.sendRequest("playedCard", "resultPlayedCard", dictionary);
		}

		/// <summary>
		/// Reports the declarer, result and score for the deal that mmHelper currently holds.
		/// </summary>
		public void sendScore(Position declarer, int result, int score)
		{
			int idDeal = mmHelper.Instance.idDeal;
			int idGame = mmHelper.Instance.idGame;
			int idUser = ConnectionHelper<UserHelper>.Instance.userInfo.UserID;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["idGame"] = idGame;
			dictionary["idDeal"] = idDeal;
			dictionary["idUser"] = idUser;
			dictionary["result"] = result;
			dictionary["score"] = score;
			dictionary["declarer"] = declarer;
			UnetManager.Instance.client.sendRequest("setScore", "setScoreResult", dictionary);
		}
	}
}
