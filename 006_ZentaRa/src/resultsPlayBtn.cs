/*
 * Play button on a results scene that starts the next deal in the same game mode. Awake picks the
 * mode by matching the active scene name against the result scenes of the mini, league and blitz
 * modes. pressBtn then stores that mode in the session, shows a loading popup and asks DealManager
 * to load a deal. On success it logs an analytics start event and opens bidding if the deal has no
 * contract yet, otherwise card play. Any failure hides the loading popup and shows the error in a
 * popup.
 */
using FenroTor;
using FenroTor.Scenes;
using FenroTor.Sound;
using ZentaRa.ConnectionManager;
using ZentaRa.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using FenroTor.Definitions;
using ZentaRa.Client;
using GameAnalyticsSDK;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using FenroTor.Functions;

public class resultsPlayBtn : MonoBehaviour
{

    private gamesMode gameMode;
    private Deal serverDeal;
    private static ErrorConnection ccm;
    private void Awake()
    {
        // If the scene matches none of the three, gameMode keeps the enum's default value.
        if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.mini]))
        {
            gameMode = gamesMode.mini;
        }
        else if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.league]))
        {
            gameMode = gamesMode.league;
        }
        else if (SceneManager.GetActiveScene().name == Scenes.SceneEnumToName(Scenes.resultScene[gamesMode.blitz]))
        {
            gameMode = gamesMode.blitz;
        }
    }

    public void pressBtn()
    {
        SoundManager.Instance.PlaySound(Sound.Tap);

        FenroTor.Functions.Animations.BtnPress(this.GetComponent<RectTransform>(), () =>
        {
            DataStorage.gameDataSession.setGameMode(gameMode);
            PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White, true);
            ConnectionHelper<DealManager>.Instance.loadDeal(gameMode, () =>
            {
                try
                {
                    Deal deal = ConnectionHelper<DealManager>.Instance.getCurrentDeal(gameMode);
                    // A null contract means bidding is not finished, so the bidding scene loads;
                    // otherwise the card play scene loads.
                    string nextScene = deal.getContract() == null ? Scenes.SceneData[SceneBridge.Bidding].Name : Scenes.SceneData[SceneBridge.Cardplay].Name;
                    saveAnalytics();
                    SceneManager.LoadScene(nextScene);
                }
                catch (System.Exception e)
                {
                    PopupManager.Instance.HideLoading();
                    PopupManager.Instance.showPopupNormal(e);
                }
            }, (ex) =>
            {
                PopupManager.Instance.HideLoading();
                PopupManager.Instance.showPopupNormal(ex);
                ZentaRa.Debug.Log("Error cargando juego: " + ex);
            });
        });
    }

    private void saveAnalytics()
    {
        // Sends exactly one progression start event tagged with the mode's name; any other mode
        // sends nothing.
        if (gameMode == gamesMode.league)
        {
            GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "gamesMode", ("league"));
        }
        if (gameMode == gamesMode.blitz)
        {
            GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "gamesMode", ("blitz"));
        }
        if (gameMode == gamesMode.mini)
        {
            GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "gamesMode", ("mini"));
        }
    }
}
