/*
 * Tests whether a BidKnowledge's HonorCardsLongSuit count lies within an inclusive min to max
 * range, and maps those two bounds onto honor point, long suit length, ace and king ranges. The
 * bounds come from the constructor or from generate reading XML attributes. The mappings work by
 * fixed lookup on min and max, so values outside the handled cases leave the default bounds.
 */
using System;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;
using ZentaRa.Model;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableHonorCardsLongSuit : ComparableAbstract, Comparable
    {
        int min, max;

        public ComparableHonorCardsLongSuit(int min, int max)
            : this()
        {
            this.min = min;
            this.max = max;
        }

        public ComparableHonorCardsLongSuit()
        {

        }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // Both bounds are inclusive.
            if (bidKnowledge.HonorCardsLongSuit >= min && bidKnowledge.HonorCardsLongSuit <= max)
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
            Range toReturnr = new Range(0, 37);

            // min 2, 3, 4 or 5 raises Min to 1, 3, 6 or 10; any other min leaves 0.
            if (min == 2)
            {
                toReturnr.Min = 1;
            }
            else
            {
                if (min == 3)
                {
                    toReturnr.Min = 3;
                }
                else
                {
                    if (min == 4)
                    {
                        toReturnr.Min = 6;
                    }
                    else
                    {
                        if (min == 5)
                        {
                            toReturnr.Min = 10;
                        }
                    }
                }
            }

            // max 3, 2, 1 or 0 lowers Max to 36, 34, 31 or 27; larger values leave 37.
            if (max == 3)
            {
                toReturnr.Max = 36;
            }
            else
            {
                if (max == 2)
                {
                    toReturnr.Max = 34;
                }
                else
                {
                    if (max == 1)
                    {
                        toReturnr.Max = 31;
                    }
                    else
                    {
                        if (max == 0)
                        {
                            toReturnr.Max = 27;
                        }
                    }
                }
            }

            return toReturnr;
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            // Only the lower bound is mapped, using the same table as deduceHonorPoints; Max stays
            // 40.
            Range toReturnr = new Range(0, 40);

            if (min == 2)
            {
                toReturnr.Min = 1;
            }
            else
            {
                if (min == 3)
                {
                    toReturnr.Min = 3;
                }
                else
                {
                    if (min == 4)
                    {
                        toReturnr.Min = 6;
                    }
                    else
                    {
                        if (min == 5)
                        {
                            toReturnr.Min = 10;
                        }
                    }
                }
            }

            return toReturnr;
        }

        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range range = new Range(0, 23);
            Range aux = deduceDistributionPoints(bk);
            Range auxPc = deduceHonorPointsPair(bk);

            range.Min = aux.Min;
            // deduceDistributionPoints is not overridden here, so aux comes from the inherited
            // implementation.
            range.Max = 23 - (9 - aux.Max);

            auxPc.Min += range.Min;
            auxPc.Max += range.Max;


            auxPc.limitRange(0, 40);

            return auxPc;
        }

        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            Range range = new Range(4, 13);
            // Min takes min directly, replacing the starting 4 even when min is lower.
            range.Min = min;
            // Each step of max below 5 removes one card from the ceiling: max 2 gives 13 - 3 = 10,
            // and max 5 gives 13.
            range.Max = 13 - (5 - max);

            return range;
        }

        public override Range deduceNumAces(BidKnowledge bk)
        {
            // Only min 5 guarantees at least one ace; every other min leaves 0 to 4.
            if (min == 5)
            {
                return new Range(1, 4);
            }
            else
            {
                return new Range(0, 4);
            }
        }

        public override Range deduceNumKings(BidKnowledge bk)
        {
            if (min == 5)
            {
                return new Range(1, 4);
            }
            else
            {
                return new Range(0, 4);
            }
        }


        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");

            // int.Parse throws when an attribute is not a plain integer.
            max = int.Parse(parameters.Attribute("max").Value);
            min = int.Parse(parameters.Attribute("min").Value);
            return this;
        }

        public override string ToString()
        {
            String toReturn = "HonorCardsLongSuit -> " + "(" + min + "," + max + ") ";
            return toReturn;
        }
    }
}
