/*
 * Represents a bidding condition on how many cards the player holds in the suit of the first
 * non-special bid, within an inclusive minCards..maxCards. evaluate finds that bid in
 * AllPlayedBidCards, while the deductions locate the suit through bk.getOpenBidCard(). The
 * deductions convert the bounds into ranges, KnowStatus answers per suit, and card lists. When
 * there is no opening bid or it is no-trump, the suit-specific deductions stay unknown, fully open
 * or empty. The bounds are set by the constructor or by generate from XML.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableCardsOpeningSuit : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Inclusive bounds on cards held in the opened suit; both default to 0.
        /// </summary>
        private int minCards, maxCards;

        public ComparableCardsOpeningSuit(int minCards, int maxCards)
            : this()
        {
            this.minCards = minCards;
            this.maxCards = maxCards;

        }
        public ComparableCardsOpeningSuit()
        {

        }

        // Se caso tem a maxima de cartas que definiu como restricao
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // Find returns the first non-special bid card, or null when there is none. Both the
            // null case and a no-trump bid return false, because there is no suit to count.
            BidCard card = bidKnowledge.AllPlayedBidCards.Find(x => !x.IsSpecial);

            if (card == null || card.BidSuit == BidSuit.NT)
            {
                return false;
            }

            // The bid suit is mapped to a Suit to index NumSuitCards, and both bounds are
            // inclusive.
            if (bidKnowledge.NumSuitCards[card.BidSuit.bidSuitToSuit()] >= minCards && bidKnowledge.NumSuitCards[card.BidSuit.bidSuitToSuit()] <= maxCards)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            Range r = new Range(0, 37);

            // The first stage caps honor points by shortness: a void gives 30, one or two cards
            // give 34, and otherwise the cap is 37.
            if (maxCards == 0)
            {
                r.Max = 30;
            }
            else if (maxCards < 3)
            {
                r.Max = 34;
            }
            else
            {
                r.Max = 37;
            }


            // The second stage overrides that cap whenever minCards is 5 to 13, and from 10 cards
            // up it also sets a floor. For example, min 5 with max 5 ends at 0..35, and min 13
            // ends at 10..10.
            if (minCards == 5)
            {
                r.Max = 35;
            }
            else if (minCards == 6)
            {
                r.Max = 33;
            }
            else if (minCards == 7)
            {
                r.Max = 31;
            }
            else if (minCards == 8)
            {
                r.Max = 28;
            }
            else if (minCards == 9)
            {
                r.Max = 25;
            }
            else if (minCards == 10)
            {
                r.Max = 22;
                r.Min = 1;
            }
            else if (minCards == 11)
            {
                r.Max = 18;
                r.Min = 3;
            }
            else if (minCards == 12)
            {
                r.Max = 14;
                r.Min = 6;
            }
            else if (minCards == 13)
            {
                r.Max = 10;
                r.Min = 10;
            }

            return r;
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // Keeps this condition's honor floor and widens the ceiling to the 40 used for pairs.
            return new Range(deduceHonorPoints(bk).Min, 40);
           
        }

        
        /// <summary>
        /// Deduz se é void
        /// </summary>
        /// <param name="bk">conhecimento acumulado</param>
        /// <returns>valor deduzido</returns>
        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            // A maximum of zero cards in the opened suit means the holder is void in it.
            if (maxCards == 0)
            {
                return KnowStatus.yes;
            }
            return KnowStatus.unknown;
        }

        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            // Only the exact one-card case answers yes.
            if (minCards == 1 && maxCards == 1)
            {
                return KnowStatus.yes;
            }
            return KnowStatus.unknown;
        }

        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            Range r = new Range(0, 9);

            // The floor is one point per card above four, so minCards 6 gives Min 2.
            if (minCards >= 5)
            {
                r.Min = minCards - 4;
                
            }
            // A max of 3 to 10 caps the range at 6. The switch then handles long holdings (11 to
            // 13) and short ones (0 to 2), and for short ones it replaces both ends. For example,
            // max 2 gives 1..7 and a void gives 3..9.
            if (maxCards <= 10 && maxCards >= 3)
            {
                r.Max = 6;
            }
            switch (maxCards)
            {
                case 13 : r.Max = 9; break;
                case 12 : r.Max = 8; break;
                case 11: r.Max = 7; break;

                case 2: r.Min = 1; r.Max = 7; break;
                case 1: r.Min = 2; r.Max = 8; break;
                case 0: r.Min = 3; r.Max = 9; break;

                
                
            }

            return r;

        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> ret = new Dictionary<Suit, Range>();
            // With a suited opening, the opened suit gets minCards..maxCards and every other suit
            // at most 13 - minCards. Min 5 with max 6 gives 5..6 for that suit and 0..8 for the
            // others. Without a suited opening, every suit is 0..13.
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT ) {
                foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                    if (itemB == bk.getOpenBidCard().BidSuit.bidSuitToSuit()) {
                        ret.Add(itemB, new Range(minCards, maxCards));
                    } else {
                        ret.Add(itemB, new Range(0, 13 - (minCards)));
                    }
                }
                return ret;
            } 

            foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                ret.Add(itemB, new Range(0, 13));
            }

            return ret;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            // Starts at 0..13 and passes successive bounds to limitRange. A 7+ card holding uses
            // minCards..maxCards, more than four cards uses minCards..13, and at most three cards
            // uses 4..(13 - minCards).
            Range ret = new Range(0, 13);
            if (minCards >= 7)
            {
                ret.limitRange(minCards, maxCards);
            }

            //nunca pode ser 4324 ou substaqueados
            if (minCards > 4)
            {
                ret.limitRange(minCards, 13);
            }


            if (maxCards <= 3)
            {
                ret.limitRange(4, 13 - minCards);
            }
            return ret;

        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {

            Dictionary<Suit, Range> ret = new Dictionary<Suit, Range>();
            // On the partner side, only the opened suit gets a floor (minCards), and every ceiling
            // stays 13.
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT) {
                Suit sPair = bk.getOpenBidCard().BidSuit.bidSuitToSuit();
                    
                foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                    if (itemB == sPair) {
                        ret.Add(itemB, new Range(minCards, 13));
                    } else {
                        ret.Add(itemB, new Range(0, 13));
                    }
                }
            } else {
                foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                        ret.Add(itemB, new Range(0, 13));
                }
            }
            return ret;
        }

        public override BidSuitKnow deduceLongSuit(BidKnowledge bk)
        {
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT) {
                Suit longSuit = bk.getOpenBidCard().BidSuit.bidSuitToSuit();
                // The opened suit is named as the long suit only for a holding of seven or more
                // cards; otherwise the answer is unknown.
                if (minCards >= 7) {
                    return longSuit.suitToBidSuitKnow(); ;
                }
            }
            return BidSuitKnow.unknown;
        }

        public override Range deduceNumAces(BidKnowledge bk)
        {
            Range ret = new Range(0, 4);

            // The ace ceiling falls at 11 and 12 cards, and 13 cards fixes exactly one ace. A void
            // in the opened suit leaves at most three aces.
            switch (minCards)
            {
                case 11: ret.Max = 3; break;
                case 12: ret.Max = 2; break;
                case 13: ret.Max = 1; ret.Min = 1; break;
            }

            if (maxCards == 0)
            {
                ret.Max = 3;
            }


            return ret;
        }

        public override Range deduceNumKings(BidKnowledge bk)
        {
            Range ret = new Range(0, 4);

            // Uses the same thresholds as deduceNumAces, applied to kings.
            switch (minCards)
            {
                case 11: ret.Max = 3; break;
                case 12: ret.Max = 2; break;
                case 13: ret.Max = 1; ret.Min = 1; break;
            }

            if (maxCards == 0)
            {
                ret.Max = 3;
            }

            return ret;
        }

        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> ret = new List<Card>();

            // Holding all 13 cards of the opened suit means holding every rank, built as Card
            // values 2 through 14 of that suit.
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT && minCards == 13) {
                Suit suitToCheck = bk.getOpenBidCard().BidSuit.bidSuitToSuit();
                for (int index = 0; index < 13; index++) {
                    ret.Add(new Card(suitToCheck, index + 2));
                }
            }

            return ret;
        }

        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> ret = new List<Card>();

            // Applies only to a void in a suited opening, and adds cards of the opened suit with
            // values 2 through 14.
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT && maxCards == 0) {
                Suit suitToCheck = bk.getOpenBidCard().BidSuit.bidSuitToSuit();
                foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                    for (int index = 0; index < 13; index++) {
                        ret.Add(new Card(suitToCheck, index + 2));
                    }
                }
            }

            return ret;
        }

        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> ret = new Dictionary<Suit, KnowStatus>();
            // Every suit starts unknown, and only the opened suit can change: ten or more cards
            // give yes, and a void gives no.
            foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                ret.Add(itemB, KnowStatus.unknown);
            }

            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT) {
                Suit longSuit = bk.getOpenBidCard().BidSuit.bidSuitToSuit();
                if (minCards >= 10) {
                    ret[longSuit] = KnowStatus.yes;
                } else if (maxCards == 0) {
                    ret[longSuit] = KnowStatus.no;
                }
            }

            return ret;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> ret = new Dictionary<Suit, KnowStatus>();
            foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                ret.Add(itemB, KnowStatus.unknown);
            }

            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT) {
                Suit longSuit = bk.getOpenBidCard().BidSuit.bidSuitToSuit();
                // Control is yes for a void or singleton (maxCards below 2) and for a 13-card
                // holding (minCards above 12).
                if (maxCards < 2) {
                    ret[longSuit] = KnowStatus.yes;
                }

                if (minCards > 12) {
                    ret[longSuit] = KnowStatus.yes;
                }

            }

            return ret;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk) {
            Dictionary<Suit, KnowStatus> ret = new Dictionary<Suit, KnowStatus>();
            foreach (Suit itemB in Enum.GetValues(typeof(Suit))) {
                ret.Add(itemB, KnowStatus.unknown);
            }

            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT) {
                Suit longSuit = bk.getOpenBidCard().BidSuit.bidSuitToSuit();
                // With a suited opening, a void in it (maxCards 0) marks first-round control as
                // yes.
                if (maxCards < 1) {
                    ret[longSuit] = KnowStatus.yes;
                }

                if (minCards > 13) {
                    ret[longSuit] = KnowStatus.yes;
                }

            }






            return ret;
        }

        public Comparable generate(XElement xmlnode)
        {
            /// <condition type="CardsOpeningSuit">
            /// <parameters max="6" min="5"/>
            /// </condition>

            XElement queriesElement = xmlnode.Element("parameters");
            // Reads max and min from the parameters child and returns this instance, now
            // configured.
            maxCards = int.Parse(queriesElement.Attribute("max").Value);
            minCards = int.Parse(queriesElement.Attribute("min").Value);
            return this;
        }

        public override string ToString()
        {
            string str = "CardsOpeningSuit-> (" + minCards + "," + maxCards + ")";
            return str;
        }

    }
}
