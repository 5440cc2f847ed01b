/*
 * Manages the deal a player plays in each game mode. It keeps one Deal per mode in currentDeals
 * and mirrors the active one into DataStorage.gameDataSession. For blitz, league and mini,
 * loadDeal first clears any deal waiting for upload, then either resumes a locally saved
 * unfinished deal (asking the user first in league and mini) or fetches a new deal from that
 * mode's IGameCommons helper; other modes need the caller to pass the deal in. During play,
 * saveUnfinishedBid and saveUnfinishedPlay serialize progress into the session so it can be
 * resumed, and uploadCurrentDeal records the result, marks the deal as pending upload and sends
 * it. Most steps end with DataStorage.saveDataSession, so the stored session follows each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenroTor.Definitions;
using System.IO;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Client;
using ZentaRa.Bidding;
using ZentaRa.Play;
using FenroTor.Localization;

namespace ZentaRa.ConnectionManager
{
    public class DealManager : ConnectionHelper<DealManager> 
    {
        /// <summary>
        /// Holds one entry per gamesMode value; null means no deal is held for that mode yet.
        /// </summary>
        Dictionary<gamesMode, Deal> currentDeals;

        protected DealManager()
        {
            currentDeals = new Dictionary<gamesMode, Deal>();

            // Every enum value is pre-filled so that reads like currentDeals[mode] == null in
            // getCurrentDeal find a key instead of throwing KeyNotFoundException.
            foreach (gamesMode mode in Enum.GetValues(typeof(gamesMode)))
            {
                currentDeals[mode] = null;
            }
        }
        /// <summary>
        /// For master, the session's DealToPlay is re-read on every call and overwrites the cache.
        /// For other modes it is copied only while the cached entry is null; after that the cached
        /// deal is returned until saveDealToPlay replaces it. The session holds a single DealToPlay
        /// shared by all modes.
        /// </summary>
        public Deal getCurrentDeal(gamesMode mode)
        {
            if (mode == gamesMode.master)
            {
                currentDeals[mode] = DataStorage.gameDataSession.DealToPlay;
            }
            else
            if (currentDeals[mode] == null)
            {
                currentDeals[mode] = DataStorage.gameDataSession.DealToPlay;
            }
            return currentDeals[mode];
        }
        /// <summary>
        /// Comes from the session, not per mode: it is the number set by the last saveDealToPlay,
        /// which is -1 for caller-supplied deals and 0 when the number could not be fetched.
        /// </summary>
        public int DealNumber
        {
            get
            {
                return DataStorage.gameDataSession.DealNum; 
            }
        }
        /// <summary>
        /// Classifies a failure by its text. The whole exception string is lowercased and searched
        /// for "invalid deal" or "is closed", so a message such as "Deal IS CLOSED" matches. Every
        /// error passed in is also logged. A true result tells callers the server will not take the
        /// deal, so they drop the pending upload instead of keeping it for a retry.
        /// </summary>
        private bool isInvalidDealError(Exception e)
        {
            string error = e.ToString().ToLower();

            Debug.LogError("Error from server: " + e.ToString());

            if (error.Contains("invalid deal") || error.Contains("is closed"))
            {

                return true;
            }
            return false;
        }
        public void loadDeal(gamesMode mode, SuccessConnection onSuccess, ErrorConnection onError, Deal _deal = null)
        {
            if(mode == gamesMode.blitz || mode == gamesMode.league || mode == gamesMode.mini)
            {
                if (isPendingUpload(mode))
                {
                    // A pending upload is sent first as a queued connection whose work step is
                    // sendPendingDeal. On success the pending mark is cleared and the load
                    // proceeds. On failure the load proceeds only if the server rejected the deal
                    // as invalid or closed; any other error goes to onError and no deal is loaded.
                    ConnectionManagerServer.Manager.addConnection("loadDeal",
                        () => { sendPendingDeal(mode);},
                        () => { deleteDealToUpload(mode); DataStorage.saveDataSession(); loadDealInternal(mode, onSuccess, onError);},
                        (e) => {
                            if (isInvalidDealError(e))
                            {
                                deleteDealToUpload(mode);
                                loadDealInternal(mode, onSuccess, onError);
                            } else
                            {
                                onError(e);
                            }
                         
                            DataStorage.saveDataSession();
                        });

                }
                else
                {
                    loadDealInternal(mode, onSuccess, onError);
                }
            }
            else
            {
                    // Modes other than blitz, league and mini have no server lookup. The given
                    // deal becomes the deal to play with number -1, and neither onSuccess nor
                    // onError is called in this branch.
                    if (_deal != null)
                    {
                        DataStorage.gameDataSession.setGameMode(mode);

                        saveDealToPlay(mode, _deal, -1);
                    }
                    else
                    {
                        throw new Exception("Its not possible to loadDeal() with gameMode [" + mode.ToString() +"] and deal set to null");
                    }
            }
        }

        /// <summary>
        /// Sets the session's game mode before checking for an unfinished deal in that mode. League
        /// and mini ask the user whether to resume, while blitz resumes without asking.
        /// </summary>
        private void loadDealInternal(gamesMode mode, SuccessConnection onSuccess, ErrorConnection onError)
        {
            DataStorage.gameDataSession.setGameMode(mode);
            if (DataStorage.gameDataSession.isDealUnfinished(mode))
            {
                if(mode == gamesMode.league || mode == gamesMode.mini)
                {
                    checkpopUpUnfinished(mode, onSuccess, onError);
                }
                else
                {
                    loadUnfinishedDeal(mode, onSuccess, onError);
                }
            }
            else
            {
                loadServerDeal(mode, onSuccess, onError); 
            }
        }

        /// <summary>
        /// Rebuilds a Deal for the current user from the session's serialized unfinished deal, then
        /// asks the mode's helper whether that deal is still valid. A valid deal is kept with a
        /// freshly fetched number; an invalid one is discarded and replaced by a server deal.
        /// </summary>
        private void loadUnfinishedDeal(gamesMode mode, SuccessConnection onSuccess, ErrorConnection onError)
        {
            Deal localDeal = new Deal(ConnectionHelper<UserHelper>.Instance.User);

            localDeal.deserializeDeal(DataStorage.gameDataSession.getDealUnfinished(mode));

            IGameCommons game = null; 
            if (mode == gamesMode.blitz)
            {
                game = BlitzHelper.Instance;
            }
            else
                if (mode == gamesMode.mini)
                {
                    game = MiniHelper.Instance;
                }
                else if (mode == gamesMode.league)
                {
                    game = LeagueHelper.Instance;
                }

            // Only blitz, mini and league have a helper. Any other mode ends here through onError,
            // and onSuccess is not called.
            if(game == null)
            {
                onError(new Exception("error in loadUnfinishedDeal, game was null"));
                return;
            }

            game.isValidDeal(localDeal, 
                (valid) => 
                {
                    if(valid)
                    {
                        game.getDealNumber(
                            (number) => 
                            {
                                saveDealToPlay(mode, localDeal, number);
                                onSuccess(); 
                            }, 
                            (e)=>
                            {
                                // We couldn't obtain the deal number, probably due to no-internet, but this doesnt matter, we pass 0
                                saveDealToPlay(mode, localDeal, 0);
                                onSuccess(); 
                            } );
                    }
                    else
                    {
                        // We need to get a new deal
                        deleteUnfinishedDeal(mode);

                        loadServerDeal(mode, onSuccess, onError); 
                    }

                },onError ); 
        }

        /// <summary>
        /// Fetches a new deal, then its number, and only then stores the deal. Whether or not the
        /// number request succeeds, the deal is also saved at once as the unfinished deal, so a
        /// later loadDealInternal for this mode takes the resume path instead of fetching another
        /// deal.
        /// </summary>
        private void loadServerDeal(gamesMode mode, SuccessConnection onSuccess, ErrorConnection onError)
        {
            IGameCommons game = null; 
            if (mode == gamesMode.blitz)
            {
                game = BlitzHelper.Instance;
            }
            else
                if (mode == gamesMode.league)
                {
                    game = LeagueHelper.Instance;
                }
                else if (mode == gamesMode.mini)
                {
                    game = MiniHelper.Instance;
                }
            
            if (game == null)
            {
                onError(new Exception("Error en loadServerDeal, el game era null"));
                return;
            }

            game.getNewDeal(
                (deal) =>
                {
                    game.getDealNumber(
                        (number) =>
                        {
                            saveDealToPlay(mode, deal, number);
                            // Reads currentDeals[mode], which saveDealToPlay has just set to the
                            // new deal, so the two calls must stay in this order.
                            DataStorage.gameDataSession.setDealUnfinished(mode, currentDeals[mode].serializeDeal());
                            DataStorage.saveDataSession();
                            onSuccess();
                        }, 
                        (e) =>
                        {
                            // We couldn't obtain the deal number, probably due to no-internet, but this doesnt matter, we pass 0
                            saveDealToPlay(mode, deal, 0);
                            DataStorage.gameDataSession.setDealUnfinished(mode, currentDeals[mode].serializeDeal());
                            DataStorage.saveDataSession();
                            onSuccess();
                        });

                }, onError);
         }

        /// <summary>
        /// Writes the single session slot (DealToPlay, DealNum) shared by all modes, updates this
        /// mode's cache entry, and saves the session immediately.
        /// </summary>
        private void saveDealToPlay(gamesMode mode, Deal deal, int dealNumber)
        {
            Debug.Log("saveDealToPlay" + mode.ToString() + " / " + deal.getId());

            DataStorage.gameDataSession.DealToPlay = deal;

            DataStorage.gameDataSession.DealNum = dealNumber;
            currentDeals[mode] = deal;

            DataStorage.saveDataSession();
        }

        private void checkpopUpUnfinished(gamesMode mode, SuccessConnection onSuccess, ErrorConnection onError)
        {
            // Each button is keyed by a pair of sprite path and uppercase label. Continue resumes
            // the stored deal; New Hand fetches a server deal, whose save then overwrites the old
            // unfinished one. Either way the popup is hidden and a loading indicator is shown, and
            // onSuccess runs only once the chosen load finishes.
            PopupManager.Instance.showPopupCustomButtons(
               LocalizationManager.instance.GetTextValue("popup.Title.ContinueHand"),
               LocalizationManager.instance.GetTextValue("popup.Body.ContinueHand"),
               new Dictionary<string[], PopupManager.execute>() {
                           {new string[] {"Sprites/Common/Play/imgPlayContinueBtn", LocalizationManager.instance.GetTextValue("popup.Button.Continue").ToUpper() }, 
                               () =>
                               {
                                   Debug.Log ("Resumming pending deal");
                                   PopupManager.Instance.hidePopUp();
                                   PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);

                                   loadUnfinishedDeal(mode, onSuccess, onError); 
                               }  },
                           {new string[] {ResolutionManager.Instance.AssetsPath + "General/playBtn", LocalizationManager.instance.GetTextValue("popup.Button.NewHand").ToUpper() },
                               () =>
                               {
                                    Debug.Log("Getting new deal");
                                   PopupManager.Instance.hidePopUp();
                                   PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);

                                   loadServerDeal(mode, onSuccess, onError); 
                               }}
                       });

        }

        /// <summary>
        /// Only league and mini have an end date here; any other mode throws.
        /// </summary>
        private DateTime getCurrentEndDate(gamesMode mode)
        {
            if(mode == gamesMode.league)
            {
                return CountDownManager.currentLeagueEndDate();
            } 
            else if(mode == gamesMode.mini)
            {
                return CountDownManager.currentMiniEndDate();
            }
            else
            {
                throw new Exception("This function should only be called for a new League or new Mini");
            }
        }

        /// <summary>
        /// With cardsPending null, every trick played so far is stored; otherwise the given list
        /// replaces them. Any exception, including a null currentDeals entry, is logged and
        /// swallowed, and in that case the session is not saved.
        /// </summary>
        public void saveUnfinishedPlay(gamesMode mode, Play.Play play, List<Trick> cardsPending)
        {
            Debug.Log("saveUnfinishedPlay");
            try
            {
                if (cardsPending == null)
                {
                    currentDeals[mode].setPlay(play.allPlayedTricks());
                }
                else
                {
                    currentDeals[mode].setPlay(cardsPending);
                }

                DataStorage.gameDataSession.setDealUnfinished(mode, currentDeals[mode].serializeDeal());
                DataStorage.gameDataSession.setDealUnfinishedHelpRemaining(mode, -7);
                DataStorage.saveDataSession();
            }
            catch (Exception e)
            {
                Debug.LogError("ERROR while serializing deal. " + e.ToString() + e.InnerException);
            }
        }

        /// <summary>
        /// When cardsPending is false the full bidding sequence is stored, otherwise the given
        /// pendingBidcards. Unlike saveUnfinishedPlay, exceptions are not caught here and reach the
        /// caller.
        /// </summary>
        public void saveUnfinishedBid(gamesMode mode, bool cardsPending, Bidding.Bidding bidding, List<BidCard> pendingBidcards)
        {
            if (!cardsPending)
            {
                currentDeals[mode].setAuction(bidding.AllPlayedBidCard);
            }
            else
            {
                currentDeals[mode].setAuction(pendingBidcards);
            }

            DataStorage.gameDataSession.setDealUnfinished(mode, currentDeals[mode].serializeDeal());
            DataStorage.saveDataSession();
        }

        /// <summary>
        /// Runs with null callbacks, which uploadPendingDeal checks before calling them.
        /// </summary>
        public void checkIfPendingDealToUpload(gamesMode mode)
        {
            if(isPendingUpload(mode))
            {
                uploadPendingDeal(mode, null, null);
            }
        }

        /// <summary>
        /// Fills in the tricks played, the number of tricks won by the declarer and the score
        /// before the upload.
        /// </summary>
        public void uploadCurrentDeal(gamesMode mode, Play.Play play, SuccessConnection onSuccess, ErrorConnection onError)
        {
            currentDeals[mode].setPlay(play.allPlayedTricks());
            currentDeals[mode].setResult(play.numWinTricks(play.getDeclarer()));
            currentDeals[mode].setScore(play.getScore());
            uploadCurrentDeal(mode, onSuccess, onError);
        }

        /// <summary>
        /// The deal is marked pending upload and its unfinished copy is dropped, then the session
        /// is saved, all before sending. If sending fails or the app stops, the pending mark stays
        /// and the next loadDeal queues sendPendingDeal; it is cleared only on success.
        /// </summary>
        public void uploadCurrentDeal(gamesMode mode, SuccessConnection onSuccess, ErrorConnection onError)
        {
            storeDealToUpload(mode);
            if (DataStorage.gameDataSession.isDealUnfinished(mode))
            {
                deleteUnfinishedDeal(mode);
            }
            DataStorage.saveDataSession();

            IGameCommons game = null;
            if(mode == gamesMode.blitz)
            {

                game = BlitzHelper.Instance;
                 
            } else if (mode == gamesMode.league)
            {
                game = LeagueHelper.Instance;
             
            }
            else if(mode == gamesMode.mini)
            {
                game = MiniHelper.Instance;
            }
            game.sendDeal(currentDeals[mode],
                () =>
                {
                    deleteDealToUpload(mode);
                    DataStorage.saveDataSession();
                    onSuccess();
                }, 
                (e) =>
                {
                    DataStorage.saveDataSession();
                    onError(e);
                });

        }

        /// <summary>
        /// Queues the upload. On success it refreshes the mode's rankings or data and clears the
        /// pending mark. On failure the mark is cleared only when the server rejected the deal, so
        /// other errors leave it for a later retry. Both callbacks may be null.
        /// </summary>
        public void uploadPendingDeal(gamesMode mode, SuccessConnection onSuccess, ErrorConnection onError)
        {
            ConnectionManagerServer.Manager.addConnection("uploadPending", 
                () => { sendPendingDeal(mode);  },
                () => {
                    finishUploadingDeal(mode);
                    deleteDealToUpload(mode);
                    if(onSuccess != null)
                    {
                        onSuccess();
                    }
                    DataStorage.saveDataSession();
                },
                (e) => {
                    if(isInvalidDealError(e))
                    {
                        deleteDealToUpload(mode);
                    }
                    Debug.LogError(e);
                    if(onError !=null)
                    {
                        onError(e);
                    }
                    DataStorage.saveDataSession();
                });
        }

        public bool isPendingUpload(gamesMode mode)
        {
            bool pending = DataStorage.gameDataSession.uploadPending(mode); 
            
            return pending;
        }
 
        /// <summary>
        /// Sends the file at the path recorded by storeDealToUpload, for the current user, through
        /// APIZentaRa.sendFile. A missing file is only logged.
        /// </summary>
        void sendPendingDeal(gamesMode mode)
        {
            Debug.LogError(DataStorage.gameDataSession.getDealToUpload(mode));
            if (File.Exists(DataStorage.gameDataSession.getDealToUpload(mode))) 
            {    
                ServerResponse response = APIZentaRa.sendFile(DataStorage.gameDataSession.getDealToUpload(mode), ConnectionHelper<UserHelper>.Instance.User, true, string.Empty);
            }
            else
            {
                Debug.LogError("FILE doesnt exists");
  
            }
        }

        /// <summary>
        /// Refreshes league or mini rankings and deals played, or blitz data, after a successful
        /// upload; any other mode does nothing.
        /// </summary>
        private void finishUploadingDeal(gamesMode mode)
        {

            if (mode == gamesMode.league)
            {
                LeagueHelper.Instance.refreshRankings(false);
                LeagueHelper.Instance.refreshDealsPlayed();
            }
            else
            if(mode == gamesMode.mini)
            {
                MiniHelper.Instance.refreshRankings(false);
                MiniHelper.Instance.refreshDealsPlayed();
            }
            else
            if (mode == gamesMode.blitz)
            {
                BlitzHelper.Instance.refreshData();
            }
        }

        /// <summary>
        /// Clears the serialized deal and resets the help value, but does not save the session;
        /// callers save afterwards.
        /// </summary>
        public void deleteUnfinishedDeal(gamesMode mode)
        {
            DataStorage.gameDataSession.setDealUnfinished(mode, null);
            DataStorage.gameDataSession.setDealUnfinishedHelpRemaining(mode, -1);
        }
        #region Auxiliar functions
        /// <summary>
        /// Like deleteUnfinishedDeal, this does not save the session itself.
        /// </summary>
        private void deleteDealToUpload(gamesMode mode)
        {
            Debug.Log("Delete deal to upload"); 
            DataStorage.gameDataSession.setDealToUpload(mode, null);

        }

        /// <summary>
        /// The path is built from the deal id, for example id 42 gives persistentDataPath +
        /// "/_temp42.tmp". currentDeals[mode] must not be null.
        /// </summary>
        void storeDealToUpload(gamesMode mode)
        {
            string tempDealFile = "/_temp" + currentDeals[mode].getId() + ".tmp";
            DataStorage.gameDataSession.setDealToUpload(mode, UnityEngine.Application.persistentDataPath + tempDealFile);

            deleteUnfinishedDeal(mode);
            Debug.Log("Storing deal pending to upload for gamemode [" + mode.ToString() + "] in path [" + UnityEngine.Application.persistentDataPath + tempDealFile + "]"); 
        } 
        #endregion 
    }
}
