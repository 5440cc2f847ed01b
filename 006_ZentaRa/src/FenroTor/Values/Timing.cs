using UnityEngine;

namespace FenroTor.Values {
    /// <summary>
    /// Shared timing values. All fields are mutable statics, so any script can retune them at
    /// runtime for every later reader.
    /// </summary>
    public class Timing {
		#region Awake times
        public static float TurnMarkerBlinkDuration = 0.25f;

        /// <summary>
        /// Turn marker blink rate.
        /// 2.5 = 2.5 blinks per second
        /// </summary>
        public static float TurnMarkerBlinkRate = 3;
		#endregion

		#region Animation times
        public static float autoCollectTricksDelay = 0.05f;
        public static float autoCollectTricksDuration = 0.7f;
        /// <summary>
        /// Computed once at static init from the two fields above (0.7 + 0.05 = 0.75). Changing
        /// either field later does not update this value.
        /// </summary>
        public static float delayAfterCollectTrick = autoCollectTricksDuration + autoCollectTricksDelay;
        public static float showLastTrickDuration = 0.5f;

        public static float changeSectionDuration = 0.3f;
        public static float placeCardInHand = 0.28f;
        public static float placeCardInHandDelay = 0.18f;

        public static float timePopupSuit = 0.2f;
        public static float timePopbackSuit = 0.2f;
        public static float moveSuitToSidesInHand = 0.3f;
        public static float playCard = 0.35f;
		#endregion

		#region Delays
        #region Bidding
        public static float awakeTimeMiniPlayer = 0.1f;

        #region UiCallDisplayManager
        /// <summary>
        /// Delay to unlock PageContainer after play a turn (human play).
        /// </summary>
        public static float delayAfterPlayTurnHuman = 0.1f;
        #endregion  
        #endregion

        #region Play
        #region Anim
        #region AnimBarManager
        /// <summary>
        /// Delay before awake the dummy.
        /// </summary>
        public static float delayBeforeAwakingDummy = 0.2f;

        /// <summary>
        /// Delay after awake the dummy.
        /// </summary>
        public static float delayAfterAwakeDummy = 0.1f;

        /// <summary>
        /// Delay time between finish player anim and start the winner bar animation, and start the played anim and show the clock.
        /// </summary>
        public static float barWinLoseDelay = 0.75f;
        #endregion
        #endregion
        #region GameManager
        public static float delayAfterPlayPlayer = 0.1f;
        #endregion
        #endregion
		#endregion
    }
}
