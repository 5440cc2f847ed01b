/*
 * Swaps the on-screen places of pairs of cards between positions and sets whether each card's
 * elements show at its new place. CardSwap names one card by position, suit and value, and each
 * pair uses entries 0 and 1 of its array. Execute swaps when mode is "doing" and otherwise returns
 * each card to its own place. It then forces the state machine into a free task state.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ZentaRa.Model;

public class CardSwap
{
	private Position position;
	private int value;
	private Suit suit;

	public CardSwap(Position _position, int _value, Suit _suit)
	{
		position = _position;
		value = _value;
		suit = _suit;
	}

	public Position Position
	{
		get { return position; }
	}

	public int Value
	{
		get { return value; }
	}

	public Suit Suit
	{
		get { return suit; }
	}
}


public class LearnSwapCards : LearnTask
{
	private string mode;
	private List<CardSwap[]> cardPairs;

	public LearnSwapCards(string _mode, List<CardSwap[]> _cardPairs)
	{
		action = LearnAction.SwapCards;
		overlap = false;

		mode = _mode;
		cardPairs = _cardPairs;
	}

	public override void Execute()
	{
		// Any mode other than "doing", including null, counts as undoing.
		Swap(mode == "doing" ? false : true);
		StateMachine.ForceFreeTaskState();
	}

	public override void Undo()
	{
		
	}

	private void Swap(bool _undoing)
	{
		foreach (CardSwap[] cardpair in cardPairs)
		{
			// Each card is looked up in its player's hand by suit and value. The pair must name
			// cards present there, or Find leaves null.
			LearnCard first = LearningManagerRefs.learningManager.Players[cardpair[0].Position].Suits[cardpair[0].Suit].Cards.Find(x => x.Card.Value == cardpair[0].Value);
			LearnCard second = LearningManagerRefs.learningManager.Players[cardpair[1].Position].Suits[cardpair[1].Suit].Cards.Find(x => x.Card.Value == cardpair[1].Value);

			// Moves take duration 0. When swapping, each card goes to the other card's
			// GetPosition; when undoing, each goes to its own.
			first.associatedCard.GetComponent<LearnCardReal>().MoveToPosition(_undoing ? first.GetPosition() : second.GetPosition(), 0, null);
			second.associatedCard.GetComponent<LearnCardReal>().MoveToPosition(_undoing ? second.GetPosition() : first.GetPosition(), 0, null);

            // Show or not card elements after the move
            var ispositionFirstVisible = (_undoing ? false : LearningManagerRefs.learningManager.Players[cardpair[0].Position].isVisible);
            // The second card now sits at the first position, so it takes that player's
            // visibility; undoing always hides it.
            second.associatedCard.GetComponent<LearnCardReal>().ActivateCardElements(ispositionFirstVisible);
            second.associatedCard.GetComponent<LearnCardReal>().ShowCardElementsWrapper(ispositionFirstVisible, true);

            var ispositionSecondVisible = (_undoing ? true : LearningManagerRefs.learningManager.Players[cardpair[1].Position].isVisible);
            // The first card takes the second player's visibility; undoing always shows it.
            first.associatedCard.GetComponent<LearnCardReal>().ActivateCardElements(ispositionSecondVisible);
            first.associatedCard.GetComponent<LearnCardReal>().ShowCardElementsWrapper(ispositionSecondVisible, true);

        }
	}
}
