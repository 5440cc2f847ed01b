/*
 * Tests whether a chosen seat or side has made a non-special bid in a given BidSuit. The suit and
 * a lower-cased group word come from the constructor or from generate reading XML, and evaluate
 * pulls every seat's bid cards from the BidKnowledge, then scans only those of the seats the word
 * names.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Model;
using System.Xml.Linq;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableHasBidSuit : ComparableAbstract, Comparable
    {
        /// <summary>
        /// The BidSuit a matching bid card must carry; compared with == against BidCard.BidSuit.
        /// </summary>
        private BidSuit bsuit;
        /// <summary>
        /// Stored lower-case; evaluate recognises opponents, team, me, partner, right and left, and
        /// any other value makes evaluate return false.
        /// </summary>
        private String positionPromised;

        /// <summary>
        /// Calls ToLower on positionPromised, so a null argument throws NullReferenceException;
        /// mixed case such as "Partner" is stored as "partner".
        /// </summary>
        public ComparableHasBidSuit(BidSuit bsuit, String positionPromised)
            : this()
        {
            this.positionPromised = positionPromised.ToLower();
            this.bsuit = bsuit;
        }

        public ComparableHasBidSuit()
        {

        }

        /// <summary>
        /// Returns true on the first card that is not IsSpecial and whose BidSuit equals bsuit; for
        /// example with "team", a bsuit bid by partner alone gives true even if me has no bid
        /// cards. Empty lists are skipped, so a seat that has not bid never matches.
        /// </summary>
        public bool evaluate(ZentaRa.Bidding.ExtendedModel.BidKnowledge bidKnowledge)
        {
            List<ZentaRa.Bidding.ExtendedModel.BidCard> cardsme = bidKnowledge.getAllBidCardFor(RelativePosition.Me);
            List<ZentaRa.Bidding.ExtendedModel.BidCard> cardspartner = bidKnowledge.getAllBidCardFor(RelativePosition.Partner);
            List<ZentaRa.Bidding.ExtendedModel.BidCard> cardsright = bidKnowledge.getAllBidCardFor(RelativePosition.Rigth);
            List<ZentaRa.Bidding.ExtendedModel.BidCard> cardsleft = bidKnowledge.getAllBidCardFor(RelativePosition.Left);
            switch (positionPromised)
            {
                // Opponents means right then left; team below means me then partner.
                case "opponents":
                    if (cardsright.Count != 0)
                    {
                        foreach (BidCard bc in cardsright)
                        {
                            if (!bc.IsSpecial && bc.BidSuit == bsuit) return true;
                        }
                    }
                    if (cardsleft.Count != 0)
                    {
                        foreach (BidCard bc in cardsleft)
                        {
                            if (!bc.IsSpecial && bc.BidSuit == bsuit) return true;
                        }
                    }   
                    return false;
                case "team":
                if (cardsme.Count != 0)
                {
                    foreach (BidCard bc in cardsme)
                    {
                        if (!bc.IsSpecial && bc.BidSuit == bsuit) return true;
                    }
                }
                if (cardspartner.Count != 0)
                {
                    foreach (BidCard bc in cardspartner)
                    {
                        if (!bc.IsSpecial && bc.BidSuit == bsuit) return true;
                    }
                }   
                return false;
                case "me":
                    if (cardsme.Count != 0)
                    {
                        foreach (BidCard bc in cardsme)
                        {
                            if (!bc.IsSpecial && bc.BidSuit == bsuit) return true;
                        }
                    }
                    return false;
                case "partner":
                    if (cardspartner.Count != 0)
                    {
                        foreach (BidCard bc in cardspartner)
                        {
                            if (!bc.IsSpecial && bc.BidSuit == bsuit) return true;
                        }
                    }
                    return false;
                case "right":
                    if (cardsright.Count != 0)
                    {
                        foreach (BidCard bc in cardsright)
                        {
                            if (!bc.IsSpecial && bc.BidSuit == bsuit) return true;
                        }
                    }
                    return false;
                case "left":
                    if (cardsleft.Count != 0)
                    {
                        foreach (BidCard bc in cardsleft)
                        {
                            if (!bc.IsSpecial && bc.BidSuit == bsuit) return true;
                        }
                    }
                    return false;
                // Any word not listed above falls here and the condition is false.
                default:
                    return false;
            }
        }


        /// <summary>
        /// Requires a parameters child with bidsuit and value attributes; a missing one causes
        /// NullReferenceException. The bidsuit text is parsed case-sensitively and must match a
        /// BidSuit name, while value is lowered as in the constructor.
        /// </summary>
        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            this.bsuit = (BidSuit)Enum.Parse(typeof(BidSuit), parameters.Attribute("bidsuit").Value);
            this.positionPromised = parameters.Attribute("value").Value.ToLower();
            return this;
        }

        public override String ToString()
        {
            String s = "PromisedSuit " + this.positionPromised + ":" + this.bsuit.ToString();
            return s;
        }

        public override bool isVisibleForAll() {
            return true;
        }
    }
}
