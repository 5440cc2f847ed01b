/*
 * Blinks a turn-marker image when the same seat keeps the turn too long, in card play or bidding.
 * InitTurnMarker must run before Update reacts. After that, a seat change resets the idle timer,
 * and a timer past the blink rate restarts the reusable scale tween if it is idle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LearningTurnMarkerLogic : MonoBehaviour {
	private const string tracePrefix = "[TURN BLINK] - ";

	private bool initialized = false;

	public Image turnMarker;

	private ZentaRa.Model.Position lastPosition;
	private ZentaRa.Model.Position actualPosition;

	private float timer;

	private Tweener blinkTween;

	public void InitTurnMarker() {
		lastPosition = GetActivePosition();
		timer = 0;

		blinkTween = turnMarker.transform.DOScale((turnMarker.transform.GetComponent<RectTransform>().localScale * 1.25f), FenroTor.Values.Timing.TurnMarkerBlinkDuration).SetLoops(4, LoopType.Yoyo).SetEase(Ease.OutSine).SetAutoKill(false).OnStart(() => { blinkTween.Goto(FenroTor.Values.Timing.TurnMarkerBlinkDuration); });

		initialized = true;
	}

	void Update() {
		if (initialized) {
			actualPosition = GetActivePosition();

			if (actualPosition != lastPosition) {
				// A change of seat during a blink jumps the tween to one blink duration rather
				// than stopping it.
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

	private ZentaRa.Model.Position GetActivePosition() {
		// The active seat depends on the loaded scene. Card play reads the learning state machine,
		// bidding reads the active bidder, and any other scene returns N, so there the seat never
		// changes and the timer keeps growing.
		if (Application.loadedLevelName == FenroTor.Scenes.Scenes.SceneData[FenroTor.Scenes.SceneBridge.Cardplay].Name) {
			return LearningManagerRefs.learningManager.StateMachine.actualPlayer;
		}
		else if (Application.loadedLevelName == FenroTor.Scenes.Scenes.SceneData[FenroTor.Scenes.SceneBridge.Bidding].Name) {
			return BidManagerRefs.bidManager.bidding.Active.Position;
		}
		else {
			return ZentaRa.Model.Position.N;
		}
	}

	private bool CheckBlink() {
		if (timer > FenroTor.Values.Timing.TurnMarkerBlinkRate) {
			return true;
		}
		else {
			return false;
		}
	}

	private void Blink() {
		if (!blinkTween.IsPlaying()) {
			blinkTween.Restart();
		}
	}
}
