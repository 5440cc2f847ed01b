using System.Collections.Generic;
using ZentaRa.Model;

// The half of PlayPlayer that builds and orders the hand's suits.
public partial class PlayPlayer
{
    /// <summary>
    /// The i-th child of emptySuitsHolder becomes the suit (Suit)i: its cells are cut to the
    /// cards of that suit in _hand, overlapped, and bound to pooled real cards. A void suit is
    /// hidden, as PlaySuit.DeleteCard hides a suit once emptied.
    /// </summary>
    private void InitSuits(List<Card> _hand)
    {
        Suits = new Dictionary<Suit, PlaySuit>();

        for (int i = 0; i < 4; i++)
        {
            PlaySuit suit = emptySuitsHolder.GetChild(i).GetComponent<PlaySuit>();

            suit.InitSuit((Suit)i, SuitDirection.Horizontal, playerPos);
            suit.SetEmptyCards(_hand, playerPos);
            suit.CompactSuit(true);
            suit.LoadRealCards(_hand, playerPos);
            if (suit.EmptySuit())
                suit.gameObject.SetActive(false);

            Suits.Add((Suit)i, suit);
        }
    }

    /// <summary>
    /// A collapsed suit comes back as the last child of emptySuitsHolder; this puts every suit
    /// back at its own place, (Suit)i at index i.
    /// </summary>
    private void OrderLayoutSuits()
    {
        foreach (KeyValuePair<Suit, PlaySuit> ps in Suits)
        {
            ps.Value.transform.SetSiblingIndex((int)ps.Key);
        }
    }
}
