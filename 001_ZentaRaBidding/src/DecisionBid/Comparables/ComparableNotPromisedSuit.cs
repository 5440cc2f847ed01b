/*
 * Tests that a chosen seat or partnership has not promised length in a suit. Each selected
 * player's most recent call must either be absent or carry a promised minimum of at most
 * CARDSPROMISED cards in that suit. generate loads the suit and the seat keyword from XML, and
 * evaluate switches on the lower-cased keyword. For each of the six keywords, the result is the
 * negation of ComparablePromisedSuit with the same suit and keyword, because at most 3 is the
 * complement of at least 4.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableNotPromisedSuit : ComparableAbstract, Comparable
    {
        
        private Suit suit;
        private string positionNotPromised;
        /// <summary>
        /// The highest promised minimum still treated as not promised: a call promising at least 3
        /// passes, and one promising at least 4 fails.
        /// </summary>
        private const int CARDSPROMISED=3;

        public ComparableNotPromisedSuit(Suit suit, string positionNotPromised)
            : this()
        {
            this.positionNotPromised = positionNotPromised.ToLower();
            this.suit = suit;
        }

        public ComparableNotPromisedSuit()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
            switch(positionNotPromised){
                                
                case "opponents" :
                    // Both opponents must qualify. For example, Left promising a minimum of 2 and
                    // Rigth a minimum of 5 gives false, because the Rigth call exceeds 3.
                    if((bidKnowledge.getLasBidCardOponent(RelativePosition.Left)==null
                        || (bidKnowledge.getLasBidCardOponent(RelativePosition.Left) != null 
                        && bidKnowledge.getLasBidCardOponent(RelativePosition.Left).NumSuitCardsPromised[suit].Min <= CARDSPROMISED))
                         && (bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth) == null
                         || (bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth) != null 
                         && bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).NumSuitCardsPromised[suit].Min <= CARDSPROMISED)))
                    {
                        return true;
                    }
                    return false;
                    
                case "team" :
                    // The same all-must-qualify rule holds for the bidder and partner, and an
                    // absent call counts as qualifying.
                    if ((bidKnowledge.LastBidCardMe == null
                        || (bidKnowledge.LastBidCardMe != null 
                        && bidKnowledge.LastBidCardMe.NumSuitCardsPromised[suit].Min <= CARDSPROMISED))
                        && (bidKnowledge.LastBidCardPartner == null
                        || (bidKnowledge.LastBidCardPartner != null 
                        && bidKnowledge.LastBidCardPartner.NumSuitCardsPromised[suit].Min <= CARDSPROMISED)))
                    {
                        return true;
                    }
                    return false;
                    
                case "me" :                 
                    // In the single-seat cases, no call yet gives true; otherwise the promised
                    // minimum in the suit decides.
                    if (bidKnowledge.LastBidCardMe == null
                        || (bidKnowledge.LastBidCardMe != null 
                        && bidKnowledge.LastBidCardMe.NumSuitCardsPromised[suit].Min <= CARDSPROMISED))
                    {
                        return true;
                    }
                    return false;
                    
                case "partner" :                    
                    if (bidKnowledge.LastBidCardPartner == null
                        || (bidKnowledge.LastBidCardPartner != null 
                        && bidKnowledge.LastBidCardPartner.NumSuitCardsPromised[suit].Min <= CARDSPROMISED))
                    {
                        return true;
                    }
                    return false;
                    
                case "right" :                    
                    // As in the other position comparables, right reads slot RelativePosition.Left
                    // and left reads RelativePosition.Rigth.
                    if (bidKnowledge.getLasBidCardOponent(RelativePosition.Left) == null
                        || (bidKnowledge.getLasBidCardOponent(RelativePosition.Left) != null 
                        && bidKnowledge.getLasBidCardOponent(RelativePosition.Left).NumSuitCardsPromised[suit].Min <= CARDSPROMISED))
                    {
                        return true;
                    }
                    return false;
                    
                case "left" :                    
                    if (bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth) == null
                         || (bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth) != null 
                         && bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).NumSuitCardsPromised[suit].Min <= CARDSPROMISED))
                    {
                        return true;
                    }
                    return false;
                    
            }
            // An unrecognised keyword gives false here, and ComparablePromisedSuit also gives
            // false, so for such a keyword the two are not opposites.
            return false;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // Enum.Parse matches the Suit member name case-sensitively and throws
            // ArgumentException for unknown text.
            suit = (Suit)Enum.Parse(typeof(Suit), parameters.Attribute("suit").Value);
            positionNotPromised = parameters.Attribute("value").Value.ToLower();

            return this;
        }

        public override String ToString()
        {
            String toReturn = "NotPromisedSuit "+positionNotPromised+": "+suit.ToString();
            return toReturn;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }
    }
}
