/*
 * Tests that a chosen seat or partnership has not just made a given call. The most recent call of
 * each selected player is compared with the stored card by getName, and any match makes the test
 * fail. The two-argument constructor or generate must set both fields first. The seat keyword is
 * lower-cased on the way in, so evaluate can switch on fixed lower-case labels.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
    public class ComparableLastCardNotPlayed: ComparableAbstract, Comparable
    {
        
        /// <summary>
        /// The call that must not appear; only its name takes part in the comparison.
        /// </summary>
        private BidCard bidcard;
        /// <summary>
        /// One of opponents, team, me, partner, right or left; any other text makes evaluate return
        /// false.
        /// </summary>
        private string positionNotPromised;

        public ComparableLastCardNotPlayed(BidCard bidcard, string positionNotPromised)
            : this()
        {
            // ToLower lets the XML or the caller write Partner or PARTNER; a null argument throws
            // NullReferenceException here.
            this.positionNotPromised = positionNotPromised.ToLower();
            this.bidcard = bidcard;
        }

        public ComparableLastCardNotPlayed()
            : base()
        {
        }


        


        public bool evaluate(BidKnowledge bidKnowledge)
        {
        
            switch(positionNotPromised){
                                
                // If neither opponent has called yet, this returns true at once. Otherwise each
                // opponent that has called is compared.
                case "opponents" :
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Left)==null
                        &&bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth)==null)
                    {
                        return true;
                    }
                    
                    // A seat that has not called is skipped, so one matching opponent is enough to
                    // give false even when the other has not bid.
                    if((bidKnowledge.getLasBidCardOponent(RelativePosition.Left)!=null
                        && bidKnowledge.getLasBidCardOponent(RelativePosition.Left).getName().Equals(bidcard.getName()))
                        ||(bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth)!=null
                        &&bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).getName().Equals(bidcard.getName())))
                    {
                        return false;
                    }
                    
                    return true;
                    
                // Same early return for our side: no call from either partner gives true before
                // any name comparison.
                case "team" :
                    if(bidKnowledge.LastBidCardMe==null 
                        &&bidKnowledge.LastBidCardPartner==null)
                    {
                        return true;
                    }
                    
                    if((bidKnowledge.LastBidCardMe!=null 
                        && bidKnowledge.LastBidCardMe.getName().Equals(bidcard.getName()))
                        ||(bidKnowledge.LastBidCardPartner!=null
                        && bidKnowledge.LastBidCardPartner.getName().Equals(bidcard.getName())))
                    {
                        return false;
                    }
                    
                    return true;
                    
                // The single-seat cases follow one pattern: no call yet gives true, the same name
                // gives false, and a different name gives true.
                case "me" :
                     
                    if(bidKnowledge.LastBidCardMe==null)
                    {
                        return true;
                    }
                    
                    if(bidKnowledge.LastBidCardMe.getName().Equals(bidcard.getName()))
                    {
                        return false;
                    }
                    
                    return true;
                    
                case "partner" :
                    
                    if(bidKnowledge.LastBidCardPartner==null)
                    {
                        return true;
                    }
                    
                    if(bidKnowledge.LastBidCardPartner.getName().Equals(bidcard.getName()))
                    {
                        return false;
                    }
                    
                    return true;
                    
                // The right keyword reads the opponent slot RelativePosition.Left and left reads
                // RelativePosition.Rigth; DeduceForcing pairs relative positions with these slots
                // the same way.
                case "right" :
                    
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Left)==null)
                    {
                        return true;
                    }
                    
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Left).getName().Equals(bidcard.getName()))
                    {
                        return false;
                    }
                    
                    return true;
                    
                case "left" :
                     
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth)==null)
                    {
                        return true;
                    }
                    
                    if(bidKnowledge.getLasBidCardOponent(RelativePosition.Rigth).getName().Equals(bidcard.getName()))
                    {
                        return false;
                    }
                    
                    return true;

                    
            }
            // Reached only when the keyword matches no case, so an unrecognised value attribute
            // makes the condition false for every position.
            return false;
        }

        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");
            // The card is built from the bidcard attribute text, and the value attribute supplies
            // the seat keyword; either attribute missing throws NullReferenceException.
            bidcard = new BidCard(parameters.Attribute("bidcard").Value);
            positionNotPromised = parameters.Attribute("value").Value.ToLower();

            return this;
        }

        public override String ToString()
        {
            String toReturn = "LastCardNotPlayed -> "+positionNotPromised+": "+bidcard;
            return toReturn;
        }

        public override bool isVisibleForAll()
        {
            return true;

        }
    }
}
