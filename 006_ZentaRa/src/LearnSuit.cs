using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using ZentaRa.Model;

/// <summary>
/// One suit row of a lesson hand. It holds the LearnCard placeholders of its grid, each linked to a
/// pooled LearnCardReal drawn over it; a card played to the table is disabled in the grid and the
/// remaining ones close up.
/// </summary>
public class LearnSuit : MonoBehaviour
{
	private Suit suit;
	private List<LearnCard> cards;
	private bool empty;

	public GridLayoutGroup suitGlg;

	public Suit Suit
	{
		get { return suit; }
	}

	public List<LearnCard> Cards
	{
		get { return cards; }
	}

	public void InitSuit(Suit s)
	{
		suit = s;
		empty = false;
		cards = new List<LearnCard>();
		gameObject.name = s.ToString();

		suitGlg = GetComponent<GridLayoutGroup>();
		if (suitGlg)
			suitGlg.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
	}

	/// <summary>
	/// Reuses the child cells already under the suit: the first N become this suit's cards, where N
	/// is how many cards of the suit are in the hand, and the rest are destroyed.
	/// </summary>
	public void SetEmptyCards(List<Card> _hand)
	{
		int iterator = 0;
		int numCards = _hand.Count(x => x.Suit == suit);

		List<GameObject> garbageCollector = new List<GameObject>();

		foreach (Transform child in transform)
		{
			if (iterator < numCards)
				cards.Add(child.GetComponent<LearnCard>());
			else
				garbageCollector.Add(child.gameObject);

			iterator++;
		}

		foreach (GameObject go in garbageCollector)
		{
			// Unparented first so the grid stops laying it out this frame.
			go.transform.SetParent(null, false);
			Destroy(go);
		}

		if (EmptySuit())
			gameObject.SetActive(false);
		else
			UpdateGrid();
	}

	/// <summary>
	/// Gives each card of this suit a pooled real card, bound to the first cell that has none yet
	/// and placed over it.
	/// </summary>
	public void LoadRealCards(List<Card> _hand)
	{
		GameObject go;

		foreach (Card card in _hand.FindAll(x => x.Suit == suit))
		{
			go = PoolManager.Pools["learncards"].Spawn("LearnCard").gameObject;
			go.GetComponent<LearnCardReal>().Card = card;

			foreach (LearnCard cardSuit in cards)
			{
				if (!cardSuit.HasAssociatedCard)
				{
					// Setting Card clears the association, so AssociateCard comes after it.
					cardSuit.Card = card;
					cardSuit.AssociateCard(go);
					cardSuit.associatedCard.transform.position = cardSuit.GetPosition();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Positions of every cell by child index, inactive cells included.
	/// </summary>
	public Vector3[] GetPositions()
	{
		Vector3[] cardsPos = new Vector3[transform.childCount];

		Canvas.ForceUpdateCanvases();

		for (int i = 0; i < transform.childCount; i++)
		{
			cardsPos[i] = new Vector3(transform.GetChild(i).position.x, transform.GetChild(i).position.y, 0);
		}

		return cardsPos;
	}

	public LearnCard GetCard(Card _card)
	{
		return cards.Find(x => x.Card.ToString() == _card.ToString());
	}

	public bool HasCard(string _cardName)
	{
		return cards.Any(x => x.Card.ToString() == _cardName);
	}

	/// <summary>
	/// A disabled cell leaves the grid, so the cards left close up; a suit with no enabled cell is
	/// hidden. The card stays in Cards, so it can be enabled again.
	/// </summary>
	public void EnableCard(LearnCard _card, bool _enable)
	{
		_card.gameObject.SetActive(_enable);

		gameObject.SetActive(cards.Any(x => x.gameObject.activeSelf));

		if (gameObject.activeSelf)
			UpdateGrid();
	}

	/// <summary>
	/// One column per enabled card, so the suit stays on one row.
	/// </summary>
	public void UpdateGrid()
	{
		if (suitGlg)
			suitGlg.constraintCount = cards.Count(x => x.gameObject.activeSelf);
	}

	public void FreeRemainingCards()
	{
		for (int i = 0; i < cards.Count; i++)
		{
			PoolManager.Pools["learncards"].Despawn(cards[i].GetRealCard().transform);
		}
	}

	public int NumCards()
	{
		return cards.Count;
	}

	public bool EmptySuit()
	{
		return empty = (NumCards() == 0);
	}
}
