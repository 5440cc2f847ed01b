/*
 * Tracks scene history in static fields so that a back action can leave the current screen. On
 * each level load it resolves the active scene and runs checkState, which uses the previous scene,
 * the session's game mode, login state and the NavRelations table to set LastScene and BackScene.
 * Some branches also preselect a section on the newly loaded scene's SceneManager object. GoBack,
 * which is static, reads that state and either returns a sectioned scene to its main section or
 * loads BackScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZentaRa;
using TouchScript.Gestures;
using FenroTor;
using FenroTor.Scenes;
using FenroTor.Functions;
using FenroTor.Definitions;
using System.Linq;
using System.Diagnostics;
using UnityEngine.SceneManagement;

public class NavigationManager : MonoBehaviour {
	
	private const string tracePrefix = "<b><color=#FF006EFF>[NAVMANAGER]</color></b> - ";

	/// <summary>
	/// Maps a parent scene to the scenes opened from it. Back targets come from a reverse lookup
	/// with FirstOrDefault, so a scene listed in no array gets the enum's default value as its back
	/// scene.
	/// </summary>
	public Dictionary<SceneBridge, SceneBridge[]> NavRelations = new Dictionary<SceneBridge, SceneBridge[]> {
		{ SceneBridge.Main, new [] { SceneBridge.Home } },
		{ SceneBridge.Home, new [] { SceneBridge.Credits, Scenes.resultScene[gamesMode.mini], Scenes.resultScene[gamesMode.master], Scenes.resultScene[gamesMode.blitz], Scenes.resultScene[gamesMode.league], SceneBridge.Lessons, SceneBridge.TopBandits, SceneBridge.Bidding, SceneBridge.Cardplay } },
		{ SceneBridge.Lessons, new [] { SceneBridge.Learning } },
		{ SceneBridge.Social, new [] { SceneBridge.Players } },
		{ Scenes.resultScene[gamesMode.master], new [] { SceneBridge.MasterLobby } }
	};

	/// <summary>
	/// These are static, so they outlive scene loads and can be read by the static GoBack.
	/// </summary>
	private static SceneBridge _actualScene;
	public static SceneBridge ActualScene {
		get {
			return _actualScene;
		}
		set {
			_actualScene = value;
		}
	}

	private static SceneBridge _lastScene;
	public static SceneBridge LastScene {
		get {
			return _lastScene;
		}
		set {
			_lastScene = value;
		}
	}

	private static SceneBridge _backScene;
	public static SceneBridge BackScene {
		get {
			return _backScene;
		}
		set {
			_backScene = value;
		}
	}

	private static bool fromNotifications;
	public static bool FromNotifications {
		get {
			return fromNotifications;
		}
		set {
			fromNotifications = value;
		}
	}

	// Use this for initialization
	void Start () {
		// Every new instance's Start clears the shared history, including the notifications flag.
		ActualScene = SceneBridge.None;
		LastScene = SceneBridge.None;
		BackScene = SceneBridge.None;
		fromNotifications = false;
	}

	// Method called after a new level is loaded
	void OnLevelWasLoaded(int level) {
		// ActualScene is updated before checkState, and on entry to checkState LastScene still
		// holds the scene that was left.
		ActualScene = Scenes.SceneNameToEnum(Application.loadedLevelName);
		checkState(ActualScene);
	}

	public void checkState(SceneBridge actualScene) {
		switch(actualScene) {
			case SceneBridge.Main:
			{
				// Returning to Main from a practise game reopens its Practise section. Main, like
				// Home, then clears the history.
				if (LastScene == SceneBridge.Bidding || LastScene == SceneBridge.Cardplay) {
					GameObject.Find("SceneManager").GetComponent<MainLogic>().SetSection(SceneSection.Practise);
				}
				LastScene = SceneBridge.None;
				BackScene = SceneBridge.None;
				break;
			}
			case SceneBridge.Home:
			{
				// Coming back from a game selects Practise. The next branch selects Play when
				// coming back from any of the four results scenes.
				if (LastScene == SceneBridge.Bidding || LastScene == SceneBridge.Cardplay) {
						GameObject.Find("SceneManager").GetComponent<HomeLogic>().SetSection(SceneSection.Practise);

				} else if (LastScene == Scenes.resultScene[gamesMode.mini] || LastScene == Scenes.resultScene[gamesMode.league] || LastScene == Scenes.resultScene[gamesMode.blitz] || LastScene == Scenes.resultScene[gamesMode.master]) {
						GameObject.Find("SceneManager").GetComponent<HomeLogic>().SetSection(SceneSection.Play);
				}
				LastScene = SceneBridge.None;
				BackScene = SceneBridge.None;
				break;
			}

			case SceneBridge.Lessons:
			{
				// Returning from Learning or from a game reopens the Lessons section with the
				// teacher stored in the session.
				if (LastScene == SceneBridge.Learning) {
					GameObject.Find("SceneManager").GetComponent<LessonsLogic>().CurrentSection = SceneSection.Lessons;
					GameObject.Find("SceneManager").GetComponent<LessonsLogic>().CurrentTeacher = DataStorage.gameDataSession.LessonTeacherId;
				} else if (LastScene == SceneBridge.Bidding || LastScene == SceneBridge.Cardplay) {
					GameObject.Find("SceneManager").GetComponent<LessonsLogic>().CurrentSection = SceneSection.Lessons;
					GameObject.Find("SceneManager").GetComponent<LessonsLogic>().CurrentTeacher = DataStorage.gameDataSession.LessonTeacherId;
				}
				// Lessons records itself and always goes back to Home.
				LastScene = actualScene;
				BackScene = SceneBridge.Home;
				break;
			}

			default:
			{
				// The Bidding and Cardplay checks run in order, and the first one that matches
				// breaks out. Practise modes go back to Home when logged in, otherwise to Main.
				if (actualScene == SceneBridge.Bidding || actualScene == SceneBridge.Cardplay) {
					if (DataStorage.gameDataSession.getGameMode () == gamesMode.practiseMini || DataStorage.gameDataSession.getGameMode () == gamesMode.practise) {
						if (DataStorage.IsLoggedIn) {
							BackScene = SceneBridge.Home;
						} else {
							BackScene = SceneBridge.Main;
						}
						LastScene = actualScene;
						break;
					}
				} 
				// Learning modes go back to Lessons.
				if (actualScene == SceneBridge.Bidding || actualScene == SceneBridge.Cardplay) {
					if (DataStorage.gameDataSession.getGameMode () == gamesMode.learningMini || DataStorage.gameDataSession.getGameMode () == gamesMode.learning) {
						BackScene = SceneBridge.Lessons;
						LastScene = actualScene;
						break;
					}
				}
				// For a replay that starts at Bidding from the mini or league results, that
				// results scene becomes the back target. If BackScene is already Home or Main, it
				// is kept and only LastScene moves. In every other case neither value changes.
				if (actualScene == SceneBridge.Bidding) {
					if (DataStorage.gameDataSession.getGameMode() == gamesMode.replay || DataStorage.gameDataSession.getGameMode() == gamesMode.replayMini) {
						if(LastScene == Scenes.resultScene[gamesMode.mini] || LastScene == Scenes.resultScene[gamesMode.league]) {
							BackScene = LastScene;
							LastScene = actualScene;
						} else if (BackScene == SceneBridge.Home || BackScene == SceneBridge.Main) {
							LastScene = actualScene;
						}
						break;
					}
				}
				// Cardplay in replay keeps the back scene set during Bidding.
				if (actualScene == SceneBridge.Cardplay) {
					if (DataStorage.gameDataSession.getGameMode() == gamesMode.replay || DataStorage.gameDataSession.getGameMode() == gamesMode.replayMini) {
						LastScene = actualScene;
						break;
					}
				}
				// Every remaining game mode returns to its results scene. Master returns to
				// MasterLobby instead, e.g. mode master leads to BackScene MasterLobby, and mode
				// blitz leads to resultScene[blitz].
				if (actualScene == SceneBridge.Bidding || actualScene == SceneBridge.Cardplay) {
					if (DataStorage.gameDataSession.getGameMode () != gamesMode.practiseMini && DataStorage.gameDataSession.getGameMode () != gamesMode.practise) {
						LastScene = actualScene;
						var mode = DataStorage.gameDataSession.getGameMode();
						if (mode == gamesMode.master) {
							BackScene = SceneBridge.MasterLobby;
						} else {
							BackScene = Scenes.resultScene[mode];
						}
						break;
					}
				}
				// These screens do not overwrite LastScene, apart from SystemSettings turning None
				// into Home, so back returns to the scene that opened them. From Home, where
				// LastScene was cleared to None, the back target is Home.
				if (actualScene == SceneBridge.SystemSettings) {
					if(LastScene == SceneBridge.None) {
						LastScene = SceneBridge.Home;
					}
					BackScene = LastScene;
				} else if (actualScene == SceneBridge.Social) {
					BackScene = (LastScene == SceneBridge.None) ? SceneBridge.Home : LastScene;
				} else if (actualScene == SceneBridge.Profile) {
					BackScene = (LastScene == SceneBridge.None) ? SceneBridge.Home : LastScene;
				} else if (actualScene == SceneBridge.Purchase) {
					BackScene = (LastScene == SceneBridge.None) ? SceneBridge.Home : LastScene;
				} else if (actualScene == SceneBridge.Notifications) {
					BackScene = (LastScene == SceneBridge.None) ? SceneBridge.Home : LastScene;
				} else if (actualScene == SceneBridge.Profile || actualScene == SceneBridge.Purchase || actualScene == SceneBridge.Players) {
					// Players goes back to the scene whose NavRelations entry lists it, Social.
					BackScene = NavRelations.FirstOrDefault(x => x.Value.Contains(actualScene)).Key;
				} else {
					// Results scenes reached straight from a game open their results section, and
					// league and mini do the same when FromNotifications is set. The back target
					// comes from NavRelations.
					if (actualScene == Scenes.resultScene[gamesMode.blitz]) {
						if (LastScene == SceneBridge.Bidding || LastScene == SceneBridge.Cardplay) {
							GameObject.Find("SceneManager").GetComponent<BlitzResultsSceneLogic>().SetSectionResults();
							LastScene = actualScene;
							BackScene = NavRelations.FirstOrDefault(x => x.Value.Contains(actualScene)).Key;
							break;
						}
					}
					if (actualScene == Scenes.resultScene[gamesMode.league]) {
						if (LastScene == SceneBridge.Bidding || LastScene == SceneBridge.Cardplay || fromNotifications) {
							GameObject.Find("SceneManager").GetComponent<ResultsLeague>().sectionId = 1;
							LastScene = actualScene;
							BackScene = NavRelations.FirstOrDefault(x => x.Value.Contains(actualScene)).Key;
							break;
						}
					}
					if (actualScene == Scenes.resultScene[gamesMode.mini]) {
						if (LastScene == SceneBridge.Bidding || LastScene == SceneBridge.Cardplay || fromNotifications) {
							GameObject.Find("SceneManager").GetComponent<ResultsMini>().sectionId = 1;
							LastScene = actualScene;
							BackScene = NavRelations.FirstOrDefault(x => x.Value.Contains(actualScene)).Key;
							break;
						}
					}
					// The fallback records the scene and finds its parent, e.g. Credits goes back
					// to Home and Learning goes back to Lessons.
					LastScene = actualScene;
					BackScene = NavRelations.FirstOrDefault(x => x.Value.Contains(actualScene)).Key;
				}

				break;
			}
		}
	}

	/// <summary>
	/// Leaving Learning stops the running lesson through LearningLogic, but only when the scene
	/// manager carries a LearnStateMachine.
	/// </summary>
	public static void GoBack() {
		if (ActualScene == SceneBridge.Learning) {
			GameObject sceneLogic = GameObject.Find("SceneManager");
			if(sceneLogic.GetComponent<LearnStateMachine>() != null) {
				LearningLogic logic = sceneLogic.GetComponent<LearningLogic>();
				logic.StopLesson();
			}
		}
		
		// A sectioned scene shown in a sub-section goes back to its main section without loading
		// anything. Only from the main section does it load BackScene.
		if (Scenes.SceneData[ActualScene].HasSections) {
			var currentSection = SceneSection.None;
			MainLogic mainSceneLogic = null;
			HomeLogic homeSceneLogic = null;
			LessonsLogic lessonSceneLogic = null;

			// Only Main, Home and Lessons read their section. For any other sectioned scene the
			// section stays None, and the second switch does nothing for it.
			switch (ActualScene) {
				case SceneBridge.Main:
					mainSceneLogic = GameObject.Find("SceneManager").GetComponent<MainLogic>();
					currentSection = mainSceneLogic.CurrentSection;
					break;
				case SceneBridge.Home:
					homeSceneLogic = GameObject.Find("SceneManager").GetComponent<HomeLogic>();
					currentSection = homeSceneLogic.CurrentSection;
					break;
				case SceneBridge.Lessons:
					lessonSceneLogic = GameObject.Find("SceneManager").GetComponent<LessonsLogic>();
					currentSection = lessonSceneLogic.CurrentSection;
					break;
				default:
					break;
			}

			if (Scenes.SceneData[ActualScene].IsMainSection(currentSection)) {
				// The loading overlay is shown before the back scene is requested by name from the
				// SceneData entry.
				PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White);
				SceneManager.LoadScene(Scenes.SceneData[BackScene].Name);
			} else {
				switch (ActualScene) {
					case SceneBridge.Main:
						mainSceneLogic.SetSection(Scenes.SceneData[ActualScene].GetMainSection());
						break;
					case SceneBridge.Home:
						homeSceneLogic.SetSection(Scenes.SceneData[ActualScene].GetMainSection());
						break;
					case SceneBridge.Lessons:
						lessonSceneLogic.SetSection(Scenes.SceneData[ActualScene].GetMainSection(), -1);
						break;
					default:
						break;
				}
			}
		} else {
			PopupManager.Instance.ShowLoading(LoadingSize.Normal, LoadingColor.White);
			SceneManager.LoadScene(Scenes.SceneData[BackScene].Name);
		}
	}

	private void printNavRelations(SceneBridge actualScene) {
		// Writes the current, last and back scenes to the log behind the coloured prefix.
		ZentaRa.Debug.Log (tracePrefix + "Scene loaded: " + actualScene.ToString() + " || Last scene: " + LastScene.ToString() + " || Back scene: " + BackScene.ToString());
	}
	
}
