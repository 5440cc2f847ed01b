/*
 * Acts as a condition that passes when the first non-PASS card in the player's own list from
 * allPlayListCard(RelativePosition.Me) has the same name as the configured bidcard. Leading passes
 * are skipped, and the first real bid decides, so later bids never count. isVisibleForAll marks it
 * visible for all.
 */
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Bidding;
using System.Xml.Linq;
using System;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableOwnFirstCardPlayed : ComparableAbstract, Comparable
    {
        BidCard bidcard;
        public ComparableOwnFirstCardPlayed(BidCard bidcard) : this()
        {
            this.bidcard = bidcard;
        }

        public ComparableOwnFirstCardPlayed() { }

        public bool evaluate(BidKnowledge bidKnowledge)
        {
            // An empty list fails at once, and a list holding only passes also ends with false
            // after the loop.
            if (bidKnowledge.allPlayListCard(RelativePosition.Me).Count == 0)
            {
                return false;
            }
            foreach (BidCard bc in bidKnowledge.allPlayListCard(RelativePosition.Me))
            {
                if (!bc.IsSpecialPASS)
                {
                    // The names are compared with string Equals, so the card built in generate
                    // must produce exactly the same name text.
                    if (bc.getName().Equals(bidcard.getName()))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement decisionparameters = xmlnode.Element("parameters");
            // Builds the BidCard to match from the bidcard attribute text.
            bidcard = new BidCard(decisionparameters.Attribute("bidcard").Value);
            return this;
        }

        override public string ToString()
        {
            string s = "ComparableOwnFirstCardPlayed -> " + bidcard.ToString();
            return s;
        }

        override public bool isVisibleForAll()
        {
            return true;
        }
    }
}
