using System.Collections.Generic;
using UnityEngine;
using ZentaRa.Model;

// The half of LearnPlayer that builds the hand's suits.
public partial class LearnPlayer
{
	/// <summary>
	/// The i-th child of emptySuitsHolder becomes the suit (Suit)i, with one placeholder cell and
	/// one pooled real card per card of that suit in _hand.
	/// </summary>
	private void InitSuits(List<Card> _hand)
	{
		Suits = new Dictionary<Suit, LearnSuit>();

		for (int i = 0; i < 4; i++)
		{
			GameObject suitGo = emptySuitsHolder.GetChild(i).gameObject;
			LearnSuit suit = suitGo.GetComponent<LearnSuit>();
			if (suit == null)
				suit = suitGo.AddComponent<LearnSuit>();

			suit.InitSuit((Suit)i);
			suit.SetEmptyCards(_hand);
			suit.LoadRealCards(_hand);

			Suits.Add((Suit)i, suit);
		}
	}
}
