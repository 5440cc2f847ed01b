/*
 * Moves a turn-marker image to the seat whose turn it is in the Cardplay or Bidding scene, and
 * pulses it periodically. InitTurnMarker must run first. It turns the configured seat anchors into
 * local positions and builds one reusable blink tween. Update then polls the active seat every
 * frame and moves the marker on a change. It replays the blink once the seat has been unchanged
 * longer than TurnMarkerBlinkRate seconds, unless DeactivateBlink was called.
 */
using UnityEngine;
using Resources = UnityEngine.Resources;
using System.Collections.Generic;
using ZentaRa.Model;
using FenroTor;
using FenroTor.Scenes;
using UnityEngine.UI;
using DG.Tweening;
using ZentaRa;
using ZentaRa.Utilities;
using Debug = ZentaRa.Debug;

public class TurnMarkerLogic : MonoBehaviour {
	private const string tracePrefix = "[TURN MARKER] ";

	/// <summary>
	/// Inspector-serializable pair linking a seat to the RectTransform that marks its place.
	/// </summary>
	[System.Serializable]
	public class TurnMarkerPosition {
		public Position position;
		public RectTransform positionRT;
	}
	
	public Image turnMarker;
	public TurnMarkerPosition[] turnMarkerPositions;

	private RectTransform turnMarkerRT;
	private Dictionary<Position, Vector2> turnMarkerRealPositions;

	public bool Initialized { get; private set; }
	
	private Position lastPlayerPosition;
	private Position actualPlayerPosition;

	private bool blinkDeactivated = false;
	private float blinkTimer;
	private Tweener blinkTween;
	
	void Awake () {
		// Loads from the resolution-specific asset path in Awake, so the sprite is set before
		// InitTurnMarker runs.
		turnMarker.sprite = Resources.Load<Sprite>(ResolutionManager.Instance.AssetsPath + "Table/turnMarker");
		turnMarkerRT = turnMarker.GetComponent<RectTransform>();
		blinkDeactivated = false;
	}
	
	void Update () {
		if(Initialized) {
			actualPlayerPosition = GetActivePosition();
				
			if(actualPlayerPosition != lastPlayerPosition) {
				MarkTurn(actualPlayerPosition);
				// The tween has four yoyo loops, an even count, so completing it leaves the marker
				// at its starting scale when the turn moves.
				if(blinkTween.IsPlaying()) {
					blinkTween.Complete();
				}
				lastPlayerPosition = actualPlayerPosition;
				blinkTimer = 0f;
			} else {
				// The timer grows only while the same seat stays active.
				blinkTimer += Time.deltaTime;
			}
			
			// The timer resets on each check, so a blink is triggered at most once per blink-rate
			// interval.
			if(CheckBlink() && !blinkDeactivated) {
				blinkTimer = 0f;
				Blink();
			}
		}
	}

	/// <summary>
	/// Inits the turn marker.
	/// </summary>
	/// <param name="_inverted">True to put it on North side. Default false.</param>
	public void InitTurnMarker(bool _inverted = false) {
		GetMarkerPositions(_inverted);
		lastPlayerPosition = GetActivePosition();
		blinkTimer = 0f;
		
		turnMarkerRT.localScale = Vector3.one;
		// Scale is reset to one first, so the tween targets 1.25. Autokill is off so the tween can
		// be restarted later. On start it jumps to the end of the first loop, which skips the
		// first grow phase.
		blinkTween = turnMarker.transform.DOScale(turnMarkerRT.localScale * 1.25f, FenroTor.Values.Timing.TurnMarkerBlinkDuration).SetLoops(4, LoopType.Yoyo).SetEase(Ease.OutSine).SetAutoKill(false).OnStart(() => {
			blinkTween.Goto(FenroTor.Values.Timing.TurnMarkerBlinkDuration);
		});
		
		Initialized = true;
	}
	
	/// <summary>
	/// Gets the marker positions.
	/// </summary>
	/// <param name="_inverted">If set to <c>true</c> inverts the direction (used for south window table).</param>
	private void GetMarkerPositions(bool _inverted = false) {
		// The dictionary is rebuilt from scratch, and Add throws if two anchors resolve to the
		// same seat. E and W anchors shift along y, N and S along x, each by half the marker's
		// rect height.
		turnMarkerRealPositions = new Dictionary<Position, Vector2>();
		for(int i = 0; i < turnMarkerPositions.Length; i++) {
			// Converts the anchor's world position into this transform's local space. Only x and y
			// are kept when the point is stored as a Vector2.
			Vector3 currentPosition = transform.InverseTransformPoint(turnMarkerPositions[i].positionRT.position);
			switch(turnMarkerPositions[i].position) {
				case Position.E:
					currentPosition -= new Vector3(0, turnMarkerRT.rect.height * 0.5f, 0);
					break;
				case Position.N:
					currentPosition += new Vector3(turnMarkerRT.rect.height * 0.5f, 0, 0);
					break;
				case Position.S:
					currentPosition -= new Vector3(turnMarkerRT.rect.height * 0.5f, 0, 0);
					break;
				case Position.W:
					currentPosition += new Vector3(0, turnMarkerRT.rect.height * 0.5f, 0);
					break;
			}
		
			// When inverted, each anchor is stored under the seat returned by Utils.partner
			// instead of its own.
			turnMarkerRealPositions.Add((_inverted) ? Utils.partner(turnMarkerPositions[i].position) : turnMarkerPositions[i].position, currentPosition);
		}
	}
	
	public void ResetMarkerPositions() {
		// Always rebuilds the non-inverted mapping, whatever InitTurnMarker was given.
		turnMarkerRealPositions.Clear();
		GetMarkerPositions(false);
	}
	
	private Position GetActivePosition() {
		// Compares the loaded level's name with the registered scene names. Any other scene logs
		// an error and reports South.
		if(Application.loadedLevelName == Scenes.SceneData[SceneBridge.Cardplay].Name) {
			return PlayManagerRefs.playManager.ActivePlayer;
		} else if(Application.loadedLevelName == Scenes.SceneData[SceneBridge.Bidding].Name) {
			return BidManagerRefs.bidManager.bidding.Active.Position;
		} else {
			Debug.LogError(tracePrefix + "The active position returned its not real (simulating South)");
			return Position.S;
		}
	}
	
	/// <summary>
	/// Marks the turn.
	/// </summary>
	/// <param name="_position">
	/// A <see cref="Position"/>
	/// </param>
	public void MarkTurn(Position _position) {
		if(Initialized) {
			// Throws if the seat has no stored position.
			turnMarkerRT.anchoredPosition = turnMarkerRealPositions[_position];
			
			// Fades in over 0.25s only when the marker is fully transparent.
			if(turnMarker.color.a == 0f) {
				ShowTurnMarker(true);
			}
		} else {
			Debug.LogError(tracePrefix + "Not initializated, impossible to mark turn");
		}
	}

	private void ShowTurnMarker(bool _show = true) {
		turnMarker.DOFade((_show) ? 1f : 0f, 0.25f);
	}

	private bool CheckBlink() {
		// Strictly greater, so the timer must pass the rate before a blink.
		if(blinkTimer > FenroTor.Values.Timing.TurnMarkerBlinkRate) {
			return true;
		}

		return false;
	}

	private void Blink() {
		if(!blinkTween.IsPlaying()) {
			blinkTween.Restart();
		}
	}

	public void DeactivateBlink() {
		blinkDeactivated = true;
	}
}
