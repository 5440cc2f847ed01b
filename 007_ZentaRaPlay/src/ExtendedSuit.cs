/*
 * Keeps one suit's cards in descending order and answers questions about the holding: its length,
 * a card by rank position, honor counts and points, whether it fits the A, K-x, Q-xx, J-xxx or
 * five-card patterns, and the highest card heading a run of near-touching cards. The run search
 * starts at the highest qualifying card and, when a run breaks, restarts recursively below the
 * break.
 */
using ZentaRa.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Play
{
    public class ExtendedSuit
    {
        private Suit suit;
        private List<Card> cards; // Desc Order

        public ExtendedSuit(Suit s, List<Card> cards)
        {
            this.suit = s;
            // Sorts the caller's list in place, so that list is reordered too; the later lookups
            // by position rely on this order.
            this.cards = cards; cards.Sort(); cards.Reverse();
        }

        public Suit Suit { get { return suit; } }

        public int numCards()
        {
            return cards.Count;
        }

        public Card findHonorHighSequence(int minLongSequence, int minHeadSequence, bool forceTopCard)
        {
            // Cards are descending, so this is the highest card at or above minHeadSequence.
            // Example: K,Q,J,5 with length 3 and head 11 finds K; the steps K to Q to J succeed
            // and K is returned.
            Card head = cards.Find(x => x.Value >= minHeadSequence);
            if (head == null) return null;
            head = findHonorHighSequence(minLongSequence, head, minHeadSequence);
            if (head == null) return null;
            // Rejects a run found below the top card, such as 9,8,7 in A,K,9,8,7.
            if (forceTopCard && head.Value < cards.First().Value) return null;
            return head;
        }

        private Card findHonorHighSequence(int minLongSequence, Card startCard, int minHeadSequence)
        {
            int valueHead = startCard.Value;
            // The run needs at least minLongSequence - 1 cards below startCard.
            int numHonors = cards.FindAll(x => x.Value < startCard.Value).Count;

            if (numHonors + 1 < minLongSequence) return null;    // No están todos los miembros de la secuencia -> null
            else
            {
                int posHead = cards.IndexOf(startCard);
                int indActualValue = posHead;
                for (int i = 0; i < (minLongSequence - 1); i++)
                {
                    // Each step takes the next lower card when it is one rank down; on the second
                    // step a one-rank gap is also allowed, so J,T,8,7 counts (11 to 10, 10 to 8, 8
                    // to 7).
                    if (valueHead == cards.ElementAt(indActualValue + 1).Value + 1)
                    {
                        valueHead = valueHead - 1;
                        indActualValue++;
                    }
                    else if ((indActualValue - posHead == 1) && valueHead == cards.ElementAt(indActualValue + 1).Value + 2)  // To compare J,T,8,7
                    {
                        valueHead = valueHead - 2;
                        indActualValue++;
                    }
                    else    // Secuencia se ha roto
                    {
                        // On a break, restart from the first card below the last accepted value:
                        // in A,K,9,8,7 with length 3 the step from K fails and the retry from 9
                        // succeeds.
                        startCard = cards.Find(x => x.Value < valueHead);
                        if (startCard.Value < minHeadSequence) return null;
                        return findHonorHighSequence(minLongSequence, startCard, minHeadSequence);
                    }
                }
            }
            return startCard;
        }

        // Ex: For a suit AKQJTxxxxxx, getCardByPosition(5) returns T and getCardByPosition(12, true) returns the last card of the suit
        public Card getCardByPosition(int i, bool last = false)
        {
            if (i > cards.Count)
            {
                if (last)
                    return cards.Last();
                else
                    return null;    // If not found return null
            }
            // Positions are 1-based, so i must be at least 1.
            return cards.ElementAt(i - 1);
        }

        public Card getFirstOddCard()
        {
            int n = cards.Count;
            // Yields the last odd 1-based position: the fifth of five cards, the third of four.
            if (n % 2 == 0) n--;
            return cards.ElementAt(n - 1);
        }

        // A, K-x, Q-xx, J-xxx o 5 cartas
        public bool hasWinnerTrick()
        {
            return cards.Contains(new Card(Suit, 14)) ||    // Ace
                (cards.Count >= 2 && cards.Contains(new Card(Suit, 13))) ||    // King -protected
                (cards.Count >= 3 && cards.Contains(new Card(Suit, 12))) ||    // lady
                (cards.Count >= 4 && cards.Contains(new Card(Suit, 11))) ||    // jack
                cards.Count >= 5;
        }

        // Number of cards with value over 10: J x1 x2 x3
        public int numHonorCards()
        {
            return cards.FindAll(x => x.Value > 10).Count;
        }

        // Number of Honor Points. Ex: A,K,Q,xxxxx (9hp) J,T,9,xxxx (1hp)
        public int numHonorPoints()
        {
            int points = 0;
            List<Card> listFiltered = cards.FindAll(x => x.Value > 10);

            foreach (Card c in listFiltered)
            {
                points += c.Value - 10;
            }
            return points;
        }

        public int rangeSuit()
        {
            switch (this.suit)
            {
                case Model.Suit.C: return 0;
                case Model.Suit.D: return 1;
                case Model.Suit.H: return 2;
                case Model.Suit.S: return 3;
                default: return -1;
            }
        }

        public bool isMayor()
        {
            return (suit == Model.Suit.C || suit == Model.Suit.D) ? false : true;
        }
    }
}
