/*
 * Handles the practice menu buttons. Each one plays the tap sound and runs the press animation; in
 * the animation callback it logs a GameAnalytics progression-start event, stores the game mode and
 * practice mode in the session data, and loads the bidding scene. Mini uses its own game mode,
 * while the other four share gamesMode.practise and differ only in practiseMode.
 */
using UnityEngine;
using ZentaRa.Model;
using FenroTor;
using FenroTor.Sound;
using FenroTor.Scenes;
using FenroTor.Functions;
using FenroTor.Definitions;
using GameAnalyticsSDK;
using FenroTor.Values;

public class PractiseLogic : MonoBehaviour {
	public RectTransform miniRt;
	public RectTransform declarerRt;
	public RectTransform defenceRt;
	public RectTransform slamsRt;
	public RectTransform unusualRt;
	/// <summary>
	/// Goes back to Home at once, with no sound or press animation.
	/// </summary>
	public void btnPressBack(){
		Application.LoadLevel (Scenes.SceneData [SceneBridge.Home].Name);
	}
	public void btnMini()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		
		Animations.BtnPress (miniRt, delegate {
			// The analytics event is sent only after the animation, together with the mode change,
			// just before the scene loads.
			GameAnalytics.NewProgressionEvent (GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "practise", "mini");
			DataStorage.gameDataSession.setGameMode(gamesMode.practiseMini);
			// The session must hold both values before the load, because the bidding scene is the
			// same for every practice type.
			DataStorage.gameDataSession.practiseMode = PractiseMode.mini;
			Application.LoadLevel(Scenes.SceneData[SceneBridge.Bidding].Name);
		});
	}
	
	public void btnDeclarer()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		
		Animations.BtnPress (declarerRt, delegate {
			GameAnalytics.NewProgressionEvent (GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "practise", "declarer");

			DataStorage.gameDataSession.setGameMode(gamesMode.practise);
			DataStorage.gameDataSession.practiseMode = PractiseMode.declarer;
			Application.LoadLevel(Scenes.SceneData[SceneBridge.Bidding].Name);
		});
	}
	
	public void btnDefence()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		
		Animations.BtnPress (defenceRt, delegate {
			GameAnalytics.NewProgressionEvent (GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "practise", "defence");

			DataStorage.gameDataSession.setGameMode(gamesMode.practise);
			DataStorage.gameDataSession.practiseMode = PractiseMode.defence;
			Application.LoadLevel(Scenes.SceneData[SceneBridge.Bidding].Name);
		});
	}
	
	public void btnSlams()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		
		Animations.BtnPress (slamsRt, delegate {
			GameAnalytics.NewProgressionEvent (GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "practise", "slam");

			DataStorage.gameDataSession.setGameMode(gamesMode.practise);
			DataStorage.gameDataSession.practiseMode = PractiseMode.slams;
			Application.LoadLevel(Scenes.SceneData[SceneBridge.Bidding].Name);
		});
	}
	
	public void btnUnusual()
	{
		SoundManager.Instance.PlaySound(Sound.Tap);
		
		Animations.BtnPress (unusualRt, delegate {
			GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "practise", "unusual");

			DataStorage.gameDataSession.setGameMode(gamesMode.practise);
			DataStorage.gameDataSession.practiseMode = PractiseMode.unusual;
			Application.LoadLevel(Scenes.SceneData[SceneBridge.Bidding].Name);
		});
	}
}
