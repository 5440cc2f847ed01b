/*
 * Tests whether a chosen seat or partnership has promised at least CARDSPROMISED cards in a suit,
 * judged by the promised minimum on each selected player's most recent call. generate loads the
 * suit and a seat keyword, and evaluate switches on the lower-cased keyword. For the two-player
 * keywords, one qualifying player is enough. Players who have not called are skipped and never
 * make the test pass.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparablePromiseSix : ComparableAbstract, Comparable
    {
        
        private Suit suit;
        private string positionPromised;
        /// <summary>
        /// The minimum a call must promise: a promised range starting at 5 does not count, and one
        /// starting at 6 or more does.
        /// </summary>
        private const int CARDSPROMISED=6;

        public ComparablePromiseSix(Suit suit,string positionPromised)
            : this()
        {
            this.positionPromised = positionPromised.ToLower();
            this.suit = suit;
        }

        public ComparablePromiseSix()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
            switch(positionPromised){
                                
                case "opponents" :
                    // The null check comes first because a seat that has not bid has no card; with
                    // && the promise is never read in that case.
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Left)!=null
                        && bidKnowledge.getLasBidCardOponent(RelativePosition.Left).NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                      
                    // Reached only when Left did not qualify, so Left absent and Rigth promising 7
                    // still gives true.
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth)!=null
                        && bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).NumSuitCardsPromised[suit].Min>=CARDSPROMISED)
                    {
                        return true;
                    }
                    return false;
                    
                case "team" :
                    // The bidder's own call is tried before the partner's, and either one
                    // promising six or more gives true.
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
                    // right reads slot RelativePosition.Left and left reads
                    // RelativePosition.Rigth, the same pairing used by the other position
                    // comparables.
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
            // An unrecognised keyword ends here and yields false.
            return false;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // The suit name must match a Suit member exactly in letter case, or Enum.Parse throws
            // ArgumentException; a missing attribute throws NullReferenceException.
            suit = (Suit)Enum.Parse(typeof(Suit), parameters.Attribute("suit").Value);
            positionPromised = parameters.Attribute("value").Value.ToLower();

            return this;
        }

        public override String ToString()
        {
            String toReturn = "PromiseSix "+positionPromised+":"+suit;
            return toReturn;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }
    }
}
