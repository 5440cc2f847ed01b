using System;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Xml.Linq;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    // comparable evaluating if the bidder's partner has cards in the fited suit
    public class ComparableHasCardsFittedSuitTeam : ComparableAbstract, Comparable
    {


        private List<int> ranks;

        /// <summary>
        /// constructor of the class
        /// </summary>
        /// <param name="ranks">the cards the brider's partner must have in the fitted suit</param>
        public ComparableHasCardsFittedSuitTeam(List<int> ranks)
            : this()
        {
            this.ranks = ranks;
        }
        public ComparableHasCardsFittedSuitTeam()
        {
        }
        /// <summary>
        /// Each required rank must be held by this hand or be known in the partner's fitted-suit
        /// cards; one rank found in neither makes it false.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {

            // With no fitted suit the condition is false even when the rank list is empty.
            if (bidKnowledge.FittedSuit == BidSuit.NT)
            {
                return false;
            }

            // An empty rank list with a fitted suit is always true.
            foreach (int rank in ranks)
            {   // verify if partner don't know the expect card and if the bider doe's not know the expect card,
                // it is the only case which make the evaluation false if both conditions are true
                if (!bidKnowledge.CardsFittedSuitPartner.Exists(x => (x.Value == rank) && x.Suit == Utils.bidSuitToSuit(bidKnowledge.FittedSuit)) && !bidKnowledge.Hand.Exists(x => (x.Value == rank) && x.Suit == Utils.bidSuitToSuit(bidKnowledge.FittedSuit)))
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
            // Ranks come from the cards attribute and replace any given to the constructor.
            ranks = Utils.stringToRanks(cmp.Attribute("cards").Value);
            return this;
        }

        public override string ToString()
        {
            string res = "HasCardsFittedSuitTeam -> " + Utils.toStringList(ranks);
            return res;

        }
    }
}
