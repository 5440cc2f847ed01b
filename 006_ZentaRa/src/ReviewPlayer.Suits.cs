using System.Collections.Generic;
using ZentaRa.Model;

// The half of ReviewPlayer that builds and orders the hand's suits.
public partial class ReviewPlayer
{
    /// <summary>
    /// The i-th child of emptySuitsHolder (named (Suit)i by ResetSuits) becomes the suit (Suit)i,
    /// with one pooled placeholder per card of that suit in _hand. Real cards are loaded later by
    /// SetSuitsOrder.
    /// </summary>
    private void InitSuits(List<Card> _hand)
    {
        Suits = new Dictionary<Suit, ReviewSuit>();

        for (int i = 0; i < 4; i++)
        {
            ReviewSuit suit = emptySuitsHolder.GetChild(i).GetComponent<ReviewSuit>();

            suit.InitLayout();
            suit.InitSuit((Suit)i, position);
            suit.SetEmptyCards(_hand);

            Suits.Add((Suit)i, suit);
        }
    }

    /// <summary>
    /// Puts every suit at its own place in emptySuitsHolder, (Suit)i at index i.
    /// </summary>
    private void OrderLayoutSuits()
    {
        foreach (KeyValuePair<Suit, ReviewSuit> rs in Suits)
        {
            rs.Value.transform.SetSiblingIndex((int)rs.Key);
        }
    }
}
