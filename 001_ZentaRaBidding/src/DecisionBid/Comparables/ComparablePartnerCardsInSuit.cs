/*
 * Rule condition on the partner's length in one suit, plus deductions about the bidder's own hand
 * that follow from the partner holding at least minCards of that suit. evaluate derives the
 * partner's range by subtracting the own count from the team range. The deduce overrides use only
 * minCards and suit, and several change only at 12 and 13, where the partner holds all of the suit
 * or all but one card. generate fills the fields from the XML parameters element and returns the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Bidding.DecisionBid;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;


namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparablePartnerCardsInSuit : ComparableAbstract, Comparable
    {
        private int minCards;
        private int maxCards;
        private Suit suit;

        public ComparablePartnerCardsInSuit(int minCards, int maxCards, Suit suit)
            : this()
        {
            this.minCards = minCards;
            this.maxCards = maxCards;
            this.suit = suit;
        }

        public ComparablePartnerCardsInSuit()
        {
        }

        public Boolean evaluate(BidKnowledge bidKnowledge)
        {
            // The partner's range is the team range minus the own count: team [8,10] with 5 own
            // cards gives partner [3,5], which passes for minCards 3 and maxCards 5.
            if (bidKnowledge.NumSuitCardsTeam[suit].Min - bidKnowledge.NumSuitCards[suit] >= minCards && bidKnowledge.NumSuitCardsTeam[suit].Max - bidKnowledge.NumSuitCards[suit] <= maxCards)
            {
                return true;
            }
            return false;
        }

        //HONOR POINTS
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // With the 4-3-2-1 count, a partner holding all thirteen cards leaves us none of the
            // suit's 10 honour points, so 40 − 10 = 30. At twelve cards we can hold at most one
            // card worth up to 4, so 40 − 6 = 34; otherwise 37 applies. Values above 13 fall
            // through to the same 37.
            if (this.minCards == 13)
            {
                return new Range(0, 30);
            }
            else if (this.minCards == 12)
            {
                return new Range(0, 34);
            }
            else if (this.minCards <= 11)
            {
                return new Range(0, 37);
            }
            return new Range(0, 37);
        }


        //IS VOID
        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {

            if (this.minCards == 13)
            {
                return KnowStatus.yes;
            }

            return KnowStatus.unknown;
        }

        //DISTRIBUTION POINTS
        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            // A known void raises the minimum distribution points to 3; the maximum stays 9.
            return new Range(this.deduceIsVoid(bk) == KnowStatus.yes ? 3 : 0, 9);
        }

        //HDP PAIR
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range pHDP = new Range(0, 23);

            // Each card beyond four adds one to the minimum: minCards 7 gives 3, and minCards 13
            // gives 9 plus 3 for the void, 12.
            if (this.minCards > 4)
            {
                pHDP.Min = this.minCards - 4;
            }

            if (this.deduceIsVoid(bk) == KnowStatus.yes)
            {
                pHDP.Min += 3;
            }

            return pHDP;
        }

        //No of suit cards
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> map = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (s == this.suit)
                {
                    // Our own length is what the partner leaves, so minCards 5 caps our count in
                    // the suit at 8.
                    map.Add(s, new Range(0, 13 - this.minCards));
                }
                else
                {
                    map.Add(s, new Range(0, 13));
                }
            }
            return map;
        }

        //No of suit cards pair
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> map = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (s == this.suit)
                {
                    map.Add(s, new Range(this.minCards, 13));
                }
                else
                {
                    map.Add(s, new Range(0, 13));
                }
            }
            return map;
        }

        //ACES
        public override Range deduceNumAces(BidKnowledge bk)
        {
            if (this.minCards == 13)
            {
                return new Range(0, 3);
            }
            return new Range(0, 4);
        }

        //KINGS
        public override Range deduceNumKings(BidKnowledge bk)
        {
            if (this.minCards == 13)
            {
                return new Range(0, 3);
            }
            return new Range(0, 4);
        }

        //Dont have cards
        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> res = new List<Card>();
            if (this.minCards == 13)
            {
                // When the partner holds all thirteen, every rank from 2 through 14 of the suit
                // goes into the not-held list.
                for (int i = 2; i <= 14; ++i)
                {
                    res.Add(new Card(this.suit, i));
                }
            }
            return res;
        }


        //Has Stopper in suit
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }

            // Twelve or more partner cards leave us at most one card, so the suit is marked no for
            // us.
            if (this.minCards > 11)
            {
                res[this.suit] = KnowStatus.no;
            }

            return res;
        }


        //Control in suit
        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }

            // Uses the same threshold as the stopper rule, but here the suit is marked yes.
            if (this.minCards > 11)
            {
                res[this.suit] = KnowStatus.yes;
            }

            return res;
        }

        //ACE
        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }

            // Only the all-thirteen case, which makes us void, marks first-round control.
            if (this.minCards > 12)
            {
                res[this.suit] = KnowStatus.yes;
            }

            return res;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameter = xmlnode.Element("parameters");
            // If the parameters element or an attribute is missing, Element or Attribute returns
            // null and the .Value access throws; non-numeric text makes Int32.Parse throw.
            this.maxCards = Int32.Parse(parameter.Attribute("max").Value);
            this.minCards = Int32.Parse(parameter.Attribute("min").Value);
            // First() throws if stringToSuit yields no suits, and any further suits are ignored.
            this.suit = Utils.stringToSuit(parameter.Attribute("suit").Value).First();
            return this;
        }


        public override string ToString()
        {
            String generalDescriptionn = "NumSuitCards Partner -> (" + this.minCards + "," + this.maxCards + ") suits: " + this.suit.ToString();

            return generalDescriptionn;
        }
    }
}
