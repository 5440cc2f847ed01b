/*
 * Condition met when BidKnowledge._Vulnerability equals a stored flag, which generate reads from
 * the bool attribute of an XML parameters element and the bool constructor sets directly.
 */
namespace ZentaRa.Bidding.DecisionBid.Comparables {
    using ZentaRa.Model;
    using System.Xml.Linq;
    using System;
    using ZentaRa.Bidding.ExtendedModel;
    using ZentaRa.Utilities;

    public class ComparableIsVul : ComparableAbstract, Comparable {

        private bool isVul;

        public ComparableIsVul(bool isVul)
            : this() {
            this.isVul = isVul;
        }

        public ComparableIsVul() { }

        /// <summary>
        /// Returns true; the only isVisibleForAll override among these comparables.
        /// </summary>
        public override bool isVisibleForAll() {
            return true;
        }

        public bool evaluate(BidKnowledge bidKnowledge) {
            return bidKnowledge._Vulnerability == isVul;
        }

        public Comparable generate(XElement xmlnode) {
            XElement parameters = xmlnode.Element("parameters");
            this.isVul = bool.Parse(parameters.Attribute("bool").Value);
            return this;
        }

        public override String ToString() {
            String ret = "IsVul ->" + isVul;
            return ret;
        }
    }
}
