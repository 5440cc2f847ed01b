using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;

namespace ZentaRa.Play
{
    public class OpeningLeadSelector
    {
        /// <summary>
        /// The single shared instance is created lazily on first access. The contract field
        /// persists between calls, so ContractBid must be set to the current contract before any
        /// lead or signal method runs; every path reads contract.
        /// </summary>
        private static OpeningLeadSelector instance = null;
        private Contract contract;
        /// <summary>
        /// This constant has two uses. A lead card of value 10 or more counts as a high lead: value
        /// 10 gets PEncourageHigh, while value 9 gets the low signals. In the suit paths, numHP()
        /// &lt; MINHEADSEQUENCE also means fewer than 10 high points, so changing the constant
        /// shifts both rules.
        /// </summary>
        public const int MINHEADSEQUENCE = 10;

        private OpeningLeadSelector() { }

        public static OpeningLeadSelector Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OpeningLeadSelector();
                }
                return instance;
            }
        }

        public Contract ContractBid //Accessor for the Contract.
        {
            set { contract = value; }
        }

        /// <summary>
        /// Requires ContractBid to be set. The returned card already carries the signals chosen by
        /// the path taken.
        /// </summary>
        public Card openingLead() //Choose an Opening Lead.
        {
            if (contract.getSuit() == BidSuit.NT)
            {
                return openingLeadNT();
            }
            else
            {
                return openingLeadSuit();
            }
        }

        /// <summary>
        /// Requires ContractBid to be set, since a null contract throws here. Any Signal list
        /// already on the card is replaced, not extended.
        /// </summary>
        public Card addSignalOpeningLead(Card c)   //Check if an OPENING LEAD has to send some SIGNAL and in which order. Return the card to be play.
        {
            if (contract.getSuit() == BidSuit.NT)
            {
                return chooseSignalNT(c);
            }
            else
            {
                return chooseSignalSuit(c);
            }
        }


        /*NOTRUMP*/
        private Card openingLeadNT() //Choose an Opening Lead in NoTrumps contract.
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            Card op = null;
            List<Suit> suit = new List<Suit>();
            Card slam = null;
            if (contract.getValueContract() == 7) //There're 2 cards (excepted As) that you can play to win a GrandSlam - Lead the highest one.
            {
                slam = level7ContractNT();
            }
            else if (contract.getValueContract() == 6) //There's 1 card (excepted As) that you can play to win a Slam - Lead the highest one.
            {
                slam = level6ContractNT();
            }
            // A non-null slam card returns before any of the signal branches below. It carries
            // only the signals level7ContractNT or level6ContractNT set on it, or none at all.
            if (slam != null)
            {
                return slam;
            }
            if (bidding.partnerHasBid()) //Partner has bid.
            {
                if (!bidding.opponentsHaveBid()) //Opponents haven't bidded. I can:
                {
                    // 1) Lead a long sequence in the longest suit partner is likely to have.
                    // 2) Lead partner's longest suit (with maximum card of his possible bid)
                    // 3) Lead long suit without bid when there's no 1) and 2)
                    // 4) Lead a singleton/void for a switch
                    // If we can't do 2) or 3), then go for 1) (it could change to 4) very easily if we desire)

                    //PARTNER --> 1)
                    op = partnerBidOpponentsDont();
                    // op is dereferenced here, so partnerBidOpponentsDont must return a card. The
                    // fresh list discards anything the helper set on it.
                    op.Signal = new List<Signalling>();
                    // Level 6 and 7 with a value-13 lead are tested first. Such a lead gets only
                    // PEncourageHigh and none of the partner-suit entries below.
                    if (contract.getValueContract() == 7 && op.Value == 13)
                    {
                        op.Signal.Add(Signalling.Attitude);
                    }
                    else if (contract.getValueContract() == 6 && op.Value == 13)
                    {
                        op.Signal.Add(Signalling.Attitude);
                    }
                    else if (pshipPSuit(suit).Contains(op.Suit))
                    {
                        if (op.Value >= MINHEADSEQUENCE)
                        {
                            op.Signal.Add(Signalling.Attitude);
                        }
                        else
                        {
                            op.Signal.Add(Signalling.Attitude);
                            op.Signal.Add(Signalling.Count);
                        }
                        op.Signal.Add(Signalling.Attitude);
                        op.Signal.Add(Signalling.Attitude);
                        op.Signal.Add(Signalling.PartnerSuit);
                    }
                    else
                    {
                        foreach(Suit s in pshipPSuit(suit))
                        {
                            // Enum.Parse builds member names from "Singleton" or "Void" plus the
                            // suit's enum name. Signalling must therefore declare both members for
                            // every Suit value, or this throws ArgumentException at run time. One
                            // pair is added for each suit that pshipPSuit returns, and none when
                            // it is empty.
                            op.Signal.Add((Signalling)Enum.Parse(typeof(Signalling), "Singleton" + s.ToString()));
                            op.Signal.Add((Signalling)Enum.Parse(typeof(Signalling), "Void" + s.ToString()));
                        }
                        if (op.Value >= MINHEADSEQUENCE)
                        {
                            op.Signal.Add(Signalling.Attitude);
                        }
                        else
                        {
                            op.Signal.Add(Signalling.Attitude);
                            op.Signal.Add(Signalling.Attitude);
                        }
                    }
                    return op;
                }
                else //Opponents have bidded, so lead something in which they haven't a fit. I can:
                {
                    // 1) Lead the longest suit partner has been bidding
                    // 2) Lead the suit in which opponents haven't bid anything
                    // 3) Lead any suit not bidded by opponents

                    //PARTNER --> 1)
                    op = partnerBidOpponentsToo();
                    op.Signal = new List<Signalling>();
                    // A lead in partner's suit after the opponents have bid adds nothing, so
                    // Signal stays an empty, non-null list.
                    if (pshipPSuit(suit).Contains(op.Suit))
                    {
                        ;
                    }
                    else if (bidding.notSuitBiddedByOpponents().Contains(op.Suit))
                    {
                        if (op.Value >= MINHEADSEQUENCE)
                        {
                            op.Signal.Add(Signalling.Attitude);
                        }
                        else
                        {
                            op.Signal.Add(Signalling.Attitude);
                            op.Signal.Add(Signalling.Attitude);
                            foreach(Suit s in pshipPSuit(suit))
                            {
                                op.Signal.Add((Signalling)Enum.Parse(typeof(Signalling), "Singleton" + s.ToString()));
                                op.Signal.Add((Signalling)Enum.Parse(typeof(Signalling), "Void" + s.ToString()));
                            }
                        }
                    }
                    else if (!bidding.notSuitBiddedByOpponents().Contains(op.Suit))
                    {
                        if (op.Value >= MINHEADSEQUENCE)
                        {
                            op.Signal.Add(Signalling.Attitude);
                        }
                        else
                        {
                            op.Signal.Add(Signalling.Attitude);
                            op.Signal.Add(Signalling.Attitude);
                            foreach (Suit s in pshipPSuit(suit))
                            {
                                op.Signal.Add((Signalling)Enum.Parse(typeof(Signalling), "Singleton" + s.ToString()));
                                op.Signal.Add((Signalling)Enum.Parse(typeof(Signalling), "Void" + s.ToString()));
                            }
                        }
                    }
                    return op;
                }
            }
            else //Partner hasn't bidded. I can:
            {
                // 1) Lead the longest of my own suits if opponents haven't bidded
                // 2) Lead the longest suit without bid otherwise

                if (!bidding.opponentsHaveBid()) //Opponents haven't bidded, lead a long suit and suggest partner to find his.
                {
                    op = partnerNoBidOpponentsNeither();
                    op.Signal = new List<Signalling>();
                    if (contract.getValueContract() == 7 && op.Value == 13)
                    {
                        op.Signal.Add(Signalling.Attitude);
                    }
                    else if (contract.getValueContract() == 6 && op.Value == 13)
                    {
                        op.Signal.Add(Signalling.Attitude);
                    }
                    else if (op.Value >= MINHEADSEQUENCE)
                    {
                        op.Signal.Add(Signalling.Attitude);
                    }
                    else
                    {
                        op.Signal.Add(Signalling.Attitude);
                        op.Signal.Add(Signalling.Attitude);
                    }
                    return op;
                }
                else //Opponents have bidded, so try to find a suit where partner has a fit.
                {
                    op = partnerNoBidOpponentsYes();
                    op.Signal = new List<Signalling>();
                    if (contract.getValueContract() == 7 && op.Value == 13)
                    {
                        op.Signal.Add(Signalling.Attitude);
                    }
                    else if (contract.getValueContract() == 6 && op.Value == 13)
                    {
                        op.Signal.Add(Signalling.Attitude);
                    }
                    else if (op.Value >= MINHEADSEQUENCE)
                    {
                        op.Signal.Add(Signalling.Attitude);
                    }
                    else
                    {
                        op.Signal.Add(Signalling.Attitude);
                        op.Signal.Add(Signalling.Attitude);
                    }
                    return op;
                }
            }
        }
        /// <summary>
        /// This gives signals only, for a card chosen elsewhere, following the same bidding cases
        /// as openingLeadNT. It never adds the Singleton or Void entries. Every branch replaces
        /// Signal, so earlier signals on the card are lost.
        /// </summary>
        public Card chooseSignalNT(Card openinglead)  //Check in order to send some SIGNAL and in which order.
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            List<Suit> suit = new List<Suit>();
            if (bidding.partnerHasBid()) //Partner has bid.
            {
                if (!bidding.opponentsHaveBid()) //Opponents haven't bidded. I can:
                {
                    openinglead.Signal = new List<Signalling>();
                    if (contract.getValueContract() == 7 && openinglead.Value == 13)
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    else if (contract.getValueContract() == 6 && openinglead.Value == 13)
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    else if (pshipPSuit(suit).Contains(openinglead.Suit))
                    {
                        //When is a PARTNER'S suit, I give him the information the lead has.
                        if (openinglead.Value >= MINHEADSEQUENCE)
                        {
                            openinglead.Signal.Add(Signalling.Attitude);
                        }
                        else //Attitude discard + compatibility discard
                        {
                            openinglead.Signal.Add(Signalling.Attitude);
                            openinglead.Signal.Add(Signalling.Attitude);
                        }
                        openinglead.Signal.Add(Signalling.Attitude);
                        openinglead.Signal.Add(Signalling.Attitude);
                        openinglead.Signal.Add(Signalling.PartnerSuit);
                    }
                    else //Not a partner's suit. I give him the information the lead has.
                    {
                        if (openinglead.Value >= MINHEADSEQUENCE)
                        {
                            openinglead.Signal.Add(Signalling.Attitude);
                        }
                        else
                        {
                            openinglead.Signal.Add(Signalling.Attitude);
                            openinglead.Signal.Add(Signalling.Attitude);
                        }
                    }
                    return openinglead;
                }
                else //Opponents have bidded.
                {
                    openinglead.Signal = new List<Signalling>();
                    if (pshipPSuit(suit).Contains(openinglead.Suit)) //When is a PARTNER'S suit, no signal is added.
                    {
                        ;
                    }
                    else if (bidding.notSuitBiddedByOpponents().Contains(openinglead.Suit))
                    {
                        if (openinglead.Value >= MINHEADSEQUENCE)
                        {
                            openinglead.Signal.Add(Signalling.Attitude);
                        }
                        else
                        {
                            openinglead.Signal.Add(Signalling.Attitude);
                            openinglead.Signal.Add(Signalling.Attitude);
                        }
                    }
                    else if (!bidding.notSuitBiddedByOpponents().Contains(openinglead.Suit))
                    {
                        if (openinglead.Value >= MINHEADSEQUENCE)
                        {
                            openinglead.Signal.Add(Signalling.Attitude);
                        }
                        else
                        {
                            openinglead.Signal.Add(Signalling.Attitude);
                            openinglead.Signal.Add(Signalling.Attitude);
                        }
                    }
                    return openinglead;
                }
            }
            else //Partner hasn't bidded.
            {
                if (!bidding.opponentsHaveBid()) //Opponents haven't bidded. I give him the information the lead has.
                {
                    openinglead.Signal = new List<Signalling>();
                    if (contract.getValueContract() == 7 && openinglead.Value == 13)
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    else if (contract.getValueContract() == 6 && openinglead.Value == 13)
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    else if (openinglead.Value >= MINHEADSEQUENCE)
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    else
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    return openinglead;
                }
                else //Opponents have bidded.
                {
                    openinglead.Signal = new List<Signalling>();
                    if (contract.getValueContract() == 7 && openinglead.Value == 13)
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    else if (contract.getValueContract() == 6 && openinglead.Value == 13)
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    else if (openinglead.Value >= MINHEADSEQUENCE)
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    else
                    {
                        openinglead.Signal.Add(Signalling.Attitude);
                        openinglead.Signal.Add(Signalling.Attitude);
                    }
                    return openinglead;
                }
            }
        }
        /// <summary>
        /// For a grand slam in no trump, the first value-14 card is led with no signals. Failing
        /// that, a value-13 card whose suit also holds 12 is led. Null means neither is held, and
        /// the normal lead choice follows.
        /// </summary>
        private Card level7ContractNT()    //Seen card.
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            List<Card> slam1 = h.checkCardByValue(14);
            if (slam1.Count != 0)
            {
                Card card = slam1.First();
                return card;
            }
            List<Card> slam2 = h.checkCardByValue(13);
            if (slam2.Count != 0)
            {
                foreach (Card c in slam2)
                {
                    if (h.hasCard(new Card(c.Suit, 12)))
                    {
                        c.Signal = new List<Signalling>() { Signalling.Attitude, Signalling.Like};
                        c.SignallingLikeSuit = c.Suit;
                        return c;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// For a small slam in no trump, a value-14 card whose suit also holds 13 is preferred,
        /// then a 13 with 12. Both are marked PSuggestDirectionLed before PEncourageHigh, with
        /// SignallingLikeSuit set to the led suit.
        /// </summary>
        private Card level6ContractNT() //Seen Card
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            List<Card> slam = h.checkCardByValue(14);
            if (slam.Count != 0)
            {
                foreach (Card c in slam)
                {
                    if (h.hasCard(new Card(c.Suit, 13)))
                    {
                        c.Signal = new List<Signalling>() { Signalling.Like, Signalling.Attitude };
                        c.SignallingLikeSuit = c.Suit;
                        return c;
                    }
                }
            }
            List<Card> slam2 = h.checkCardByValue(13);
            // slam is the value-14 list, so the 13-with-12 pairing is tried only when the hand
            // also holds some value-14 card.
            if (slam.Count != 0 && slam2.Count != 0)
            {
                foreach (Card c in slam2)
                {
                    if (h.hasCard(new Card(c.Suit, 12)))
                    {
                        c.Signal = new List<Signalling>() { Signalling.Like, Signalling.Attitude };
                        c.SignallingLikeSuit = c.Suit;
                        return c;
                    }
                }
            }
            // With two or more value-14 cards and no pairing found above, the first one is led.
            // With one or none, null lets openingLeadNT pick a normal lead.
            if (slam.Count >= 2)
            {
                return slam.First();
            }
            return null;
        }


        /// <summary>
        /// No signals are attached on this path.
        /// </summary>
        public Card openingLeadMini() //Choose an Opening Lead against a Mini Bid.
        {
            if (contract.getSuit() == BidSuit.NT)
            {
                return openingLeadMiniNT();
            }
            else
            {
                return openingLeadMiniSuit();
            }
        }
        private Card openingLeadMiniNT() //Choose an Opening Lead in NoTrumps contract.
        {
            InfoHand h = InfoHand.Instance;
            Card op = null;
            List<Card> seq;
            // A sequence whose suit holds only 3 cards in hand is dropped and the next one is
            // tried. The list is consumed, so the loop ends when it is empty.
            if (h.findAllHighCardSequencesHPNumCards(3, MINHEADSEQUENCE, false, out seq))
            {
                while (seq.Count != 0)                                  //Head Sequence:
                {
                    op = seq.First();
                    if (h.numCards(op.Suit) >= 4)                                       //Sequence with more than 3 cards and atleast 4 in hand
                    {
                        return op;
                    }
                    else
                    {
                        seq.Remove(seq.First());                                              //Remove this sequence
                    }
                }
            }
            // Suits are tried in the order longestSuitsMajorHCHPMayor gives, and the first meeting
            // all three thresholds is led.
            if (h.numHP() >= 8)                                     //Have atleast 8 HighPoints
            {
                List<Suit> sl3 = new List<Suit>(h.longestSuitsMajorHCHPMayor());  //First Last_Time
                while (sl3.Count != 0)
                {
                    if (h.numHPSuit(sl3.First()) >= 2 && h.numHonCards(sl3.First()) >= 2 && h.numCards(sl3.First()) >= 4)
                    {
                        op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4 }, sl3.First(), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                        return op;
                    }
                    else
                    {
                        sl3.Remove(sl3.First());
                    }
                }
            }
            else
            {
                // Below 8 high points, a 3-card sequence is led without the 4-card length test
                // used above.
                if (h.findHighCardSequence(3, MINHEADSEQUENCE, false, out op)) //Find more than 3 cards sequence starting at J
                {
                    return op;
                }
            }
            // Last resort, reached only when no earlier rule returned a card.
            op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 4, 2 }, h.longestSuitLessHonorsMayor(), false); //Find the longest sequence starting at 10(This time or last time), 3 or less cards always
            return op;
        }
        private Card openingLeadMiniSuit() //Choose an Opening Lead in a Suit contract.
        {
            Suit mini = Utils.bidSuitToSuit(contract.getSuit());
            InfoHand h = InfoHand.Instance;
            List<Suit> l3 = otherSuits(mini);
            Card op = null;
            // A value-14 card is led first only when its suit also holds 13; a lone 14 does not
            // qualify here.
            List<Card> slam1 = h.checkCardByValue(14);
            if (slam1.Count != 0)
            {
                foreach (Card c in slam1)
                {
                    if (h.hasCard(new Card(c.Suit, 13)))
                    {
                        return c;
                    }
                }
            }
            //Find more than 3 cards sequence
            if (h.findHighCardSequence(3, MINHEADSEQUENCE, true, out op))
            {
                return op;
            }
            //Single suits
            foreach (Suit s in l3)
            {
                // A side-suit singleton is led only with fewer than 10 high points and a trump
                // holding that can ruff. That means trump 13 with at least 3 trumps, or trump 14
                // without 13 with at least 2. For example, trump 14 and 13 with only 2 trumps
                // takes the 13 test, fails it, and leads no singleton.
                if (h.numCards(s) == 1 && h.numHP() < MINHEADSEQUENCE)
                {
                    if (h.hasCard(new Card(mini, 13))) //with 13
                    {
                        if (h.numCards(mini) >= 3)
                        {
                            op = h.getByPosition(1, s);
                            return op;
                        }
                    }
                    else if (h.hasCard(new Card(mini, 14))) //with 14
                    {
                        if (h.numCards(mini) >= 2)
                        {
                            op = h.getByPosition(1, s);
                            return op;
                        }
                    }
                }
            }
            // A trump lead needs at least 3 trumps without value 12, and either fewer than two
            // honours or exactly two honours that are the 10 and 11. A null result falls through
            // to the next rule.
            if (h.numCards(mini) >= 3 && !h.hasCard(new Card(mini, 12)))
            {
                if (h.numHonCards(mini) < 2)
                {
                    op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, mini, false);
                    if (op != null)
                    {
                        return op;
                    }
                }
                else if (h.numHonCards(mini) == 2 && h.hasCard(new Card(mini, 10)) && h.hasCard(new Card(mini, 11)))
                {
                    op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, mini, false);
                    if (op != null)
                    {
                        return op;
                    }
                }
            }
            if (h.findHighCardSequence(2, MINHEADSEQUENCE, true, out op)) //Find a sequence of 2 cards starting at J, exept in trump
            {
                return op;
            }
            op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, h.longestSuitLessHonorsMayor(), false);
            return op;
        }

        /*When partner has bidded, the opponents don't*/
        private Card partnerBidOpponentsDont()
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            Card op = null;
            List<Card> seq;
            if (h.findAllHighCardSequencesHPNumCards(3, MINHEADSEQUENCE, false, out seq))
            {
                while (seq.Count != 0)                                  //Head Sequence:
                {
                    op = seq.First();
                    if (h.numCards(op.Suit) >= 4)                                       //Sequence with more than 3 cards and atleast 4 in hand
                    {
                        return op;
                    }
                    else
                    {
                        seq.Remove(seq.First());                                              //Remove this sequence
                    }
                }
            }
            List<Suit> suit = new List<Suit>();
            // The order is: partner's suit when 2 or more cards are held there, then a strong own
            // suit with 8 or more points, then a singleton in partner's suit. A void in partner's
            // suit is never led here, since the count must be exactly 1.
            if (pshipPSuit(suit).Count != 0)                               //Partnership suit exists
            {
                // Works on a copy and drops the head on each pass until a suit qualifies or none
                // remain.
                List<Suit> sl2 = new List<Suit>(pshipPSuit(suit));
                while (sl2.Count != 0)
                {
                    if (h.numCards(sl2.First()) >= 2)                 //Has long Suit (Length>=2)
                    {
                        op = h.getByOrder(new int[] { 5, 3, 1 }, sl2.First());    //Lead Highest/Middle/Small (always signaling attitude first ace discard lowest card)
                        return op;
                    }
                    else
                    {
                        sl2.Remove(sl2.First());
                    }
                }
                if (h.numHP() >= 8)                                     //Have atleast 8 HighPoints
                {
                    List<Suit> sl3 = new List<Suit>(h.longestSuitsMajorHCHPMayor());  //First Last_Time
                    while (sl3.Count != 0)
                    {
                        if (h.numHPSuit(sl3.First()) >= 2 && h.numHonCards(sl3.First()) >= 2 && h.numCards(sl3.First()) >= 4)
                        {
                            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4 }, sl3.First(), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                            return op;
                        }
                        else
                        {
                            sl3.Remove(sl3.First());
                        }
                    }
                }
                sl2 = new List<Suit>(pshipPSuit(suit));                        //Singles or Void, maximum honorpoints
                while (sl2.Count != 0)
                {
                    if (h.numCards(sl2.First()) == 1)
                    {
                        return h.getByOrder(new int[] { 1 }, sl2.First());  //if singleton, lead it
                    }
                    else
                    {
                        sl2.Remove(sl2.First());
                    }
                }
            }
            // op.Suit is read without a null check, so this call is relied on to return a card. If
            // that suit holds no high points, the lead is chosen again with the { 2 } pattern.
            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4 }, h.longestSuitMajorHCHPMayor(), false); //Find 2th card if the longer+highpoints has atleast 2 highpoints and has 4 cards
            if (h.numHPSuit(op.Suit) > 0) 
            {
                return op;
            }
            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 2 }, h.longestSuitMajorHCHPMayor(), false); //Find 2th card if the longer+highpoints has atleast 2 highpoints and atleast 2 cards
            return op;
        }

        /*When partner has bided and opponents too*/
        private Card partnerBidOpponentsToo()
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            Card op = null;
            List<Card> seq;
            if (h.findAllHighCardSequencesHPNumCards(3, MINHEADSEQUENCE, false, out seq))
            {
                while (seq.Count != 0) //Head Sequence:
                {
                    op = seq.First();
                    // Unlike partnerBidOpponentsDont, this pass only accepts sequences in suits
                    // the opponents have not bid.
                    if (h.numCards(op.Suit) >= 4 && !bidding.oppenentsHasBidSuit(op.Suit)) //Sequence with more than 3 cards and atleast 4 in hand
                    {
                        return op;
                    }
                    else
                    {
                        seq.Remove(seq.First()); //Remove this sequence
                    }
                }
            }
            // This pass does not check the opponents' bids, so a 4-card sequence with 3 or more
            // high points can be led in their suit.
            if (h.findAllHighCardSequencesHPNumCards(4, MINHEADSEQUENCE, false, out seq))
            {
                while (seq.Count != 0)    //Head Sequence:
                {
                    op = seq.First();
                    if (h.numHPSuit(op.Suit) >= 3)       //Sequence with more than 4 cards and has 3 HighPoints
                    {
                        return op;
                    }
                    else
                    {
                        seq.Remove(seq.First()); //Remove this sequence
                    }
                }
            }
            List<Suit> suit = new List<Suit>();
            if (pshipPSuit(suit).Count != 0)                       //Partnership suit exists
            {
                List<Suit> sl2 = new List<Suit>(pshipPSuit(suit));
                while (sl2.Count != 0)                                                 //Is in partnership suit?
                {
                    if (h.numCards(sl2.First()) >= 2)
                    {
                        op = h.getByOrder(new int[] { 5, 3, 1 }, sl2.First());          //Lead Highest/Middle/Small (always signaling attitude first ace discard lowest card)
                        return op;
                    }
                    else
                    {
                        sl2.Remove(sl2.First());
                    }
                }
                if (h.numHP() >= 8)                                 //Have atleast 8 HighPoints
                {
                    List<Suit> sl3 = new List<Suit>(h.longestSuitsMajorHCHPMayor());  //First Last_Time
                    while (sl3.Count != 0)
                    {
                        // This also skips suits the opponents have bid.
                        if (!bidding.oppenentsHasBidSuit(sl3.First()) && h.numHPSuit(sl3.First()) >= 2 && h.numHonCards(sl3.First()) >= 2 && h.numCards(sl3.First()) >= 4)
                        {
                            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4, 3, 1 }, sl3.First(), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                            return op;
                        }
                        else
                        {
                            sl3.Remove(sl3.First());
                        }
                    }
                }
                sl2 = new List<Suit>(pshipPSuit(suit));     //Singles or Void, maximum honorpoints
                while (sl2.Count != 0)
                {
                    if (h.numCards(sl2.First()) == 1)
                    {
                        return h.getByOrder(new int[] { 1 }, sl2.First()); //if singleton, lead it
                    }
                    else
                    {
                        sl2.Remove(sl2.First());
                    }
                }
                // This block runs only when a partnership suit exists. It leads from the first
                // non-empty suit, in longestSuitsMajorHCHPMayor order, that the opponents have not
                // bid. If that suit has no high points, the card is chosen again with the { 2, 1 }
                // pattern.
                if(bidding.notSuitBiddedByOpponents().Count != 0)
                {
                    List<Suit> sl4 = new List<Suit>(h.longestSuitsMajorHCHPMayor());  //First Last_Time
                    while (sl4.Count != 0)
                    {
                        if(!bidding.oppenentsHasBidSuit(sl4.First()) && h.numCards(sl4.First()) != 0)
                        {
                            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4, 3, 1 }, sl4.First(), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                            if (h.numHPSuit(op.Suit) != 0)
                            {
                                return op;
                            }
                            else
                            {
                                op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 2, 1 }, sl4.First(), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                                return op;
                            }
                        }
                        else
                        {
                            sl4.Remove(sl4.First());
                        }
                    }
                }
            }
            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4 }, h.longestSuitMajorHCHPMayor(), false); //Find 2th card if the longer+highpoints has atleast 2 highpoints and has 4 cards
            if (h.numHPSuit(op.Suit) > 0)
            {
                return op;
            }
            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 2 }, h.longestSuitMajorHCHPMayor(), false); //Find 2th card if the longer+highpoints has atleast 2 highpoints and atleast 2 cards
            return op;
        }

        /*When partner hasn't bided the opponents either*/
        private Card partnerNoBidOpponentsNeither()
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            Card op = null;
            List<Card> seq;
            if (h.findAllHighCardSequencesHPNumCards(3, MINHEADSEQUENCE, false, out seq))
            {
                while (seq.Count != 0)  //Head Sequence:
                {
                    op = seq.First();
                    if (h.numCards(op.Suit) >= 4) //Sequence with more than 3 cards and atleast 4 in hand
                    {
                        return op;
                    }
                    else
                    {
                        seq.Remove(seq.First()); //Remove this sequence
                    }
                }
            }
            op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, false, new int[] { 4 }, h.longestSuitMajorHCHPMayor(), false); //Find 3th card if the longer+highpoints has atleast 2 highpoints and has 4 cards
            if (h.numHPSuit(op.Suit) > 0)
            {
                return op;
            }
            op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, false, new int[] { 2 }, h.longestSuitMajorHCHPMayor(), false); //Find 3th card if the longer+highpoints has atleast 2 highpoints and atleast 2 cards
            return op;
        }

        /*When partner hasn't bided the opponents have*/
        private Card partnerNoBidOpponentsYes()
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            Card op = null;
            List<Card> seq;
            // With exactly one suit unbid by the opponents and cards held in it, the lead comes
            // from there. With no cards in it, or with no unbid suit, control falls to the
            // sequence passes below.
            if (bidding.notSuitBiddedByOpponents().Count == 1 && h.numCards(bidding.notSuitBiddedByOpponents().First()) != 0)
            {
                op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4, 3, 1 }, bidding.notSuitBiddedByOpponents().First(), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                if (h.numHPSuit(op.Suit) != 0)
                {
                    return op;
                }
                else
                {
                    op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 2, 1 }, bidding.notSuitBiddedByOpponents().First(), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                    return op;
                }
            }
            else if (bidding.notSuitBiddedByOpponents().Count > 1)
            {
                // With several unbid suits, this uses the plain sequence search rather than the
                // high-point variant, restricted to unbid suits with 4 or more cards in hand.
                if (h.findAllHighCardSequences(3, MINHEADSEQUENCE, false, out seq))
                {
                    while (seq.Count != 0)  //Head Sequence:
                    {
                        if (h.numCards(seq.First().Suit) >= 4 && !bidding.oppenentsHasBidSuit(seq.First().Suit)) //Sequence with more than 3 cards and atleast 4 in hand
                        {
                            return seq.First();
                        }
                        else
                        {
                            seq.Remove(seq.First()); //Remove this sequence
                        }
                    }
                }
                // Otherwise the lead comes from the longest unbid suit, provided cards are held in
                // it.
                if(h.numCards(h.longestSuitMajorHCHPMayor(bidding.notSuitBiddedByOpponents())) != 0)
                {
                    op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4, 3, 1 }, h.longestSuitMajorHCHPMayor(bidding.notSuitBiddedByOpponents()), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                    if (h.numHPSuit(op.Suit) > 0)
                    {
                        return op;
                    }
                    else
                    {
                        op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 2, 1 }, h.longestSuitMajorHCHPMayor(bidding.notSuitBiddedByOpponents()), false); //Find 2th card when the longer+highpoints suit has atleast 2 highpoints, 2 honors and 4 cards
                        return op;
                    }
                }
            }

            // From here on the sequence passes ignore the opponents' bids.
            if (h.findAllHighCardSequencesHPNumCards(4, MINHEADSEQUENCE, false, out seq))
            {
                while (seq.Count != 0)    //Head Sequence:
                {
                    op = seq.First();
                    if (h.numHPSuit(op.Suit) >= 3)       //Sequence with more than 4 cards and has 3 HighPoints
                    {
                        return op;
                    }
                    else
                    {
                        seq.Remove(seq.First()); //Remove this sequence
                    }
                }
            }
            if (h.findAllHighCardSequences(3, MINHEADSEQUENCE, false, out seq))
            {
                while (seq.Count != 0)  //Head Sequence:
                {
                    op = seq.First();
                    if (h.numCards(op.Suit) >= 4) //Sequence with more than 3 cards and atleast 4 in hand
                    {
                        return op;
                    }
                    else
                    {
                        seq.Remove(seq.First()); //Remove this sequence
                    }
                }
            }
            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 4 }, h.longestSuitMajorHCHPMayor(), false); //Find 2th card if the longer+highpoints has atleast 2 highpoints and has 4 cards
            if (h.numHPSuit(op.Suit) > 0)
            {
                return op;
            }
            op = h.getHighSequenceOrPosition(2, MINHEADSEQUENCE, false, new int[] { 2 }, h.longestSuitMajorHCHPMayor(), false); //Find 2th card if the longer+highpoints has atleast 2 highpoints and atleast 2 cards
            return op;
        }

        /**********************************************************
         **********************SUIT METHODS************************
         **********************************************************/
        private Card openingLeadSuit() //Choose an Opening Lead in Suit contract.
        {
            Card op = null;
            if (contract.getValueContract() == 7)
            {
                op = level7Contract(Utils.bidSuitToSuit(contract.getSuit()));
            }
            else if (contract.getValueContract() == 6)
            {
                op = level6Contract(Utils.bidSuitToSuit(contract.getSuit()));
            }
            else
            {
                op = level5OrLessContract(Utils.bidSuitToSuit(contract.getSuit()));
            }
            // chooseSignalSuit dereferences op and replaces its Signal list, so each level method
            // must return a card. Any signals it set are discarded.
            return chooseSignalSuit(op);
        }
        public Card chooseSignalSuit(Card openinglead)
        {
            List<Suit> suit = new List<Suit>();
            openinglead.Signal = new List<Signalling>();
            // As in no trump, a value-13 lead at level 6 or 7 gets only PEncourageHigh.
            if (contract.getValueContract() == 7 && openinglead.Value == 13)
            {
                openinglead.Signal.Add(Signalling.Attitude);
            }
            else if (contract.getValueContract() == 6 && openinglead.Value == 13)
            {
                openinglead.Signal.Add(Signalling.Attitude);
            }
            else if (pshipPSuit(suit).Contains(openinglead.Suit))
            {
                if (openinglead.Value >= MINHEADSEQUENCE)
                {
                    openinglead.Signal.Add(Signalling.Attitude);
                }
                else
                {
                    openinglead.Signal.Add(Signalling.Attitude);
                    openinglead.Signal.Add(Signalling.Count);
                }
                openinglead.Signal.Add(Signalling.Attitude);
                openinglead.Signal.Add(Signalling.Attitude);
                openinglead.Signal.Add(Signalling.PartnerSuit);
            }
            else
            {
                // When the lead is outside partner's suit, the Singleton and Void entries come
                // before the attitude entries. None are added when pshipPSuit is empty.
                foreach (Suit s in pshipPSuit(suit))
                {
                    openinglead.Signal.Add((Signalling)Enum.Parse(typeof(Signalling), "Singleton" + s.ToString()));
                    openinglead.Signal.Add((Signalling)Enum.Parse(typeof(Signalling), "Void" + s.ToString()));
                }
                if (openinglead.Value >= MINHEADSEQUENCE)
                {
                    openinglead.Signal.Add(Signalling.Attitude);
                }
                else
                {
                    openinglead.Signal.Add(Signalling.Attitude);
                    openinglead.Signal.Add(Signalling.Count);
                }
            }
            return openinglead;
        }
        private Card level7Contract(Suit trumpSuit) //Choose an Opening Lead in a Suit contract in a Grand Slam.
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            // l3 holds the side suits; trumps are excluded.
            List<Suit> l3 = otherSuits(trumpSuit);
            Card op = null;
            List<Card> slam1 = h.checkCardByValue(14);
            // In a grand slam, any value-14 card is led at once, and the first one found is used.
            if (slam1.Count != 0)
            {
                return slam1.First();
            }
            //Find more than 3 cards sequence
            if (h.findHighCardSequence(3, MINHEADSEQUENCE, true, out op))
            {
                return op;
            }
            List<Suit> suit = new List<Suit>();
            if (pshipPSuit(suit).Count != 0)
            {
                List<Suit> sl2 = new List<Suit>(pshipPSuit(suit));
                while (sl2.Count != 0)
                {
                    if (h.numCards(sl2.First()) >= 2)                 //Has long Suit (Length>=2)
                    {
                        op = h.getByOrder(new int[] { 5, 3, 1 }, sl2.First());    //Lead Highest/Middle/Small (always signaling attitude first ace discard lowest card)
                        return op;
                    }
                    else
                    {
                        sl2.Remove(sl2.First());
                    }
                }
                sl2 = new List<Suit>(pshipPSuit(suit));
                while (sl2.Count != 0)                    //Singles or Void, maximum honorpoints
                {
                    if (h.numCards(sl2.First()) == 1)
                    {
                        return h.getByOrder(new int[] { 1 }, sl2.First());  //if singleton, lead it
                    }
                    else
                    {
                        sl2.Remove(sl2.First());
                    }
                }
            }
            //Single suits
            foreach (Suit s in l3)
            {
                // Any side-suit singleton is led here, whatever the trump holding, unlike the
                // level 5 rule.
                if (h.numCards(s) == 1)
                {
                    return h.getByPosition(1, s);
                }
            }
            op = null;
            //Trump lead - length
            if (h.numCards(trumpSuit) >= 2)
            {
                op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, trumpSuit, false);
                if (op != null)
                {
                    return op;
                }
            }
            //length and high points
            return h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, h.longestSuitLessHonorsMayor(), false);
        }
        private Card level6Contract(Suit trumpSuit) //Choose an Opening Lead in a Suit contract in a Slam.
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            List<Suit> l3 = otherSuits(trumpSuit);
            Card op = null;
            List<Card> slam = h.checkCardByValue(14);
            if (slam.Count != 0)
            {
                foreach (Card c in slam)
                {
                    if (h.hasCard(new Card(c.Suit, 13)))
                    {
                        return c;
                    }
                }
            }
            // When hasWinnerTrick holds for trumps, the first value-14 card is led even without 13
            // beside it.
            if (h.hasWinnerTrick(trumpSuit) && slam.Count != 0)
            {
                return slam.First();
            }
            //Find more than 3 cards sequence
            if (h.findHighCardSequence(3, MINHEADSEQUENCE, true, out op))
            {
                return op;
            }
            List<Suit> suit = new List<Suit>();
            if (pshipPSuit(suit).Count != 0)
            {
                List<Suit> sl2 = new List<Suit>(pshipPSuit(suit));
                while (sl2.Count != 0)
                {
                    if (h.numCards(sl2.First()) >= 2)                 //Has long Suit (Length>=2)
                    {
                        op = h.getByOrder(new int[] { 5, 3, 1 }, sl2.First());    //Lead Highest/Middle/Small (always signaling attitude first ace discard lowest card)
                        return op;
                    }
                    else
                    {
                        sl2.Remove(sl2.First());
                    }
                }
                sl2 = new List<Suit>(pshipPSuit(suit));
                while (sl2.Count != 0)                 //Singles or Void, maximum honorpoints
                {
                    if (h.numCards(sl2.First()) == 1)
                    {
                        return h.getByOrder(new int[] { 1 }, sl2.First());  //if singleton, lead it
                    }
                    else
                    {
                        sl2.Remove(sl2.First());
                    }
                }
            }
            //Single suits
            foreach (Suit s in l3)
            {
                if (h.numCards(s) == 1)
                {
                    return h.getByPosition(1, s);
                }
            }
            //Find a 2 cards sequence (not trump)
            if (h.findHighCardSequence(2, MINHEADSEQUENCE, true, out op))
            {
                return op;
            }
            op = null;
            //Trump lead - length
            if (h.numCards(trumpSuit) >= 2 && !h.hasCard(new Card(trumpSuit, 13)) && !h.hasCard(new Card(trumpSuit, 12)))
            {
                op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, trumpSuit, false);
                if (op != null)
                {
                    return op;
                }
            }
            //length and high points
            return h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, h.longestSuitLessHonorsMayor(), false);
        }
        /// <summary>
        /// Chooses a lead against a suit contract at level 5 or lower.
        /// </summary>
        private Card level5OrLessContract(Suit trumpSuit)
        {
            InfoHand h = InfoHand.Instance;
            InfoBidding bidding = InfoBidding.Instance;
            List<Suit> l3 = otherSuits(trumpSuit);
            Card op = null;
            List<Card> slam = h.checkCardByValue(14);
            if (slam.Count != 0)
            {
                foreach (Card c in slam)
                {
                    if (h.hasCard(new Card(c.Suit, 13)))
                    {
                        return c;
                    }
                }
            }
            //Find more than 3 cards sequence
            if (h.findHighCardSequence(3, MINHEADSEQUENCE, true, out op))
            {
                return op;
            }
            //SINGLE
            foreach (Suit s in l3)    //Single suits
            {
                // This is the same singleton rule as openingLeadMiniSuit: fewer than 10 high
                // points plus a trump holding that can ruff.
                if (h.numCards(s) == 1 && h.numHP() < MINHEADSEQUENCE)
                {
                    if (h.hasCard(new Card(trumpSuit, 13))) //with 13
                    {
                        if (h.numCards(trumpSuit) >= 3)
                        {
                            return h.getByPosition(1, s);
                        }
                    }
                    else if (h.hasCard(new Card(trumpSuit, 14))) //with 14
                    {
                        if (h.numCards(trumpSuit) >= 2)
                        {
                            return h.getByPosition(1, s);
                        }
                    }
                }
            }
            op = null;
            // l2Copy keeps the full list of suits the opponents have not bid, and l1 collects the
            // suits already tried.
            List<Suit> l2 = new List<Suit>(bidding.notSuitBiddedByOpponents());
            List<Suit> l2Copy = new List<Suit>(l2);
            List<Suit> l1 = new List<Suit>();
            // Each suit in l2 is tried at most once, because each pass records the chosen suit in
            // l1 and rebuilds l2 from l2Copy without it. The loop ends only because
            // longestSuitLessHonorsMayor returns a member of the list it is given.
            while (l2.Count != 0)
            {
                if (h.numCards(l2.First()) != 0 && !h.hasCard(new Card(h.longestSuitLessHonorsMayor(l2), 14)))
                {
                    // A suit holding value 14 is skipped above. Otherwise the suit is led unless
                    // it holds both 13 and 11. For example, 13-11-x is passed over, while 13-x-x
                    // is led.
                    if (!h.hasCard(new Card(h.longestSuitLessHonorsMayor(l2), 13)) || !h.hasCard(new Card(h.longestSuitLessHonorsMayor(l2), 11)))
                    {
                        op = h.getByOrder(new int[] { 5, 3, 1 }, h.longestSuitLessHonorsMayor(l2));
                        if (op != null)
                        {
                            return op;
                        }
                    }
                }
                l1.Add(h.longestSuitLessHonorsMayor(l2));
                l2 = l2Copy.Except(l1).ToList();
            }
            // This is the same trump-lead test as openingLeadMiniSuit.
            if (h.numCards(trumpSuit) >= 3 && !h.hasCard(new Card(trumpSuit, 12)))
            {
                if (h.numHonCards(trumpSuit) < 2)
                {
                    op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, trumpSuit, false);
                    if (op != null)
                    {
                        return op;
                    }
                }
                else if (h.numHonCards(trumpSuit) == 2 && h.hasCard(new Card(trumpSuit, 10)) && h.hasCard(new Card(trumpSuit, 11)))
                {
                    op = h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, trumpSuit, false);
                    if (op != null)
                    {
                        return op;
                    }
                }
            }
            //Find a 2 cards sequence (not trump)
            if (h.findHighCardSequence(2, MINHEADSEQUENCE, true, out op))
            {
                return op;
            }
            return h.getHighSequenceOrPosition(3, MINHEADSEQUENCE, true, new int[] { 5, 3, 1 }, h.longestSuitLessHonorsMayor(), false);
        }
        /// <summary>
        /// Returns every Suit enum value except the given one, in enum order.
        /// </summary>
        private List<Suit> otherSuits(Suit suit)
        {
            List<Suit> sl1 = new List<Suit>();
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (suit != s)
                {
                    sl1.Add(s);
                }
            }
            return sl1;
        }
        /// <summary>
        /// Returns empty when partner has not bid. Only suits in the given list are examined.
        /// </summary>
        private List<Suit> partnershipSuit(List<Suit> suit)
        {
            List<Suit> l = new List<Suit>();
            if (!InfoBidding.Instance.partnerHasBid())
            {
                return new List<Suit>();
            }
            int maximo = 0;
            foreach (Suit s1 in suit)
            {
                int aux = InfoBidding.Instance.partnerNumCards(s1) + InfoHand.Instance.numCards(s1);
                if (aux > maximo)
                {
                    maximo = aux;
                }
            }
            foreach (Suit s in suit)
            {
                if (InfoBidding.Instance.partnerNumCards(s) + InfoHand.Instance.numCards(s) == maximo)
                {
                    l.Add(s);
                }
            }
            return l;
        }
        /// <summary>
        /// The argument is not used, and all Suit values are scanned. The result is the suits
        /// partner has bid whose estimated length equals the maximum, so ties give several. If
        /// every estimate is 0, any suit partner has bid matches.
        /// </summary>
        private List<Suit> partnerSuit(List<Suit> suit)
        {
            List<Suit> sl2 = new List<Suit>();
            if (!InfoBidding.Instance.partnerHasBid())
            {
                return new List<Suit>();
            }
            int maximo = 0;
            foreach (Suit s2 in Enum.GetValues(typeof(Suit)))
            {
                int aux = InfoBidding.Instance.partnerNumCards(s2);
                if (aux > maximo)
                {
                    maximo = aux;
                }
            }
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (InfoBidding.Instance.partnerNumCards(s) == maximo && InfoBidding.Instance.partnerHasBid(s))
                {
                    sl2.Add(s);
                }
            }
            return sl2;
        }
        private List<Suit> pshipPSuit(List<Suit> suit) //Returns the partnership suit if partner has bid or the partner's suit. If isn't a free partnership or has bid, return an empty list.
        {
            // One partner suit is returned as it stands, and several tied suits go to
            // partnershipSuit. Each call to partnerSuit queries InfoBidding afresh.
            if (partnerSuit(suit).Count != 0)
            {
                if(partnerSuit(suit).Count > 1)
                {
                    return partnershipSuit(partnerSuit(suit));
                }
                else
                {
                    return partnerSuit(suit);
                }
            }
            return new List<Suit>();
        }
        private bool dummySuit(out Suit suit) //Returns the dummy's suit if dummy has bid or the partner's suit. If isn't a free partnership or has bid, return false.
        {
            Suit s1 = 0;
            suit = 0;
            if (!InfoBidding.Instance.dummyHasBid())
            {
                return false;
            }
            int maximo = 0;
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                int aux = InfoHand.Instance.numCards(s) + InfoBidding.Instance.partnerNumCards(s);
                if (aux > maximo)
                {
                    maximo = aux;
                    s1 = s;
                }
                suit = s1;
                return true;
            }
            return true;
        }
    }
}
