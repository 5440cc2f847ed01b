/*
 * Handles the tap that confirms the final contract. It first stores the bid positions and the deal
 * id in DataStorage, then branches on the game mode and on whether the contract is a pass. Master,
 * practice, learning and replay modes only update the current Deal and change scene. The other
 * modes either upload a passed-out deal or save the deal as unfinished in the session before
 * cardplay. Failures inside that branch are rethrown with a message that cardplay cannot be
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using FenroTor.Scenes;
using ZentaRa;
using ZentaRa.Model;
using Debug = ZentaRa.Debug;

public class AlertContractLogic
{
	/// <summary>
	/// Supplies the game mode and the bidding sequence that every step of tapAlertContract reads.
	/// </summary>
	BiddingLogic manager;
	
	public AlertContractLogic(BiddingLogic biddinglogic)
	{
		manager = biddinglogic;
	}
	
	public void tapAlertContract()
	{
		// This runs before the try, as does saveBidding, so an exception from either is not
		// wrapped by the catch below.
		Deal deal = ConnectionHelper<DealManager>.Instance.getCurrentDeal(manager.gameMode);
		saveBidding();
		try{
            // These seven modes only update the Deal in memory, so neither the upload nor the
            // session save below runs for them.
            if (manager.gameMode == FenroTor.Definitions.gamesMode.master ||
				manager.gameMode == FenroTor.Definitions.gamesMode.practise ||
				manager.gameMode == FenroTor.Definitions.gamesMode.practiseMini ||
				manager.gameMode == FenroTor.Definitions.gamesMode.learning || 
				manager.gameMode == FenroTor.Definitions.gamesMode.learningMini ||
				manager.gameMode == FenroTor.Definitions.gamesMode.replay || 
				manager.gameMode == FenroTor.Definitions.gamesMode.replayMini)
			{
				// An all-pass auction ends the board without play: master returns to its lobby,
				// the other six modes return home, and the deal is left untouched.
				if (manager.bidding.getContract().isPass()) 
				{
	                if (manager.gameMode == FenroTor.Definitions.gamesMode.master)
	                {
	                	SceneManager.LoadScene(Scenes.SceneData[SceneBridge.MasterLobby].Name);
	                }
	                else
	                {
						SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Home].Name);
	                }
				} 
	            else
				{
					deal.setAuction(manager.bidding.AllPlayedBidCard);
					deal.setContract(manager.bidding.getContract());
					deal.setDeclarer(manager.bidding.getDeclarer());

					SceneManager.LoadScene(Scenes.SceneData[SceneBridge.Cardplay].Name);		
				} 
			}
			else
			{
				// A passed-out deal is recorded with its auction and contract but no declarer,
				// then uploaded. The result scene loads from both the success and the error
				// callback, so a failed upload still moves on.
				if(manager.bidding.getContract().isPass())
				{
					deal.setAuction(manager.bidding.AllPlayedBidCard);
					deal.setContract(manager.bidding.getContract());

					PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);
					ConnectionHelper<DealManager>.Instance.uploadCurrentDeal(manager.gameMode, () => {
						PopupManager.Instance.HideLoading();
						SceneManager.LoadScene(Scenes.SceneEnumToName(Scenes.resultScene[manager.gameMode]));
					}, (e) => {
						PopupManager.Instance.HideLoading();
						SceneManager.LoadScene(Scenes.SceneEnumToName(Scenes.resultScene[manager.gameMode]));
					});
				}
				else
				{
					deal.setAuction(manager.bidding.AllPlayedBidCard);
					deal.setContract(manager.bidding.getContract());
					deal.setDeclarer(manager.bidding.getDeclarer());
					// An empty trick list means play has not started when the deal is serialized
					// into the session as unfinished.
					deal.setPlay(new List<Trick>());

					DataStorage.gameDataSession.setDealUnfinished (manager.gameMode, deal.serializeDeal ());
					DataStorage.gameDataSession.setDealUnfinishedHelpRemaining (manager.gameMode, -1);

					DataStorage.saveDataSession();

					SceneManager.LoadScene (Scenes.SceneData[SceneBridge.Cardplay].Name);		
				}
			}	
		}
		catch(System.Exception ex){
			// ex.ToString() is appended, so the inner message and stack trace stay in the new
			// exception's text.
			throw new System.Exception ("Error while storing deal. It's not possible to load cardplay.\n" + ex.ToString());
		}
	}

	private void send4Pass()
	{
		// Sends the session's DealToPlay through the game for the current mode and logs the server
		// response.
		ServerResponse result = DataStorage.gameDataSession.getGame(manager.gameMode).sendDealResult(DataStorage.gameDataSession.DealToPlay);
		Debug.Log(result.ToString());
	}

	/// <summary>
	/// Aux method to store actual bidding infomation in the game
	/// </summary>
	private void saveBidding()
	{
		//Bidding 
		DataStorage.ActualBidding = manager.bidding.allPlayedBidCardPosition();
		// The id comes from the session's DealToPlay, not from the Deal that tapAlertContract
		// fetches from DealManager.
		DataStorage.ActualBiddingID = DataStorage.gameDataSession.DealToPlay.getId();
	}
}
