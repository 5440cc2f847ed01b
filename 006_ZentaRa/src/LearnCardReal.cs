/*
 * World-space card that shows a value text, a suit sprite and a background sprite, all filled from
 * Card and animated with DOTween. Fades, moves, scales and colour highlights are all driven
 * through it. PoolManager spawns and despawns it: a spawn resets its scale to the manager's small
 * card size, and a despawn parents it back under the "learncards" pool. Moving and scaling each
 * keep one running tween, and a new call kills the old one first.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Resources = UnityEngine.Resources;
using ZentaRa.Model;
using DG.Tweening;
using PathologicalGames;
using ZentaRa.Utilities;

public class LearnCardReal : MonoBehaviour {

	public TextMeshPro cardValue;
	public SpriteRenderer cardSuit;
	public SpriteRenderer cardBg;

	private Card _card;
	private bool _isMoving;
	private bool _isScaling;

	private Tweener movingAnim;
	private Tweener scalingAnim;

	public Card Card
	{
		get 
		{ 
			return _card; 
		}
		set
		{
			_card = value;
			InitCard();
		}
	}

	public bool IsMoving
	{
		get
		{
			return _isMoving;
		}
	}

	public bool IsScaling
	{
		get
		{
			return _isScaling;
		}
	}

	/// <summary>
	/// Pool spawn callback: whatever scale a previous use left behind is reset to the small card
	/// size.
	/// </summary>
	void OnSpawned(SpawnPool pool)
	{
		transform.localScale = LearningManagerRefs.learningManager.cardSizeSmall;
	}

	void OnDespawned(SpawnPool pool)
	{
		// The true argument keeps the world position while the card is parented back under the
		// pool.
		transform.SetParent(PoolManager.Pools["learncards"].transform, true);
	}

	/// <summary>
	/// Finds a scale at which the background's world height reaches _size.y by stepping 1% at a
	/// time, then puts the original scale back and returns the result. The whole vector is
	/// multiplied, so x and z change in step with y. Example: a height of 2 and a target of 1 take
	/// 69 steps of 0.99, giving about 0.4998 of the old scale. Shrinking ends just below the target
	/// and growing ends just above it.
	/// </summary>
	public Vector3 CalculateSize(Vector2 _size)
	{
		Vector3 prevScale = transform.localScale;

		float bgSize = cardBg.GetComponent<Renderer>().bounds.size.y;

		if(bgSize > _size.y)
		{
			// Bounds are read again on every pass, so each step sees the scale just applied.
			while(cardBg.GetComponent<Renderer>().bounds.size.y > _size.y)
			{
				transform.localScale *= 0.99f;
			}
		}
		else if(bgSize < _size.y)
		{
			while(cardBg.GetComponent<Renderer>().bounds.size.y < _size.y)
			{
				transform.localScale *= 1.01f;
			}
		}

		Vector3 newScale = transform.localScale;

		transform.localScale = prevScale;

		return newScale;
	}

	private void InitCard()
	{
		// The name is the suit followed by the numeric value.
		name = Card.Suit.ToString() + Card.Value.ToString();
		
		SetSuit(Card.Suit);
		SetValue(Card.Value);
		SetColor();
	}
	
	public void SetSuit(Suit s)
	{
		// Loads the sprite named after the suit's enum name followed by "White"; if it is missing,
		// the old sprite stays and an error is logged.
		Sprite newSpirite = Resources.Load<Sprite>("Sprites/Common/Suits/" + s + "White");

		if( newSpirite ) 
			cardSuit.sprite = newSpirite;
		else
			ZentaRa.Debug.LogError("Sprite not found", this);
	}
		
	public void SetValue(int value)
	{
		cardValue.text = Utils.getSymbolValue(value);
	}
	
	private void SetColor()
	{	
		// Value and suit get the same suit colour; the background is not tinted here.
		cardValue.color = FenroTor.Values.Colors.suitColors[Card.Suit];
		cardSuit.color = FenroTor.Values.Colors.suitColors[Card.Suit];
	}

	public void ActivateCardElements(bool _value)
	{
		ActivateSuit(_value);
		ActivateValue(_value);
		ActivateBg(_value);
	}

	public void ActivateSuit(bool _value)
	{
		cardSuit.gameObject.SetActive(_value);
	}

	public void ActivateValue(bool _value)
	{
		cardValue.gameObject.SetActive(_value);
	}

	public void ActivateBg(bool _value)
	{
		cardBg.gameObject.SetActive(_value);
	}

	/// <summary>
	/// Shows the card elements with a fade animation
	/// </summary>
	/// <param name="_value">If set to <c>true</c> shows card elements.</param>
	public void ShowCardElementsWrapper(bool _value, bool _immediately = false)
	{
		StartCoroutine(ShowBg(_value, _immediately));
		StartCoroutine(ShowSuit(_value, _immediately));
		StartCoroutine(ShowValue(_value, _immediately));
	}

	/// <summary>
	/// Only the value fade is awaited; the background and suit fades run in parallel with the same
	/// duration, so all three end together.
	/// </summary>
	public IEnumerator ShowCardElements(bool _value, bool _immediately = false)
	{
		StartCoroutine(ShowBg(_value, _immediately));
		StartCoroutine(ShowSuit(_value, _immediately));
		yield return StartCoroutine(ShowValue(_value, _immediately));
	}

	/// <summary>
	/// Shows the suit with a fade animation
	/// </summary>
	/// <param name="_show">If set to <c>true</c> shows suit.</param>
	public void ShowSuitWrapper(bool _show, bool _immediately = false)
	{
		StartCoroutine(ShowSuit(_show, _immediately));
	}

	public IEnumerator ShowSuit(bool _show, bool _immediately = false)
	{
		// A fade only changes alpha over 0.25 s, or 0 s when immediate; it does not activate the
		// object, so an inactive element stays hidden.
		yield return cardSuit.DOFade(_show ? 1f:0f, _immediately ? 0f:0.25f).WaitForCompletion();
	}

	/// <summary>
	/// Shows the value with a fade animation
	/// </summary>
	/// <param name="_show">If set to <c>true</c> shows value.</param>
	public void ShowValueWrapper(bool _show, bool _immediately = false)
	{
		StartCoroutine(ShowValue(_show, _immediately));
	}

	public IEnumerator ShowValue(bool _show, bool _immediately = false)
	{
		yield return cardValue.DOFade(_show ? 1f:0f, _immediately ? 0f:0.25f).WaitForCompletion();
	}

	public IEnumerator ShowBg(bool _show, bool _immediately = false)
	{
		yield return cardBg.DOFade(_show ? 1f:0f, _immediately ? 0f:0.25f).WaitForCompletion();
	}

	public bool AreCardElementsActivated()
	{
		// This uses activeSelf, so it reports the elements' own flags even when a parent is
		// inactive.
		return cardBg.gameObject.activeSelf && cardSuit.gameObject.activeSelf && cardValue.gameObject.activeSelf;
	}

	/// <summary>
	/// Returns null when the duration is zero: the position is set directly and _execute is not
	/// run, so callers must allow for a null tweener.
	/// </summary>
	public Tweener MoveToPosition(Vector3 _position, float _movementDuration, TweenCallback _execute = null)
	{
		if(_isMoving)
			EndMoveToPosition();

		if(_movementDuration == 0f)
		{
			transform.position = _position;

			return null;
		}

		_isMoving = true;

		// OnComplete clears the flag and the stored tween before running the callback, so the
		// callback can safely start a new move.
		return movingAnim = transform.DOMove(_position, _movementDuration).OnComplete(() =>
			{
				_isMoving = false;

				movingAnim = null;

				if(_execute != null)
					_execute();
			});
	}

	/// <summary>
	/// Works the same way as MoveToPosition but for localScale: a zero duration snaps the scale and
	/// returns null.
	/// </summary>
	public Tweener Scale(Vector3 _scale, float _scalingDuration, TweenCallback _execute = null)
	{
		if(_isScaling)
			EndScale();

		if(_scalingDuration == 0f)
		{
			transform.localScale = _scale;

			return null;
		}

		_isScaling = true;

		return scalingAnim = transform.DOScale(_scale, _scalingDuration).OnComplete(() =>
			{
				_isScaling = false;

				scalingAnim = null;

				if(_execute != null)
					_execute();
			});
	}

	private void EndMoveToPosition()
	{
		if(movingAnim != null && _isMoving)
		{
			// Kill here does not complete the tween, so the interrupted tween's OnComplete and its
			// _execute never run.
			movingAnim.Kill();

			_isMoving = false;

			movingAnim = null;
		}
	}

	private void EndScale()
	{
		if(scalingAnim != null && _isScaling)
		{
			scalingAnim.Kill();

			_isScaling = false;

			scalingAnim = null;
		}
	}

	/// <summary>
	/// Each pair is switched on at _delay and restored at _delay + _duration: indices 0/1 are the
	/// background, 2/3 the value and 4/5 the suit.
	/// </summary>
	public Tweener[] Highlight(float _delay, float _duration, bool _immediately = false)
	{
		Tweener[] anim = new Tweener[8];

		anim[0] = HighlightBg(true, _delay, _immediately);
		anim[1] = HighlightBg(false, _delay + _duration, _immediately);
		anim[2] = HighlightValue(true, _delay, _immediately);
		anim[3] = HighlightValue(false, _delay + _duration, _immediately);
		anim[4] = HighlightSuit(true, _delay, _immediately);
		anim[5] = HighlightSuit(false, _delay + _duration, _immediately);

		return anim;
	}

	private Tweener HighlightSuit(bool _highlight, float _delay, bool _immediately = false)
	{
		// The suit and value turn white to highlight and go back to the suit colour. The
		// background does the reverse.
		return cardSuit.DOColor(_highlight ? Color.white:FenroTor.Values.Colors.suitColors[Card.Suit], _immediately ? 0f:0.15f).SetEase(Ease.OutSine).SetDelay(_delay);
	}

	private Tweener HighlightValue(bool _highlight, float _delay, bool _immediately = false)
	{
		return cardValue.DOColor(_highlight ? Color.white:FenroTor.Values.Colors.suitColors[Card.Suit], _immediately ? 0f:0.15f).SetEase(Ease.OutSine).SetDelay(_delay);
	}

	private Tweener HighlightBg(bool _highlight, float _delay, bool _immediately = false)
	{
		// The background is highlighted with the suit colour lightened by 0.125 and goes back to
		// white; all highlight tweens last 0.15 s with OutSine.
		return cardBg.DOColor(_highlight ? FenroTor.Values.Colors.LightenColor(FenroTor.Values.Colors.suitColors[Card.Suit], 0.125f):Color.white, _immediately ? 0f:0.15f).SetEase(Ease.OutSine).SetDelay(_delay);
	}

	public Tweener[] HighlightAlterZPos(float _zPos, float _delay, float _duration, bool _immediately = false)
	{
		Tweener[] anim = new Tweener[2];

		// Both tweens are created at once; the second one's delay keeps them in order. The card
		// goes back to z 0, not to the z it had before.
		anim[0] = gameObject.transform.DOMoveZ(_zPos, _immediately ? 0f:0.15f).SetEase(Ease.OutSine).SetDelay(_delay);
		anim[1] = gameObject.transform.DOMoveZ(0f, _immediately ? 0f:0.15f).SetEase(Ease.OutSine).SetDelay(_delay + _duration);

		return anim;
	}
}
