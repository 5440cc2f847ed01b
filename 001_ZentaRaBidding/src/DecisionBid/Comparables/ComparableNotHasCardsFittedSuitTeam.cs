using System;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Xml.Linq;
using ZentaRa.Utilities;


namespace ZentaRa.Bidding.DecisionBid.Comparables
{   // comparable evaluating if the bidder's partner does not have cards in the fited suit
    public class ComparableNotHasCardsFittedSuitTeam : ComparableAbstract, Comparable
    {

        private List<int> ranks;
        /// <summary>
        /// constructor of the class
        /// </summary>
        /// <param name="ranks">the cards the brider's partner must not have in the fitted suit</param>
        public ComparableNotHasCardsFittedSuitTeam(List<int> ranks)
            : this()
        {
            this.ranks = ranks;
        }
        public ComparableNotHasCardsFittedSuitTeam()
        {
        }
        /// <summary>
        /// False as soon as any listed rank is held by this hand or known in the partner's
        /// fitted-suit cards.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {

            // Without a fitted suit this is false too, so it is not simply the negation of the Has
            // condition.
            if (bidKnowledge.FittedSuit == BidSuit.NT)
            {
                return false;
            }

            // An empty rank list with a fitted suit is always true.
            foreach (int rank in ranks)
            {   // verify if partner know the expect card or if the bider know the expect card,
                // it is the only case which make the evaluation false if one of the conditions are true
                if (bidKnowledge.CardsFittedSuitPartner.Exists(x => (x.Value == rank) && x.Suit == Utils.bidSuitToSuit(bidKnowledge.FittedSuit)) || bidKnowledge.Hand.Exists(x => (x.Value == rank) && x.Suit == Utils.bidSuitToSuit(bidKnowledge.FittedSuit)))
                {

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Generate a Comparable by parsing an XML Element
        /// </summary>
        /// <param name="xmlnode">The XML Element containing the comparable</param>
        /// <returns>The comparable generated</returns>
        public Comparable generate(XElement xmlnode)
        {
            XElement cmp = xmlnode.Element("parameters");
            // Ranks are parsed the same way as for the Has condition, from the cards attribute.
            ranks = Utils.stringToRanks(cmp.Attribute("cards").Value);
            return this;
        }

        public override string ToString()
        {
            string res = "NotHasCardsFittedSuitTeam -> " + Utils.toStringList(ranks);
            return res;


        }

    }
}
