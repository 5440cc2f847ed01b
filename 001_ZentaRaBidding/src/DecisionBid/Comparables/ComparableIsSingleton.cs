/*
 * Tests whether a BidKnowledge's IsSingleton flag equals a configured bool, and tightens a few
 * ranges when the configured value is true. A singleton leaves at most 12 cards for any one suit,
 * and honor points are capped at 34. A configured false leaves the default ranges and reports the
 * singleton status as unknown, not no. The flag comes from the constructor or from generate
 * parsing the XML bool attribute.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Model;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableIsSingleton : ComparableAbstract, Comparable
    {
        bool isSingleton;

        public ComparableIsSingleton(bool isSingleton)
            : this()
        {
            this.isSingleton = isSingleton;
        }

        public ComparableIsSingleton()
        {

        }

        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            if (isSingleton)
            {
                return new Range(0, 34);
            }
            else
            {
                return new Range(0, 37);
            }
        }

        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            if (isSingleton)
            {
                // A false flag gives unknown rather than no, so the deductions claim nothing for
                // that case.
                return KnowStatus.yes;
            }
            else
            {
                return KnowStatus.unknown;
            }
        }

        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range range = new Range(0, 23);
            Range aux = deduceDistributionPoints(bk);
            // Neither deduceDistributionPoints nor deduceHonorPointsPair is overridden here, so
            // the inherited versions supply both inputs.
            Range auxPc = deduceHonorPointsPair(bk);

            range.Min = aux.Min;
            range.Max = 23 - (9 - aux.Max);

            auxPc.Min += range.Min;
            auxPc.Max += range.Max;


            auxPc.limitRange(0, 40);

            return auxPc;
        }

        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            Dictionary<Suit, Range> toReturn = new Dictionary<Suit, Range>();

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (isSingleton)
                {
                    // One suit holds a single card, so no suit can hold all 13.
                    toReturn.Add(s, new Range(0, 12));
                }
                else
                {
                    toReturn.Add(s, new Range(0, 13));
                }
            }
            return toReturn;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            if (isSingleton)
            {
                return new Range(4, 12);
            }
            else
            {
                return new Range(4, 13);
            }
        }


        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // Plain equality, so a configured false matches hands whose IsSingleton is false.
            return bidKnowledge.IsSingleton == isSingleton;
        }



        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // bool.Parse accepts "true" or "false" in any letter case and throws on anything else.
            this.isSingleton = bool.Parse(parameters.Attribute("bool").Value);
            return this;
        }

        public override string ToString()
        {
            // No separator precedes the value, so the result reads like
            // "ComparableIsSingletonTrue".
            String toReturn = "ComparableIsSingleton" + this.isSingleton;
            return toReturn;
        }
    }
}
