/*
 * Static lookup tables for the game. They cover country names by code, colors for suits,
 * vulnerability, seats and tables, marker and card positions per seat, top-bar button positions,
 * and card-row widths by card count. AnimateMe adds coroutines that pulse a GameObject with
 * HOTween and briefly flash its text color. All tables are mutable static dictionaries shared
 * across the app, and indexing a missing key throws KeyNotFoundException.
 */
using UnityEngine;
using System.Collections;
using ZentaRa.Model;
using System.Collections.Generic;

namespace GameUtils {
	/// <summary>
	/// Adds only a static map from two-letter country codes to English country names on top of the
	/// inherited localization class.
	/// </summary>
	public class Nationalities : FenroTor.Localization.LocalizationManager {
		/// <summary>
		/// The iso code nationality.
		/// </summary>
        public static Dictionary<string, string> isoCodeNationality = new Dictionary<string, string>() {
		  { "FR",    "France"  }, //France - 0
		  { "NL",    "Netherlands"  }, //Netherlands - 1
		  { "GB",    "United Kingdom"  }, //United Kingdom - 2
		  { "US",    "United States"  }, //United States - 3
		  { "IT",    "Italy"  }, //Italy - 4
		  { "DK",    "Denmark"  }, //Denmark - 5
		  { "TR",    "Turkey"  }, //Turkey - 6
		  { "ES",    "Spain"  }, //Spain - 7
		  { "PT",    "Portugal"  }, //Portugal - 8
		  { "IE",    "Ireland"  }, //Ireland - 9
		  { "PL",    "Poland"  }//Poland  - 10
		};
	}

	public class Values {
		public static float fadeInTime = 0.75f;
		public static float autoCollectTricksTime = 0.5f;
		public static float contractTimeForTouchAdvise = 3f;
		
		/// <summary>
		/// Float channels are the byte values divided by 255, so each entry matches suitColors32.
		/// For example, 72/255 ≈ 0.282.
		/// </summary>
		public static Dictionary<Suit, Color> suitColors = new Dictionary<Suit, Color>() {
			{Suit.S, new Color(72.0f/255, 122.0f/255, 55.0f/255, 1f)},
			{Suit.C, new Color(189.0f/255, 79.0f/255, 33.0f/255, 1f)},
			{Suit.H, new Color(180.0f/255, 33.0f/255, 30.0f/255, 1f)},
			{Suit.D, new Color(33.0f/255, 27.0f/255, 125.0f/255, 1f)},
		};
		
		public static Dictionary<Suit, Color32> suitColors32 = new Dictionary<Suit, Color32>() {
			{Suit.S, new Color32(72, 122, 55, 255)},
			{Suit.C, new Color32(189, 79, 33, 255)},
			{Suit.H, new Color32(180, 33, 30, 255)},
			{Suit.D, new Color32(33, 27, 125, 255)},
		};
		
		/// <summary>
		/// Keyed by a bool, so only two entries exist. The float and Color32 versions hold the same
		/// red and green values.
		/// </summary>
		public static Dictionary<bool, Color> vulnerabilityColors = new Dictionary<bool, Color>() {
			{true, new Color(181f/255, 33f/255, 31f/255, 1f)},
			{false, new Color(72f/255, 122f/255, 55f/255, 1f)},
		};
				
		public static Dictionary<bool, Color32> vulnerabilityColors32 = new Dictionary<bool, Color32>() {
			{true, new Color32(181, 33, 31, 255)},
			{false, new Color32(72, 122, 55, 255)},
		};
		
		/// <summary>
		/// The three-argument Color constructor gives alpha 1. N and S share one color, while E and
		/// W differ only in the green channel (114 against 14).
		/// </summary>
		public static Dictionary<Position, Color> positionColors = new Dictionary<Position, Color>() {
			{Position.N, new Color(13f/255, 129f/255, 54f/255)},
			{Position.S, new Color(13f/255, 129f/255, 54f/255)},
			{Position.E, new Color(226f/255, 114f/255, 24f/255)},
			{Position.W, new Color(226f/255, 14f/255, 24f/255)}
		};


		/// <summary>
		/// N and S are exact negatives of each other: (-0.48, 1.49) and (0.48, -1.49). E and W are
		/// close to, but not exactly, mirrored.
		/// </summary>
		public static Dictionary<Position, Vector3> markerPositions = new Dictionary<Position, Vector3> () {
			{Position.N, new Vector3(-0.48f, 1.49f, 0f)},
			{Position.W, new Vector3(-1.493f, -0.5f, 0f)},
			{Position.E, new Vector3(1.482f, 0.5f, 0f)},
			{Position.S, new Vector3(0.48f, -1.49f, 0f)},
		};
		
		/// <summary>
		/// Each seat is the previous one rotated 90° counterclockwise. (x, y) maps to (-y, x), so N
		/// (-0.457, 1.39) gives W (-1.39, -0.457), then S, then E.
		/// </summary>
		public static Dictionary<Position, Vector3> markerPositionsCardPlay = new Dictionary<Position, Vector3> () {
			{Position.N, new Vector3(-0.457f, 1.39f, 0f)},
			{Position.W, new Vector3(-1.39f, -0.457f, 0f)},
			{Position.E, new Vector3(1.39f, 0.457f, 0f)},
			{Position.S, new Vector3(0.457f, -1.39f, 0f)}
		};

		public static Dictionary<string, Color> tableColors = new Dictionary<string, Color>() {
			{"Blue", new Color(79f / 255f, 189f / 255f, 230f / 255f)},
			{"Green", new Color(141f / 255f, 191f / 255f, 59f / 255f)},
			{"Red", new Color(219f / 255f, 112f / 255f, 80f / 255f)}
		};

		public static float markerPositionCardPlayDoubleOffset = 0.255f;

		/// <summary>
		/// Keyed by button name. The five top-bar buttons step 0.8 along x, from -4.48 to -1.28,
		/// while z drops by 0.1 each step.
		/// </summary>
		public static Dictionary<string, Vector3> topBarBtnPositions = new Dictionary<string, Vector3>() {
			{"btnHomeTopBar", new Vector3(-4.48f, 0f, 9.4f)},
			{"btnSettingsTopBar", new Vector3(-3.68f, 0f, 9.3f)},
			{"btnHelpTopBar", new Vector3(-2.88f, 0f, 9.2f)},
			{"btnChatTopBar", new Vector3(-2.08f, 0f, 9.1f)},
			{"btnNotificationsTopBar", new Vector3(-1.28f, 0f, 9f)},
			{"btnPosOri", new Vector3(-0.8409116f, 0f, 9f)}
		};
		
		//Card positions
		public static Dictionary<Position, Vector3> cardsAwakeTheDeadPositions = new Dictionary<Position, Vector3>() {
			{Position.N, new Vector3(0f, 2f, 0f)},
			{Position.S, new Vector3(0f, 0f, 0f)},
			{Position.E, new Vector3(3, 0f, 0f)},
			{Position.W, new Vector3(-3, 0f, 0f)},
		};
		
		/// <summary>
		/// Starting points 3.5 units above or below the center for N and S, and 4 units to the side
		/// for E and W.
		/// </summary>
		public static Dictionary<Position, Vector3> cardsPlayCardInitialPosition = new Dictionary<Position, Vector3>() {
			{Position.N, new Vector3(0f, 3.5f, 0f)},
			{Position.S, new Vector3(0f, -3.5f, 0f)},
			{Position.E, new Vector3(4f, 0f, 0f)},
			{Position.W, new Vector3(-4f, 0f, 0f)},
		};
		
		/// <summary>
		/// End points near the table center: 0.70 units from it for N and S, and 0.73 for E and W.
		/// </summary>
		public static Dictionary<Position, Vector3> cardsPlayCardEndPosition = new Dictionary<Position, Vector3>() {
			{Position.N, new Vector3(0f, .70f, 0f)},
			{Position.S, new Vector3(0f, -.70f, 0f)},
			{Position.E, new Vector3(.73f, 0f, 0f)},
			{Position.W, new Vector3(-.73f, 0f, 0f)},
		};
		
		public static Dictionary<Position, Vector3> cardsExpandedSuitPositions = new Dictionary<Position, Vector3>() {
			{Position.N, new Vector3(0, -1.2f, 0f)},
			{Position.S, new Vector3(0, 1.2f, 0f)},
			{Position.E, new Vector3(1f, 0f, 0f)},
			{Position.W, new Vector3(-1f, 0f, 0f)},
		};
		
		/// <summary>
		/// Maps a card count from 1 to 13 to a row width. Widths grow up to 7 cards and stay capped
		/// at 1.822 from there on, and counts outside 1–13 have no entry.
		/// </summary>
		public static Dictionary<int, float> cardsWidths = new Dictionary<int, float>() {
		    { 1, .3f },
		    { 2, .5f },
		    { 3, .85f },
		    { 4, 1.1f },
		    { 5, 1.35f },
		    { 6, 1.55f },
		    { 7, 1.822f },
		    { 8, 1.822f },
		    { 9, 1.822f },
		    { 10, 1.822f },
		    { 11, 1.822f },
		    { 12, 1.822f },
            { 13, 1.822f },
		};
	}

	public class AnimateMe {
		
		public enum btnColors {blue, red, white};
		
		//dictonary of button colors
		public static Dictionary<btnColors, Color32> btnColor = new Dictionary<btnColors, Color32>() {
			{btnColors.white, new Color32(255, 255, 255, 255)},
			{btnColors.red, new Color32(236, 26, 9, 255)},
			{btnColors.blue, new Color32(1, 147, 177, 255)}
		};

		/// <summary>
		/// A coroutine that must be run with StartCoroutine. The scale tween targets an absolute
		/// 0.95 uniform scale, not one relative to the current scale, and yoyos back over 0.1s. If
		/// text is found it shows the chosen color for 0.05s, then restores it. A further 0.25s
		/// wait follows.
		/// </summary>
		public static IEnumerator btnPress(GameObject g, btnColors btnC) {
			Holoville.HOTween.HOTween.To(g.transform, 0.05f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0.95f, 0.95f, 0.95f))
			.Loops(2, Holoville.HOTween.LoopType.Yoyo)
			.Ease(Holoville.HOTween.EaseType.EaseOutSine));
			
			TMPro.TextMeshPro tm;
			// The assignment inside the if relies on UnityEngine.Object converting to false when
			// no TextMeshPro child is found. In that case the color flash is skipped.
			if (tm = g.GetComponentInChildren<TMPro.TextMeshPro>()) {
				Color32 originalColor = tm.color;	
				Color32 alternativeColor = btnColor[btnC];
				tm.color = alternativeColor;
				yield return new WaitForSeconds(0.05f);
				tm.color = originalColor;	
			}
			
			yield return new WaitForSeconds(0.25f);
		}

		/// <summary>
		/// Same press effect as the overload above, then loads the named scene. With text present
		/// this happens about 0.3s after the call.
		/// </summary>
		public static IEnumerator btnPress(GameObject g, btnColors btnC, string scene) {
			Holoville.HOTween.HOTween.To(g.transform, 0.05f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0.95f, 0.95f, 0.95f))
			.Loops(2, Holoville.HOTween.LoopType.Yoyo)
			.Ease(Holoville.HOTween.EaseType.EaseOutSine));
			
			TMPro.TextMeshPro tm;
			if (tm = g.GetComponentInChildren<TMPro.TextMeshPro>()) {
				Color32 originalColor = tm.color;	
				Color32 alternativeColor = btnColor[btnC];
				tm.color = alternativeColor;
				yield return new WaitForSeconds(0.05f);
				tm.color = originalColor;	
			}
			
			yield return new WaitForSeconds(0.25f);
			Application.LoadLevel(scene);
		}
	}
}
