/*
 * Chooses a bid card from a bid box. It takes the first card whose evaluator accepts the current
 * BidKnowledge, then runs override routines on that choice. A chosen bid can become a pass when it
 * would raise the partner's suit after a double. A pass can become a double or a forcing bid. Box
 * loading and path lookup go through BidBoxLoader. Each override appends a tag to avoids.
 * hasBetterSuit and betterSuit are shared by the routines: chooseBidCard resets them,
 * moreCardsInOtherSuitPartner sets them, and avoidPassForcing reads them later in the same call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ZentaRa.Utilities;
using ZentaRa.Bidding.DecisionBid;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Bidding.DecisionBid
{
    public class DecisionManager
    {
        /// <summary>
        /// Built from the three XML maps; nextPath, loadNextBidBox and ComparablesUsed all delegate
        /// to it.
        /// </summary>
        private BidBoxLoader bidBoxLoader;
        /// <summary>
        /// Tags (RAISE, FORCING, DOUBLE) appended by the avoid* routines each time they override a
        /// choice; getAvoids formats them as text.
        /// </summary>
        private List<string> avoids;
        private const string RAISE = "RAISE";
        private const string FORCING = "FORCING";
        private const string DOUBLE = "DOUBLE";
        /// <summary>
        /// Only meaningful when true; set solely by moreCardsInOtherSuitPartner and consumed by
        /// avoidPassForcing as its last resort before a notrump bid.
        /// </summary>
        private bool hasBetterSuit;
        private Suit betterSuit;

        /// <summary>
        /// Both constructors set up the same state and differ only in whether preferences reach the
        /// loader.
        /// </summary>
        public DecisionManager(BidSystemPreferences preferences, XElement map, XElement secondaryMap, XElement defaultMap)
        {
            avoids = new List<string>();
            hasBetterSuit = false;
            bidBoxLoader = new BidBoxLoader(map, secondaryMap, defaultMap, preferences);
        }
        public DecisionManager(XElement map, XElement secondaryMap, XElement defaultMap)
        {
            avoids = new List<string>();
            hasBetterSuit = false;
            bidBoxLoader = new BidBoxLoader(map, secondaryMap, defaultMap);
        }
        public String getAvoids()
        {
            return Utils.toStringList(avoids);
        }

        public string nextPath(Player p)
        {
            return bidBoxLoader.getNextPath(p);
        }

        /// <summary>
        /// Only player and xml are passed on to the loader.
        /// </summary>
        public bool loadNextBidBox(Player player, XElement xml, BidSuit fittedSuit)
        {
            return bidBoxLoader.loadNextBidBox(player, xml);
        }

        /// <summary>
        /// Cards are scanned in the box's current list order, and cards with no evaluator are
        /// skipped. A non-PASS match goes through avoidRaisePartnerSuit. A PASS match runs a
        /// cascade in this order: forcing, forcing to game, can double, partner silent with a
        /// better suit elsewhere, opponents holding partner's suit. If nothing matches, the same
        /// cascade runs on an implicit PASS.
        /// </summary>
        public BidCard chooseBidCard(BidBox bidox, BidKnowledge bidKnowledge)
        {
            // Reset first so a better suit found in an earlier call cannot leak into
            // avoidPassForcing during this one.
            hasBetterSuit = false;
            //Primeiro encontra a primeira carta na boxploy que verifica as condições
            foreach (BidCard bidCard in bidox.BoxCards)
            {
                if (bidCard.Evaluator != null && bidCard.Evaluator.evaluate(bidKnowledge))
                {
                    //se passar, e se a carda for diferente de pass, verifica se a carta da partner foi um raise. Caso tenha sido, passa.
                    if (!bidCard.getName().Equals("PASS"))
                    {
                        return avoidRaisePartnerSuit(bidCard, bidKnowledge);
                    }
                    //verifica se é forcing e se a carta da boxploy eh pass, se for, verifica se pode dobrar, se não, passa para o proximo
                    else if (bidKnowledge.Forcing && bidCard.getName().Equals("PASS"))
                    {
                        // Under a forcing situation a pass is replaced by a bid above the last
                        // natural bid.
                        return avoidPassForcing(bidox, bidKnowledge);
                    }
                    //verifica se é forcingGame, e se o time deles não está jogando o jogo e se a carta eh pass, se for, verifica se pode dobrar, se não, passa para o proximo
                    else if (bidKnowledge.ForcingGame && !bidKnowledge.isTeamPlayingGame() && bidCard.getName().Equals("PASS") && !bidKnowledge.partnerHasVoice())
                    {
                        // Only applies when the team is not yet in game and the partner has no
                        // voice; a double is preferred when allowed.
                        return avoidPassForcingGame(bidox, bidKnowledge);
                    }
                    else if (bidKnowledge.CanDouble && bidCard.getName().Equals("PASS"))
                    {
                        // CanDouble is true in this branch, so the result is always X.
                        return avoidPassDouble(bidKnowledge.CanDouble);
                    }
                    //verifica se o parceiro não tem voz, e a card é um pass, e o parceiro tem mais cartas do que a ultima em outro naipe
                    //caso contrario, retorna normalmente
                    else if (!bidKnowledge.partnerHasVoice() && bidCard.getName().Equals("PASS") && moreCardsInOtherSuitPartner(bidKnowledge))
                    {
                        // The condition may have set hasBetterSuit, which avoidPassForcing uses if
                        // no other rule fits.
                        return avoidPassForcing(bidox, bidKnowledge);
                    }
                    else if (bidCard.getName().Equals("PASS"))
                    {
                        return avoidPassOpponetsSuits(bidCard, bidox, bidKnowledge);
                    }
                    else
                        return bidCard;
                }
            }
            // No card qualified; the same pass-avoidance cascade applies as if PASS had been
            // chosen.
            if (bidKnowledge.Forcing)
            {
                return avoidPassForcing(bidox, bidKnowledge);
            }
            else if (bidKnowledge.ForcingGame && !bidKnowledge.isTeamPlayingGame() && !bidKnowledge.partnerHasVoice())
            {
                return avoidPassForcingGame(bidox, bidKnowledge);
            }
            else if (bidKnowledge.CanDouble)
            {
                return avoidPassDouble(bidKnowledge.CanDouble);
            }
            else if (!bidKnowledge.partnerHasVoice() && moreCardsInOtherSuitPartner(bidKnowledge))
            {
                return avoidPassForcing(bidox, bidKnowledge);
            }
            else return avoidPassOpponetsSuits(new BidCard("PASS"), bidox, bidKnowledge);
        }

        /// <summary>
        /// Needs at least two played cards. Collects the suits where the partner promised at least
        /// 3 cards and needs at least two of them. Among those it picks the one with the highest
        /// team minimum. It reports true, storing that suit, only when it differs from the suit of
        /// the partner's last natural bid. Known fits in a partner's major block this: the best
        /// suit is a minor, or the bid is at level 6 or higher.
        /// </summary>
        private bool moreCardsInOtherSuitPartner(BidKnowledge bidKnowledge)
        {
            if (bidKnowledge.AllPlayedBidCards.Count >= 2)
            {
                BidCard minCard = bidKnowledge.LastBidCardPartner;

                List<Suit> minSuits = new List<Suit>();

                Dictionary<Suit, Range> dictPartner = bidKnowledge.NumSuitCardsPartner;
                foreach (KeyValuePair<Suit, Range> pair in dictPartner)
                {
                    if (pair.Value.Min >= 3)
                        minSuits.Add(pair.Key);
                }
                // A single candidate suit gives nothing to switch to.
                if (minSuits.Count <= 1) return false;

                int maxTeamValues = -1;
                // -1 marks that no candidate has been seen; Suit.C is only a placeholder until
                // then.
                Suit maxTeamSuit = Suit.C;

                Dictionary<Suit, Range> dictTeam = bidKnowledge.NumSuitCardsTeam;
                foreach (KeyValuePair<Suit, Range> pair in dictTeam)
                {
                    if (minSuits.Contains(pair.Key))
                    {
                        // A major replaces a non-major on a tie. Example: clubs min 8 seen first,
                        // then hearts min 8; 8 is not above 8, but hearts is a major, so hearts
                        // wins.
                        if (pair.Value.Min > maxTeamValues || (Utils.suitIsMajor(pair.Key) && !Utils.suitIsMajor(maxTeamSuit) && pair.Value.Min >= maxTeamValues) )
                        {
                            maxTeamValues = pair.Value.Min;
                            maxTeamSuit = pair.Key;
                        }
                    }
                }
                // Still -1 only if no candidate suit appears in the team dictionary.
                if (maxTeamValues == -1) return false;

                // A notrump or special last bid by the partner gives no suit to compare against,
                // so the result is false.
                if (!minCard.IsSpecial && minCard.BidSuit != BidSuit.NT)
                {
                    Suit minSuit = Utils.bidSuitToSuit(minCard.BidSuit);

                    // Partner bid a major with an 8-card team fit, so a minor is not a better
                    // suit.
                    if (!Utils.suitIsMajor(maxTeamSuit) && Utils.suitIsMajor(minSuit) && dictTeam[minSuit].Min >= 8) //num cards >= 8
                    {
                        return false;
                    }

                    if (bidKnowledge.levelBid() >= 6 && Utils.suitIsMajor(maxTeamSuit) && Utils.suitIsMajor(minSuit) && dictTeam[minSuit].Min >= 8) //num cards >= 8
                    {
                        return false;
                    }

                    // Setting betterSuit here is what lets avoidPassForcing bid this suit later.
                    if (maxTeamSuit != minSuit)
                    {
                        hasBetterSuit = true;
                        betterSuit = maxTeamSuit;
                        return true;
                    }
                }
                
            }

            return false;
        }

        /// <summary>
        /// Da force no segundo se o segundo tiver um suit igual ao do parceiro, e ele ja passou, e tem um voz nao espeial na ultima, melhor forçar para responder
        /// </summary>
        /// <param name="bidcard"></param>
        /// <param name="bidbox"></param>
        /// <param name="bk"></param>
        /// <returns></returns>
        private BidCard avoidPassOpponetsSuits(BidCard bidcard, BidBox bidbox, BidKnowledge bk)
        {

            // Applies only when the left opponent has a last card. The partner's last card must be
            // natural and the right opponent must have passed. The loop matches the suit of the
            // partner's bid; a notrump bid matches no suit. The team must hold under 7 known cards
            // there. If the opponents promise at least 5 in it, or 7 combined (for example 4 on
            // the left and 3 on the right), a forcing bid replaces the pass.
            if (bk.getLasBidCardOponent(RelativePosition.Left) != null)
            {
                BidCard bidCardPartner = bk.LastBidCardPartner;

                if (!bidCardPartner.IsSpecial && bk.getLasBidCardOponent(RelativePosition.Rigth).IsSpecialPASS)
                {
                    foreach (Suit s in Enum.GetValues(typeof(Suit)))
                    {
                        if (bidCardPartner.BidSuit == Utils.SuitToBidSuit(s) )
                        {
                            if (bk.NumSuitCardsTeam[s].Min < 7)
                                if (bk.minPromisedSuitOpponent(s, RelativePosition.Left) >= 5 || bk.minPromisedSuitOpponent(s, RelativePosition.Rigth) >= 5 || bk.minPromisedSuitOpponent(s, RelativePosition.Left) + bk.minPromisedSuitOpponent(s, RelativePosition.Rigth) >= 7)
                                {
                                    return avoidPassForcing(bidbox, bk);
                                }
                        }
                    }
                }
            }
            return bidcard;
            
        }

        /// <summary>
        /// Method used to verify whether the partner has done a raise preciding and the card we have chose to play now is of the same suit,
        /// if yes, chose to pass instead
        /// </summary>
        /// <param name="bidchoosed"></param>
        /// <param name="bknowledge"></param>
        /// <returns></returns>
        private BidCard avoidRaisePartnerSuit(BidCard bidchoosed, BidKnowledge bknowledge)
        {
            // Only acts when the last natural bid has Value above 3. Case one: left opponent
            // doubled, then partner and right opponent passed. Case two: right opponent doubled.
            // In either case, a choice in the suit already bid by me or the partner becomes a
            // pass. Any exception, such as getName on a missing card, keeps the original choice.
            try
            {
                if (bknowledge.getLasBidCardOponent(RelativePosition.Left) != null)
                {
                    BidCard bidCardOponentLeft = bknowledge.getLasBidCardOponent(RelativePosition.Left);
                    BidCard bidCardOponentRight = bknowledge.getLasBidCardOponent(RelativePosition.Rigth);
                    BidCard bidCardPartner = bknowledge.LastBidCardPartner;
                    BidCard bidCardPartnerNotBidded = bknowledge.LastBidCardMe;
                    BidCard bidCardPartnerNotSpecial = bknowledge.getLastBidCardPartnerNotSpecial();
                    BidCard limit = bknowledge.AllPlayedBidCards.FindLast(x => !x.IsSpecial);
                    if (limit != null && limit.Value > 3)
                    {
                        if (bidCardOponentLeft.getName().Equals("X") && bidCardPartner.getName().Equals("PASS") && bidCardOponentRight.getName().Equals("PASS"))
                        {
                            // If my own last card was a bid, compare with it; only after my pass
                            // is the partner's last natural bid compared.
                            if (!bidCardPartnerNotBidded.getName().Equals("PASS"))
                            {
                                if (bidCardPartnerNotBidded.BidSuit == bidchoosed.BidSuit)
                                {
                                    return avoidRaise();
                                }
                            }
                            else if (bidCardPartnerNotSpecial != null && bidCardPartnerNotSpecial.BidSuit == bidchoosed.BidSuit)
                            {
                                return avoidRaise();
                            }
                        }
                        // Checked even when case one did not return, so both patterns can be
                        // tested in one call.
                        if (bidCardOponentRight.getName().Equals("X"))
                        {
                            // When the partner bid over the double, their last natural bid is
                            // compared; otherwise my own last card is.
                            if (!bidCardPartner.getName().Equals("PASS"))
                            {
                                if (bidCardPartnerNotSpecial != null && bidCardPartnerNotSpecial.BidSuit == bidchoosed.BidSuit)
                                {
                                    return avoidRaise();
                                }
                            }
                            else if (bidCardPartnerNotBidded.BidSuit == bidchoosed.BidSuit)
                            {
                                return avoidRaise();
                            }
                        }
                    }
                }
                return bidchoosed;
            }
            catch (Exception)
            {
                return bidchoosed;
            }
        }

        /// <summary>
        /// Records RAISE and returns a fresh PASS card.
        /// </summary>
        private BidCard avoidRaise()
        {
            avoids.Add(DecisionManager.RAISE);
            BidCard passBid = new BidCard(Special.PASS);
            return passBid;
        }

        /// <summary>
        /// DOUBLE is recorded only when a double is actually returned; otherwise a plain PASS goes
        /// back with no tag.
        /// </summary>
        private BidCard avoidPassDouble(bool canDouble)
        {
            if (canDouble)
            {
                avoids.Add(DecisionManager.DOUBLE);
                return new BidCard(Special.X);
            }
            return new BidCard(Special.PASS);
        }

        /// <summary>
        /// Records FORCING, then sorts the box's own list by position, so later scans see the new
        /// order. Every candidate must sit above the last natural bid. Priority: first fitted suit,
        /// then the first suit with 6 or more cards, then exactly two five-card suits, then a
        /// five-card major. Next comes 3NT if the team has at least 25 points and the auction is
        /// still below 3NT, then betterSuit, then notrump. Find returns null when no card
        /// qualifies.
        /// </summary>
        private BidCard avoidPassForcing(BidBox bidbox, BidKnowledge bk)
        {
            avoids.Add(DecisionManager.FORCING);
            BidCard lastCard = bk.AllPlayedBidCards.FindLast(x => !x.IsSpecial);
            bidbox.BoxCards.Sort(CompareBidCardByPosition);
            if (bk.FittedSuits.Count > 0)
                return bidbox.BoxCards.Find(x => x.BoxPosition > lastCard.BoxPosition && x.BidSuit == Utils.SuitToBidSuit(bk.FittedSuits.First()));
            else if (bk.NumSuitCards.Values.ToList().Exists(x => x >= 6))
            {
                return bidbox.BoxCards.Find(x => x.BoxPosition > lastCard.BoxPosition && x.BidSuit == Utils.SuitToBidSuit(bk.NumSuitCards.First(y => y.Value >= 6).Key));
            }
            else if (bk.NumSuitCards.Values.ToList().Count(x => x == 5) == 2)
            {
                // suit5th holds five-card suits not yet bid in this box; suit5thMinorRange holds
                // every five-card suit.
                List<Suit> suit5th = new List<Suit>();
                List<Suit> suit5thMinorRange = new List<Suit>();
                foreach (KeyValuePair<Suit, int> pair in bk.NumSuitCards)
                {
                    if (pair.Value == 5 && !bidbox.PlayedCards.Exists(x => x.BidSuit == Utils.SuitToBidSuit(pair.Key)))
                        suit5th.Add(pair.Key);
                    if (pair.Value == 5)
                        suit5thMinorRange.Add(pair.Key);
                }
                if (suit5th.Count == 0)
                {
                    // Both five-card suits were already bid, so the one last in Suit enum order is
                    // chosen.
                    suit5thMinorRange.Sort();
                    suit5thMinorRange.Reverse();
                    return bidbox.BoxCards.Find(x => x.BoxPosition > lastCard.BoxPosition && x.BidSuit == Utils.SuitToBidSuit(suit5thMinorRange.First()));
                }
                else
                {
                    // The first unbid five-card suit in enum order is chosen, but notrump is bid
                    // if either opponent has already bid that suit.
                    suit5th.Sort();
                    if (bk.allPlayListCard(RelativePosition.Rigth).Exists(x => x.BidSuit == Utils.SuitToBidSuit(suit5th.First())) ||
                        bk.allPlayListCard(RelativePosition.Left).Exists(x => x.BidSuit == Utils.SuitToBidSuit(suit5th.First())))
                    {
                        return bidbox.BoxCards.Find(x => x.BoxPosition > lastCard.BoxPosition && x.BidSuit == BidSuit.NT);
                    }
                    return bidbox.BoxCards.Find(x => x.BoxPosition > lastCard.BoxPosition && x.BidSuit == Utils.SuitToBidSuit(suit5th.First()));
                }
            }
            else if ( bk.NumSuitCards[Suit.S] == 5 || bk.NumSuitCards[Suit.H] == 5)
			{
                // Picks the first of spades or hearts with exactly 5 cards in dictionary order.
                return bidbox.BoxCards.Find(x => x.BoxPosition > lastCard.BoxPosition && x.BidSuit == Utils.SuitToBidSuit(bk.NumSuitCards.First(y => y.Value == 5 && (y.Key == Suit.S || y.Key == Suit.H)).Key));
            }
            else if (bk.TeamHonorPoints.Min >= 25 && lastCard.BoxPosition < new BidCard("3NT").BoxPosition)
            {
                // 3NT is looked up by name alone, so no position check is applied here.
                return bidbox.BoxCards.Find(x => x.getName().Equals("3NT"));
            }
            else if (hasBetterSuit)
                return bidbox.BoxCards.Find(x => x.BoxPosition > lastCard.BoxPosition && x.BidSuit == Utils.SuitToBidSuit(betterSuit));
            else return bidbox.BoxCards.Find(x => x.BoxPosition > lastCard.BoxPosition && x.BidSuit == BidSuit.NT);
        }

        /// <summary>
        /// A double is preferred when available; otherwise the same forcing search as
        /// avoidPassForcing runs.
        /// </summary>
        private BidCard avoidPassForcingGame(BidBox bidbox, BidKnowledge bk)
        {
            if (bk.CanDouble)
                return avoidPassDouble(bk.CanDouble);
            else return avoidPassForcing(bidbox, bk);
        }

        /// <summary>
        /// Ascending box position; used by avoidPassForcing so Find returns the lowest qualifying
        /// bid.
        /// </summary>
        private static int CompareBidCardByPosition(BidCard a, BidCard b)
        {
            return a.BoxPosition.CompareTo(b.BoxPosition);
        }

        /// <summary>
        /// Returns the loader's own list rather than a separate copy.
        /// </summary>
        public List<string> ComparablesUsed
        {
            get
            {
                return bidBoxLoader.comparablesUsed;
            }
        }
    }
}
