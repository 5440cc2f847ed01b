/*
 * Defines the contract a bidding condition implements: evaluate answers whether the condition
 * holds for a BidKnowledge, generate fills an instance from an XML element, and the deduce methods
 * report what the condition implies about a hand as ranges, per-suit maps, card lists or
 * KnowStatus values.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using System.Xml.Linq;

namespace ZentaRa.Bidding.DecisionBid
{
    public interface Comparable
    {
        bool isVisibleForAll();
        bool evaluate(ZentaRa.Bidding.ExtendedModel.BidKnowledge bidKnowledge);
        Range deduceHonorPoints(BidKnowledge bk);
        Range deduceHonorPointsPair(BidKnowledge bk);
        KnowStatus deduceIsVoid(BidKnowledge bk);
        KnowStatus deduceIsSingleton(BidKnowledge bk);
        Range deduceDistributionPoints(BidKnowledge bk);
        Range deduceTotalPoints(BidKnowledge bk);
        Range deduceHdpPair(BidKnowledge bk);
        Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk);
        Range deduceLongSuitNumCards(BidKnowledge bk);
        Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk);
        BidSuitKnow deduceLongSuit(BidKnowledge bk);
        Range deduceNumAces(BidKnowledge bk);
        Range deduceNumKings(BidKnowledge bk);
        List<Card> deduceHasCards(BidKnowledge bk);
        List<Card> deduceNotHasCards(BidKnowledge bk);
        Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk);
        Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk);
        Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk);
        List<int> deduceAcesBlackwood(BidKnowledge bk);
        List<int> deduceKingsBlackwood(BidKnowledge bk);
        /// <summary>
        /// The implementations in this set overwrite their own fields from the element's parameters
        /// child and return themselves rather than a new object.
        /// </summary>
        Comparable generate(XElement xmlnode);
    }
}
