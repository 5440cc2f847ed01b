/*
 * Tests whether a chosen seat or partnership has promised at least four cards in a suit, using the
 * promised minimum carried by each selected player's most recent call. generate reads the suit and
 * the seat keyword from XML, and evaluate switches on the lower-cased keyword. For opponents or
 * team, one qualifying player is enough. ComparableNotPromisedSuit returns the negation of this
 * result for each of the six keywords.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparablePromisedSuit : ComparableAbstract, Comparable
    {
        
        private Suit suit;
        private string positionPromised;
        /// <summary>
        /// The lower bound of the promised range that counts as a promise: a minimum of 4
        /// qualifies, and 3 does not.
        /// </summary>
        private const int CARDSPROMISED=4;

        public ComparablePromisedSuit(Suit suit,string positionPromised)
            : this()
        {
            this.positionPromised = positionPromised.ToLower();
            this.suit = suit;
        }

        public ComparablePromisedSuit()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
            switch(positionPromised){
                                
                case "opponents" :
                    // Absent calls are skipped by the null check before NumSuitCardsPromised is
                    // read, so an opponent who has not bid cannot satisfy the test.
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Left)!=null
                        && bidKnowledge.getLasBidCardOponent(RelativePosition.Left).NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                      
                    // Tried only when Left failed; with Left promising 2 and Rigth promising 4,
                    // the result is true.
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth)!=null
                        && bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                    return false;
                    
                case "team" :
                    // For team, the bidder's call is tested first and then the partner's; for
                    // example, my call promising 3 and the partner's promising 5 gives true.
                    if(bidKnowledge.LastBidCardMe!=null 
                        && bidKnowledge.LastBidCardMe.NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                    if(bidKnowledge.LastBidCardPartner!=null
                        && bidKnowledge.LastBidCardPartner.NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                    return false;
                    
                case "me" :                 
                    // The single-seat cases give true only when that seat has called and its
                    // promised minimum reaches 4.
                    if(bidKnowledge.LastBidCardMe!=null
                        && bidKnowledge.LastBidCardMe.NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                    return false;
                    
                case "partner" :                    
                    if(bidKnowledge.LastBidCardPartner!=null
                        && bidKnowledge.LastBidCardPartner.NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                    return false;
                    
                case "right" :                    
                    // The right keyword reads slot RelativePosition.Left and left reads
                    // RelativePosition.Rigth.
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Left)!=null
                        && bidKnowledge.getLasBidCardOponent(RelativePosition.Left).NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                    return false;
                    
                case "left" :                    
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth)!=null 
                        &&bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                    return false;                    
            }
            // Any keyword outside the six cases falls through to false.
            return false;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // Parses the suit with case-sensitive Enum.Parse, which throws ArgumentException on
            // unknown names, and lower-cases the value attribute to match the switch labels.
            suit = (Suit)Enum.Parse(typeof(Suit), parameters.Attribute("suit").Value);
            positionPromised = parameters.Attribute("value").Value.ToLower();

            return this;
        }

        public override String ToString()
        {
            String toReturn = "PromisedSuit "+positionPromised+":"+suit.ToString();
            return toReturn;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }
    }
}
