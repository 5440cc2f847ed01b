/*
 * Converts between the model enums Suit, BidSuit and Position and the integer codes passed to the
 * solver, and turns a bit mask of ranks into cards. Suits map clubs to spades as 0 to 3, while bid
 * suits run the other way, spades 0 to clubs 3 with no-trump 4; positions go N, E, S, W as 0 to 3.
 * Enum-to-int methods return -1 for an unmatched value. The int-to-enum methods instead fall back
 * to Suit.C, BidSuit.S and Position.S, so an out-of-range code comes back as a different, valid
 * value.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Model;

namespace ZentaRa.Play
{
    public static class TranslateBoDomain
    {
        /// <summary>
        /// This function translates suits to boDOMAIN based suits.
        /// </summary>
        /// <param name="s">Suit.</param>
        /// <returns>Integer that represents the suit based on BoDomain.</returns>
        public static int suitToInt(Suit s)
        {
            switch (s)
            {
                case Suit.C:
                    return 0;
                case Suit.D:
                    return 1;
                case Suit.H:
                    return 2;
                case Suit.S:
                    return 3;
            }
            return -1;
        }

        public static Suit intToSuit(int suit)
        {
            switch (suit)
            {
                case 0:
                    return Suit.C;
                case 1:
                    return Suit.D;
                case 2:
                    return Suit.H;
                case 3:
                    return Suit.S;
            }
            return Suit.C;
        }

        public static int bidSuitToInt(BidSuit s)
        {
            switch (s)
            {
                case BidSuit.S:
                    return 0;
                case BidSuit.H:
                    return 1;
                case BidSuit.D:
                    return 2;
                case BidSuit.C:
                    return 3;
                case BidSuit.NT:
                    return 4;
            }
            return -1;
        }

        public static BidSuit intToBidSuit(int suit)
        {
            switch (suit)
            {
                case 0:
                    return BidSuit.S;
                case 1:
                    return BidSuit.H;
                case 2:
                    return BidSuit.D;
                case 3:
                    return BidSuit.C;
                case 4:
                    return BidSuit.NT;

            }
            return BidSuit.S;
        }

        public static Position intToPosition(int p)
        {
            switch (p)
            {
                case 0:
                    return Position.N;
                case 1:
                    return Position.E;
                case 2:
                    return Position.S;
                case 3:
                    return Position.W;
            }
            return Position.S;
        }

        public static int positionToInt(Position p)
        {
            switch (p)
            {
                case Position.N:
                    return 0;
                case Position.E:
                    return 1;
                case Position.S:
                    return 2;
                case Position.W:
                    return 3;
            }
            return -1;
        }

        public static List<Card> intToEquivalentCards(Suit s, int allCards)
        {
            List<Card> ret = new List<Card>();
            // Bit k of allCards, counted from the least significant, becomes a card of rank k. For
            // 6 the binary is "110", and the loop runs from the last character, adding ranks 1
            // then 2, so the list comes out in ascending rank. A mask of 0 gives "0" and an empty
            // list.
            string binary = Convert.ToString(allCards, 2);
            for (int i = binary.Length - 1; i >= 0; i--)
            {
                if (binary[i] == '1')
                {
                    ret.Add(new Card(s, binary.Length - (i + 1)));
                }
            }
            return ret;
        }

        

        public static bool isEquivalentCard(Suit s, int equivalentCards, Card c)
        {
            // A zero mask or a card of another suit returns false at once; otherwise the card must
            // match one built from the mask by Card.Equals.
            if (equivalentCards != 0 && c.Suit == s)
            {
                List<Card> list = intToEquivalentCards(s, equivalentCards);
                foreach (Card card in list)
                {
                    if (card.Equals(c))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
