using ZentaRa.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Model
{
    public class Hand
    {
        /// <summary>
        /// Each entry is a bit mask for one suit, indexed by the suit's int value; bit (value - 1)
        /// is set when the card of that value is held.
        /// </summary>
        private int[] cards;
        /// <summary>
        /// Parallel per-suit mask of blocked cards, same bit layout as cards; addCard blocks and
        /// removeCard unblocks, and union, difference and clear leave it unchanged.
        /// </summary>
        private int[] block;
        /// <summary>
        /// Counts are kept only by addCard and removeCard; union, difference and clear change the
        /// masks without updating these counts or numCards.
        /// </summary>
        private int[] numSuitCards; // array to save how many cards by suit are in the array.
        private int numCards;
        private bool playerHand;

        /// <summary>
        /// Creates a hand with the given cards.
        /// </summary>
        /// <param name="cards">the array of cards</param>
        public Hand(List<Card> cards)
        {
            this.cards = new int[BridgeConstants.NUMSUITS];
            block = new int[BridgeConstants.NUMSUITS];
            numSuitCards = new int[BridgeConstants.NUMSUITS];
            numCards = 0;
            playerHand = true;
            // Going through addCard means a duplicate card in the list is added and counted once.
            foreach (Card c in cards)
            {
                this.addCard(c);
            }
        }

        /// <summary>
        /// Creates an empty hand or a hand with all the cards.
        /// </summary>
        /// <param name="allCards">If true it will fill all the cards</param>
        public Hand(bool allCards)
        {
            cards = new int[BridgeConstants.NUMSUITS];
            block = new int[BridgeConstants.NUMSUITS];
            numSuitCards = new int[BridgeConstants.NUMSUITS];
            // Only the list constructor sets playerHand to true.
            playerHand = false;
            if (allCards)
            {
                for (int suit = 0; suit < BridgeConstants.NUMSUITS; suit++)
                {
                    // Inverting zero sets every bit of the suit mask, not just the 13 card bits,
                    // so hasCard reports true for any value in range.
                    cards[suit] = ~cards[suit];
                    numSuitCards[suit] = BridgeConstants.NUMSUITCARDS;
                }
                numCards = BridgeConstants.NUMCARDS;
            }
            else
            {
                numCards = 0;
            }
        }

        /// <summary>
        /// Adds a card to the actual hand
        /// </summary>
        /// <param name="c">card to add</param>
        public void addCard(Card c)
        {
            // Adding a card already held is ignored, so the counts never go past the real card
            // count.
            if (!this.hasCard(c))
            {
                int suit = (int)c.Suit;
                int value = c.Value;
                cards[suit] = cards[suit] | this.getMask(value);
                this.blockCard(suit, value);
                numSuitCards[suit]++;
                numCards++;
            }
        }

        /// <summary>
        /// Removes a card from the actual hand
        /// </summary>
        /// <param name="c">card to remove</param>  
        public void removeCard(Card c)
        {
            // Removing a card that is not held is ignored, so the counts never go negative.
            if (this.hasCard(c))
            {
                int suit = (int)c.Suit;
                cards[suit] = cards[suit] & this.getNotMask(c.Value);
                unblockCard(suit, c.Value);
                numSuitCards[suit]--;
                numCards--;
            }
        }

        /// <summary>
        /// Indicates if the hand has the specified card
        /// </summary>
        /// <param name="c">the card to find</param>
        /// <returns>false if the card doesn't exists, true otherwise</returns>
        public bool hasCard(Card c)
        {
            int suit = (int)c.Suit;
            return (this.cards[suit] & this.getMask(c.Value)) != 0;
        }

        /// <summary>
        /// Blocks the card of a suit and value
        /// </summary>
        /// <param name="suit">The suit</param>
        /// <param name="value">The value</param>
        public void blockCard(int suit, int value)
        {
            block[suit] = block[suit] | getMask(value);
        }

        /// <summary>
        /// Unblock the card.
        /// </summary>
        /// <param name="suit">The suit</param>
        /// <param name="value">The value</param>
        public void unblockCard(int suit, int value)
        {
            block[suit] = block[suit] & this.getNotMask(value);
        }

        public bool hasCard(Suit s, int value)
        {
            int suit = (int)s;
            return (this.cards[suit] & this.getMask(value)) != 0;
        }

        public bool hasCard(int suit, int value)
        {
            return (this.cards[suit] & this.getMask(value)) != 0;
        }

        public bool isBlock(int suit, int value)
        {
            return (this.block[suit] & this.getMask(value)) != 0; 
        }

        /// <summary>
        /// Value v maps to bit v - 1: with the deuce at 2 and the ace at 14, bit 1 is the deuce and
        /// bit 13 is the ace. A value below 1 gives a negative shift, which C# masks to the low
        /// five bits.
        /// </summary>
        private int getMask(int pos)
        {
            short mask = 1;
            return mask << (pos - 1);
        }

        /// <summary>
        /// Clears exactly one bit when ANDed; every other bit of the suit is kept.
        /// </summary>
        private int getNotMask(int pos)
        {
            int mask = this.getMask(pos);
            return ~mask;
        }

        public void union(Hand otherCards)
        {
            for (int i = 0; i < BridgeConstants.NUMSUITS; i++)
            {
                cards[i] = cards[i] | otherCards.cards[i];
            }
        }

        /// <summary>
        /// This is XOR, so it removes only the cards both hands hold, and a card held only by
        /// otherCards is added instead.
        /// </summary>
        public void difference(Hand otherCards)
        {
            for (int i = 0; i < BridgeConstants.NUMSUITS; i++)
            {
                cards[i] = cards[i] ^ otherCards.cards[i];
            }
        }

        public void union(Hand otherHand, Suit s)
        {
            int suit = (int)s;
            cards[suit] = cards[suit] | otherHand.cards[suit];
        }

        public void union(int cardsSuit, int suit)
        {
            cards[suit] = cards[suit] | cardsSuit;
        }

        /// <summary>
        /// Only the card masks are reset; blocks, per-suit counts and numCards keep their old
        /// values.
        /// </summary>
        public void clear()
        {
            this.cards = new int[BridgeConstants.NUMSUITS];
        }

        public void unblockAll()
        {
            block[0] = 0;
            block[1] = 0;
            block[2] = 0;
            block[3] = 0;
        }
        /// <summary>
        /// Returns the num of cards of the suit "s"
        /// </summary>
        /// <param name="s">the suit</param>
        /// <returns>the num of cards of the suit "s"</returns>
        public int numCardsInSuit(Suit s)
        {
            return numSuitCards[(int)s];
        }

        public int numCardsInSuit(int s)
        {
            return numSuitCards[s];
        }

        public int NumCards
        {
            get { return numCards; }
        }

        public int getCardsSuit(int suit)
        {
            return cards[suit];
        }
        /// <summary>
        /// Returns the cards of the actual hand as a list
        /// </summary>
        /// <returns>the list of cards of the hand</returns>
        public List<Card> toListCards()
        {
            Card auxCard;
            List<Card> result = new List<Card>();
            for (int suit = 0; suit < BridgeConstants.NUMSUITS; suit++)
            {
                // Values run from 2 (deuce) to 14 (ace), so the result is ordered by suit index,
                // then low to high.
                for (int value = 2; value < 15; value++)
                {
                    auxCard = new Card((Suit)suit, value);
                    if (hasCard(auxCard)) result.Add(auxCard);
                }
            }
            return result;
        }

        public List<Card> toListCardsSuit(int suit)
        {
            Card auxCard;
            List<Card> result = new List<Card>();
            for (int value = 2; value < 15; value++)
            {
                 auxCard = new Card((Suit)suit, value);
                 if (hasCard(auxCard)) result.Add(auxCard);
            }
            return result;
        }

        /// <summary>
        /// Counts honours as their value minus Ten: Jack 1, Queen 2, King 3, Ace 4, so a full hand
        /// of all four honours in every suit gives 40.
        /// </summary>
        public int numHP()
        {
            int honorPoints = 0;

            for (int s = 0; s < BridgeConstants.NUMSUITS; s++)
            {
                for (int v = (int)CardValueStandard.Ten + 1; v <= (int)CardValueStandard.Ace; v++)
                {
                    if (hasCard(s, v))
                    {
                        honorPoints += v - (int)CardValueStandard.Ten;
                    }
                }
            }
          return honorPoints;
        }

        public override string ToString()
        {
            Card auxCard;
            List<Card> hand = new List<Card>();
            for (int suit = 0; suit < BridgeConstants.NUMSUITS; suit++)
            {
                for (int value = 2; value < 15; value++)
                {
                    auxCard = new Card((Suit)suit, value);
                    if (hasCard(auxCard)) hand.Add(auxCard);
                }
            }

            List<Card> blockCards = new List<Card>();
            for (int suit = 0; suit < BridgeConstants.NUMSUITS; suit++)
            {
                for (int value = 2; value < 15; value++)
                {
                    auxCard = new Card((Suit)suit, value);
                    if (isBlock(suit, value)) blockCards.Add(auxCard);
                }
            }
            // Output is the held cards followed by the blocked ones, each in suit then value
            // order.
            return Utils.toStringList(hand) + " Block: " + Utils.toStringList(blockCards);
        }

        public Hand copyHand()
        {
            // MemberwiseClone would share the three arrays, so each is replaced with a fresh copy
            // to keep the two hands independent.
            Hand newH = (Hand)this.MemberwiseClone();
            newH.cards = new int[BridgeConstants.NUMSUITS];
            newH.block = new int[BridgeConstants.NUMSUITS];
            newH.numSuitCards = new int[BridgeConstants.NUMSUITS];
            Array.Copy(cards, newH.cards, BridgeConstants.NUMSUITS);
            Array.Copy(block, newH.block, BridgeConstants.NUMSUITS);
            Array.Copy(numSuitCards, newH.numSuitCards, BridgeConstants.NUMSUITS);
            newH.numCards = numCards;
            return newH;
        }


    }
}
