/*
 * Compares the player's own long suit with the suit of the first suited bid in the auction. When
 * the flag is true it requires them to be equal, and when false it requires them to differ.
 * evaluate scans AllPlayedBidCards. The deduce overrides use getOpenBidCard instead: they give the
 * opening suit at least 4 cards and name it as the long suit. The flag is read from the "bool" XML
 * attribute in generate or set by the constructor.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables {
    /// <summary>
    /// Checks if the long suit of the player is the opening suit
    /// if the boolean is true. If the boolean is false it will
    /// check if the long suit of the player is not the opening suit.
    /// </summary>
    public class ComparableLongSuitIsOpeningSuit : ComparableAbstract, Comparable {
        private bool openingsuit;

        public ComparableLongSuitIsOpeningSuit(bool openingsuit) : this() {
            this.openingsuit = openingsuit;
        }

        public ComparableLongSuitIsOpeningSuit() {
        }

        public bool evaluate(BidKnowledge bidKnowledge) {
            BidKnowledge bk = bidKnowledge;

            // Only the first non-special, non-NT bid decides the result; later bids are never
            // examined. If the auction has none, the result is false whatever the flag says.
            foreach (BidCard card in bk.AllPlayedBidCards) {
                if (!card.IsSpecial && card.BidSuit != BidSuit.NT) {
                    if (openingsuit)
                        return bk.OwnLongSuit == Utils.bidSuitToSuit(card.BidSuit);
                    return bk.OwnLongSuit != Utils.bidSuitToSuit(card.BidSuit); 
                }
            }
            return false;
        }

        /// <summary>
        /// Every suit starts at 0..13. Only the opening suit's minimum is raised to 4, and only
        /// when the opening bid exists and is not NT.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
            Dictionary<Suit, Range> final = new Dictionary<Suit, Range>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
                final.Add(suit, new Range(0, 13));
            }

            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT) {
                Suit suit = Utils.bidSuitToSuit(bk.getOpenBidCard().BidSuit);
                final[suit].Min = 4;
            }

            return final;
        }

        public override BidSuitKnow deduceLongSuit(BidKnowledge bk) {
            if (bk.getOpenBidCard() != null && bk.getOpenBidCard().BidSuit != BidSuit.NT) {
                Suit suit = Utils.bidSuitToSuit(bk.getOpenBidCard().BidSuit);
                // Converts by name, so it relies on BidSuitKnow having a member spelled like each
                // Suit value; otherwise Enum.Parse throws an ArgumentException.
                return (BidSuitKnow) Enum.Parse(typeof(BidSuitKnow), suit.ToString());
            }

            return BidSuitKnow.unknown;
        }

        /// <summary>
        /// Keeps each suit's lower bound from deduceNumSuitCards and sets every upper bound to 13
        /// for the partnership.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
            Dictionary<Suit, Range> final = new Dictionary<Suit, Range>();

            foreach (KeyValuePair<Suit, Range> pair in deduceNumSuitCards(bk)) {
                final.Add(pair.Key, new Range(pair.Value.Min, 13));
            }
            return final;
        }

        public Comparable generate(XElement xmlnode) {
            XElement param = xmlnode.Element("parameters");
            // bool.Parse accepts "true" or "false" in any letter case and throws on any other
            // text.
            openingsuit = bool.Parse(param.Attribute("bool").Value);

            return this;
        }

        public override string ToString() {
            String s = "ComparableLongSuitIsOpeningSuit";

            return s;
        }  
    }
}
