/*
 * Keeps what the auction and play have revealed about one player. Every query on suit length,
 * honor points or promised cards reads only the last BidCard in the list, so a later bid replaces
 * what earlier ones promised. Signals seen during play are collected per suit without duplicates,
 * and the opening lead is stored on its own.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Play
{
    public class InfoPlayerBid
    {
        private Position p;
        /// <summary>
        /// Must hold at least one bid before any query, since Last() throws on an empty sequence;
        /// CardsBidded can replace it but has no getter.
        /// </summary>
        private List<BidCard> cardsBidded;
        private Card openingLead;

        Dictionary<Suit, List<Signalling>> signals;
        public InfoPlayerBid(Position p, List<BidCard> cards) {
            this.p = p;
            this.cardsBidded = cards;
            this.signals = new Dictionary<Suit, List<Signalling>>();
        }

        public Position Position {
            get { return p; }
            set { p = value; }
        }
        public List<BidCard> CardsBidded
        {
            set { this.cardsBidded = value; }
        }
        public Card OpeningLead {
            get { return openingLead; }
            set { openingLead = value; }
        }

        public bool hasBid() {
            foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                if (hasBid(s))
                    return true;
            return false;
        }
        /// <summary>
        /// True only when two or more suits pass that three-card test.
        /// </summary>
        public bool hasBidMoreThanOne()
        {
            int i = 0;
            foreach (Suit s in System.Enum.GetValues(typeof(Suit)))
                if (hasBid(s)) i++;
            if (i > 1) return true;
            return false;
        }

        /// <summary>
        /// A suit counts as bid when the last bid promises at least three cards in it: a minimum of
        /// 3 counts, 2 does not.
        /// </summary>
        public bool hasBid(Suit s)
        {
            return (cardsBidded.Last().NumSuitCardsPromised[s].Min >= 3);
        }

        public int numCards(Suit s) {
            // Gives only the lower bound of the promised length; rangeCards returns both bounds.
            return cardsBidded.Last().NumSuitCardsPromised[s].Min;
        }
        
        public Range rangeCards(Suit s) {
            return cardsBidded.Last().NumSuitCardsPromised[s];
        }

        public Dictionary<Suit, List<Signalling>> Signals {
            get { return signals; }
        }

        /// <summary>
        /// Creates the suit's list on first use and ignores a signal already recorded for that
        /// suit.
        /// </summary>
        public void updateSignals(Suit s, Signalling signal) {
            if(!signals.ContainsKey(s)) {
                signals[s] = new List<Signalling>();
            }
            if (!signals[s].Contains(signal))
            {
                signals[s].Add(signal);
            }
        }

        public int numMinHP()
        {
            return cardsBidded.Last().HonorPointsPromised.Min;
        }
        public int numMaxHP()
        {
            return cardsBidded.Last().HonorPointsPromised.Max;
        }
        public Range rangeHP() {
            return cardsBidded.Last().HonorPointsPromised;
        }

        public List<Card> promisedCards() {
            return cardsBidded.Last().HasCardsPromised;
        }
    }
}
