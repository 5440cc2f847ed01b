/*
 * Tests whether the honour points a hand holds in the opening suit lie between minHP and maxHP,
 * and derives bounds on honour points, suit lengths, named cards, stoppers and controls from those
 * limits. evaluate takes the opening bid to be the first non-special played bid card, while the
 * deduce methods ask getOpenBidCard. When there is no opening bid or it is no-trump, evaluate
 * returns false and the suit-specific deductions keep their defaults. Several deductions treat
 * exact counts, where minHP equals maxHP, as naming cards present or absent.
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
    public class ComparableOpeningSuitHP : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Inclusive bounds on the opening suit's honour points, set by the first constructor or by
        /// generate.
        /// </summary>
        private int minHP, maxHP;

        public ComparableOpeningSuitHP(int minHP, int maxHP, List<Suit> suits)
            : this()
        {
            this.minHP = minHP;
            this.maxHP = maxHP;
        }

        public ComparableOpeningSuitHP() { }
      

        /// <summary>
        /// Find returns the first played bid card that is not special, or null. A null or no-trump
        /// result fails; otherwise the honour points in the matching suit must lie in minHP..maxHP.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            BidCard os = bidKnowledge.AllPlayedBidCards.Find(x => x.IsSpecial == false);
            if (os != null && os.BidSuit!=BidSuit.NT)
            {
                if(
                    bidKnowledge.NumSuitHonorPoints[Utils.bidSuitToSuit(os.BidSuit)] >= minHP  && 
                    bidKnowledge.NumSuitHonorPoints[Utils.bidSuitToSuit(os.BidSuit)] <= maxHP
                )
                {
                    return true;
                }
            }
            return false;
        }

        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Honours missing from the opening suit cap the hand, e.g. maxHP 0 allows 30,
            // and 37 is never exceeded.
            return new Range(minHP, Math.Min(37,30+maxHP));
        }

        /// <summary>
        /// Only the lower bound carries over to the pair; the upper bound stays at 40.
        /// </summary>
        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            return new Range(minHP, 40);
        }

        /// <summary>
        /// Only the maximum moves, and the first matching check wins: maxHP 10 or more gives 9, 6
        /// to 9 gives 8, 3 to 5 gives 7, and 0 to 2 gives 6. A negative maxHP falls through to
        /// 0..9.
        /// </summary>
        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            if (maxHP >= 10)
            {
                return new Range(0, 9);
            }
            if (maxHP >= 6)
            {
                return new Range(0, 8);
            }
            if (maxHP >= 3)
            {
                return new Range(0, 7);
            }
            if (maxHP >= 0)
            {
                return new Range(0, 6);
            }
            return new Range(0, 9);
        }

        /// <summary>
        /// Every suit starts at 0..13, and the opening-suit entry is then narrowed in place through
        /// auxRange. res[s].Max can only be assigned because Range is a reference type.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> res = new Dictionary<Suit, Range>();

            foreach (Suit x in Enum.GetValues(typeof(Suit)))
            {
                res.Add(x, new Range(0, 13));
            }

            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT)
            {
                Suit osSuit = Utils.bidSuitToSuit(bk.getOpenBidCard().BidSuit);
                Range auxRange = res[osSuit];
                // minHP sets the fewest cards in the opening suit: 10 gives 4, 8 or 9 gives 3, 5
                // to 7 gives 2, and 1 to 4 gives 1.
                if (minHP == 10)
                {
                    auxRange.Min = 4;
                }
                else if (minHP > 7)
                {
                    auxRange.Min = 3;
                }
                else if (minHP > 4)
                {
                    auxRange.Min = 2;
                }
                else if (minHP > 0)
                {
                    auxRange.Min = 1;
                }
                else
                {
                    auxRange.Min = 0;
                }

                // maxHP sets the most cards: 10 gives 13, 6 to 9 gives 12, 3 to 5 gives 11, 1 or 2
                // gives 10, and 0 or less gives 9.
                if (maxHP == 10)
                {
                    auxRange.Max = 13;
                }
                else if (maxHP>5)
                {
                    auxRange.Max = 12;
                }
                else if (maxHP>2)
                {
                    auxRange.Max = 11;
                }
                else if (maxHP>0)
                {
                    auxRange.Max = 10;
                }
                else
                {
                    auxRange.Max = 9;
                }
                // The other suits share what the opening suit leaves; for example, minHP 8 keeps
                // at least 3 cards there and caps each other suit at 10.
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    if (s != osSuit)
                    {
                        res[s].Max = 13 - auxRange.Min;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The minimum is always 4. The maximum is 13 for maxHP 0 or minHP 10, 11 when minHP is 5
        /// or more and maxHP is 7 or less, and otherwise 12.
        /// </summary>
        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            if(maxHP==0 || minHP==10){
                return new Range(4, 13);
            }
            if(minHP>=5 && maxHP<=7){
                return new Range(4, 11);
            }
            return new Range(4, 12);            
        }

        /// <summary>
        /// Keeps the single-hand minimums from deduceNumSuitCards and opens every maximum to 13, so
        /// it inherits that method's handling of a missing or no-trump opening.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> res = new Dictionary<Suit, Range>();
            foreach (KeyValuePair<Suit,Range> kvp in deduceNumSuitCards(bk))
            {
                res.Add(kvp.Key,new Range(kvp.Value.Min,13));                
            }
            return res;
        }

        /// <summary>
        /// The checks run in order and the first match wins: minHP above 6 gives 1..4, otherwise
        /// maxHP below 4 gives 0..3.
        /// </summary>
        public override Range deduceNumAces(BidKnowledge bk)
        {
            if (minHP > 6)
            {
                return new Range(1, 4);
            }
            if (maxHP < 4)
            {
                return new Range(0, 3);
            }
            return new Range(0, 4);            
        }

        /// <summary>
        /// Follows the same pattern as deduceNumAces, with thresholds of minHP above 7 and maxHP
        /// below 3.
        /// </summary>
        public override Range deduceNumKings(BidKnowledge bk)
        {
            if (minHP > 7)
            {
                return new Range(1, 4);
            }
            if (maxHP < 3)
            {
                return new Range(0, 3);
            }
            return new Range(0, 4);  
        }

        /// <summary>
        /// Cards are named by rank, 14 down to 11 as the comments mark them. Example: minHP 8 with
        /// maxHP 8 adds ace, king and jack; minHP 9 adds ace, king and queen; minHP 10 adds all
        /// four.
        /// </summary>
        public override List<Card> deduceHasCards(BidKnowledge bk)
        {
            List<Card> res = new List<Card>();
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT)
            {
                Suit openingSuit = Utils.bidSuitToSuit(bk.getOpenBidCard().BidSuit);
                if(minHP>=7){
                    res.Add(new Card(openingSuit,14));
                }
                if(minHP==8){
                    res.Add(new Card(openingSuit,13));
                    if(maxHP==8){
                        res.Add(new Card(openingSuit,11)); //jack
                    }
                }else if(minHP>8){
                    res.Add(new Card(openingSuit,13)); //king
                }
                if(minHP>=9){
                    res.Add(new Card(openingSuit,12)); //queen
                }
                if(minHP==10){
                    res.Add(new Card(openingSuit,11)); //jack                        
                }
                // An exact count names the cards every honour mix giving it holds, e.g. 6 is A+Q
                // or K+Q+J, both with the queen.
                if(minHP==6 && maxHP==6){
                    res.Add(new Card(openingSuit, 12)); //queen
                }
                if(minHP==2 && maxHP==2){
                    res.Add(new Card(openingSuit, 12)); //queen
                }
                if(minHP==1 && maxHP==1){
                    res.Add(new Card(openingSuit, 11)); //jack
                }
            }
            return res;
        }

        /// <summary>
        /// Each exact count excludes the honours that no mix giving it can contain. Exactly 4 (ace
        /// alone, or king and jack) excludes the queen, and exactly 8 (ace, king, jack) excludes it
        /// too. maxHP below 4 excludes the ace and below 3 the king, and maxHP 0 also excludes jack
        /// and queen.
        /// </summary>
        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> res = new List<Card>();
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT)
            {
                Suit openingSuit = Utils.bidSuitToSuit(bk.getOpenBidCard().BidSuit);
                if(minHP==9 && maxHP==9){
                    res.Add(new Card(openingSuit, 11)); //Jack                
                }
                if(minHP==8 && maxHP==8){
                    res.Add(new Card(openingSuit, 12)); //Queen                
                }
                if(minHP==4 && maxHP==4){
                    res.Add(new Card(openingSuit, 12)); //Queen
                }
                if(maxHP<4){
                    res.Add(new Card(openingSuit, 14)); //Ace                
                }
                if(maxHP<3){
                    res.Add(new Card(openingSuit, 13)); //King                
                }
                if(minHP==2 && maxHP==2){
                    res.Add(new Card(openingSuit, 11)); //jack
                }
                if(minHP==1 && maxHP==1){
                    res.Add(new Card(openingSuit, 12)); //queen
                }
                if(maxHP==0){
                    res.Add(new Card(openingSuit, 11)); //jack
                    res.Add(new Card(openingSuit, 12)); //queen                
                }
            }
            return res;
        }

        /// <summary>
        /// Every suit stays unknown except the opening suit, which is yes from minHP 4, no when
        /// maxHP is 0, and unknown in between.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT)
            {
                Suit suit = Utils.bidSuitToSuit(bk.getOpenBidCard().BidSuit);
                if (minHP >= 4)
                {
                    res[suit] = KnowStatus.yes;                    
                }else if(maxHP==0){
                    res[suit] = KnowStatus.no;
                }
            }            
            return res;
        }

        /// <summary>
        /// Same shape as deduceStopperInSuit, but it only ever sets yes, from minHP 4.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT)
            {
                Suit suit = Utils.bidSuitToSuit(bk.getOpenBidCard().BidSuit);
                if (minHP >= 4)
                {
                    res[suit] = KnowStatus.yes;
                }
            }
            return res;
        }

        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT)
            {
                Suit suit = Utils.bidSuitToSuit(bk.getOpenBidCard().BidSuit);
                // First control needs the ace, guaranteed at 7 or more.
                if(minHP>=7){
                    res[suit] = KnowStatus.yes;
                }
            }
            return res;
        }

        /// <summary>
        /// Reads only max and min from parameters and returns this instance. Missing attributes
        /// raise NullReferenceException, and non-integer values raise FormatException.
        /// </summary>
        public Comparable generate(System.Xml.Linq.XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            this.maxHP = int.Parse(parameters.Attribute("max").Value);
            this.minHP = int.Parse(parameters.Attribute("min").Value);
            return this;
        }

        public override string ToString()
        {
            string asString =
                "HP OpeningSuit -> (" +
                minHP + "," +
                maxHP + ")";

            return asString;
        }
    }
}
