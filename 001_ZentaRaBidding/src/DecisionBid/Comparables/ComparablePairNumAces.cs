/*
 * Rule condition that passes when the pair's known ace-count range lies wholly inside a configured
 * [min, max] window. The bounds are set by the constructor or read from XML.
 */
using System;
using System.Linq;
using ZentaRa.Bidding.DecisionBid;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparablePairNumAces : ComparableAbstract, Comparable
    {
        private int min;
        private int max;

        /// <summary>
        /// Parameters come in max, min order, the reverse of the field declarations.
        /// </summary>
        public ComparablePairNumAces(int max, int min)
            : this()
        {
            this.min = min;
            this.max = max;
        }

        public ComparablePairNumAces()
        {
        }

        public Boolean evaluate(BidKnowledge bidKnowledge)
        {
            // Both ends of the known range must fit: [1,2] in window [1,3] passes, but [0,2] fails
            // because its minimum is below 1.
            if (bidKnowledge.PairNumAces.Min >= min && bidKnowledge.PairNumAces.Max <= max)
            {
                return true;
            }
            return false;
        }
        

        public Comparable generate(XElement xmlnode)
        {
            XElement parameter = xmlnode.Element("parameters");
            this.max = Int32.Parse(parameter.Attribute("max").Value);
            this.min = Int32.Parse(parameter.Attribute("min").Value);
            return this;
        }


        public override string ToString()
        {
            String generalDescriptionn = "PairNumAces[" + this.min + "," + this.max + "]";

            return generalDescriptionn;
        }
    }
}
