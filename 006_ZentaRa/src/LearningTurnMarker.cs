/*
 * Blinks a learning-table turn marker when the same player keeps the turn too long. Init builds a
 * reusable scale tween and enables Update, which polls the active player each frame. A change of
 * player resets the idle timer, and once the timer passes the blink rate, Blink restarts the tween
 * if it is not already playing.
 */
using UnityEngine;
using DG.Tweening;

public class LearningTurnMarker : MonoBehaviour {
	private const string tracePrefix = "<b>[LEARN TURNMARKER]</b> - ";

	public GameObject turnMarker;

	private bool initialized = false;

	private ZentaRa.Model.Position lastPosition;
	private ZentaRa.Model.Position actualPosition;

	private float timer;

	private Tweener blinkTween;

	void Update() {
		if (initialized) {
			actualPosition = GetActivePosition();

			if (actualPosition != lastPosition) {
				if (blinkTween.IsPlaying()) {
					blinkTween.Goto(FenroTor.Values.Timing.TurnMarkerBlinkDuration);
				}

				lastPosition = actualPosition;
				timer = 0;
			}
			else {
				timer += Time.deltaTime;
			}

			if (CheckBlink()) {
				timer = 0f;
				Blink();
			}
		}
	}

	// Turn Marker blink initialization
	public void Init() {
		lastPosition = GetActivePosition();
		timer = 0;

		// Scales to 1.25 times the scale read at Init and back, over four yoyo loops. It is kept
		// alive rather than auto-killed, so Blink can restart it.
		blinkTween = turnMarker.transform.DOScale((turnMarker.GetComponent<RectTransform>().localScale * 1.25f), FenroTor.Values.Timing.TurnMarkerBlinkDuration).SetLoops(4, LoopType.Yoyo).SetEase(Ease.OutSine).SetAutoKill(false).OnStart(() => { blinkTween.Goto(FenroTor.Values.Timing.TurnMarkerBlinkDuration); });

		initialized = true;
	}

	public void MarkTurn(ZentaRa.Model.Position _position) {
		turnMarker.GetComponent<RectTransform>().anchoredPosition = LearningManagerRefs.tableManager.turnMarkerPositions[_position];
		// A zero-duration scale tween snaps the marker back to unit scale at its new seat.
		turnMarker.transform.DOScale(Vector3.one, 0f);
	}

	// Return the learning position
	private ZentaRa.Model.Position GetActivePosition() {
		return LearningManagerRefs.learningManager.StateMachine.actualPlayer;
	}

	// Check if we have to blink the turn marker
	private bool CheckBlink() {
		if (timer > FenroTor.Values.Timing.TurnMarkerBlinkRate) {
			return true;
		}
		else {
			return false;
		}
	}

	// Blink the turn marker
	private void Blink() {
		if (!blinkTween.IsPlaying()) {
			blinkTween.Restart();
		}
	}
}
