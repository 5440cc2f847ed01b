using System.Collections.Generic;
using ZentaRa.Model;

// The half of BidPlayer that builds the hand's suits.
public partial class BidPlayer
{
    /// <summary>
    /// The i-th child of emptySuitsHolder becomes the suit (Suit)i: its cells are cut to the
    /// cards of that suit in _hand, overlapped, and bound to real cards.
    /// </summary>
    private void InitSuits(List<Card> _hand)
    {
        Suits = new Dictionary<Suit, BiddingSuit>();

        for (int i = 0; i < 4; i++)
        {
            BiddingSuit suit = emptySuitsHolder.GetChild(i).GetComponent<BiddingSuit>();

            suit.InitSuit((Suit)i, SuitDirection.Horizontal, position);
            suit.SetEmptyCards(_hand, position);
            suit.CompactSuit(true);
            suit.LoadRealCards(_hand, position);

            Suits.Add((Suit)i, suit);
        }
    }
}
