/*
 * Builds one seat's knowledge for a bridge auction and keeps it current as bids are made. The
 * constructor works out fixed facts from the hand: honor points, suit lengths, shape classes,
 * losers, controls and stoppers. Each turn the caller then runs two passes.
 * updateDynamicKnowledgeBeforeKAP reads the shared list of calls to find the latest bids of this
 * seat, partner and opponents, the seat's role, forcing status, and the public and private fitted
 * suits. updateDynamicKnowledgeAfterKAP combines the hand with partner's knowledge from a
 * KAPManager to get team ranges, total points, Blackwood counts and whether to double. Most steps
 * read fields that an earlier step set, so the order of calls in both passes matters.
 */
using System;
using System.Linq;
using ZentaRa.Model;
using System.Collections.Generic;
using ZentaRa.Utilities;
using ZentaRa.Bidding.DeduceEngine;

namespace ZentaRa.Bidding.ExtendedModel
{
    /// <summary>
    /// Stores the knoledges about the hand of a player before Bid call and after Bid call.
    /// </summary>
    public class BidKnowledge
    {
        #region attributes
        //*********************************************
        //
        //          STATIC KNOWLEDGES
        //
        //**********************************************
        //Value or Honor Points HP
        private int ownHonorPoints = -1;
        //Distribution Points
        private int ownDistributionPoints = -1;
        //Loser hands
        private int loserHands = -1;
        /// <summary>
        /// Compass seat of this player. setVulnerability reads it, updateCanDouble finds the
        /// neighbouring seats from it, and updateBiddingMode only adjusts points for seat S.
        /// </summary>
        private Position position;
        /// <summary>
        /// This seat's index in the bidding order. Lookups pass it to Utils.relativePosition
        /// together with a call's index to tell which seat made each entry of allPlayedBidCards.
        /// </summary>
        private int positionOrder;
        /// <summary>
        /// True when this seat's side is vulnerable; only setVulnerability writes it.
        /// </summary>
        private bool vulnerability;
        /// <summary>
        /// Vulnerability of this side against the other (All, We, They or none), as chosen in
        /// setVulnerability.
        /// </summary>
        private VulnerabilityCompared vulnerabilityCompared;
        /// <summary>
        /// Sum of numSuitKPoints over all suits, set by calculateOwnKPoints.
        /// </summary>
        private int ownKPoints;
        /// <summary>
        /// Honor points per suit: each card whose Value is above 10 adds Value minus 10.
        /// </summary>
        private Dictionary<Suit, int> numSuitHonorPoints;
        //k points
        private Dictionary<Suit, int> numSuitKPoints;
        /// <summary>
        /// The cards held, as given to the constructor; all static facts are derived from this list
        /// there.
        /// </summary>
        private List<Card> hand;
        /// <summary>
        /// True when at least one suit has no cards.
        /// </summary>
        private bool isVoid;
        /// <summary>
        /// True when at least one suit has exactly one card.
        /// </summary>
        private bool isSingleton;
        //Number of cards for each suit in a hand.
        private Dictionary<Suit, int> numSuitCards;
        //The suit for which the player has more cards.
        private Suit ownLongSuit;
        //Number of cards in the long suit in a hand.
        private int cardsLongSuit;
        //Number of cards in the two longs suits in a hand.
        private int cardsTwoLongsSuits;
        /// <summary>
        /// Coarse shape class (Balanced, Tricolor, Monocolor or Bicolor) set by
        /// calculateDistributionHand.
        /// </summary>
        private HandDistribution handDistribution;
        /// <summary>
        /// Finer shape class from calculateHandDistributionPrecision, or unknown when no listed
        /// pattern matches.
        /// </summary>
        private HandDistributionPrecised handDistributionPrecised;
        //number of honor cards in the longest suit
        private int honorCardsLongSuit;
        /// <summary>
        /// Per suit, the count of cards with Value 10 or more.
        /// </summary>
        private Dictionary<Suit, int> numSuitHonorCards;
        /// <summary>
        /// Count of cards in any suit whose Value equals Constants.VALUE_A_CARD.
        /// </summary>
        private int numAces;
        /// <summary>
        /// Count of cards in any suit whose Value equals Constants.VALUE_K_CARD.
        /// </summary>
        private int numKings;
        /// <summary>
        /// Per-suit flags indexed by (int)Suit and filled from hasControl.
        /// </summary>
        private KnowStatus[] controlSuit;
        /// <summary>
        /// Per-suit flags indexed by (int)Suit and filled from hasStopper, for this hand only.
        /// </summary>
        private KnowStatus[] stopperSuit;
        /// <summary>
        /// Stoppers held by this seat or by partner, rebuilt on each After pass from hasStopper and
        /// partner's knowledge.
        /// </summary>
        private KnowStatus[] stopperSuitTeam;
        /// <summary>
        /// Per-suit flags that are yes when the suit is void or holds the ace.
        /// </summary>
        private KnowStatus[] firstControlSuit;

        //************************************************
        //
        //          DYNAMIC KNOWLEDGES
        //
        //************************************************

        private int turn;
        /// <summary>
        /// Range of the pair's combined honor points: own points added to both ends of partner's
        /// known range.
        /// </summary>
        private Range teamHonorPoints;
        //honor and distribution points of the hand
        private int hdp;
        /// <summary>
        /// Honor points this seat has promised. Each After pass passes it through limitRange with
        /// the promise of this seat's latest bid.
        /// </summary>
        private Range hpPromised;
        /// <summary>
        /// Range of the pair's honor-and-distribution points: hdp plus partner's promised range.
        /// </summary>
        private Range teamHDP;
        /// <summary>
        /// Range of aces held by the pair: own count plus partner's known minimum and maximum.
        /// </summary>
        private Range pairNumAces;
        /// <summary>
        /// Per suit, the range of the pair's combined length. It starts at own length and is
        /// rebuilt from partner's range on each After pass.
        /// </summary>
        private Dictionary<Suit, Range> numSuitCardsTeam;
        /// <summary>
        /// Per suit, the range of partner's length, copied from partner's knowledge on each After
        /// pass.
        /// </summary>
        private Dictionary<Suit, Range> numSuitCardsPartner;
        /// <summary>
        /// Shared list of every call so far in bidding order. The position of each entry identifies
        /// the seat that made it.
        /// </summary>
        private List<BidCard> allPlayedBidCards;
        /// <summary>
        /// This seat's role relative to the opening bid; see updateRolePlayer.
        /// </summary>
        private RolePlayer rolePlayer;
        /// <summary>
        /// This seat's most recent call of any kind, or the previous value if it has not called.
        /// </summary>
        private BidCard lastBidCardMe;
        /// <summary>
        /// Partner's most recent call, including passes and other special calls.
        /// </summary>
        private BidCard lastBidCardPartner;
        /// <summary>
        /// Most recent call by either opponent.
        /// </summary>
        private BidCard lastBidCardOponent;
        /// <summary>
        /// Calls made by this seat; isFittedSuit searches it for a suit both partners have named.
        /// </summary>
        private List<BidCard> allBidCardsMe;
        /// <summary>
        /// Calls made by partner, used by isFittedSuit in the same way.
        /// </summary>
        private List<BidCard> allBidCardsPartner;
        /// <summary>
        /// True when partner's last bid forces this seat to bid; set by updateForcing.
        /// </summary>
        private bool forcing;
        /// <summary>
        /// Set true by updateForcingGame when either partner's or this seat's last bid forces to
        /// game. No shown code sets it back to false.
        /// </summary>
        private bool forcingGame;
        /// <summary>
        /// Partner's first call that is not a special pass.
        /// </summary>
        private BidCard firstBidCardPartner;
        /// <summary>
        /// Suits whose guaranteed team length reached the fit threshold. Suits are added and never
        /// removed.
        /// </summary>
        private List<Suit> fittedSuits;
        /// <summary>
        /// Fit agreed from public information, or NT when there is none. It changes only when
        /// calculatePublicFittedSuit saves.
        /// </summary>
        private BidSuit fittedSuit;
        /// <summary>
        /// Fit worked out from this hand's real lengths plus partner's shown lengths; updateHDP
        /// reads it.
        /// </summary>
        private BidSuit fittedSuitPrivate;
        /// <summary>
        /// The opponents' fit, worked out from their shown lengths; NT when they have none.
        /// </summary>
        private BidSuit fittedSuitOponent;
        /// <summary>
        /// Three rows indexed by PublicNumType: the minimum length this seat has shown (ME),
        /// partner's shown minimum (PARTNER), and the turn on which each suit first became fitted
        /// (ROUND). The columns are (int)Suit.
        /// </summary>
        private int[,] publicNumSuitCards;
        /// <summary>
        /// Same layout for the opponents. The right opponent's promises go in the ME row and the
        /// left opponent's in the PARTNER row.
        /// </summary>
        private int[,] publicNumSuitCardsOponent;
        /// <summary>
        /// Aces the pair is counted as holding for Blackwood, including the trump king under the
        /// CVoidwood preference.
        /// </summary>
        private int numAcesBlackwoodTeam;
        /// <summary>
        /// Kings the pair is counted as holding for Blackwood, excluding a trump king already
        /// counted as an ace.
        /// </summary>
        private int numKingsBlackwoodTeam;
        /// <summary>
        /// Partner's known cards in the fitted suit; empty when there is no fit.
        /// </summary>
        private List<Card> cardsFittedSuitPartner;
        /// <summary>
        /// Result of updateCanDouble on the latest After pass.
        /// </summary>
        private bool canDouble;
        #endregion

        #region constructor
        /// <summary>
        /// The order of these steps matters. position must be set before setVulnerability reads it.
        /// The static facts must exist before initializeDynamicKnowledge seeds the team ranges from
        /// numSuitCards. The bid list is stored as given, so calls added to that same list later
        /// are seen by the update methods.
        /// </summary>
        public BidKnowledge(List<Card> hand, Position position, Vulnerability vulnerability, int positionOrder,
            List<BidCard> allPlayedBidCards)
        {
            this.position = position;
            this.positionOrder = positionOrder;
            this.hand = hand;
            setVulnerability(vulnerability);
            this.allPlayedBidCards = allPlayedBidCards;
            //calculate the sattic knowledges
            calculateStaticKnowledge(hand);
            //initulize the dynamic knowledges 
            initializeDynamicKnowledge();
        }
        #endregion

        #region methodes
        /// <summary>
        /// Maps the deal's vulnerability to this seat and returns whether this side is vulnerable.
        /// Example: Vulnerability.NS for seat E matches none of the vulnerable branches, falls to
        /// the last line, and gets They with vulnerability left at false. The same value for seat N
        /// gives true and We.
        /// </summary>
        private bool setVulnerability(Vulnerability v)
        {
            // Both sides vulnerable: this seat's side is vulnerable as well.
            if (v == Vulnerability.All)
            {
                vulnerability = true;
                VulnerabilityCompared = VulnerabilityCompared.All;
                return true;
            }
            else
            {
                if (v == Vulnerability.NS)
                {
                    // Only the side named by the vulnerability is vulnerable; the other side sees
                    // They.
                    if ((position == Position.N) || (position == Position.S))
                    {
                        vulnerability = true;

                        if (v == Vulnerability.All)
                        {
                            VulnerabilityCompared = VulnerabilityCompared.All;
                        }
                        else
                        {
                            VulnerabilityCompared = VulnerabilityCompared.We;
                        }

                        return true;
                    }
                }
                else
                {
                    if (v == Vulnerability.EW)
                    {
                        if ((position == Position.E) || (position == Position.W))
                        {
                            vulnerability = true;

                            if (v == Vulnerability.All)
                            {
                                VulnerabilityCompared = VulnerabilityCompared.All;
                            }
                            else
                            {
                                VulnerabilityCompared = VulnerabilityCompared.We;
                            }

                            return true;
                        }

                    }
                    else
                    {
                        // Neither side is vulnerable.
                        if (v == Vulnerability.None)
                        {
                            vulnerability = false;
                            VulnerabilityCompared = VulnerabilityCompared.none;
                            return false;
                        }
                    }
                }

            }
            // Reached when only the other side is vulnerable.
            VulnerabilityCompared = VulnerabilityCompared.They;
            return false;
        }

        /// <summary>
        /// The order of calls carries dependencies. ownHonorPoints sums numSuitHonorPoints. The
        /// shape, loser, long-suit, void, singleton, distribution-point, control and stopper steps
        /// all read numSuitCards. cardsLongSuit, cardsTwoLongsSuits and honorCardsLongSuit need
        /// ownLongSuit, and cardsTwoLongsSuits also adds cardsLongSuit. Moving a step above one it
        /// reads would make it use an unset dictionary or a default field.
        /// </summary>
        private void calculateStaticKnowledge(List<Card> hand)
        {
            //numSuitHonorPoints
            calculateNumSuitHonorPoints(hand);
            //ownHonorPoints
            calculateOwnHonorPoints();
            //numSuitCards
            calculateNumSuitCards(hand);
            //numSuitKpoints
            calculateNumSuitKPoints(hand);
            //ownKPoints
            calculateOwnKPoints();
            //calculateDistributionHand
            calculateDistributionHand(hand);
            //caluclateLoserHands
            calculateLoserHands(hand);
            //calculateOwnLongSuit
            calculateOwnLongSuit();
            //calculateCardsLongSuit
            calculateCardsLongSuit();
            //calculateCardsTwoLongsSuits
            calculateCardsTwoLongsSuits();
            //calculateIsVoid
            calculateIsVoid();
            //calculateIsSingleton
            calculateIsSingleton();
            //calculateHandDistributionPrecision
            calculateHandDistributionPrecision();
            //calculateOwnDistributionPoints
            calculateOwnDistributionPoints();
            //calculateNumSuitHonorCards
            calculateNumSuitHonorCards();
            //calculateNumAces
            calculateNumAces();
            //calculateNumKings
            calculateNumKings();
            //calculateHonorCardsLongSuit
            calculateHonorCardsLongSuit();
            //calculate control suits
            calculateControlSuit();
            //calculateStopperSuit
            calculateStopperSuit();
            //calculateFirstControlSuit
            calculateFirstControlSuit();
        }
        //ownDistributionPoints
        private int calculateOwnDistributionPoints()
        {
            // Short suits score points: void 3, singleton 2, doubleton 1, longer suits 0. Example:
            // 6-5-2-0 scores 3 for the void plus 1 for the doubleton, 4 in all; 4-3-3-3 scores 0.
            int ownDistributionPoints = 0;
            foreach (KeyValuePair<Suit, int> entry in numSuitCards)
            {
                // Same value as entry.Value: the suit's length.
                switch ( numSuitCards[entry.Key])
                {
                    case 0:
                        {
                          ownDistributionPoints += 3; 
                          break;
                        }
                    case 1:
                        {
                           ownDistributionPoints += 2; 
                           break;
                        }
                    case 2:
                        {
                          ownDistributionPoints += 1; 
                          break;
                        }
                    default:
                        break;
                }
            }
            // This local hides the field, so the assignment here is what stores the result.
            return this.ownDistributionPoints = ownDistributionPoints;
        }

        /// <summary>
        /// Tests the patterns in a fixed order and keeps the first match, so earlier classes win
        /// where patterns overlap. Example 6-4-2-1: it is not balanced, not a listed 6- or 7-card
        /// shape, not 8+, not 7-4, and its long suit is not 5, so it reaches isBicolor_10 (6 + 4 =
        /// 10). 6-6-1-0 fails every test and is unknown.
        /// </summary>
        private HandDistributionPrecised calculateHandDistributionPrecision()
        {
            if (isBalanced_4())
            {
                handDistributionPrecised = HandDistributionPrecised.Balanced_4;
            }
            else
            {
                if (isBalanced_5())
                {
                    handDistributionPrecised = HandDistributionPrecised.Balanced_5;
                }
                else
                {
                    if (isMonocolor_6())
                    {
                        handDistributionPrecised = HandDistributionPrecised.Monocolor_6;
                    }
                    else
                    {
                        if (isMonocolor_7())
                        {
                            handDistributionPrecised = HandDistributionPrecised.Monocolor_7;
                        }
                        else
                        {
                            if (isMonocolor_8())
                            {
                                handDistributionPrecised = HandDistributionPrecised.Monocolor_8;
                            }
                            else
                            {
                                if (isBicolor_74())
                                {
                                    handDistributionPrecised = HandDistributionPrecised.Bicolor_74;
                                }
                                else
                                {
                                    if (isBicolor_9())
                                    {
                                        handDistributionPrecised = HandDistributionPrecised.Bicolor_9;
                                    }
                                    else
                                    {
                                        if (isBicolor_10())
                                        {
                                            handDistributionPrecised = HandDistributionPrecised.Bicolor_10;
                                        }
                                        else
                                        {
                                            if (isBicolor_11())
                                            {
                                                handDistributionPrecised = HandDistributionPrecised.Bicolor_11;
                                            }
                                            else
                                            {
                                                if (isTricolor_4())
                                                {
                                                    handDistributionPrecised = HandDistributionPrecised.Tricolor_4;
                                                }
                                                else
                                                {
                                                    if (isTricolor_5())
                                                    {
                                                        handDistributionPrecised = HandDistributionPrecised.Tricolor_5;
                                                    }
                                                    else
                                                    {
                                                        handDistributionPrecised = HandDistributionPrecised.unknown;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return handDistributionPrecised;
        }

        /// <summary>
        /// Matches 4-3-3-3 or 4-4-3-2 in any suit order, through isDistribution.
        /// </summary>
        private bool isBalanced_4()
        {
            List<List<int>> distributions =
                new List<List<int>>();
            distributions.Add(new List<int> { 4, 3, 3, 3 });
            distributions.Add(new List<int> { 4, 4, 3, 2 });
            return isDistribution(distributions);
        }

        /// <summary>
        /// Matches only 5-3-3-2.
        /// </summary>
        private bool isBalanced_5()
        {
            List<List<int>> distributions =
               new List<List<int>>();
            distributions.Add(new List<int> { 5, 3, 3, 2 });
            return isDistribution(distributions);
        }

        /// <summary>
        /// A 6-card suit with 3-2-2 or 3-3-1 outside; 6-4 shapes fall through to the bicolor tests.
        /// </summary>
        private bool isMonocolor_6()
        {
            List<List<int>> distributions =
                new List<List<int>>();
            distributions.Add(new List<int> { 6, 3, 2, 2 });
            distributions.Add(new List<int> { 6, 3, 3, 1 });
            return isDistribution(distributions);
        }

        /// <summary>
        /// A 7-card suit with 2-2-2, 3-2-1 or 3-3-0 outside; 7-4 shapes are left for isBicolor_74.
        /// </summary>
        private bool isMonocolor_7()
        {
            List<List<int>> distributions =
               new List<List<int>>();
            distributions.Add(new List<int> { 7, 2, 2, 2 });
            distributions.Add(new List<int> { 7, 3, 2, 1 });
            distributions.Add(new List<int> { 7, 3, 3, 0 });
            return isDistribution(distributions);
        }

        /// <summary>
        /// getLongSuits returns every suit tied for most cards, and First takes the earliest in S,
        /// H, D, C order. That suit must hold 8 or more and each of the other three 3 or fewer.
        /// Example: 8-3-1-1 passes; 8-4-1-0 fails on the 4 and later matches isBicolor_74.
        /// </summary>
        private bool isMonocolor_8()
        {
            List<Suit> suits = new List<Suit> { Suit.S, Suit.H, Suit.D, Suit.C };
            List<Suit> suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] >= 8))
            {
                return false;
            }
            //the other three suits must have 3 or fewer
            suits.Remove(suitsLongs.First());
            foreach (Suit suit in suits)
            {
                if (numSuitCards[suit] > 3)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes suits longest first. The longest must be exactly 5, the next exactly 4, and the
        /// longer of the last two at most 3. Example: 5-4-3-1 and 5-4-2-2 pass. 5-4-4-0 fails at
        /// the third step and is left for isTricolor_5. When lengths tie, removing the first tied
        /// suit leaves its twin as the next longest.
        /// </summary>
        private bool isBicolor_9()
        {
            List<Suit> suits = new List<Suit> { Suit.S, Suit.H, Suit.D, Suit.C };
            List<Suit> suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] == 5))
            {
                return false;
            }
            //another has four
            suits.Remove(suitsLongs.First());
            suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] == 4))
            {
                return false;
            }
             //and the two suits more short 3 or fewer
            suits.Remove(suitsLongs.First());
            suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] <= 3))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The longest suit must have at least 4 cards and the next at least 4, with the two adding
        /// to exactly 10, so 6-4 or 5-5. Example: 5-5-2-1 takes one 5, then the tied 5 equals 10 -
        /// 5, so it passes. 4-4-4-1 fails because 4 is not 10 - 4.
        /// </summary>
        private bool isBicolor_10()
        {
            List<Suit> suits = new List<Suit> { Suit.S, Suit.H, Suit.D, Suit.C };
            List<Suit> suitsLongs = getLongSuits(suits);
            int numSuitLong1 = 0;
            if (!(numSuitCards[suitsLongs.First()] >= 4))
            {
                return false;
            }
            numSuitLong1 = numSuitCards[suitsLongs.First()];
            //another has four too.
            suits.Remove(suitsLongs.First());
            suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] >= 4)
                || numSuitCards[suitsLongs.First()] !=
                (10 - numSuitLong1))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The longest must have at least 6 cards and the next at least 5, their total at most 11,
        /// and the longest remaining suit at most 2. Example: 6-5-1-1 and 6-5-2-0 pass. 7-5-1-0
        /// fails because 7 + 5 = 12, and 6-6-1-0 fails on 12 as well.
        /// </summary>
        private bool isBicolor_11()
        {
            List<Suit> suits = new List<Suit> { Suit.S, Suit.H, Suit.D, Suit.C };
            List<Suit> suitsLongs = getLongSuits(suits);
            int numSuitLong1 = 0;
            if (!(numSuitCards[suitsLongs.First()] >= 6))
            {
                return false;
            }
            numSuitLong1 = numSuitCards[suitsLongs.First()];
            //another more long five
            suits.Remove(suitsLongs.First());
            suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] >= 5)
                || (numSuitLong1 + numSuitCards[suitsLongs.First()]) > 11)
            {
                return false;
            }
            //and the two suits more short 2 or fewer
            suits.Remove(suitsLongs.First());
            suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] <= 2))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Seven or more in the longest suit, exactly four in the next, and at most two in each of
        /// the rest: 7-4-1-1, 7-4-2-0, and also 8-4-1-0 after it fails isMonocolor_8.
        /// </summary>
        private bool isBicolor_74()
        {
            List<Suit> suits = new List<Suit> { Suit.S, Suit.H, Suit.D, Suit.C };
            List<Suit> suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] >= 7))
            {
                return false;
            }
            //another has four
            suits.Remove(suitsLongs.First());
            suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] == 4))
            {
                return false;
            }
            //and the rest two suit more short 2 or fewer
            suits.Remove(suitsLongs.First());
            suitsLongs = getLongSuits(suits);
            if (!(numSuitCards[suitsLongs.First()] <= 2))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matches 4-4-4-1 only.
        /// </summary>
        private bool isTricolor_4()
        {
            List<List<int>> distributions =
                new List<List<int>>();
            distributions.Add(new List<int> { 4, 4, 4, 1 });
            return isDistribution(distributions);
        }

        /// <summary>
        /// Matches 5-4-4-0 only.
        /// </summary>
        private bool isTricolor_5()
        {
            List<List<int>> distributions =
                new List<List<int>>();
            distributions.Add(new List<int> { 5, 4, 4, 0 });
            return isDistribution(distributions);
        }

        /// <summary>
        /// Compares the number of cards in each suit on an array of numbers.
        /// </summary>
        /// <param name="disgtributions">List of arrays of numbers sorted from highest to lowest</param>
        /// <returns>Returns true if hand has a distribution of cards among the suits within the list of distributions</returns>
        private bool isDistribution(List<List<int>> disgtributions)
        {
            // Builds the hand's pattern from numSuitCards and sorts it longest first, so it can be
            // compared element by element with each candidate. Candidates must therefore list four
            // lengths, longest first. Example: counts S3 H5 D2 C3 become [5, 3, 3, 2], which
            // matches isBalanced_5.
            List<int> distribution = new List<int>();
            foreach (KeyValuePair<Suit, int> entry in numSuitCards)
            {
                distribution.Add(entry.Value);
            }
            //sorted from highest to lowest
            distribution.Sort();
            distribution.Reverse();

            foreach (List<int> distri in disgtributions)
            {
                // SequenceEqual needs the same length and the same order, which is why both lists
                // are kept descending.
                if (distri.SequenceEqual(distribution))
                    return true;
            }

            return false;
        }

        //cardsLongSuit
        private int calculateCardsLongSuit()
        {
            // Reads through the OwnLongSuit property, so calculateOwnLongSuit must have run first.
            return cardsLongSuit = numSuitCards[OwnLongSuit];
        }

        //honorCardsLongSuit
        private int calculateHonorCardsLongSuit()
        {
            // Counts cards of Value 10 or more in the long suit, so a Value 10 card counts here
            // even though it adds no honor points.
            return honorCardsLongSuit =
                hand.FindAll(x => x.Suit == ownLongSuit && (!(x.Value < 10))).Count;
        }

        //cardsTwoLongsSuits
        private int calculateCardsTwoLongsSuits()
        {
            // Removes the long suit and adds the length of the longest remaining suit. Example:
            // 6-4-2-1 gives 10. If two suits tie for longest, the twin stays in the list, so
            // 5-5-2-1 also gives 10.
            List<Suit> lsuits = new List<Suit> { Suit.S, Suit.H, Suit.D, Suit.C };
            lsuits.Remove(OwnLongSuit);
            return cardsTwoLongsSuits = cardsLongSuit + numSuitCards[getLongHighSuit(lsuits)];
        }

        //numSuitHonorPoints
        private Dictionary<Suit, int> calculateNumSuitHonorPoints(List<Card> hand)
        {
            // Every Suit value starts at 0, so suits without honors still have a key for later
            // lookups.
            numSuitHonorPoints = new Dictionary<Suit, int>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                numSuitHonorPoints.Add(suit, 0);
            }

            foreach (Card card in hand)
            {
                // Only cards above 10 score: Value 14 adds 4 and Value 11 adds 1, while 10 and
                // below add nothing.
                if (card.Value > 10)
                {
                    numSuitHonorPoints[card.Suit] += (card.Value - 10);
                }
            }
            return numSuitHonorPoints;
        }

        //ownHonorPoints
        private int calculateOwnHonorPoints()
        {
            int sq = 0;
            // Looks the dictionary up by casting 0 to Count-1 to Suit, which relies on the Suit
            // values being exactly those integers.
            for (int i = 0; i < numSuitHonorPoints.Count; i++)
            {
                sq += numSuitHonorPoints[(Suit)i];
            }
            ownHonorPoints = sq;
            return ownHonorPoints;
        }

        /// <summary>
        /// Acts only for seat S once an opening call exists. It recomputes raw honor points first,
        /// so the preference adjusts the raw total each time instead of piling up over repeated
        /// passes. P1LOB Active 1 lowers the total by one, not below 0; Active 2 raises it by one;
        /// Active 0 leaves it. Example: raw 12 becomes 11 or 13. This runs after the team
        /// calculations, so the next After pass reads the adjusted value.
        /// </summary>
        private void updateBiddingMode()
        {
            if (Position == Position.S)
            {
                if (getOpenBidCard() != null)
                {
                    calculateOwnHonorPoints();
                    switch (BidSystemPreferences.Instance.
                        getPreference(Preferences.P1LOB).Active)
                    {
                        case 0:
                            {
                                break;
                            }
                        case 1:
                            {
                                ownHonorPoints = (ownHonorPoints == 0) ? 0 : ownHonorPoints - 1;
                                break;
                            }
                        case 2:
                            {
                                ownHonorPoints++;
                                break;
                            }
                    }
                }
            }
        }

        //numSuitCards
        private Dictionary<Suit, int> calculateNumSuitCards(List<Card> hand)
        {
            // Counts into an array indexed by (int)card.Suit, then copies the counts into a
            // dictionary with an entry, possibly 0, for every Suit value. An empty hand gives
            // zeros everywhere.
            int[] numSC = new int[4];

            numSuitCards = new Dictionary<Suit, int>();
            int position;
            foreach (Card card in hand)
            {
                position = (int)card.Suit;
                numSC[position] ++;
            }

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                position = (int)suit;
                numSuitCards.Add(suit, numSC[position]);
            }
            return numSuitCards;
        }

        //numSuitHonorCar
        private Dictionary<Suit, int> calculateNumSuitHonorCards()
        {
            // Per suit, counts cards of Value 10 or more.
            numSuitHonorCards = new Dictionary<Suit, int>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                numSuitHonorCards.Add(suit, hand.FindAll(x => x.Suit == suit && (!(x.Value < 10))).Count );
            }
            return numSuitCards;
        }

        //numSuitKPoints
        private Dictionary<Suit, int> calculateNumSuitKPoints(List<Card> hand)
        {
            // Only cards above 12 score: Value 14 adds 2, Value 13 adds 1, lower values add
            // nothing.
            numSuitKPoints = new Dictionary<Suit, int>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                numSuitKPoints.Add(suit, 0);
            }

            foreach (Card card in hand)
            {
                // A card above 12 also scores above 10, so each K point card also counts in
                // numSuitHonorPoints.
                if (card.Value > 12)
                {
                    numSuitKPoints[card.Suit] += (card.Value - 12);
                }
            }
            return numSuitKPoints;
        }

        //isVoid
        private bool calculateIsVoid()
        {
            // Stops at the first empty suit.
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (numSuitCards[suit] == 0)
                {
                    isVoid = true;
                    return true;
                }
            }
            isVoid = false;
            return false;
        }

        //isSingleton
        private bool calculateIsSingleton()
        {
            // Stops at the first one-card suit.
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (numSuitCards[suit] == 1)
                {
                    isSingleton = true;
                    return true;
                }
            }
            isSingleton = false;
            return false;
        }

        //ownKPoints
        private int calculateOwnKPoints()
        {
            int sq = 0;
            // Same cast as in calculateOwnHonorPoints: dictionary keys are looked up as (Suit)0 to
            // (Suit)(Count-1).
            for (int i = 0; i < numSuitKPoints.Count; i++)
            {
                sq += numSuitKPoints[(Suit)i];
            }
            ownKPoints = sq;
            return ownKPoints;
        }

        //ownLongSuit
        private Suit calculateOwnLongSuit()
        {
            // Ties go to the earlier suit in S, H, D, C order because getLongHighSuit only
            // replaces its pick on a strictly greater count.
            List<Suit> lsuits = new List<Suit> { Suit.S, Suit.H, Suit.D, Suit.C };
            return ownLongSuit = getLongHighSuit(lsuits);
        }

        //DistributionHand
        private HandDistribution calculateDistributionHand(List<Card> hand)
        {
            //get list with distribution of cards in array
            List<int> distributionHand = new List<int>();
            // Lists the lengths longest first, then checks Balanced, Tricolor, Monocolor and
            // Bicolor in that order. If none matches, handDistribution keeps its previous value.
            // Example 5-4-3-1: it is in neither the balanced nor the tricolor lists, and its long
            // suit is not 6+, so it is not Monocolor. Bicolor needs 5+, then 4+, then at most 3,
            // which it meets.
            foreach (KeyValuePair<Suit, int> entry in numSuitCards)
            {
                distributionHand.Add(entry.Value);
            }
            //sorted from highest to lowest
            distributionHand.Sort();
            distributionHand.Reverse();

            // Balanced and Tricolor test numSuitCards through isDistribution; Monocolor and
            // Bicolor read the sorted list built above.
            if (isBalanced(distributionHand))
                handDistribution = HandDistribution.Balanced;
            else
            {
                if (isTricolor(distributionHand))
                    handDistribution = HandDistribution.Tricolor;
                else
                {
                    if (isMonocolor(distributionHand))
                        handDistribution = HandDistribution.Monocolor;
                    else
                    {
                        if (isBicolor(distributionHand))
                          handDistribution = HandDistribution.Bicolor;
                    }
                }
            }

            return handDistribution;
        }

        //loserHands
        private int calculateLoserHands(List<Card> hand)
        {
            // Counts the top cards missing from each suit, checking as many places as the suit's
            // length but never more than three. A void gives -1, so the loop starts at
            // VALUE_MAX_CARD + 1 and checks nothing. A singleton checks only the top value, a
            // doubleton the top two, and longer suits the top three. Example: a 5-card suit
            // holding the top and third-highest values misses the second, so it adds 1.
            int loserHands = 0;
            //count the missing cards of each suit
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                int numberMissingCardsSuit =
                                    (numSuitCards[suit] < 3) ?
                                     (numSuitCards[suit] - 1) : 2;

                for (int i = Constants.VALUE_MAX_CARD - numberMissingCardsSuit;
                    i <= Constants.VALUE_MAX_CARD; i++)
                {
                    // Compares by name instead of by object: a new Card with this suit and value
                    // is built only to compare its getName with each held card.
                    if (!hand.Exists(x => x.getName().Equals(new Card(suit, i).getName())))
                        loserHands++;
                }
            }

            return this.loserHands = loserHands;
        }

        //isBalanced
        private bool isBalanced(List<int> distributionHand)
        {
            // 4-3-3-3, 4-4-3-2 or 5-3-3-2, tested through isDistribution on numSuitCards.
            List<List<int>> distributions =
                new List<List<int>>();
            distributions.Add(new List<int> { 4, 3, 3, 3 });
            distributions.Add(new List<int> { 4, 4, 3, 2 });
            distributions.Add(new List<int> { 5, 3, 3, 2 });
            return isDistribution(distributions);
        }

        //isTricolor
        private bool isTricolor(List<int> distributionHand)
        {
            // 4-4-4-1 or 5-4-4-0, tested through isDistribution on numSuitCards.
            List<List<int>> distributions =
                new List<List<int>>();
            distributions.Add(new List<int> { 4, 4, 4, 1 });
            distributions.Add(new List<int> { 5, 4, 4, 0 });
            return isDistribution(distributions);
        }

        //isMonocolor
        private bool isMonocolor(List<int> distributionHand)
        {
            // The longest suit has 6 or more and the second fewer than 4, for example 6-3-3-1 or
            // 7-2-2-2; 6-4-2-1 fails.
            if ((distributionHand.ElementAt(0) >= 6)
                && (distributionHand.ElementAt(1) < 4))
            {
                return true;
            }
            return false;
        }

        //isBicolor
        private bool isBicolor(List<int> distributionHand)
        {

            // Longest 5+, second 4+, third at most 3, for example 5-4-3-1 or 6-5-1-1. 5-4-4-0 has
            // already been classed Tricolor before this test.
            if ((distributionHand.ElementAt(0) >= 5)
                && (distributionHand.ElementAt(1) >= 4)
                && (distributionHand.ElementAt(2) <= 3))
            {
                return true;
            }
            return false;
        }

        //numAces
        private int calculateNumAces()
        {
            return numAces = hand.FindAll(x => x.Value == Constants.VALUE_A_CARD).Count;
        }
        //numKings
        private int calculateNumKings()
        {
            return numKings = hand.FindAll(x => x.Value == Constants.VALUE_K_CARD).Count;
        }

        //control suits
        private void calculateControlSuit()
        {
            // Slots are (int)Suit for each index below NUM_OF_SUITS, the same indexing the stopper
            // arrays use.
            controlSuit = new KnowStatus[Constants.NUM_OF_SUITS];
            for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
            {
                if (hasControl((Suit)i))
                    controlSuit[i] = KnowStatus.yes;
                else
                    controlSuit[i] = KnowStatus.no;
            }
        }

        /// <summary>
        /// Teoricly we have 100% control of a suit if we have less than 2 cards of that suit,
        /// or if we have A, or if we have K and 1 more card of the suit.
        /// </summary>
        /// <param name="s">suit</param>
        /// <returns></returns>
        private bool hasControl(Suit s)
        {
            // A void or singleton counts as controlled by shortness alone. Example: K-7 is
            // controlled, a lone Q is controlled, Q-J-5 is not.
            if(numSuitCards[s] < 2)
                return true;
            if(hand.Exists(x => x.Value == Constants.VALUE_A_CARD && x.Suit == s))
                return true;
            // Only reached with two or more cards, so any king here has company.
            if(hand.Exists(x => x.Value == Constants.VALUE_K_CARD && x.Suit == s))
                if (numSuitCards[s] > 1)
                    return true;
            return false;
        }

        //stopper suit
        private void calculateStopperSuit()
        {
            stopperSuit = new KnowStatus[Constants.NUM_OF_SUITS];
            for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
            {
                if (hasStopper((Suit)i))
                    stopperSuit[i] = KnowStatus.yes;
                else
                    stopperSuit[i] = KnowStatus.no;
            }
        }

        /// <summary>
        /// Teoricly we have 100% of a Stopper in a suit if we have A, or K with 1 more card,
        /// Q with 2 more cards of the suit, or J with 3 more cards.
        /// </summary>
        /// <param name="s">suit</param>
        /// <returns></returns>
        private bool hasStopper(Suit s)
        {
            // Unlike hasControl, shortness never counts, so a void or a lone small card gives
            // false. The holder needs an ace, a king with 2+ cards, a queen with 3+ or a jack with
            // 4+. Example: Q-8-3 stops, Q-8 does not, and J-9-5-2 stops.
            if (hand.Exists(x => x.Value == Constants.VALUE_A_CARD && x.Suit == s))
                return true;
            if (hand.Exists(x => x.Value == Constants.VALUE_K_CARD && x.Suit == s))
                if (numSuitCards[s] >= 2)
                    return true;
            if (hand.Exists(x => x.Value == Constants.VALUE_Q_CARD && x.Suit == s))
                if (numSuitCards[s] >= 3)
                    return true;
            if (hand.Exists(x => x.Value == Constants.VALUE_J_CARD && x.Suit == s))
                if (numSuitCards[s] >= 4)
                    return true;
            return false;
        }

        //first Control Suit
        private void calculateFirstControlSuit()
        {
            firstControlSuit = new KnowStatus[Constants.NUM_OF_SUITS];
            for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
            {
                if (hasFirstControl((Suit)i))
                    firstControlSuit[i] = KnowStatus.yes;
                else
                    firstControlSuit[i] = KnowStatus.no;
            }
        }

        private bool hasFirstControl(Suit s)
        {
            // First-round control: the suit is void or holds the ace. A singleton king does not
            // count here, although hasControl accepts it.
            if (numSuitCards[s] == 0)
                return true;
            if (hand.Exists(x => x.Value == Constants.VALUE_A_CARD && x.Suit == s))
                return true;
            return false;
        }

        
        //Initialize
        private void initializeDynamicKnowledge()
        {
            //numSuitCardsTeam
            initializeNumSuitCardsTeam();
            //numSuitCardsPartner
            initializeNumSuitCardsPartner();
            //teamHonorPoints
            teamHonorPoints = new Range(Constants.MIN_TEAM_HONOR_POINTS, Constants.MAX_TEAM_HONOR_POINTS);
            //pairNumAces
            pairNumAces = new Range(Constants.MIN_PAIR_NUM_ACES, Constants.MAX_PAIR_NUM_ACES);
            //hpPromised
            hpPromised = new Range(0, 37);
            // fittedSuit starts as NT, the same value the fit methods use for no fit. The
            // three-row public arrays start at zero, meaning nothing shown yet and no fit round
            // recorded.
            fittedSuit = BidSuit.NT;
            fittedSuits = new List<Suit>();
            allBidCardsMe = new List<BidCard>();
            allBidCardsPartner = new List<BidCard>();
            publicNumSuitCards = new int[3, Constants.NUM_OF_SUITS];
            publicNumSuitCardsOponent = new int[3, Constants.NUM_OF_SUITS];
            // Zero also marks "no round recorded" in the ROUND rows. updateTurn runs before any
            // fit is worked out, so recorded rounds start at 1.
            turn = 0;
            cardsFittedSuitPartner = new List<Card>();
          
        }
        private Dictionary<Suit, Range> initializeNumSuitCardsTeam()
        {
            numSuitCardsTeam = new Dictionary<Suit, Range>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                // Own length is the floor because partner may hold none of the suit; the ceiling
                // is NUM_SUIT_CARDS_MAX.
                numSuitCardsTeam.Add(suit, new Range(numSuitCards[suit], Constants.NUM_SUIT_CARDS_MAX));
            }
            return numSuitCardsTeam;
        }
        private Dictionary<Suit, Range> initializeNumSuitCardsPartner()
        {
            numSuitCardsPartner = new Dictionary<Suit, Range>();
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                // Nothing is known about partner yet, so every suit gets the full range.
                numSuitCardsPartner.Add(suit, new Range(Constants.NUM_SUIT_CARDS_MIN, Constants.NUM_SUIT_CARDS_MAX));
            }
            return numSuitCardsPartner;
        }


        //updates
        //when it is before call kapManager
        public void updateDynamicKnowledgeBeforeKAP()
        {
            // Order matters here. turn comes first so fit rounds record the new turn. The last-bid
            // fields and updateForcingGame run before updateForcing, which reads them. The bid
            // lists are filled before the fit steps, whose isFittedSuit searches them. The public
            // fit runs before the private fit, which starts from the saved fittedSuit and
            // publicNumSuitCards.
            updateTurn();
            updateFirstBidCardPartner();
            updateLastBidCardMe();
            updateAllBidCardsMe();
            updateAllBidCardsPartner();
            updateRolePlayer();
            updateLastBidCardPartner();
            updateLastBidCardOponent();
            updateForcingGame();
            updateForcing();
            updatePublicFittedSuit();
            updatePrivateFittedSuit();
            updateFittedSuitOponent();
        }

        //when it is after call kapManager
        public void updateDynamicKnowledgeAfterKAP(KAPManager kap)
        {
            // Gets partner's knowledge once and passes it to each step. numSuitCardsTeam is
            // rebuilt before updateFittedSuits and updateHDP read it. updateHDP runs before
            // updateTeamHDP adds partner's promise to hdp. The team ranges and counts are ready
            // before updateCanDouble reads them, and updateBiddingMode runs last.
            KnowledgeAboutPlayer kappartner = kap.getKAP(position,
                                                         RelativePosition.Partner);
            updateHpPromised();
            updateTeamHonorPoints(kappartner);
            updateNumSuitCardsTeam(kappartner);
            updateNumSuitCardsPartner(kappartner);
            updateFittedSuits();
            updateHDP();
            updateStoppersTeam(kappartner);
            updateTeamHDP(kappartner);
            updatePairNumAces(kappartner);
            updateNumAcesBlackwoodTeam(kappartner);
            updateNumKingsBlackwoodTeam(kappartner);
            updateCardsFittedSuitPartner(kappartner);
            updateCanDouble(kap);

            updateBiddingMode();
        }

        //turn
        public void updateTurn()
        {
            // Called once per Before pass, so turn counts this seat's passes.
            turn++;
        }

        //hpPrometido
        public void updateHpPromised()
        {
            // No change until this seat has made a call.
            if (lastBidCardMe != null)
            {
                hpPromised.limitRange(lastBidCardMe.HonorPointsPromised);
            }
        }

        //lastBidCardMe
        public BidCard updateLastBidCardMe()
        {
            // Scans backwards, so the first match is the latest call. The index modulo
            // NUM_OF_PLAYERS gives the seat slot that is compared with positionOrder. When this
            // seat has no call yet, the method returns null and leaves the field as it was.
            for (int i = allPlayedBidCards.Count - 1; i >= 0; i--)
            {
                if (Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Me)
                {
                    lastBidCardMe = allPlayedBidCards.ElementAt(i);
                    return lastBidCardMe;
                }
            }

            return null;
        }

        //allBidCardsMe
        public List<BidCard> updateAllBidCardsMe()
        {
            // Adds each call this seat has made, in bidding order, to allBidCardsMe.
            for (int i = 0; i < allPlayedBidCards.Count; i++)
            {
                if (Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Me)
                {
                    allBidCardsMe.Add(allPlayedBidCards.ElementAt(i));

                }
            }

            return allBidCardsMe;
        }

        //allBidCardsPartner
        public List<BidCard> updateAllBidCardsPartner()
        {
            // Adds each call partner has made, in bidding order, to allBidCardsPartner.
            for (int i = 0; i < allPlayedBidCards.Count; i++)
            {
                if (Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Partner)
                {
                    allBidCardsPartner.Add(allPlayedBidCards.ElementAt(i));

                }
            }

            return allBidCardsPartner;
        }

        //firstBidCardPartner
        public BidCard updateFirstBidCardPartner()
        {
            // Scans forwards and skips special passes, so the first real action by partner is
            // kept. The field is unchanged when there is none.
            for (int i = 0; i < allPlayedBidCards.Count; i++)
            {
                if (Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Partner
                    && !(allPlayedBidCards.ElementAt(i)).IsSpecialPASS)
                {
                    firstBidCardPartner = allPlayedBidCards.ElementAt(i);
                    return firstBidCardPartner;
                }
            }

            return null;
        }

        //lastBidCardPartner
        public BidCard updateLastBidCardPartner()
        {
            // Takes partner's latest call of any kind, passes included;
            // getLastBidCardPartnerNotSpecial skips them.
            for (int i = allPlayedBidCards.Count - 1; i >= 0; i--)
            {
                if (Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Partner)
                {
                    lastBidCardPartner = allPlayedBidCards.ElementAt(i);
                    return lastBidCardPartner;
                }
            }

            return null;
        }

        public BidCard getLastBidCardPartnerNotSpecial()
        {
            // Like updateLastBidCardPartner, but it skips every special call and writes no field.
            for (int i = allPlayedBidCards.Count - 1; i >= 0; i--)
            {
                if (Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Partner
                    && !(allPlayedBidCards.ElementAt(i)).IsSpecial)
                {
                    return allPlayedBidCards.ElementAt(i);
                }
            }

            return null;
        }

        //lastBidCardOponent
        public BidCard updateLastBidCardOponent()
        {
            // Latest call by either opponent, whichever came later in the auction.
            for (int i = allPlayedBidCards.Count - 1; i >= 0; i--)
            {
                if (Utils.relativePosition(
                    positionOrder, i) == RelativePosition.Rigth
                    || Utils.relativePosition(
                    positionOrder, i) == RelativePosition.Left)
                {
                    lastBidCardOponent = allPlayedBidCards.ElementAt(i);
                    return lastBidCardOponent;
                }
            }

            return null;
        }

        //lastBidCardOponent
        public BidCard getLasBidCardOponent(RelativePosition rigthOrLeft)
        {
            // Latest call by one given seat, or null if that seat has not called; it writes no
            // field.
            for (int i = allPlayedBidCards.Count - 1; i >= 0; i--)
            {
                if (Utils.relativePosition(
                    positionOrder, i) == rigthOrLeft)
                {
                    return allPlayedBidCards.ElementAt(i);
                }
            }

            return null;
        }

        //all Bid cards, me, partner
        public List<BidCard> getAllBidCardFor(RelativePosition rigthOrLeftOrPartner)
        {
            // Scans backwards, so the list is newest first.
            List<BidCard> all = new List<BidCard>();
            for (int i = allPlayedBidCards.Count - 1; i >= 0; i--)
            {
                if (Utils.relativePosition(
                    positionOrder, i) == rigthOrLeftOrPartner)
                {
                    all.Add(allPlayedBidCards.ElementAt(i));
                }
            }
            return all;
        }

        //role player
        public void updateRolePlayer()
        {
            // With no opening yet this seat is Opener. Once there is an opening, the role is
            // worked out only while it still reads Opener, so a role set by a later pass is kept.
            if (getOpenBidCard() == null)
            {
                rolePlayer = RolePlayer.Opener;
            }
            else
            {
                if (rolePlayer == RolePlayer.Opener)
                {
                    // Index of the first call that Equals the opening call.
                    int openBidCardPosition = allPlayedBidCards.
                        FindIndex(x => x.Equals(getOpenBidCard()));
                    // Example: positionOrder 3 with the opening at index 1 gives order 2 and role
                    // value 3. positionOrder 0 with the opening at index 2 gives -2, so the role
                    // value is the number of RolePlayer values minus 2.
                    int order = positionOrder - openBidCardPosition;
                    if (order >= 0)
                    {
                        rolePlayer = (RolePlayer)(order + 1);
                    }
                    else
                    {
                        rolePlayer = (RolePlayer)
                            (Enum.GetValues(typeof(RolePlayer)).Length
                            + order);
                    }
                }
            }
        }

        //minPromisedSuitOpponent
        public int minPromisedSuitOpponent(Suit suit,
            RelativePosition position)
        {
            // Row 0 is used for the right opponent and row 1 for any other position. This matches
            // the M|R and P|L row labels in toStringPublicNumCards.
            int pos = (position == RelativePosition.Rigth) ? 0 : 1;
            int s = (int)suit;
            return publicNumSuitCardsOponent[pos, s];
        }

        //teamHonorPoints
        private void updateTeamHonorPoints(KnowledgeAboutPlayer kappartner)
        {
            // Own points are added to both ends of partner's range. Example: 12 own with partner
            // at 6..9 gives 18..21.
            teamHonorPoints.Min = kappartner.HonorPoints.Min + OwnHonorPoints;
            teamHonorPoints.Max = kappartner.HonorPoints.Max + OwnHonorPoints;
        }

        //hdp
        private int updateHDP()
        {
            // dp is the bonus for trump length beyond the fit threshold, on top of own honor and
            // distribution points.
            int dp = 0;
            if (fittedSuitPrivate != BidSuit.NT)
            {
                // With a private fit, dp is own length in that suit plus partner's publicly shown
                // length, less NUM_SUIT_CARDS_FITTED, and never below 0. Each card beyond the
                // threshold adds a point; if the pair reaches two cards over it, dp is 2.
                dp = Math.Max(0, numSuitCards[Utils.bidSuitToSuit(fittedSuitPrivate)] +
                    publicNumSuitCards[(int)PublicNumType.PARTNER,
                    (int)Utils.bidSuitToSuit(fittedSuitPrivate)] - Constants.NUM_SUIT_CARDS_FITTED);
            }
            else
            {
                // With no private fit, dp uses the suit with the largest guaranteed team length.
                // Only cards above the threshold count, so a length equal to the threshold gives
                // 0.
                List<Range> rango = numSuitCardsTeam.Values.ToList();
                rango = rango.OrderByDescending(x => x.Min).ToList();
                if (rango.First().Min > Constants.NUM_SUIT_CARDS_FITTED)
                {
                    dp = rango.First().Min - Constants.NUM_SUIT_CARDS_FITTED;
                }
            }

            // OwnHonorPoints may still hold the adjustment made by the previous updateBiddingMode.
            return hdp = OwnHonorPoints + OwnDistributionPoints + dp;
        }

        //teamHDP
        private Range updateTeamHDP(KnowledgeAboutPlayer kappartner)
        {
            // hdp is added to both ends of partner's promised range, then limitRange is applied
            // with the team honor-point bounds.
            teamHDP = new Range(hdp + kappartner.HdpPromised.Min,
                               hdp + kappartner.HdpPromised.Max);
            teamHDP.limitRange(Constants.MIN_TEAM_HONOR_POINTS,
                              Constants.MAX_TEAM_HONOR_POINTS);
            return teamHDP;
        }

        //Stopper teams
        private void updateStoppersTeam(KnowledgeAboutPlayer kappartner)
        {
            stopperSuitTeam = new KnowStatus[Constants.NUM_OF_SUITS];
            for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
            {
                if (hasStopper((Suit)i))
                    stopperSuitTeam[i] = KnowStatus.yes;
                else
                    stopperSuitTeam[i] = KnowStatus.no;

                // Partner's yes overrides this seat's result; partner's no or unknown keeps it.
                stopperSuitTeam[i] = (kappartner.StopperSuit[(Suit)i] == KnowStatus.yes) ? 
                    KnowStatus.yes : stopperSuitTeam[i];
            }
        }

        //pairNumAces
        private void updatePairNumAces(KnowledgeAboutPlayer kappartner)
        {
            // Own aces are added to partner's known range, then limitRange is applied with the
            // pair ace bounds.
            pairNumAces = new Range(kappartner.NumAces.Min + numAces, 
                numAces + kappartner.NumAces.Max);
            pairNumAces.limitRange(Constants.MIN_PAIR_NUM_ACES, 
                Constants.MAX_PAIR_NUM_ACES);
        }

        //numSuitCardsTeam
        private void updateNumSuitCardsTeam(KnowledgeAboutPlayer kappartner)
        {
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                // Own length is added to both ends of partner's range for the suit, then
                // limitRange is applied with the suit-length bounds.
                numSuitCardsTeam[suit] =
                    new Range(kappartner.NumSuitCards[suit].Min + numSuitCards[suit],
                              kappartner.NumSuitCards[suit].Max + numSuitCards[suit]);
                numSuitCardsTeam[suit].limitRange(Constants.NUM_SUIT_CARDS_MIN,
                                                  Constants.NUM_SUIT_CARDS_MAX);

            }
        }

        //numSuitCardsPartner
        private void updateNumSuitCardsPartner(KnowledgeAboutPlayer kappartner)
        {
            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                // A new Range is built instead of keeping partner's object, so limitRange here
                // does not change partner's knowledge.
                numSuitCardsPartner[suit] =
                    new Range(kappartner.NumSuitCards[suit].Min,
                              kappartner.NumSuitCards[suit].Max);
                numSuitCardsPartner[suit].limitRange(Constants.NUM_SUIT_CARDS_MIN,
                                                    Constants.NUM_SUIT_CARDS_MAX);

            }
        }

        //fittedSuits
        private void updateFittedSuits()
        {
           // Adds each suit whose guaranteed team length reaches the threshold and is not listed
           // yet. Nothing is removed, so the list only grows during the auction.
           for (int i = 0; i < Constants.NUM_OF_SUITS ; i++)
            {
                if ( (fittedSuits.FindIndex(x => (int)x == i) == -1) &&
                    numSuitCardsTeam[(Suit)i].Min >= Constants.NUM_SUIT_CARDS_FITTED)
                {
                    fittedSuits.Add((Suit)i);
                }
            }
        }

        /// <summary>
        /// A fit needs the pair's count to reach NUM_SUIT_CARDS_FITTED. One card short is also
        /// accepted when both this seat and partner have bid the suit, which is checked in
        /// allBidCardsMe and allBidCardsPartner.
        /// </summary>
        public bool isFittedSuit(int numCardsPair, Suit suit)
        {

            if (numCardsPair >= Constants.NUM_SUIT_CARDS_FITTED)
            {
                return true;
            }

            if ( ((allBidCardsMe.FindIndex(x => x.BidSuit ==
               Utils.SuitToBidSuit(suit))) != -1) &&
               ((allBidCardsPartner.FindIndex(x => x.BidSuit ==
               Utils.SuitToBidSuit(suit))) != -1) &&
               (numCardsPair >= (Constants.NUM_SUIT_CARDS_FITTED - 1)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works on a copy of publicNumSuitCards, so with saveCalculated false nothing is changed.
        /// Every choosing branch returns through saveFittedSuit, which writes the copy back and
        /// sets fittedSuit only when saving. When cardToPlay is given, it counts as what this seat
        /// shows.
        /// </summary>
        public BidSuit calculatePublicFittedSuit(bool saveCalculated, BidCard cardToPlay)
        {
            int numFittedSuits = 0;
            bool majors = false;
            bool oneMajor = false;
            bool minor = false;
            int[,] publicNumSuitCards_same = (int[,]) publicNumSuitCards.Clone();
            BidSuit fitted = fittedSuit;

            if (cardToPlay != null)
            {
                // Raises, never lowers, each ME minimum to what cardToPlay promises.
                foreach (KeyValuePair<Suit, Range> entry in cardToPlay.NumSuitCardsPromised)
                {
                    if (publicNumSuitCards_same[(int)PublicNumType.ME, (int)entry.Key] < entry.Value.Min)
                    {
                        publicNumSuitCards_same[(int)PublicNumType.ME, (int)entry.Key] = entry.Value.Min;
                    }
                }
            }

            if (lastBidCardPartner != null)
            {
                // Same raise for the PARTNER row from partner's latest call.
                foreach (KeyValuePair<Suit, Range> entry in lastBidCardPartner.NumSuitCardsPromised)
                {
                    if (publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)entry.Key] < entry.Value.Min)
                    {
                        publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)entry.Key] = entry.Value.Min;
                    }
                }
            }

            for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
            {
                // For each fitted suit it stores the current turn in the ROUND row once (0 means
                // unset), counts the suit and sets the flags. majors is set when spades or hearts
                // fit, minor when diamonds or clubs fit. oneMajor becomes true when hearts fits,
                // or when clubs fits while no major has been flagged earlier in the loop.
                if (isFittedSuit((publicNumSuitCards_same[(int)PublicNumType.ME, i] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, i]), (Suit)i))
                {
                    if (publicNumSuitCards_same[(int)PublicNumType.ROUND, i] == 0)
                    {
                        publicNumSuitCards_same[(int)PublicNumType.ROUND, i] = turn;
                    }


                    numFittedSuits++;
                    if (i == (int)Suit.S || i == (int)Suit.H)
                    {
                        majors = true;
                    }
                    if (i == (int)Suit.H && majors)
                    {
                        oneMajor = true;
                    }
                    if (i == (int)Suit.D || i == (int)Suit.C)
                    {
                        minor = true;
                    }

                    if (i == (int)Suit.C && minor && !majors)
                    {
                        oneMajor = true;
                    }
                }
            }
            //try no trump 
            if (numFittedSuits == 0)
            {
                // No fit gives NT. The raised ME and PARTNER minimums are still saved.
                fitted = BidSuit.NT;
                return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
            }
            //if only one suit then it is the fitted suit
            if (numFittedSuits == 1)
            {
                // A single fit is found again with the same test and chosen.
                for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
                {
                    if (isFittedSuit((publicNumSuitCards_same[(int)PublicNumType.ME, i] +
                                     publicNumSuitCards_same[(int)PublicNumType.PARTNER, i]), (Suit)i))
                    {
                        fitted = Utils.SuitToBidSuit((Suit)i);
                        return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
                    }
                }
            }
            //if there are less majors then is minor suit that is the fitted suit
            if (!oneMajor)
            {
                // When oneMajor stays false, the first fitted suit in index order wins. Example:
                // spades and diamonds fit but hearts and clubs do not; oneMajor is false, so the
                // lower-indexed of those two is chosen.
                for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
                {
                    if (isFittedSuit((publicNumSuitCards_same[(int)PublicNumType.ME, i] +
                                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, i]), (Suit)i))
                    {
                        fitted = Utils.SuitToBidSuit((Suit)i);
                        return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
                    }
                }
            }
            //the fitted suit is the longer suit between the mayors
            if (majors)
            {
                // First tie-break: the major with more combined cards. If the majors tie and a
                // minor fits, the minor with more combined cards wins. Example: spades 8 against
                // hearts 9 gives hearts.
                if ((publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.S] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.S]) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.H] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.H]))
                {
                    fitted =
                        ((publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.S] +
                        publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.S]) >
                        (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.H] +
                        publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.H])) ?
                        BidSuit.S : BidSuit.H;
                    return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
                }
                else
                {
                    if (minor && (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.D] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.D]) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.C] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.C]))
                    {
                        fitted =
                            ((publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.D] +
                            publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.D]) >
                            (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.C] +
                            publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.C])) ?
                            BidSuit.D : BidSuit.C;
                        return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
                    }
                }

            }
            if (majors)
            {
                // Second tie-break: the major whose cards are split more evenly between the two
                // hands, that is, with the smaller difference. The minors are compared the same
                // way after that. Example: spades 4+4 against hearts 5+3 gives spades.
                if (Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.S] -
                             publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.S]) !=
                    Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.H] -
                             publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.H]))
                {
                    fitted =
                        (Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.S] -
                                 publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.S]) <
                        Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.H] -
                                 publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.H]))
                        ? BidSuit.S : BidSuit.H;
                    return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
                }
                else
                {
                    if (minor && (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.D] -
                                 publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.D]) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.C] -
                             publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.C]))
                    {
                        fitted =
                            (Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.D] -
                                     publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.D]) <
                            Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.C] -
                                     publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.C]))
                            ? BidSuit.D : BidSuit.C;
                        return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
                    }
                }

            }
            if (majors)
            {
                // Third tie-break: the fit rounds are compared modulo 4 and the smaller wins,
                // majors first, then minors.
                if ((publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.S] % 4) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.H] % 4))
                {
                    fitted =
                        (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.S] % 4 <
                        publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.H] % 4)
                        ? BidSuit.S : BidSuit.H;
                    return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
                }
                else
                {
                    if (minor && (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.D] % 4) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.C] % 4))
                    {
                        fitted =
                            (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.D] % 4 <
                            publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.C] % 4)
                             ? BidSuit.D : BidSuit.C;
                        return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
                    }
                }

            }
            if (majors)
            {
                // Last default: spades when a major fits, otherwise diamonds. Example: only
                // diamonds and clubs fit. oneMajor became true when clubs was flagged, the major
                // blocks are skipped, and diamonds is returned.
                fitted = BidSuit.S;
                return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
            }
            if (minor)
            {
                fitted = BidSuit.D;
                return saveFittedSuit(publicNumSuitCards_same, fitted, saveCalculated);
            }
            return fitted;
        }
  
        /// <summary>
        /// Same steps as calculatePublicFittedSuit, with three differences: the ME row holds the
        /// hand's real lengths, no candidate bid is applied, and nothing is saved.
        /// updatePrivateFittedSuit stores the result for updateHDP.
        /// </summary>
        public BidSuit calculatePrivateFittedSuit()
        {
            int numFittedSuits = 0;
            bool majors = false;
            bool oneMajor = false;
            bool minor = false;
            int[,] publicNumSuitCards_same = (int[,])publicNumSuitCards.Clone();
            BidSuit fitted = fittedSuit;

            if (lastBidCardPartner != null)
            {
                foreach (KeyValuePair<Suit, Range> entry in lastBidCardPartner.NumSuitCardsPromised)
                {
                    if (publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)entry.Key] < entry.Value.Min)
                    {
                        publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)entry.Key] = entry.Value.Min;
                    }
                }
            }

            for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
            {
                // Real lengths replace what this seat has publicly shown, so hidden support counts
                // here.
                publicNumSuitCards_same[(int)PublicNumType.ME, i] = numSuitCards[(Suit)i];
                if (isFittedSuit((publicNumSuitCards_same[(int)PublicNumType.ME, i] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, i]), (Suit)i))
                {
                    // The ROUND marks land only in the local copy and are lost after the call.
                    if (publicNumSuitCards_same[(int)PublicNumType.ROUND, i] == 0)
                    {
                        publicNumSuitCards_same[(int)PublicNumType.ROUND, i] = turn;
                    }


                    numFittedSuits++;
                    if (i == (int)Suit.S || i == (int)Suit.H)
                    {
                        majors = true;
                    }
                    if (i == (int)Suit.H && majors)
                    {
                        oneMajor = true;
                    }
                    if (i == (int)Suit.D || i == (int)Suit.C)
                    {
                        minor = true;
                    }

                    if (i == (int)Suit.C && minor && !majors)
                    {
                        oneMajor = true;
                    }
                }
            }
            //try no trump 
            if (numFittedSuits == 0)
            {
                // No fit by real lengths gives NT, which makes updateHDP take its no-fit branch.
                fitted = BidSuit.NT;
                return fitted;
            }
            //if only one suit then it is the fitted suit
            if (numFittedSuits == 1)
            {
                for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
                {
                    if (isFittedSuit((publicNumSuitCards_same[(int)PublicNumType.ME, i] +
                                     publicNumSuitCards_same[(int)PublicNumType.PARTNER, i]), (Suit)i))
                    {
                        fitted = Utils.SuitToBidSuit((Suit)i);
                        return fitted;
                    }
                }
            }
            //if there are less majors then is minor suit that is the fitted suit
            if (!oneMajor)
            {
                for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
                {
                    if (isFittedSuit((publicNumSuitCards_same[(int)PublicNumType.ME, i] +
                                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, i]), (Suit)i))
                    {
                        fitted = Utils.SuitToBidSuit((Suit)i);
                        return fitted;
                    }
                }
            }
            //the fitted suit is the longer suit between the mayors
            if (majors)
            {
                if ((publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.S] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.S]) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.H] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.H]))
                {
                    fitted =
                        ((publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.S] +
                        publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.S]) >
                        (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.H] +
                        publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.H])) ?
                        BidSuit.S : BidSuit.H;
                    return fitted;
                }
                else
                {
                    if (minor && (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.D] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.D]) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.C] +
                    publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.C]))
                    {
                        fitted =
                            ((publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.D] +
                            publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.D]) >
                            (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.C] +
                            publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.C])) ?
                            BidSuit.D : BidSuit.C;
                        return fitted;
                    }
                }

            }
            if (majors)
            {
                if (Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.S] -
                             publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.S]) !=
                    Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.H] -
                             publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.H]))
                {
                    fitted =
                        (Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.S] -
                                 publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.S]) <
                        Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.H] -
                                 publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.H]))
                        ? BidSuit.S : BidSuit.H;
                    return fitted;
                }
                else
                {
                    if (minor && (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.D] -
                                 publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.D]) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.C] -
                             publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.C]))
                    {
                        fitted =
                            (Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.D] -
                                     publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.D]) <
                            Math.Abs(publicNumSuitCards_same[(int)PublicNumType.ME, (int)Suit.C] -
                                     publicNumSuitCards_same[(int)PublicNumType.PARTNER, (int)Suit.C]))
                            ? BidSuit.D : BidSuit.C;
                        return fitted;
                    }
                }

            }
            if (majors)
            {
                if ((publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.S] % 4) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.H] % 4))
                {
                    fitted =
                        (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.S] % 4 <
                        publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.H] % 4)
                        ? BidSuit.S : BidSuit.H;
                    return fitted;
                }
                else
                {
                    if (minor && (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.D] % 4) !=
                    (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.C] % 4))
                    {
                        fitted =
                            (publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.D] % 4 <
                            publicNumSuitCards_same[(int)PublicNumType.ROUND, (int)Suit.C] % 4)
                             ? BidSuit.D : BidSuit.C;
                        return fitted;
                    }
                }

            }
            if (majors)
            {
                // Same last default as the public version: spades when a major fits, otherwise
                // diamonds.
                fitted = BidSuit.S;
                return fitted;
            }
            if (minor)
            {
                fitted = BidSuit.D;
                return fitted;
            }
            return fitted;
        }

        /// <summary>
        /// Array.Copy on two-dimensional arrays copies the elements in row order. Because both
        /// arrays have the same shape, the whole copy replaces publicNumSuitCards.
        /// </summary>
        private BidSuit saveFittedSuit(int[,] calculated, BidSuit fitted, bool save)
        {
            if (!save)
            {
                return fitted;
            }
            Array.Copy(calculated, publicNumSuitCards, calculated.Length);
            fittedSuit = fitted;
            return fitted;
        }
        private void updatePublicFittedSuit()
        {
            // Saves the public fit, with this seat's latest actual call as the ME promise.
            calculatePublicFittedSuit(true, lastBidCardMe);
        }
        private void updatePrivateFittedSuit()
        {
            // Stores the private fit for updateHDP in the After pass.
            fittedSuitPrivate = calculatePrivateFittedSuit();
        }

        private void updateFittedSuitOponent()
        {
            // Same steps for the opponents: the right opponent's latest promises raise the ME row
            // and the left opponent's raise the PARTNER row. It updates publicNumSuitCardsOponent
            // in place, so the raised minimums and ROUND marks carry over to later turns. If no
            // branch chooses a suit, fittedSuitOponent keeps its previous value.
            int numFittedSuits = 0;
            bool majors = false;
            bool oneMajor = false;
            bool minor = false;

            BidCard bidCardRigthOponent = getLasBidCardOponent(RelativePosition.Rigth);
            BidCard bidCardLeftOponent = getLasBidCardOponent(RelativePosition.Left);

            if (bidCardRigthOponent != null)
            {
                foreach (KeyValuePair<Suit, Range> entry in bidCardRigthOponent.NumSuitCardsPromised)
                {
                    if (publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)entry.Key] < entry.Value.Min)
                    {
                        publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)entry.Key] = entry.Value.Min;
                    }
                }
            }

            if (bidCardLeftOponent != null)
            {
                foreach (KeyValuePair<Suit, Range> entry in bidCardLeftOponent.NumSuitCardsPromised)
                {
                    if (publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)entry.Key] < entry.Value.Min)
                    {
                        publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)entry.Key] = entry.Value.Min;
                    }
                }
            }

            for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
            {
                if (isFittedSuit((publicNumSuitCardsOponent[(int)PublicNumType.ME, i] +
                    publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, i]), (Suit)i))
                {
                    if (publicNumSuitCardsOponent[(int)PublicNumType.ROUND, i] == 0)
                    {
                        publicNumSuitCardsOponent[(int)PublicNumType.ROUND, i] = turn;
                    }


                    numFittedSuits++;
                    if (i == (int)Suit.S || i == (int)Suit.H)
                    {
                        majors = true;
                    }
                    if (i == (int)Suit.H && majors)
                    {
                        oneMajor = true;
                    }
                    if (i == (int)Suit.D || i == (int)Suit.C)
                    {
                        minor = true;
                    }

                    if (i == (int)Suit.C && minor && !majors)
                    {
                        oneMajor = true;
                    }
                }
            }
            //try no trump 
            if (numFittedSuits == 0)
            {
                // Neither opponent has shown a fit, so their fit is NT.
                fittedSuitOponent = BidSuit.NT;
                return;
            }
            //if only one suit then it is the fitted suit
            if (numFittedSuits == 1)
            {
                for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
                {
                    if (isFittedSuit((publicNumSuitCardsOponent[(int)PublicNumType.ME, i] +
                                     publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, i]), (Suit)i))
                    {
                        // A single opponent fit is chosen directly.
                        fittedSuitOponent = Utils.SuitToBidSuit((Suit)i);
                        return;
                    }
                }
            }
            //if there are less majors then is minor suit that is the fitted suit
            if (!oneMajor)
            {
                for (int i = 0; i < Constants.NUM_OF_SUITS; i++)
                {
                    if (isFittedSuit((publicNumSuitCardsOponent[(int)PublicNumType.ME, i] +
                                    publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, i]), (Suit)i))
                    {
                        fittedSuitOponent = Utils.SuitToBidSuit((Suit)i);
                        return;
                    }
                }
            }
            //the fitted suit is the longer suit between the mayors
            if (majors)
            {
                // Tie-breaks follow the same order as for this pair: more combined cards, then a
                // more even split, then the earlier fit round.
                if ((publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.S] +
                    publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.S]) !=
                    (publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.H] +
                    publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.H]))
                {
                    fittedSuitOponent =
                        ((publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.S] +
                        publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.S]) >
                        (publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.H] +
                        publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.H])) ?
                        BidSuit.S : BidSuit.H;
                    return;
                }
                else
                {
                    if (minor && (publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.D] +
                    publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.D]) !=
                    (publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.C] +
                    publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.C]))
                    {
                        fittedSuitOponent =
                            ((publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.D] +
                            publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.D]) >
                            (publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.C] +
                            publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.C])) ?
                            BidSuit.D : BidSuit.C;
                        return;
                    }
                }

            }
            if (majors)
            {
                if (Math.Abs(publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.S] -
                             publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.S]) !=
                    Math.Abs(publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.H] -
                             publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.H]))
                {
                    fittedSuitOponent =
                    (Math.Abs(publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.S] -
                                 publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.S]) <
                        Math.Abs(publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.H] -
                                 publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.H])) ? BidSuit.S : BidSuit.H;
                    return;
                }
                else
                {
                    if (minor && (publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.D] -
                                 publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.D]) !=
                    (publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.C] -
                             publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.C]))
                    {
                        fittedSuitOponent =
                        (Math.Abs(publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.D] -
                                     publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.D]) <
                            Math.Abs(publicNumSuitCardsOponent[(int)PublicNumType.ME, (int)Suit.C] -
                                     publicNumSuitCardsOponent[(int)PublicNumType.PARTNER, (int)Suit.C])) ? BidSuit.D : BidSuit.C;
                        return;
                    }
                }

            }
            if (majors)
            {
                if ((publicNumSuitCardsOponent[(int)PublicNumType.ROUND, (int)Suit.S] % 4) !=
                    (publicNumSuitCardsOponent[(int)PublicNumType.ROUND, (int)Suit.H] % 4))
                {
                    fittedSuitOponent =
                        (publicNumSuitCardsOponent[(int)PublicNumType.ROUND, (int)Suit.S] % 4 <
                        publicNumSuitCardsOponent[(int)PublicNumType.ROUND, (int)Suit.H] % 4) ? BidSuit.S : BidSuit.H;
                    return;
                }
                else
                {
                    if (minor && (publicNumSuitCardsOponent[(int)PublicNumType.ROUND, (int)Suit.D] % 4) !=
                    (publicNumSuitCardsOponent[(int)PublicNumType.ROUND, (int)Suit.C] % 4))
                    {
                        fittedSuitOponent =
                            (publicNumSuitCardsOponent[(int)PublicNumType.ROUND, (int)Suit.D] % 4 <
                            publicNumSuitCardsOponent[(int)PublicNumType.ROUND, (int)Suit.C] % 4) ? BidSuit.D : BidSuit.C;
                        return;
                    }
                }

            }
            if (majors)
            {
                // Last default for the opponents: spades when a major fits, otherwise diamonds.
                fittedSuitOponent = BidSuit.S;
                return;
            }
            if (minor)
            {
                fittedSuitOponent = BidSuit.D;
                return;
            }
        }

        //numAcesBlackwood
        private void updateNumAcesBlackwoodTeam(KnowledgeAboutPlayer partner)
        {
            // Starts from own aces and is rebuilt from scratch on every After pass.
            numAcesBlackwoodTeam = 0;
            numAcesBlackwoodTeam += numAces;
            if ((BidSystemPreferences.Instance.isActivePreference(Preferences.CVoidwood, 1)) ||
                (BidSystemPreferences.Instance.isActivePreference(Preferences.CVoidwood, 0)))
            {
                // With CVoidwood active at either setting and a suit fit agreed, the fitted suit's
                // king counts as one more ace when this hand or partner's known cards hold it.
                if (fittedSuit != BidSuit.NT &&
                    (hand.Exists(x => x.Value == Constants.VALUE_K_CARD && x.Suit == Utils.bidSuitToSuit(fittedSuit))
                    || partner.HasCards.Exists(x => x.Value == Constants.VALUE_K_CARD && 
                    x.Suit == Utils.bidSuitToSuit(fittedSuit))))
                {
                    numAcesBlackwoodTeam++;
                }
            }
            // Partner's possible answers: a single value is added as it is; several are sorted and
            // the smallest is added; none adds nothing. Sort reorders partner's list in place.
            // Example: 1 own ace, trump king in this hand, partner {1, 4}: 1 + 1 + 1 = 3.
            if (partner.NumAcesBlackwood.Count == 1)
            {
                numAcesBlackwoodTeam += partner.NumAcesBlackwood.First();
            }
            else
            {
                partner.NumAcesBlackwood.Sort();
                if (partner.NumAcesBlackwood.Count == 0)
                {
                    numAcesBlackwoodTeam = numAcesBlackwoodTeam;
                }
                else
                {
                    numAcesBlackwoodTeam += partner.NumAcesBlackwood.First();
                }
            }
        }

        //numKingsBlackwood
        private void updateNumKingsBlackwoodTeam(KnowledgeAboutPlayer partner)
        {
            // Starts from own kings. Under the same preference it drops one when this hand holds
            // the trump king, since the ace count above already includes it. Partner's smallest
            // possible answer is added the same way as for aces.
            numKingsBlackwoodTeam = 0;
            numKingsBlackwoodTeam += numKings;
            if ((BidSystemPreferences.Instance.isActivePreference(Preferences.CVoidwood, 1)) ||
                (BidSystemPreferences.Instance.isActivePreference(Preferences.CVoidwood, 0)))
            {
                if (fittedSuit != BidSuit.NT &&
                    hand.Exists(x => x.Value == Constants.VALUE_K_CARD && x.Suit == Utils.bidSuitToSuit(fittedSuit)))
                {
                    numKingsBlackwoodTeam--;
                }
            }
            if (partner.NumKingsBlackwood.Count == 1)
            {
                numKingsBlackwoodTeam += partner.NumKingsBlackwood.First();
            }
            else
            {
                partner.NumKingsBlackwood.Sort();
                if (partner.NumKingsBlackwood.Count == 0)
                {
                    numKingsBlackwoodTeam = numKingsBlackwoodTeam;
                }
                else
                {
                    numKingsBlackwoodTeam += partner.NumKingsBlackwood.First();
                }
            }
        }

        //cardsFittedSuitPartner
        private void updateCardsFittedSuitPartner(KnowledgeAboutPlayer partner)
        {
            // Emptied first, so with no fit the list stays empty.
            cardsFittedSuitPartner.Clear();
            if (fittedSuit != BidSuit.NT)
            {
                // FindAll returns a new list, which replaces the cleared one.
                cardsFittedSuitPartner = partner.HasCards.FindAll(x =>
                    x.Suit == Utils.bidSuitToSuit(fittedSuit));
            }
        }
        
        //forcing and fourcigngame 
        private void updateForcing()
        {
            // Forcing needs partner's latest call to be forcing, or a game force while no call so
            // far reaches game. It also needs the right reply from the opponents, checked below;
            // every other case gives false.
            if (lastBidCardPartner != null)
            {
                if (lastBidCardPartner.Forcing || (forcingGame &&
                    !isPlayingGame()))
                {
                    if (lastBidCardOponent != null)
                    {
                        // Only a pass or a double from the opponent keeps partner's force alive;
                        // any other opponent call clears it. Example: partner's forcing bid
                        // followed by an opponent PASS gives true, and followed by an overcall
                        // gives false.
                        if (lastBidCardOponent.getName().Equals("PASS") ||
                        lastBidCardOponent.getName().Equals("X"))
                        {
                            forcing = true;
                        }
                        else
                        {
                            forcing = false;
                        }
                    }
                    else
                    {
                        forcing = false;
                    }
                }
                else
                {
                    forcing = false;
                }
            }
            else
            {
                forcing = false;
            }
        }
        private void updateForcingGame()
        {
            // Partner's game-forcing call is checked before this seat's own. Neither branch sets
            // false, so the flag stays true once set.
            if (lastBidCardPartner != null && lastBidCardPartner.ForcingGame)
            {
                forcingGame = true;
            }
            else
            {
                if (lastBidCardMe != null && lastBidCardMe.ForcingGame)
                {
                    forcingGame = true;
                }
            }
        }
        public bool isPlayingGame()
        {
            // True when any call so far is at or above 4H in the bidding box, or is exactly 3NT.
            // Positions are compared through the BoxPosition of BidCards built from those names.
            if (allPlayedBidCards.Any(x => x.BoxPosition >= new BidCard("4H").BoxPosition
                || x.BoxPosition == new BidCard("3NT").BoxPosition))
            {
                return true;
            }
            return false;
        }

        public bool isTeamPlayingGame()
        {
            // Same game test, applied only to the pair's latest call that is not special.
            if (lastBidCardTeamNotPass().BoxPosition >= new BidCard("4H").BoxPosition
                || lastBidCardTeamNotPass().BoxPosition == new BidCard("3NT").BoxPosition)
            {
                return true;
            }
            return false;
        }
        
        //canDouble()
        private bool updateCanDouble(KAPManager kap)
        {
            // Starts false and stays false on the early returns. Doubling is ruled out when the
            // next seat's knowledge is forcing, or when the previous seat's is forcing and the
            // right opponent has just passed.
            canDouble = false;
            //foward is forcing, not double
            if (kap.getKAP(Utils.nextPlayer(position)).IsForcing)
            {
                return canDouble;
            }
            //right oponent pass and before is forcing, not double
            if (kap.getKAP(Utils.previousPlayer(position)).IsForcing
                && getLasBidCardOponent(RelativePosition.Rigth) != null
                && getLasBidCardOponent(RelativePosition.Rigth).getName().Equals("PASS"))
            {
                return canDouble;
            }
            // Only in a doubling position are the tests below tried, in order; the first one that
            // passes decides.
            if (isDoublePosition())
            {
                
                // Each line runs its test only while canDouble is still false.
                canDouble = level3CanDouble();

                canDouble = canDouble ? canDouble : level4CanDouble();

                canDouble = canDouble ? canDouble : level5moreCanDouble(kap);

                canDouble = canDouble ? canDouble : NT3orMoreCanDouble();

                canDouble = canDouble ? canDouble : NT6CanDouble();

                canDouble = canDouble ? canDouble : NT7CanDouble();

            }
            

            return canDouble;
        }

        /// <summary>
        /// Target: the right opponent's latest call, or the left opponent's when the right's was
        /// special. It must be a suit contract at level exactly 3, where the level is levelBid's
        /// highest Value around the table. Then any one of these passes: team min 22+ with 4+ cards
        /// and 2+ honor cards in their suit; 23+ with 4+ cards and 1+; 15+ with 5+ cards and 2+;
        /// 10+ with 5+ cards and 3+. Example: team min 16 with five cards and two honor cards
        /// passes the third test.
        /// </summary>
        private bool level3CanDouble()
        {
           bool sevenP = false;
            BidCard bidTry = getLasBidCardOponent(RelativePosition.Rigth);

            if (bidTry.IsSpecial)
            {
                bidTry = getLasBidCardOponent(RelativePosition.Left);
            }

            sevenP = (bidTry.BidSuit != BidSuit.NT);

            sevenP = sevenP && (levelBid() == 3);

            bool a = false;
            bool b = false;
            bool c = false;
            bool d = false;

            if (sevenP)
            {
                a = teamHonorPoints.Min >= 22 && numSuitCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 4
                    && (!(numSuitHonorCards[Utils.bidSuitToSuit(bidTry.BidSuit)] < 2));
                b = teamHonorPoints.Min >= 23 && numSuitCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 4
                    && (!(numSuitHonorCards[Utils.bidSuitToSuit(bidTry.BidSuit)] < 1));
                c = teamHonorPoints.Min >= 15 && numSuitCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 5
                    && (!(numSuitHonorCards[Utils.bidSuitToSuit(bidTry.BidSuit)] < 2));
                d = teamHonorPoints.Min >= 10 && numSuitCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 5
                    && (!(numSuitHonorCards[Utils.bidSuitToSuit(bidTry.BidSuit)] < 3));
            }

            
            return (a || b || c || d);
        }

        /// <summary>
        /// Same target, for a suit contract at level exactly 4. Any one passes: team min 22+ on its
        /// own; 20+ with 4+ cards and an honor card in their suit; 16+ with 4+ cards and 3 honor
        /// cards; or own honor points (not team) 10+ with 5+ cards and 2 honor cards.
        /// </summary>
        private bool level4CanDouble()
        {
           bool buenosPointes = false;
            BidCard bidTry = getLasBidCardOponent(RelativePosition.Rigth);
            if (bidTry.IsSpecial)
            {
                bidTry = getLasBidCardOponent(RelativePosition.Left);
            }
            buenosPointes = (bidTry.BidSuit != BidSuit.NT);

            buenosPointes = buenosPointes && (levelBid() == 4);


            bool a = false;
            bool b = false;
            bool c = false;
            bool d = false;

            if (buenosPointes)
            {
                a = teamHonorPoints.Min >= 22;
                b = teamHonorPoints.Min >= 20 && numSuitCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 4
                    && (!(numSuitHonorCards[Utils.bidSuitToSuit(bidTry.BidSuit)] < 1));
                c = teamHonorPoints.Min >= 16 && numSuitCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 4
                    && (!(numSuitHonorCards[Utils.bidSuitToSuit(bidTry.BidSuit)] < 3));
                d = ownHonorPoints >= 10 && numSuitCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 5
                    && (!(numSuitHonorCards[Utils.bidSuitToSuit(bidTry.BidSuit)] < 2));
            }


            return (a || b || c || d);
        }

        /// <summary>
        /// Same target, for a suit contract at level 5 or more. Any one passes: team min 20+; 4+
        /// cards and 2+ honor cards in their suit with team min 15+; or two or more aces while
        /// partner's honor-point minimum is at least 11.
        /// </summary>
        private bool level5moreCanDouble(KAPManager kap)
        {
            bool seisP = false;
            BidCard bidTry = getLasBidCardOponent(RelativePosition.Rigth);
            if (bidTry.IsSpecial)
            {
                bidTry = getLasBidCardOponent(RelativePosition.Left);
            }
            seisP = (bidTry.BidSuit != BidSuit.NT);

            seisP = seisP && (!(levelBid() < 5));

            bool a = false;
            bool b = false;
            bool c = false;

            if (seisP)
            {
                a = teamHonorPoints.Min >= 20;
                b = numSuitCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 4
                    && (numSuitHonorCards[Utils.bidSuitToSuit(bidTry.BidSuit)] >= 2)
                    && (!(teamHonorPoints.Min < 15));
                c = (numAces > 1) && (!(kap.getKAP(Utils.partner(position)).HonorPoints.Min < 11));
            }


            return (a || b || c);
        }

        /// <summary>
        /// Same target, for a notrump contract at level 3 or more; the only test is team min 21+.
        /// </summary>
        private bool NT3orMoreCanDouble()
        {
           bool triste = false;
            BidCard bidTry = getLasBidCardOponent(RelativePosition.Rigth);
            if (bidTry.IsSpecial)
            {
                bidTry = getLasBidCardOponent(RelativePosition.Left);
            }
            triste = (bidTry.BidSuit == BidSuit.NT);

            triste = triste && (!(levelBid() < 3));

            bool a = false;

            if (triste)
            {
                a = teamHonorPoints.Min >= 21;

            }


            return (a);
        }

        /// <summary>
        /// Checks the names of both opponents' latest calls. Against 6NT, doubling needs two or
        /// more aces.
        /// </summary>
        private bool NT6CanDouble()
        {
            BidCard bidTryOne = getLasBidCardOponent(RelativePosition.Rigth);
            BidCard bidTryTwo = getLasBidCardOponent(RelativePosition.Left);
            if ((bidTryTwo != null && bidTryTwo.getName().Equals("6NT")) ||
               (bidTryOne != null && bidTryOne.getName().Equals("6NT")))
            {
                return (numAces > 1);
            }
            return false;
        }

        /// <summary>
        /// Against 7NT from either opponent, a single ace is enough.
        /// </summary>
        private bool NT7CanDouble()
        {
            BidCard bidTryOne = getLasBidCardOponent(RelativePosition.Rigth);
            BidCard bidTryTwo = getLasBidCardOponent(RelativePosition.Left);
            if ((bidTryTwo != null && bidTryTwo.getName().Equals("7NT")) ||
               (bidTryOne != null && bidTryOne.getName().Equals("7NT")))
            {
                return (numAces > 0);
            }
            return false;
        }

        //lenguaje de bidding
        public int levelBid()
        {
            // Highest Value among the right opponent's, partner's and left opponent's latest
            // calls; a seat with no call counts 0. This seat's own calls are not included.
            int level = 0;

            int tryB = getLasBidCardOponent(RelativePosition.Rigth) == null ? 0 : getLasBidCardOponent(RelativePosition.Rigth).Value;
            level = Math.Max(level, tryB);
            tryB = lastBidCardPartner == null ? 0 : lastBidCardPartner.Value;
            level = Math.Max(level, tryB);
            tryB = getLasBidCardOponent(RelativePosition.Left) == null ? 0 : getLasBidCardOponent(RelativePosition.Left).Value;
            level = Math.Max(level, tryB);

            return level;
        }

        private int numVoices()
        {
            if (allPlayedBidCards.FindIndex(x => !x.IsSpecial) == -1)
            {
                return 0;
            }
            return allPlayedBidCards.Count - (allPlayedBidCards.FindIndex(x => !x.IsSpecial) + 1);
        }

        /// <summary>
        /// No call yet from the right opponent gives false. A real, non-special call from the right
        /// gives true. A special call from the right still gives true when partner passed and the
        /// left opponent's latest call was real. Example: left bids, partner passes, right passes,
        /// so this seat is in a doubling position.
        /// </summary>
        public bool isDoublePosition()
        {
            BidCard bidTryOne = getLasBidCardOponent(RelativePosition.Rigth);
            BidCard bidTryTwo = getLasBidCardOponent(RelativePosition.Left);

            if (bidTryOne == null)
            {
                return false;
            }
            if (!getLasBidCardOponent(RelativePosition.Rigth).IsSpecial)
            {
                return true;
            }
            else
            {
                if (lastBidCardPartner != null && lastBidCardPartner.getName().Equals("PASS") &&
                bidTryTwo != null && !bidTryTwo.IsSpecial)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the right opponent's latest call is X, or when the left opponent doubled and
        /// both partner and the right opponent then passed.
        /// </summary>
        public bool isReDoublePosition()
        {
            BidCard bidTryOne = getLasBidCardOponent(RelativePosition.Rigth);
            BidCard bidTryTwo = getLasBidCardOponent(RelativePosition.Left);

            if (bidTryOne == null)
            {
                return false;
            }
            if (bidTryOne.getName().Equals("X"))
            {
                return true;
            }
            if (lastBidCardPartner != null && bidTryTwo != null &&
                (lastBidCardPartner.getName().Equals("PASS") &&
                bidTryTwo.getName().Equals("X") &&
                bidTryOne.getName().Equals("PASS")))
            {
                return true;
            }
            return false;
        }

        //getLongSuit()
        public Suit getLongHighSuit(List<Suit> suits)
        {
            // Replaces its pick only on a strictly greater count, so ties keep the earlier suit in
            // the list. Example: S 4, H 4 gives S. If every listed suit is empty, or the list is
            // empty, it returns Suit.S.
            Suit maxSuit = Suit.S;
            int num = 0;
            foreach (Suit suit in suits)
            {
                if (numSuitCards[suit] > num)
                {
                    maxSuit = suit;
                    num = numSuitCards[suit];
                }
            }

            return maxSuit;
        }

        public Suit getLongHighSuit()
        {
            List<Suit> suits = new List<Suit> { Suit.S, Suit.H, Suit.D, Suit.C };
            return getLongHighSuit(suits);
        }

        /// <summary>
        /// Two passes: the first finds the largest count, the second keeps every suit that reaches
        /// it, in list order. An empty input gives an empty list; all-empty suits are all returned.
        /// </summary>
        public List<Suit> getLongSuits(List<Suit> suits)
        {
            List<Suit> maxSuits = new List<Suit>();
            int num = 0;
            foreach (Suit suit in suits)
            {
                if (numSuitCards[suit] > num)
                {
                    num = numSuitCards[suit];
                }
            }

            foreach (Suit suit in suits)
            {
                if (numSuitCards[suit] >= num)
                {
                    maxSuits.Add(suit);
                }
            }
            return maxSuits;
        }

        /// <summary>
        /// Table of the static facts: header and value rows alternate in six 20-character columns,
        /// with a rule of dashes padded to 128 characters between them.
        /// </summary>
        public string toStringStaticKnowledge()
        {
            string st = "\n\tSTATIC KNOWLEDGE\n";
            string dash = "\t";
            dash = dash.PadRight(128, '-') + "\n";
            st += dash;
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|\n",
                    "HP", "Num Suit Cards", "Dist. Points", "KP", 
                    "Suit HP", "Suit KP");
            st +=
               String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|\n",
                   ownHonorPoints, Utils.toStringDictionaryFormat2(numSuitCards),
                   ownDistributionPoints, ownKPoints, 
                   Utils.toStringDictionaryFormat2(numSuitHonorPoints),
                   Utils.toStringDictionaryFormat2(numSuitKPoints));
            st += dash;
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|\n",
                    "Distribution", "Distribution Prec.", "Void", "Singleton",
                    "Vulnerability", "Vulnerability Comp.");
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|\n",
                    handDistribution.ToString(), handDistributionPrecised.ToString(),
                    isVoid, isSingleton, vulnerability.ToString(),
                    VulnerabilityCompared.ToString());
            st += dash;
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|\n",
                    "Position Order", "Loser Hands", "Long Suit",
                    "Cards 2 long Suit", "Honor Cards L.Suit",
                    "Suit Honor Cards");
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|\n",
                    positionOrder, loserHands, ownLongSuit, cardsTwoLongsSuits,
                    honorCardsLongSuit, Utils.toStringDictionaryFormat2(numSuitHonorCards));
            st += dash;
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|\n",
                    "Num. Aces", "Num. Kings", "Control Suit", "Stopper Suit",
                    "First Control Suit", "");
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-20}|\n",
                    numAces, numKings, Utils.toStringListFormat2(controlSuit.ToList()),
                    Utils.toStringListFormat2(stopperSuit.ToList()),
                    Utils.toStringListFormat2(firstControlSuit.ToList()), "");
            st += dash;
            return st;
        }
        public string toStringDynamicKnowledge()
        {
            // Table of the dynamic facts with mixed column widths, followed by the full call list
            // and partner's calls.
            string st = "\n\tDYNAMIC KNOWLEDGE\n";
            string dash = "\t";
            dash = dash.PadRight(148, '-') + "\n";
            st += dash;
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-40}|\n",
                    "Turn", "Team HP", "Team HDP", "HP Promised",
                    "Team Num Aces", "Team Suit Cards");
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-20}|{4,-20}|{5,-40}|\n",
                    turn, teamHonorPoints.ToString(), teamHDP.ToString(), hpPromised.ToString(),
                    pairNumAces.ToString(), Utils.toStringDictionaryFormat2(numSuitCardsTeam));
            st += dash;
            st +=
                String.Format("\t|{0,-9}|{1,-10}|{2,-15}|{3,-15}|{4,-15}|{5,-15}|{6,-20}|{7,-20}|{8,-18}|\n",
                    "Own HDP", "Double", "Last Bid Me", "Last Bid Part",
                    "Last Bid Left", "Last Bid Rigth", "Forcing", "Forcing Game", "Aces Blackwood ∞");
            st +=
                String.Format("\t|{0,-9}|{1,-10}|{2,-15}|{3,-15}|{4,-15}|{5,-15}|{6,-20}|{7,-20}|{8,-18}|\n",
                    hdp, canDouble, lastBidCardMe, lastBidCardPartner,
                    getLasBidCardOponent(RelativePosition.Left),
                    getLasBidCardOponent(RelativePosition.Rigth), forcing,
                    forcingGame, numAcesBlackwoodTeam);
            st += dash;
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-82}|\n",
                    "1st BidCard Partner", "Fitted Suits", "Fitted Suit",
                    "Public Num.SuitCards Team");
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-82}|\n",
                    firstBidCardPartner, Utils.toStringListFormat2(fittedSuits),
                    fittedSuit, toStringPublicNumCards(publicNumSuitCards));
            st += dash;
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-82}|\n",
                    "Cards Partner FS", "Role Player", "Fitted Suit Opo.",
                    "Public Num.SuitCards Oponents");
            st +=
                String.Format("\t|{0,-20}|{1,-20}|{2,-20}|{3,-82}|\n",
                    Utils.toStringListFormat2(cardsFittedSuitPartner), rolePlayer.ToString(),
                    fittedSuitOponent, toStringPublicNumCards(publicNumSuitCardsOponent));
            st += dash;
            st += "\tPlayed Bid Cards: " + Utils.toStringListFormat2(allPlayedBidCards) + "\n";
            st += "\tParnter Bid Cards:" + Utils.toStringListFormat2(allPlayListCard(RelativePosition.Partner)) + "\n";
            return st;
        }

        /// <summary>
        /// Shared by both public arrays. Row 0 is labelled M|R, row 1 P|L and row 2 Round, matching
        /// how the pair's and the opponents' arrays fill their rows.
        /// </summary>
        private string toStringPublicNumCards(int[,] publicNumSuitCards)
        {
            string st = string.Empty;
            st += String.Format(" M|R [S:{0} H:{1} D:{2} C:{3}]", 
                publicNumSuitCards[0, 0], publicNumSuitCards[0, 1], 
                publicNumSuitCards[0, 2], publicNumSuitCards[0, 3]);
             st += String.Format(" P|L [S:{0} H:{1} D:{2} C:{3}]", 
                publicNumSuitCards[1, 0], publicNumSuitCards[1, 1],
                publicNumSuitCards[1, 2], publicNumSuitCards[1, 3]);
             st += String.Format(" Round [S:{0} H:{1} D:{2} C:{3}]",
                publicNumSuitCards[2, 0], publicNumSuitCards[2, 1],
                publicNumSuitCards[2, 2], publicNumSuitCards[2, 3]);

             return st;
        }
        /// <summary>
        /// The flags choose whether the static and the dynamic sections are added.
        /// </summary>
        public string ToString(bool staticK, bool dynamicK)
        {
            string st = "\nBID KNOWLEDGE\n";
            if (staticK)
            {
                st += toStringStaticKnowledge();
            }
            if (dynamicK)
            {
                st += toStringDynamicKnowledge();
            }

            return st;
        }

        /// <summary>
        /// Always includes both sections.
        /// </summary>
        public override string ToString()
        {
            string st = "\nBID KNOWLEDGE\n";
            st += toStringStaticKnowledge();
            st += toStringDynamicKnowledge();
            return st;
        }
        #endregion

        #region properties
        //******************************************
        //
        //         STATIC PROPERTIES
        //
        //*******************************************

        public int CardsLongSuit
        {
            get { return cardsLongSuit; }
        }

        public int HonorCardsLongSuit
        {
            get { return honorCardsLongSuit; }
        }
        public int CardsTwoLongsSuits
        {
            get { return cardsTwoLongsSuits; }
        }

        public int OwnHonorPoints
        {
            get { return ownHonorPoints; }
            // Setting it does not refresh teamHonorPoints or hdp; those read it again on the next
            // After pass.
            set { ownHonorPoints = value; }
        }

        public int OwnKPoints
        {
            get { return ownKPoints; }
            set { ownKPoints = value; }
        }

        /// <summary>
        /// Number of honor points in each suit from a hand.
        /// </summary>
        public Dictionary<Suit, int> NumSuitHonorPoints
        {
            get { return numSuitHonorPoints; }
        }

        public bool _Vulnerability
        {
            get { return vulnerability; }
            set { vulnerability = value; }
        }

        public HandDistribution DistributionHand
        {
            get { return handDistribution; }
            // Setting it does not change handDistributionPrecised.
            set { handDistribution = value; }
        }

        public HandDistributionPrecised HandDistributionPrecised
        {
            get { return handDistributionPrecised; }
        }

        /// <summary>
        /// Number of cards in each suit from a hand.
        /// </summary>
        public Dictionary<Suit, int> NumSuitCards
        {
            get { return numSuitCards; }
            // Replacing the dictionary does not recompute the shape, long-suit, loser, point or
            // control fields derived from it in the constructor.
            set { numSuitCards = value; }
        }

        public Dictionary<Suit, int> NumSuitKPoints
        {
            get { return numSuitKPoints; }
        }
        /// <summary>
        /// Position of a player in the in the biddingBox.
        /// </summary>
        public int PositionOrder
        {
            get { return positionOrder; }
        }
        public int LoserHands
        {
            get { return loserHands; }
            // Overwrites the value worked out by calculateLoserHands.
            set { loserHands = value; }
        }

        public bool IsVoid
        {
            get { return isVoid; }
            set { isVoid = value; }
        }

        public VulnerabilityCompared VulnerabilityCompared
        {
            get { return vulnerabilityCompared; }
            set { vulnerabilityCompared = value; }
        }
        public Suit OwnLongSuit
        {
            get { return ownLongSuit; }
        }
        //**************************************
        //
        //      DYNAMIC PROPERTIES
        //
        //**************************************


        public Range TeamHonorPoints
        {
            get { return teamHonorPoints; }
        }

        public Range HpPromised
        {
            get { return hpPromised; }
        }

        public List<Suit> FittedSuits
        {
            get { return fittedSuits; }
        }

        public int HDP
        {
            get { return hdp; }
        }

        public Range TeamHDP
        {
            get { return teamHDP; }
        }

        public Range PairNumAces
        {
            get { return pairNumAces; }
        }

        public Dictionary<Suit, Range> NumSuitCardsTeam
        {
            get { return numSuitCardsTeam; }
        }

        public Dictionary<Suit, Range> NumSuitCardsPartner
        {
            get { return numSuitCardsPartner; }
        }

        public List<BidCard> AllPlayedBidCards
        {
            // The same list object the constructor received.
            get { return allPlayedBidCards; }
        }

        public bool Forcing
        {
            get { return forcing; }
        }
        public bool ForcingGame
        {
            get { return forcingGame; }
        }

        public List<Card> Hand
        {
            get { return hand; }
        }

        public bool IsSingleton
        {
            get { return isSingleton; }
        }

        public RolePlayer RolePlayer
        {
            get { return rolePlayer; }
        }
        public Position Position
        {
            get { return position; }
        }

        public BidCard LastBidCardPartner
        {
            get { return lastBidCardPartner; }
        }

        public BidCard LastBidCardOponent
        {
            get { return lastBidCardOponent; }
        }

        public BidCard LastBidCardMe
        {
            get { return lastBidCardMe; }
        }

        public BidCard FirstBidCardPartner
        {
            get { return firstBidCardPartner; }
        }

        public int OwnDistributionPoints
        {
            get { return ownDistributionPoints; }
        }

        public BidCard getOpenBidCard()
        {
            // First call that is not special, or null when every call so far is special or there
            // are none.
            BidCard openBidCard = allPlayedBidCards.Find(x => !x.IsSpecial);

            return openBidCard;

        }

        public BidCard getHigherBidCard()
        {
            // Latest call that is not special, or null under the same conditions.
            BidCard higherBidCard = allPlayedBidCards.FindLast(x => !x.IsSpecial);

            return higherBidCard;

        }

        public Dictionary<Suit, int> NumSuitHonorCards
        {
            get { return numSuitHonorCards; }
        }

        public int NumAces
        {
            get { return numAces; }
        }

        public int NumKings
        {
            get { return numKings; }
        }

        public KnowStatus[] ControlSuit
        {
            // The array itself is returned, so a caller writing to it changes this object's flags;
            // the same holds for the other KnowStatus arrays below.
            get { return controlSuit; }
        }

        public KnowStatus[] StopperSuit
        {
            get { return stopperSuit; }
        }

        public KnowStatus[] StopperSuitTeam
        {
            get { return stopperSuitTeam; }
        }
        public KnowStatus[] FirstControlSuit
        {
            get { return firstControlSuit; }
        }

        public BidSuit FittedSuit
        {
            get { return fittedSuit; }
        }

        public BidSuit FittedSuitOponent
        {
            get { return fittedSuitOponent; }
        }

        public int NumAcesBlackwoodTeam
        {
            get { return numAcesBlackwoodTeam; }
        }

        public int NumKingsBlackwoodTeam
        {
            get { return numKingsBlackwoodTeam; }
        }

        public List<Card> CardsFittedSuitPartner
        {
            get { return cardsFittedSuitPartner; }
        }
        public bool CanDouble
        {
            get { return canDouble; }
        }
        #endregion

        #region util
        public List<BidCard> lastBidCards()
        {
            // With fewer calls than that, the stored list itself is returned. GetRange below
            // returns a new list.
            if (allPlayedBidCards.Count < Constants.NUM_OF_PLAYERS - 1)
            {
                return allPlayedBidCards;
            }
            // The last NUM_OF_PLAYERS - 1 bids: those made since this seat's last turn.
            return allPlayedBidCards.GetRange(allPlayedBidCards.Count - (Constants.NUM_OF_PLAYERS - 1),
                Constants.NUM_OF_PLAYERS - 1);
        }

        public BidCard lastBidCardTeam()
        {
            // Latest call by this seat or partner, specials included, or null when neither has
            // called.
            for (int i = allPlayedBidCards.Count - 1; i >= 0; i--)
            {
                if (Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Partner ||
                    Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Me)
                {
                    return allPlayedBidCards.ElementAt(i);
                }
            }
            return null;
        }

        public bool partnerHasVoice()
        {
            // Looks only at the latest call in the whole auction: false when it is a special pass,
            // true otherwise and when there are no calls.
            if (allPlayedBidCards.Count >= 1)
            {
                return !allPlayedBidCards.ElementAt(allPlayedBidCards.Count - 1).IsSpecialPASS;
            }
            return true;
        }

        public BidCard lastBidCardTeamNotPass()
        {
            // Skips every special call, not only passes, and returns null when the pair has made
            // no other call.
            for (int i = allPlayedBidCards.Count - 1; i >= 0; i--)
            {
                if (Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Partner ||
                    Utils.relativePosition(
                    positionOrder, (i % Constants.NUM_OF_PLAYERS))
                    == RelativePosition.Me)
                {
                    if (!allPlayedBidCards.ElementAt(i).IsSpecial)
                        return allPlayedBidCards.ElementAt(i);
                }
            }
            return null;
        }

        public List<BidCard> allPlayListCard(RelativePosition player)
        {
            // Oldest first; toStringDynamicKnowledge uses it for the partner line.
            List<BidCard> allBidCards =new List<BidCard>();
            for (int i = 0; i < allPlayedBidCards.Count; i++)
            {
                if (Utils.relativePosition(
                    positionOrder, i) == player)
                {
                    allBidCards.Add(allPlayedBidCards.ElementAt(i));
                }
            }
            return allBidCards;

        }
        #endregion
    }
}
