/*
 * Tests whether a hand holds between minCards and maxCards cards, inclusive, in at least one of a
 * list of suits. It turns those bounds into derived ranges and yes/unknown/no facts about the hand
 * and the pair. The fields come from the three-argument constructor or from generate reading an
 * XML node, and they must be set before evaluate or any deduce method runs. Every deduce method
 * works from minCards, maxCards and suits alone; the BidKnowledge argument is only passed on from
 * one deduce method to another. Several deductions return an empty dictionary or list when the
 * bounds allow no conclusion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableNumSuitCard : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Inclusive card-count bounds: a listed suit passes evaluate when its count lies in
        /// minCards..maxCards. Nothing checks that minCards &lt;= maxCards.
        /// </summary>
        private int minCards, maxCards;
        /// <summary>
        /// Candidate suits, one of which must meet the bounds. It stays null until the constructor
        /// or generate sets it, and evaluate iterates it directly.
        /// </summary>
        private List<Suit> suits;
        

        public ComparableNumSuitCard(int minCards, int maxCards, List<Suit> suits)
            : this()
        {
            this.minCards = minCards;
            this.maxCards = maxCards;
            this.suits = suits;
        }

        /// <summary>
        /// Leaves the fields at their defaults (0, 0, null); generate fills them afterwards.
        /// </summary>
        public ComparableNumSuitCard() { }

        

        /// <summary>
        /// Succeeds as soon as one listed suit has a count inside the bounds, and returns false for
        /// an empty suits list. NumSuitCards must hold a count for every listed suit.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            foreach (Suit s in suits)
            {
                if (bidKnowledge.NumSuitCards[s] >= minCards && bidKnowledge.NumSuitCards[s] <= maxCards)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts from 0..37 and narrows only for extreme lengths. minCards 10 to 13 selects a
        /// fixed min/max pair (minCards 12 gives 6..14), and maxCards 1 or 0 then lowers only the
        /// max, to 34 or 30. Other values, including minCards above 13, keep the default range.
        /// </summary>
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            Range res = new Range(0, 37);
            if (minCards >= 10)
            {
                switch (minCards)
                {
                    case 10:
                        res.Min = 1;
                        res.Max = 19;
                        break;
                    case 11:
                        res.Min = 3;
                        res.Max = 17;
                        break;
                    case 12:
                        res.Min = 6;
                        res.Max = 14;
                        break;
                    case 13:
                        res.Min = 10;
                        res.Max = 10;
                        break;
                }
            }

            if (maxCards < 2)
            {
                switch (maxCards)
                {
                    case 1:
                        res.Max = 34;
                        break;
                    case 0:
                        res.Max = 30;
                        break;
                }
            
            }

            return res;
        }

        /// <summary>
        /// Uses the same minimum table as deduceHonorPoints for minCards 10 to 13, on a 0..40
        /// range. The maximum is never lowered, so maxCards plays no part.
        /// </summary>
        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            Range res = new Range(0, 40);
            if (minCards >= 10)
            {
                switch (minCards)
                {
                    case 10:
                        res.Min = 1;
                        break;
                    case 11:
                        res.Min = 3;
                        break;
                    case 12:
                        res.Min = 6;
                        break;
                    case 13:
                        res.Min = 10;
                        break;
                }
            }
            return res;
        }

        /// <summary>
        /// Yes when a listed suit must be empty (maxCards 0), or when one suit holds all 13 cards,
        /// which leaves every other suit empty; otherwise unknown, never no.
        /// </summary>
        public override KnowStatus  deduceIsVoid(BidKnowledge bk)
        {
            if (maxCards == 0)
            {
                return KnowStatus.yes;
            }
            if(minCards == 13){
                return KnowStatus.yes;
            }

            return KnowStatus.unknown;
        }

        /// <summary>
        /// Yes only for an exact count of 1, or of 12. An exact 12 leaves a single card for the
        /// other suits, so one of them is a singleton.
        /// </summary>
        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            if (maxCards == 1 && minCards == 1)
            {
                return KnowStatus.yes;
            }
            if (minCards == 12 && maxCards == 12)
            {
                return KnowStatus.yes;
            }
            return KnowStatus.unknown;            
        }

        /// <summary>
        /// Min rises by one for each card past four (minCards 7 gives 3), and maxCards 3 to 10 caps
        /// Max at 6. The switch runs last and overrides: maxCards 11 to 13 set Max to 7 to 9, and
        /// maxCards 0 to 2 replace both bounds, so maxCards 0 yields 3..9 whatever came before.
        /// Example: minCards 6, maxCards 6 gives 2..6.
        /// </summary>
        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            Range res = new Range(0, 9);
            if (minCards >= 5)
            {
                res.Min = minCards - 4;
            }

            if (maxCards <= 10 && maxCards >= 3)
            {
                res.Max = 6;
            }
            switch (maxCards)
            {
                case 13:
                    res.Max = 9;
                    break;
                case 12:
                    res.Max = 8;
                    break;
                case 11:
                    res.Max = 7;
                    break;
                case 2:
                    res.Min = 1;
                    res.Max = 7;
                    break;
                case 1:
                    res.Min = 2;
                    res.Max = 8;
                    break;
                case 0:
                    res.Min = 3;
                    res.Max = 9;
                    break;
            }
            return res;
        }

        public override Range deduceHdpPair(BidKnowledge bk)
        {
            //criar um Range que é dealt hand points
            Range hdpRange = new Range(0, 23);
            // The distribution range is copied into hdpRange with its max shifted by 23 - 9 = 14
            // (dp max 6 gives 20). Both bounds are then added to the pair honour range before
            // limitRange(0, 40). Example: minCards 7, maxCards 7 gives distribution 3..6 and hdp
            // 3..20, so pair honours 0..40 become 3..60 before the limit.
            Range dpRange = deduceDistributionPoints(bk);
            Range hpp = deduceHonorPointsPair(bk);
            hdpRange.Min = dpRange.Min;
            hdpRange.Max = 23 - (9 - dpRange.Max);
            hpp.Min += hdpRange.Min;
            hpp.Max += hdpRange.Max;
            hpp.limitRange(0, 40);
            return hpp;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            // Fills bounds in only two cases. With several suits and minCards below 7, or with an
            // empty suits list, the dictionary stays empty, and deduceLongSuit then returns
            // unknown.
            Dictionary<Suit, Range> res = new Dictionary<Suit, Range>();

            if (this.suits.Count == 1)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    if (s == suits.First())
                    {
                        res.Add(s, new Range(minCards, maxCards));
                    }
                    else
                    {
                        // A suit outside the condition shares the 13 - minCards cards left after
                        // the qualifying suit; for example, minCards 8 caps each such suit at 5.
                        res.Add(s, new Range(0, 13 - minCards));
                    }
                }
            }

            // From minCards 7, at most one suit can hold minCards cards, since two would need 14.
            // The listed suits stay 0..13 because it is not known which of them qualifies.
            if (this.suits.Count > 1 && minCards >= 7)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    if (suits.Contains(s))
                    {
                        res.Add(s, new Range(0, 13));
                    }
                    else
                    {
                        res.Add(s, new Range(0, 13 - minCards));
                    }
                }

            }
            return res;
        }

        /// <summary>
        /// Up to three limitRange calls run in sequence. minCards 7 or more triggers both the first
        /// and the second, minCards 5 or 6 only the second, and maxCards 3 or less triggers the
        /// third, with bounds 4..13 - minCards.
        /// </summary>
        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            Range res = new Range(0, 13);
            if(minCards>=7){
                res.limitRange(minCards,maxCards);    
            }
            if(minCards>4){
                res.limitRange(minCards,13);
            }
            if(maxCards<=3){
                res.limitRange(4,13-minCards);
            }
            return res;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            // Only the single-suit case gives bounds: at least minCards in that suit between the
            // two hands, and 0..13 in every other suit. Otherwise the result is empty.
            Dictionary<Suit, Range> res = new Dictionary<Suit, Range>();

            if (this.suits.Count == 1)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    if (s == suits.First())
                    {
                        res.Add(s, new Range(minCards, 13));
                    }
                    else
                    {
                        res.Add(s, new Range(0, 13));
                    }
                }
            }
            return res;
        }

        public override BidSuitKnow deduceLongSuit(BidKnowledge bk)
        {
            // Example: one suit at 7..8 gives the others 0..6, none above 7, so that suit is
            // returned. At minCards 5 the others reach 8 and the result is unknown.
            Dictionary<Suit, Range> auxdic = deduceNumSuitCards(bk);
            foreach(Suit s in Enum.GetValues(typeof(Suit))){
                // The first suit that no other suit can outgrow wins; unknown is returned when
                // there is none, including when the dictionary is empty.
                if (auxdic.ContainsKey(s) && !auxdic.Keys.ToList().FindAll(
                    x => x!=s).Select(
                    x => auxdic[x]).ToList().Exists(
                    x => x.Max > auxdic[s].Min))
                {

                    return Utils.suitToBidSuitKnow(s);
                }
            }
            return BidSuitKnow.unknown;
        }

        /// <summary>
        /// Only very long suits or a void change the default 0..4. minCards 13 fixes 1..1, 12 caps
        /// the max at 2 and 11 at 3. maxCards 0, checked after the switch, caps it at 3.
        /// </summary>
        public override Range deduceNumAces(BidKnowledge bk)
        {
            Range numAces = new Range(0, 4);
            switch (minCards)
            {
                case 13:
                    numAces.Min = 1;
                    numAces.Max = 1;
                    break;
                case 12:
                    numAces.Max = 2;
                    break;
                case 11:
                    numAces.Max = 3;
                    break;
            }
            if (maxCards == 0)
            {
                numAces.Max = 3;
            }
            return numAces;
        }

        /// <summary>
        /// Uses the same table as deduceNumAces, applied to kings.
        /// </summary>
        public override Range deduceNumKings(BidKnowledge bk)
        {
            Range numKings = new Range(0, 4);
            switch (minCards)
            {
                case 13:
                    numKings.Min = 1;
                    numKings.Max = 1;
                    break;
                case 12:
                    numKings.Max = 2;
                    break;
                case 11:
                    numKings.Max = 3;
                    break;
            }
            if (maxCards == 0)
            {
                numKings.Max = 3;  
            }
            return numKings;
        }

        /// <summary>
        /// Lists all thirteen cards, ranks 2 to 14, of the single suit when it must hold all 13
        /// cards; otherwise the list is empty.
        /// </summary>
        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> res = new List<Card>();
            if (suits.Count == 1 && minCards == 13)
            {
                Suit suit = suits.First();
                for (int i = 0; i < 13; i++)
                {
                    res.Add(new Card(suit, i + 2));
                }
            }
            return res;
        }

        /// <summary>
        /// With minCards 13 no other suit holds any card, so ranks 2 to 14 of every unlisted suit
        /// are excluded. The number of listed suits is not checked here.
        /// </summary>
        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> res = new List<Card>();
            if (minCards == 13)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    if (!suits.Contains(s))
                    {
                        for (int i = 0; i < 13; i++)
                        {
                            res.Add(new Card(s, i + 2));
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Every suit gets an entry, starting at unknown. minCards 13 marks the unlisted suits no,
        /// and a single suit of 10 or more cards is marked yes.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }
            if (minCards == 13)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    if (!suits.Contains(s))
                    {
                        res[s] = KnowStatus.no;
                    }
                }
            }

            if(suits.Count==1 && minCards>=10){
                res[suits.First()] = KnowStatus.yes;            
            }

            return res;
        }

        /// <summary>
        /// Every suit starts unknown. minCards 13 marks every suit yes, the empty ones included. A
        /// single suit is also yes from 12 cards up, or with at most one card.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }
            if (minCards == 13)//suit monosuited
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res[s] = KnowStatus.yes;
                }
            }
            if (suits.Count == 1 && minCards>=12)
            {
                res[suits.First()] = KnowStatus.yes;
            }
            if (suits.Count == 1 && maxCards <= 1)
            {
                res[suits.First()] = KnowStatus.yes;
            }
            return res;
        }

        /// <summary>
        /// Works like deduceControlInSuit, except that a short single suit counts only when it is
        /// void (maxCards 0).
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }
            if (minCards == 13)//suit monosuited
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res[s] = KnowStatus.yes;
                }
            }
            if (suits.Count == 1 && maxCards == 0)
            {
                res[suits.First()] = KnowStatus.yes;
            }
            return res;
        }



        /// <summary>
        /// Reads max, min and suit from the child element parameters, overwrites the fields and
        /// returns this same instance. A missing element or attribute leads to
        /// NullReferenceException, and a non-integer count leads to FormatException. min and max
        /// are not compared.
        /// </summary>
        public Comparable generate(System.Xml.Linq.XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            this.maxCards = int.Parse(parameters.Attribute("max").Value);
            this.minCards = int.Parse(parameters.Attribute("min").Value);
            this.suits = Utils.stringToSuit(parameters.Attribute("suit").Value);
            return this;
        }

        public override string ToString()
        {
            string asString = 
                "NumSuitCards -> (" + 
                minCards + "," + 
                maxCards + ") suits: " + 
                string.Join(",", suits);

            return asString;
        }
    }
}
