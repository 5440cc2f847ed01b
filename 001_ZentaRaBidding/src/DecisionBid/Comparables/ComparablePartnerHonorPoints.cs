/*
 * Rule condition on the partner's honour points, plus deductions about the bidder's own hand and
 * the pair that follow from the partner holding at least minHP of the deck's 40. evaluate takes
 * the team range minus own points. The deduce overrides key mostly on minHP alone and tighten at
 * fixed thresholds from 25 upward, where a strong partner leaves us fewer aces, kings and long
 * suits. deduceHdpPair combines deduceHonorPointsPair with the inherited deduceDistributionPoints,
 * and generate reads max and min from XML.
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
    public class ComparablePartnerHonorPoints : ComparableAbstract, Comparable
    {
        private int minHP;
        private int maxHP;

        public ComparablePartnerHonorPoints(int minHP, int maxHP)
            : this()
        {
            this.minHP = minHP;
            this.maxHP = maxHP;
        }

        public ComparablePartnerHonorPoints()
        {
        }


        //HONOR POINTS
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            // Our points are capped by what the partner leaves: minHP 10 gives 0–30, while small
            // minHP values still stop at 37.
            return new Range(0, Math.Min(37, 40 - minHP));
        }

        //HONOR POINTS PAIR
        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // Below a maximum of 3, the upper bound drops to 40 minus maxHP, so maxHP 2 gives
            // [minHP, 38]; otherwise the pair may reach 40.
            if (maxHP < 3)
            {
                return new Range(minHP, 40 - maxHP);
            }
            return new Range(minHP, 40);
        }

        //HDP PAIR
        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range ownHDP = new Range(0, 23);
            Range ownDP = this.deduceDistributionPoints(bk);
            Range ownHPpair = this.deduceHonorPointsPair(bk);

            ownHDP.Min = ownDP.Min;
            // The upper bound works out to 14 plus the distribution maximum, so a full 0–9
            // distribution range gives own HDP 0–23. That range is then added to both ends of the
            // pair honour range before limitRange(0, 40).
            ownHDP.Max = 23 - (9 - ownDP.Max);

            ownHPpair.Min = ownHPpair.Min + ownHDP.Min;
            ownHPpair.Max = ownHPpair.Max + ownHDP.Max;

            ownHPpair.limitRange(0, 40);

            return ownHPpair;
        }

        //No of suit cards
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> map = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                map.Add(s, new Range(0, 13));
            }

            // A very strong partner caps our suit lengths: minHP 37 gives 10 per suit, 36 gives
            // 11, and 31 through 35 give 12. Values above 37 match no branch and keep 13.
            if (this.minHP == 37)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    map[s].Max = 10;
                }
            }
            else if (this.minHP == 36)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    map[s].Max = 11;
                }
            }
            else if (this.minHP > 30)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    map[s].Max = 12;
                }
            }
            return map;
        }

        //No of suit cards
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            // Uses the same thresholds as deduceNumSuitCards, but raises the pair's minimum in
            // every suit to 3, 2 or 1.
            Dictionary<Suit, Range> map = new Dictionary<Suit, Range>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                map.Add(s, new Range(0, 13));
            }

            //MIN AMOUNT
            if (this.minHP == 37)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    map[s].Min = 3;
                }
            }
            else if (this.minHP == 36)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    map[s].Min = 2;
                }
            }
            else if (this.minHP > 30)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    map[s].Min = 1;
                }
            }
            return map;
        }

        //ACES
        public override Range deduceNumAces(BidKnowledge bk)
        {
            // The ace bands trace as follows: 32–34 allows one ace, 29–31 two, and 25–28 three,
            // while 24 or less keeps 0–4.
            Range pHP = new Range(0, 4);

            // Above 34 partner points we are left no ace; at lower thresholds a maximum number of
            // aces is set instead.
            if (this.minHP > 34)
            {
                pHP.Max = 0;
            }
            else if (this.minHP > 31)
            {
                pHP.Max = 1;
            }
            else if (this.minHP > 28)
            {
                pHP.Max = 2;
            }
            else if (this.minHP > 24)
            {
                pHP.Max = 3;
            }

            return pHP;
        }

        //KINGS
        public override Range deduceNumKings(BidKnowledge bk)
        {
            Range pHP = new Range(0, 4);

            // Kings follow a higher ladder: above 35 none, 34–35 one, 32–33 two, and 29–31 three.
            if (this.minHP > 35)
            {
                pHP.Max = 0;
            }
            else if (this.minHP > 33)
            {
                pHP.Max = 1;
            }
            else if (this.minHP > 31)
            {
                pHP.Max = 2;
            }
            else if (this.minHP > 28)
            {
                pHP.Max = 3;
            }

            return pHP;
        }

        //Dont have cards
        public override List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            List<Card> res = new List<Card>();

            // Above 34, the rank-14 card of every suit is listed as not held. This is the same
            // threshold at which deduceNumAces allows zero and deduceFirstControlInSuit marks
            // every suit no.
            if (this.minHP > 34)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res.Add(new Card(s, 14));
                }
            }

            return res;
        }


        public Boolean evaluate(BidKnowledge bidKnowledge)
        {
            // The partner's range is the team range minus own points: team [20,24] with 12 own
            // points gives [8,12], which passes for minHP 8 and maxHP 12.
            if (bidKnowledge.TeamHonorPoints.Min - bidKnowledge.OwnHonorPoints >= minHP && bidKnowledge.TeamHonorPoints.Max - bidKnowledge.OwnHonorPoints <= maxHP)
            {
                return true;
            }
            return false;
        }

        //ACE
        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus>();

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                res.Add(s, KnowStatus.unknown);
            }

            if (this.minHP > 34)
            {
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    res[s] = KnowStatus.no;
                }
            }

            return res;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameter = xmlnode.Element("parameters");
            // Attributes are read as max then min; a missing attribute throws on .Value, and
            // non-numeric text makes Int32.Parse throw.
            this.maxHP = Int32.Parse(parameter.Attribute("max").Value);
            this.minHP = Int32.Parse(parameter.Attribute("min").Value);
            return this;
        }


        public override string ToString()
        {
            String generalDescriptionn = "Partner HP -> (" + this.minHP + "," + this.maxHP + ")";

            return generalDescriptionn;
        }
    }
}
