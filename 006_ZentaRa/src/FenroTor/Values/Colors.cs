/*
 * Holds the app's shared palette as public static fields. Most are lookup tables keyed by an enum
 * or a flag: app accent colours, card and bid suits, league types, vulnerability, special bid
 * cards and alert/stop bids. Some tables exist as both Color (0–1 floats) and Color32 (0–255
 * bytes) with the same RGB values, so callers can pick the type their UI component takes.
 * IntToAppColor maps an index onto AppColor, and the utilities at the end convert a colour to hex
 * or shift it toward white or black. Nothing is readonly, so a value changed anywhere is seen by
 * every caller.
 */
using System.Collections.Generic;

using ZentaRa.Model;

using UnityEngine;

namespace FenroTor.Values {
    public class Colors {
        /// <summary>
        /// Equals the number of indices IntToAppColor accepts (0–3) and the number of entries in
        /// appColors, so these three must change together.
        /// </summary>
        public static int AppColorCount = 4;

        /// <summary>
        /// Indexing this table with an AppColor that has no entry throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<AppColor, Color> appColors = new Dictionary<AppColor, Color>() {
            { AppColor.Red, new Color( 0.78039216f, 0.35686275f, 0.21960784f ) }, // #C75B38
            { AppColor.Green, new Color( 0.42352942f, 0.58431375f, 0.16862746f ) }, // #6c952b
            { AppColor.Blue, new Color( 0.19215687f, 0.6862745f, 0.90588236f ) }, // #31afe7
            { AppColor.Grey, new Color( 0.627451f, 0.627451f, 0.627451f ) } // #A0A0A0
        };

        // Default navigation bar's color (grey).
        public static Color darkGrey = new Color( 0.34509805f, 0.34509805f, 0.34117648f ); // #585857 (88, 88, 87, 1)

        /// <summary>
        /// The color selected in IField (Inputs).
        /// Like as #D0D0D0 (208,208,208).
        /// </summary>
        public static Color IFieldSelectedColor = new Color( 0.8156863f, 0.8156863f, 0.8156863f, 1 );


        /// <summary>
        /// The suit colors that are used for text or panel backgrounds.
        /// </summary>
        public static Dictionary<Suit, Color> suitColors = new Dictionary<Suit, Color>() {
            { Suit.C, new Color( 12 / 255f, 121 / 255f, 45 / 255f ) },
            { Suit.D, new Color( 223 / 255f, 82 / 255f, 2 / 255f ) },
            { Suit.H, new Color( 217 / 255f, 28 / 255f, 12 / 255f ) },
            { Suit.S, new Color( 0 / 255f, 32 / 255f, 130 / 255f ) }
        };

        /// <summary>
        /// Same RGB values as suitColors, given as bytes with full alpha for components that take
        /// Color32.
        /// </summary>
        public static Dictionary<Suit, Color32> suitColors32 = new Dictionary<Suit, Color32>() {
            { Suit.C, new Color32( 12, 121, 45, 255 ) },
            { Suit.D, new Color32( 223, 82, 2, 255 ) },
            { Suit.H, new Color32( 217, 28, 12, 255 ) },
            { Suit.S, new Color32( 0, 32, 130, 255 ) }
        };

        /// <summary>
        /// Adds NT in black beside the four suit colours that suitColors32 also uses.
        /// </summary>
        public static Dictionary<BidSuit, Color32> bidSuitColors32 = new Dictionary<BidSuit, Color32>() {
            { BidSuit.C, new Color32( 12, 121, 45, 255 ) },
            { BidSuit.D, new Color32( 223, 82, 2, 255 ) },
            { BidSuit.H, new Color32( 217, 28, 12, 255 ) },
            { BidSuit.S, new Color32( 0, 32, 130, 255 ) },
            { BidSuit.NT, new Color32( 0, 0, 0, 255 ) }
        };

        /// <summary>
        /// Keyed by the vulnerability flag itself, so a caller indexes it with the bool directly.
        /// </summary>
        public static Dictionary<bool, Color> vulnerabilityColors = new Dictionary<bool, Color>() {
            { true, new Color( 181 / 255f, 33 / 255f, 31 / 255f ) },
            { false, new Color( 72 / 255f, 122 / 255f, 55 / 255f ) }
        };

        public static Dictionary<bool, Color32> vulnerabilityColors32 = new Dictionary<bool, Color32>() {
            { true, new Color32( 181, 33, 31, 255 ) },
            { false, new Color32( 72, 122, 55, 255 ) }
        };

        /// <summary>
        /// BB shares NT's black. The four suit entries reuse the suit colours.
        /// </summary>
        public static Dictionary<LeagueType, Color> leagueTypeColors = new Dictionary<LeagueType, Color> {
            { LeagueType.C, new Color( 12 / 255f, 121 / 255f, 45 / 255f ) },
            { LeagueType.D, new Color( 223 / 255f, 82 / 255f, 2 / 255f ) },
            { LeagueType.H, new Color( 217 / 255f, 28 / 255f, 12 / 255f ) },
            { LeagueType.S, new Color( 0 / 255f, 32 / 255f, 130 / 255f ) },
            { LeagueType.NT, new Color( 0 / 255f, 0 / 255f, 0 / 255f ) },
            { LeagueType.BB, new Color( 0 / 255f, 0 / 255f, 0 / 255f ) }
        };

        /// <summary>
        /// Turns an integer index into an AppColor, for example when a colour is stored as a
        /// number.
        /// </summary>
        public static AppColor IntToAppColor( int _index ) {
            switch ( _index ) {
                case 0:
                    return AppColor.Red;
                case 1:
                    return AppColor.Green;
                case 2:
                    return AppColor.Blue;
                case 3:
                    return AppColor.Grey;
            }

            // Any index outside 0–3 is logged and falls back to Green instead of throwing. For
            // example, IntToAppColor(4) logs and returns AppColor.Green.
            ZentaRa.Debug.Log( "Possible error on IntToAppColor." );

            return AppColor.Green;
        }

        public static Dictionary<BidSuit, Color> bidSuitColors = new Dictionary<BidSuit, Color>() {
            { BidSuit.C, new Color( 12 / 255f, 121 / 255f, 45 / 255f, 1 ) },
            { BidSuit.D, new Color( 223 / 255f, 82 / 255f, 2 / 255f, 1 ) },
            { BidSuit.H, new Color( 217 / 255f, 28 / 255f, 12 / 255f, 1 ) },
            { BidSuit.S, new Color( 0 / 255f, 32 / 255f, 130 / 255f, 1 ) },
            { BidSuit.NT, new Color( 0 / 255f, 0 / 255f, 0 / 255f, 1 ) }
        };

        public static Dictionary<Special, Color> bidcardSpecialBackgroundColors = new Dictionary<Special, Color> {
            { Special.PASS, new Color( 0.101960786f, 0.48235294f, 0.18039216f ) }, // #1A7B2E (26, 123, 46, 1)
            { Special.X, new Color( 0.827451f, 0.043137256f, 0.09411765f ) }, // #D30B18 (211, 11, 24, 1)
            { Special.XX, new Color( 0f, 0.09803922f, 0.47058824f ) } // #001978 (0, 25, 120, 1)
        };

        /// <summary>
        /// White at partial alpha, so a disabled special card shows what lies behind it.
        /// </summary>
        public static Color bidcardSpecialDisabledBackgroundColor = new Color( 1f, 1f, 1f, 0.3019608f ); // #FFFFFF (255, 255, 255, 77)

        public static Dictionary<BidType, Color> bidcardAlertStopBackgroundColors = new Dictionary<BidType, Color> {
            { BidType.alert, new Color( 0.1764706f, 0.18039216f, 0.53333336f ) }, // #2D2E88 (45, 46, 136, 1)
            { BidType.stop, new Color( 0.827451f, 0.043137256f, 0.09411765f ) } // #D30B18 (211, 11, 24, 1)
        };

        /// <summary>
        /// Static initialisers run in textual order, so darkGrey already holds its value here.
        /// Color is a struct, so this field gets a copy, and reassigning darkGrey later leaves this
        /// field unchanged.
        /// </summary>
        public static Color resultsSectionSelected = darkGrey;
        public static Color resultsSectionUnselected = new Color( 0.69411767f, 0.69411767f, 0.69411767f, 1f ); // #B1B1B1
        public static Color rowDarkened = new Color( 0.94509804f, 0.94509804f, 0.94509804f, 1f ); // #F1F1F1


		#region Color utilities
        /// <summary>
        /// Method to convert any Unity.Color to a html color (rgb -> string -> "FFFFFF" (no '#', no alpha)).
        /// </summary>
        /// <returns>The html string.</returns>
        /// <param name="_color">Desired Unity.Color to convert to html.</param>
        public static string RgbToHex( Color32 _color ) {
            // Each channel becomes two zero-padded hex digits, giving six characters with alpha
            // dropped. A Color argument is converted implicitly to Color32 bytes first.
            return _color.r.ToString( "X2" ) + _color.g.ToString( "X2" ) + _color.b.ToString( "x2" );
        }

        /// <summary>
        /// Each channel is scaled to 0–255, moved _percent of the way toward 255, rounded to a
        /// whole step and scaled back. For example, r = 0.5 with _percent 0.2 gives 127.5 + 127.5 ×
        /// 0.2 = 153, which becomes 0.6. The three-argument constructor sets alpha to 1, so the
        /// input's alpha is lost.
        /// </summary>
        public static Color LightenColor( Color _c, float _percent ) {
            return new Color(
                (float) System.Math.Round( ( ( 255f - ( _c.r * 255 ) ) * _percent ) + ( _c.r * 255 ) ) / 255f,
                (float) System.Math.Round( ( ( 255f - ( _c.g * 255 ) ) * _percent ) + ( _c.g * 255 ) ) / 255f,
                (float) System.Math.Round( ( ( 255f - ( _c.b * 255 ) ) * _percent ) + ( _c.b * 255 ) ) / 255f
            );
        }

        /// <summary>
        /// Same as LightenColor but moves each channel toward 0. For example, r = 0.5 with _percent
        /// 0.2 gives 127.5 − 25.5 = 102, which becomes 0.4. Alpha is again reset to 1.
        /// </summary>
        public static Color DarkenColor( Color _c, float _percent ) {
            return new Color(
                (float) System.Math.Round( ( ( 0f - ( _c.r * 255 ) ) * _percent ) + ( _c.r * 255 ) ) / 255f,
                (float) System.Math.Round( ( ( 0f - ( _c.g * 255 ) ) * _percent ) + ( _c.g * 255 ) ) / 255f,
                (float) System.Math.Round( ( ( 0f - ( _c.b * 255 ) ) * _percent ) + ( _c.b * 255 ) ) / 255f
            );
        }
		#endregion
    }
}
