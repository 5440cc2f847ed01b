using UnityEngine;
using ZentaRa.Model;
using DG.Tweening;
using ZentaRa.Utilities;
using ZentaRa;
using System.Collections.Generic;
using Debug = ZentaRa.Debug;

public class LearningBidbox : MonoBehaviour {
	#region ATTRIBUTES
	// Serializable
	public GameObject bidboxMiniHolder;

	// Private
	private Dictionary<BidSuit, SpriteRenderer> partialBtns = null;
	private Dictionary<BidSuit, SpriteRenderer> gameBtns = null;
	private Dictionary<BidSuit, SpriteRenderer> invertedPartialBtns = null;
	private Dictionary<BidSuit, SpriteRenderer> invertedGameBtns = null;
	private Coroutine highlightBidboxCoroutine = null;
	public List<Sequence> highlightBidboxAnims = null;
	#endregion

	#region PUBLIC_FUNCTIONS
	/// <summary>
	/// Shows the bidbox mini and moves it to its position
	/// </summary>
	/// <param name="_show">If set to <c>true</c> show.</param>
	/// <param name="_immediately">If set to <c>true</c> immediately.</param>
	public void ShowBidboxMini(bool _show, bool _immediately = false) {
		// Showing enables the holder before it slides in. An animated hide disables it only after
		// the slide out, so it stays visible while it moves.
		if (_show || (!_show && _immediately)) {
			ActivateBidboxMini(_show);
		}
		bidboxMiniHolder.transform.DOLocalMoveY(_show ? 1.35f : -3.5f, _immediately ? 0 : 0.5f).OnComplete(() => {
			if (!_show && !_immediately) {
				ActivateBidboxMini(_show);
			}
		});
	}

	/// <summary>
	/// Activates the bidbox mini
	/// </summary>
	/// <param name="_activate">If set to <c>true</c> activate.</param>
	private void ActivateBidboxMini(bool _activate) {
		bidboxMiniHolder.SetActive(_activate);
	}

	/// <summary>
	/// Highlights the mini bidbox's buttons
	/// </summary>
	/// <param name="_bidcards">Bidcards.</param>
	/// <param name="_type">Type.</param>
	/// <param name="_delay">Delay.</param>
	/// <param name="_duration">Duration.</param>
	public void HighlightBidboxCards(string[] _bidcards, string _type, float _delay, float _duration) {
		Dictionary<BidSuit, SpriteRenderer> invertedButtons = null;
		Dictionary<BidSuit, SpriteRenderer> normalButtons = null;
		// Any type other than "PARTIAL" or "GAME" leaves both maps null. Each entry in _bidcards
		// must map through stringToBidSuit to a key in the chosen maps.
		if (_type == "PARTIAL") {
			invertedButtons = invertedPartialBtns;
			normalButtons = partialBtns;
		} else if (_type == "GAME") {
			invertedButtons = invertedGameBtns;
			normalButtons = gameBtns;
		}
		Sequence seqBidboxCards = DOTween.Sequence();
		// Cards are staggered on one timeline. Card i's inverted button fades in at delay+i*0.10
		// and its normal button fades out at delay+i*0.15. Both revert at
		// delay+duration-i*0.10-0.5. For example, delay 0, duration 3 and i=2 give 0.2, 0.3 and
		// 2.3.
		for (int i = 0; i < _bidcards.Length; ++i) {
			Debug.Log("HIGLIGHTING bidbox card " + _bidcards[i]);
			// Insert returns the same sequence, so the list gets that one sequence added once per
			// card.
			highlightBidboxAnims.Add(
				seqBidboxCards
					.Insert(
						_delay + i * 0.10f,
						invertedButtons[Utils.stringToBidSuit(_bidcards[i])].DOFade(0.9f, 0.35f)
					)
					.Insert(
						_delay + _duration - i * 0.10f - 0.5f,
						invertedButtons[Utils.stringToBidSuit(_bidcards[i])].DOFade(0f, 0.35f)
					)
					.Insert(
						_delay + i * 0.15f,
						normalButtons[Utils.stringToBidSuit(_bidcards[i])].DOFade(0f, 0.35f)
					)
					.Insert(
						_delay + _duration - i * 0.10f - 0.5f,
						normalButtons[Utils.stringToBidSuit(_bidcards[i])].DOFade(1f, 0.35f)
					)
			);
		}
		seqBidboxCards.Play();
	}

	/// <summary>
	/// Clears the highlight bidbox anims list
	/// </summary>
	public void ClearHighlightBidboxAnimsList() {
		highlightBidboxAnims.Clear();
	}

	/// <summary>
	/// Determines whether this instance is bidbox visible.
	/// </summary>
	/// <returns><c>true</c> if this instance is bidbox visible; otherwise, <c>false</c>.</returns>
	public bool IsBidboxVisible() {
		return bidboxMiniHolder.activeSelf;
	}
	#endregion
}
