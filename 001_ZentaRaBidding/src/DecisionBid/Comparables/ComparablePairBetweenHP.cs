using System;
using System.Collections.Generic;
using System.Xml.Linq;

using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    /// <summary>
    /// Rule that holds when the partnership's combined honour points lie within min..max; the
    /// deduce methods infer one player's share from that range.
    /// </summary>
    public class ComparablePairBetweenHP : ComparableAbstract, Comparable
    {
        private int min;

        private int max;

        public ComparablePairBetweenHP()
        {

        }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // A copy is made so that clamping to 0..40 leaves the stored team range untouched.
            Range r = new Range(bidKnowledge.TeamHonorPoints.Min, bidKnowledge.TeamHonorPoints.Max);
            r.limitRange(new Range(0, 40));

            // True only when the whole known team range fits inside min..max.
            if (r.Min >= min && r.Max <= max) return true;

            return false;
        }

        /// <summary>
        /// Partner's promised minimum is subtracted from both bounds; with no partner bid the whole
        /// pair range is taken as this player's own.
        /// </summary>
        public override Range deduceHonorPoints(BidKnowledge bk)
        {
            BidCard last = bk.LastBidCardPartner;

            Range r = new Range(min, max);
            if (last != null)
            {
                r.Min = min - last.HonorPointsPromised.Min;
                r.Max = max - last.HonorPointsPromised.Min;
            }
            r.limitRange(0, 37);
            return r;
        }

        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            return new Range(min, max);
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            max = Int32.Parse(parameters.Attribute("max").Value);
            min = Int32.Parse(parameters.Attribute("min").Value);
            return this;
        }

        public override string ToString()
        {
            string str = "PairHonorPoints -> (" + min + "," + max + ")";

            return str;
        }
    }
}
