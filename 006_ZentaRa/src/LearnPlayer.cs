/*
 * One player's hand in the learning scene. InitPlayer stores the seat, finds emptySuitsHolder,
 * passes the hand to InitSuits and starts a hidden ShowPlayer. For each layout card, ShowPlayer
 * and SetSuitImage decide whether its linked real card shows a suit. Only the first active card in
 * its group gets one, or the last for seats E and N. PlaceCards moves the real cards onto
 * positions taken from their suit. LoadState restores saved enabled flags and visibility, then
 * rebuilds through UpdatePlayer and an immediate PlaceCards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZentaRa.Model;
using ZentaRa.Utilities;
using DG.Tweening;
using System.Linq;
using System;

public partial class LearnPlayer : MonoBehaviour {

	public Position playerPos;
	public Dictionary<Suit, LearnSuit> Suits;
	public bool isVisible;

	public bool isPlacingCards;

	public Transform emptySuitsHolder;

	public void InitPlayer(Position _position, List<Card> _hand)
	{
		playerPos = _position;
		isVisible = false;

		emptySuitsHolder = transform.Find("emptySuitsHolder");

		InitSuits(_hand);

		StartCoroutine(ShowPlayer(false));
	}

	public void ShowPlayerWrapper(bool _show, bool _withAnim = false)
	{
		StartCoroutine(ShowPlayer(_show, _withAnim));
	}

	public IEnumerator ShowPlayer(bool _show, bool _withAnim = false)
	{
		isVisible = _show;

		foreach(KeyValuePair<Suit, LearnSuit> suit in Suits)
		{
			// For E and N the list is reversed in place, so cards appear in the opposite order.
			// While the coroutine waits between cards, other code reading Cards sees the reversed
			// order.
			if( playerPos == Position.E || playerPos == Position.N )
				suit.Value.Cards.Reverse();

			for(int i = 0; i < suit.Value.Cards.Count; i++)
			{
				LearnCard card = suit.Value.Cards[i];

				if(!_show)
				{
					// Hiding ignores the seat and fades out every card's elements.
					StartCoroutine(card.ShowRealCard(_show, false, _withAnim));
				}
				else
				{
					if(playerPos != Position.E && playerPos != Position.N)
					{
						if(IsFirstChildActive(card.transform))
						{
							StartCoroutine(card.ShowRealCard(_show, true, _withAnim));
						}
						else
						{
							StartCoroutine(card.ShowRealCard(_show, false, _withAnim));
						}
					}
					else
					{
						if(IsLastChildActive(card.transform))
						{
							StartCoroutine(card.ShowRealCard(_show, true, _withAnim));
						}
						else
						{
							StartCoroutine(card.ShowRealCard(_show, false, _withAnim));
						}
					}
				}

				if(_withAnim)
					yield return new WaitForSeconds(0.1f);
			}

			if( playerPos == Position.E || playerPos == Position.N )
				suit.Value.Cards.Reverse();
		}

		// The current state-machine task is marked complete only after every suit has been
		// processed, including all the 0.1 s waits.
		LearningManagerRefs.learningManager.StateMachine.ActualTask().Completed = true;

		yield return null;
	}

	public void PlaceCardsWrapper(bool _immediately = false)
	{
		StartCoroutine(PlaceCards(_immediately));
	}

	/// <summary>
	/// Suits are moved one after another with a 0.1 s gap, each card taking 0.35 s; immediate
	/// placement moves everything at once with no waits.
	/// </summary>
	public IEnumerator PlaceCards(bool _immediately = false)
	{
		isPlacingCards = true;

		foreach(KeyValuePair<Suit, LearnSuit> suit in Suits)
		{
			Vector3[] cardsPositions = suit.Value.GetPositions();

			foreach(LearnCard card in suit.Value.Cards)
			{
				if(isVisible)
					SetSuitImage(card);

				if(card.gameObject.activeSelf)
					card.GetRealCard().GetComponent<LearnCardReal>().MoveToPosition(cardsPositions[card.transform.GetSiblingIndex()], _immediately ? 0f:0.35f);
			}

			if(!_immediately)
				yield return new WaitForSeconds(0.1f);
		}
	}

	public IEnumerator SetSuitsImage()
	{
		foreach(KeyValuePair<Suit, LearnSuit> suit in Suits)
		{
			foreach(LearnCard card in suit.Value.Cards)
			{
				SetSuitImage(card);
			}

			// The wait also follows the last suit.
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// A suit is shown for the first active sibling (the last for E and N). It is also shown for a
	/// card whose layout object is inactive while its real card is still active. Every other card's
	/// suit is switched off and faded out.
	/// </summary>
	public void SetSuitImage(LearnCard card)
	{
		if(playerPos != Position.E && playerPos != Position.N)
		{		
			if(IsFirstChildActive(card.transform))
			{		
				card.GetRealCard().GetComponent<LearnCardReal>().ActivateSuit(true);
				StartCoroutine(card.GetRealCard().GetComponent<LearnCardReal>().ShowSuit(true));
			}
			else if(!card.gameObject.activeSelf && card.GetRealCard().gameObject.activeSelf)
			{
				card.GetRealCard().GetComponent<LearnCardReal>().ActivateSuit(true);
				StartCoroutine(card.GetRealCard().GetComponent<LearnCardReal>().ShowSuit(true));
			}
			else
			{
				card.GetRealCard().GetComponent<LearnCardReal>().ActivateSuit(false);
				StartCoroutine(card.GetRealCard().GetComponent<LearnCardReal>().ShowSuit(false));
			}
		}
		else
		{
			if(IsLastChildActive(card.transform))
			{
				card.GetRealCard().GetComponent<LearnCardReal>().ActivateSuit(true);
				StartCoroutine(card.GetRealCard().GetComponent<LearnCardReal>().ShowSuit(true));
			}
			else if(!card.gameObject.activeSelf && card.GetRealCard().gameObject.activeSelf)
			{
				card.GetRealCard().GetComponent<LearnCardReal>().ActivateSuit(true);
				StartCoroutine(card.GetRealCard().GetComponent<LearnCardReal>().ShowSuit(true));
			}
			else
			{
				card.GetRealCard().GetComponent<LearnCardReal>().ActivateSuit(false);
				StartCoroutine(card.GetRealCard().GetComponent<LearnCardReal>().ShowSuit(false));
			}
		}
	}

	/// <summary>
	/// Walks the siblings in order and returns true only if the card is active and no earlier
	/// sibling is active. Example: with children [A inactive, B active, C active], B gives true and
	/// C gives false. An inactive card always gives false.
	/// </summary>
	private bool IsFirstChildActive(Transform _transform)
	{
		bool foundActive = false;

		for(int i = 0; i < _transform.parent.childCount; i++)
		{			
			if(_transform.parent.GetChild(i).transform == _transform && _transform.gameObject.activeSelf)
			{
				return !foundActive;
			}

			if(_transform.parent.GetChild(i).gameObject.activeSelf)
				foundActive = true;
		}

		return false;
	}

	/// <summary>
	/// Mirrors IsFirstChildActive, walking from the last sibling backwards.
	/// </summary>
	private bool IsLastChildActive(Transform _transform)
	{
		bool foundActive = false;

		for(int i = _transform.parent.childCount - 1; i >= 0; i--)
		{			
			if(_transform.parent.GetChild(i).transform == _transform && _transform.gameObject.activeSelf)
			{
				return !foundActive;
			}

			if(_transform.parent.GetChild(i).gameObject.activeSelf)
				foundActive = true;
		}

		return false;
	}

	public void LoadState(Dictionary<Suit, Dictionary<string, bool>> _playerState, bool _playerVisibility)
	{
		isVisible = _playerVisibility;

		foreach(KeyValuePair<Suit, LearnSuit> suit in Suits)
		{
			foreach(LearnCard card in suit.Value.Cards)
			{
				// Each layout card is looked up by its name, which comes from Card.ToString(). A
				// missing suit or name entry throws KeyNotFoundException.
				suit.Value.EnableCard(card, _playerState[suit.Key][card.name]);

				if(_playerState[suit.Key][card.name])
					card.associatedCard.GetComponent<LearnCardReal>().MoveToPosition(card.GetPosition(), 0f);
				else
					card.associatedCard.SetActive(false);
			}
		}

		UpdatePlayer();

		StartCoroutine(PlaceCards(true));
	}

	public void UpdatePlayer()
	{
		foreach(KeyValuePair<Suit, LearnSuit> suit in Suits)
		{
			if(suit.Value.gameObject.activeSelf)
			{
				suit.Value.UpdateGrid();

				foreach(LearnCard card in suit.Value.Cards)
				{
					if(card.gameObject.activeSelf)
					{
						card.associatedCard.SetActive(true);

						StartCoroutine(card.associatedCard.GetComponent<LearnCardReal>().ShowBg(isVisible, true));

						// The value is set transparent first and then to the visibility alpha,
						// both at once. The suit is left transparent until SetSuitImage runs.
						StartCoroutine(card.associatedCard.GetComponent<LearnCardReal>().ShowValue(false, true));
						StartCoroutine(card.associatedCard.GetComponent<LearnCardReal>().ShowValue(isVisible, true));

						StartCoroutine(card.associatedCard.GetComponent<LearnCardReal>().ShowSuit(false, true));

						card.associatedCard.GetComponent<LearnCardReal>().ActivateCardElements(isVisible);

						// Scale with a zero duration snaps straight to the small card size.
						card.associatedCard.GetComponent<LearnCardReal>().Scale(LearningManagerRefs.learningManager.cardSizeSmall, 0f);
					}
				}
			}
		}
	}

	private Dictionary<Suit, Vector3[]> GetShowCardsPositions()
	{
		Dictionary<Suit, Vector3[]> cardsPositions = new Dictionary<Suit, Vector3[]>();

		foreach(KeyValuePair<Suit, LearnSuit> suit in Suits)
		{
			// Add would throw on a repeated key; the keys come from Suits, so each is unique.
			cardsPositions.Add(suit.Key, suit.Value.GetPositions());
		}

		return cardsPositions;
	}

	public void FreeRemainingCards()
	{
		// Only the suits cast from 0 to 3 are checked; missing or empty suits are skipped.
		for(int i = 0; i < 4; i++)
		{
			if(Suits.ContainsKey((Suit)i))
			{
				if(!Suits[(Suit)i].EmptySuit())
				{
					LearnSuit suit = Suits[(Suit)i];
					suit.FreeRemainingCards();
				}
			}
		}
	}
}
