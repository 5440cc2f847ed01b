/*
 * Tracks a deal's tricks and each defender's signal cards, so that a card about to be played can
 * be turned into a count or attitude signal. One shared instance is built on first access. Its
 * constructor reads three preferences into signal kinds and allocates per-player, per-suit signal
 * slots. setHands must run before playCard, chooseSignal or addSignal, because it creates the
 * current trick and the hand copies those methods read. playCard feeds every played card into the
 * trick and the remaining hands. chooseSignal starts from a tally of candidate cards and addSignal
 * from one given card; both record at most two signals per player and suit.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Play
{
    /// <summary>
    /// Singleton
    /// </summary>
    public class InfoSignal
    {
        /// <summary>
        /// Null until the first Instance read, and again after deallocate.
        /// </summary>
        private static InfoSignal instance;

        private InfoSignal() 
        {

            
            // lastTrickPerSuit is filled by playCard, keyed by the selectedSuit of each completed
            // trick.
            lastTrickPerSuit = new Dictionary<Suit, Trick>();
            firstCardUsers = new Dictionary<Position, Card[]>();
            secondCardUsers = new Dictionary<Position, Card[]>();

            // Signal kinds are fixed here, so a later preference change only takes effect after
            // deallocate and a new Instance read.
            setSignals();
            // Every Position gets two four-slot arrays indexed by (int)Suit. A null slot means
            // that player has not yet given a first or second signal in that suit.
            foreach (Position p in Enum.GetValues(typeof(Position)))
            {
                firstCardUsers[p] = new Card[4];
                secondCardUsers[p] = new Card[4];
            }

        }

        public static InfoSignal Instance 
        {
            get 
            {
                // Created lazily on the first read; later reads return the same object until
                // deallocate clears it.
                if (instance == null)
                {
                    instance = new InfoSignal();
                }
                return instance;
            }
        }

        /// <summary>
        /// Only clears the static field. The next Instance read builds a new object with empty
        /// tricks and signal slots and re-read preferences, while references to the old object keep
        /// working.
        /// </summary>
        public void deallocate()
        {
            instance = null;
        }
        #region variables

        /// <summary>
        /// Null until setHands runs; the playing and signal methods all read it.
        /// </summary>
        private Trick actualTrick;
        private Dictionary<Suit, Trick> lastTrickPerSuit;
        /// <summary>
        /// handsOfUser loses cards as playCard runs, while originalHands keeps the deal as passed
        /// to setHands; both are built from the same dictionary.
        /// </summary>
        private Hands handsOfUser;
        private Hands originalHands;

        /// <summary>
        /// Only players outside the declarer's team ever get a signal from chooseSignal or
        /// addSignal.
        /// </summary>
        Position declarer;

        /// <summary>
        /// Principal component for plays
        /// </summary>
        private Dictionary<Position, Card[]> firstCardUsers;
        /// <summary>
        /// Filled only after the matching firstCardUsers slot is set.
        /// </summary>
        private Dictionary<Position, Card[]> secondCardUsers;

        /// <summary>
        /// The three kinds are used for following partner's trick, for discards in a trump contract
        /// and for discards in notrump.
        /// </summary>
        private SignCardPlay signResponsePartner;
        private SignCardPlay signDiscardSuit;
        private SignCardPlay signDiscardNT;
        #endregion

        /// <summary>
        /// A preference whose Active is 0 switches its situation to Attitude. Any other Active
        /// value keeps Count.
        /// </summary>
        private void setSignals()
        {
            // PRPA sets signResponsePartner, used when the player's partner holds the trick and
            // the player can follow its suit.
            ZentaRa.Model.SignCardPlay partner = ZentaRa.Model.SignCardPlay.Count;
            if (BidSystemPreferences.Instance.getPreference(Preferences.PRPA).Active == 0)
            {
                partner = ZentaRa.Model.SignCardPlay.Attitude;
            }
            signResponsePartner = partner;

            // PDSC sets the discard kind for trump contracts.
            ZentaRa.Model.SignCardPlay dSuit = ZentaRa.Model.SignCardPlay.Count;
            if (BidSystemPreferences.Instance.getPreference(Preferences.PDSC).Active == 0)
            {
                dSuit = ZentaRa.Model.SignCardPlay.Attitude;
            }
            signDiscardSuit = dSuit;

            // PDNTC sets the discard kind for notrump contracts.
            ZentaRa.Model.SignCardPlay dNT = ZentaRa.Model.SignCardPlay.Count;
            if (BidSystemPreferences.Instance.getPreference(Preferences.PDNTC).Active == 0)
            {
                dNT = ZentaRa.Model.SignCardPlay.Attitude;
            }
            signDiscardNT = dNT;
        }

        /// <summary>
        /// Starts a fresh trick whose trump is the contract's suit. Signal slots and
        /// lastTrickPerSuit are not cleared here; they persist until deallocate.
        /// </summary>
        public void setHands(Dictionary<Position, List<Card>> hands, ZentaRa.Bidding.ExtendedModel.Contract contract, Position declarer)
        {
            handsOfUser = new Hands(hands);
            originalHands = new Hands(hands);
            actualTrick = new Trick(contract.getSuit());
            this.declarer = declarer;

        }

        public void playCard(Position p, Card c)
        {
            // A full trick is closed lazily: it is only stored when the next card arrives. After
            // the fourth card, actualTrick still holds the complete trick, which is why the
            // methods below test Complete.
            if (actualTrick.Complete)
            {
                // A copy is stored, and a later trick with the same selectedSuit replaces the
                // earlier entry.
                lastTrickPerSuit[actualTrick.selectedSuit()] = actualTrick.copyTrick();
                actualTrick = new Trick(actualTrick.Trump);
            }
            actualTrick.addCard(p, c);

            // Removes the card from the remaining hands, which hasCardsInSuit and canWinCard read.
            handsOfUser.playCard(p, c);
        }


        /// <returns>COMPULSORY ALWAYS RETURN A CARD</returns>
        public Card chooseSignal(Position actualPlayer, Dictionary<int, int> cardFrequency, Dictionary<int, Card> cardStorage, Dictionary<Position, Hand[]> handsKnownByUsers)
        {
            Card finalCard = null;

            // The default card is the cardStorage entry whose key has the highest count in
            // cardFrequency; on a tie First takes the earliest key in enumeration order. For
            // example, with {3:2, 7:5, 9:5}, both 7 and 9 have 5 and the earlier one wins.
            // Signalling is tried only in notrump or when that default card is not a trump.
            if (actualTrick.Trump == BidSuit.NT || cardStorage[cardFrequency.First(x => x.Value == cardFrequency.Values.Max()).Key].Suit != Utils.bidSuitToSuit(actualTrick.Trump))
            {
                if (!Utils.isTeam(actualPlayer, declarer))
                {
                    Position winningPlayer;
                    // When the trick is not complete, the opener is treated as the player holding
                    // the trick.
                    if (actualTrick.Complete)
                    {
                        winningPlayer = actualTrick.Winner;
                    }
                    else
                    {
                        winningPlayer = actualTrick.Opener;
                    }

                    // Partner's side holds the trick, so the player signals only if it cannot win.
                    if (Utils.relativePosition(winningPlayer, actualPlayer) == RelativePosition.Partner)
                    {
                        // winnerCard is taken from the seat after winningPlayer, and partnerCard
                        // from winningPlayer itself.
                        Card winnerCard = actualTrick.getCard(Utils.nextPlayer(winningPlayer));
                        Card partnerCard = actualTrick.getCard(winningPlayer);

                        if (!canWinCard(actualPlayer) || !canWinCard(actualPlayer))
                        {
                            Card choosen = null;
                            // No cards left in partner's suit makes this a discard, which uses the
                            // notrump or trump-contract discard kind. Otherwise the player follows
                            // suit with the partner-response kind.
                            if (!hasCardsInSuit(actualPlayer, partnerCard))
                            {
                                if (actualTrick.Trump == BidSuit.NT)
                                {
                                    choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, signDiscardNT, handsKnownByUsers);
                                }
                                else
                                {
                                    choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, signDiscardSuit, handsKnownByUsers);
                                }
                            }
                            else
                            {
                                choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, signResponsePartner, handsKnownByUsers);
                            }

                            // A null result means both slots in that suit are already filled, so
                            // control falls through to the default card.
                            if (choosen != null)
                            {
                                return choosen;
                            }
                        }
                    }
                    else if (!Utils.isTeam(winningPlayer, actualPlayer))
                    {
                        Card winnerCard = actualTrick.getCard(winningPlayer);
                        // getCard gives the cards of the winner's partner and of the player's
                        // partner, which stay null for seats that have not yet played.
                        Card rivalCard = actualTrick.getCard(Utils.partner(winningPlayer));
                        Card partnerCard = actualTrick.getCard(Utils.partner(actualPlayer));

                        // Following an opponent's suit always signals Count, whatever the
                        // preferences say.
                        if (!canWinCard(actualPlayer))
                        {
                            Card choosen = null;
                            if (!hasCardsInSuit(actualPlayer, winnerCard))
                            {
                                if (actualTrick.Trump == BidSuit.NT)
                                {
                                    choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, signDiscardNT, handsKnownByUsers);
                                }
                                else
                                {
                                    choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, signDiscardSuit, handsKnownByUsers);
                                }
                            }
                            else
                            {
                                choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, SignCardPlay.Count, handsKnownByUsers);
                            }

                            if (choosen != null)
                            {
                                return choosen;
                            }
                        }
                        else if (rivalCard != null && partnerCard != null && !canWinCard(actualPlayer))
                        {
                            Card choosen = null;
                            if (!hasCardsInSuit(actualPlayer, winnerCard))
                            {
                                if (actualTrick.Trump == BidSuit.NT)
                                {
                                    choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, signDiscardNT, handsKnownByUsers);
                                }
                                else
                                {
                                    choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, signDiscardSuit, handsKnownByUsers);
                                }
                            }
                            else
                            {
                                choosen = chooseFirstSecondSignal(actualPlayer, cardFrequency, cardStorage, SignCardPlay.Count, handsKnownByUsers);
                            }

                            if (choosen != null)
                            {
                                return choosen;
                            }
                        }

                    }
                }
            }

            // Returns the same most-frequent candidate tested at the top when no signal was
            // produced.
            return cardStorage[cardFrequency.First(x => x.Value == cardFrequency.Values.Max()).Key];
        }



        private Card chooseFirstSecondSignal(Position actualPlayer, Dictionary<int, int> cardFrequency, Dictionary<int, Card> cardStorage, SignCardPlay signCardPlay, Dictionary<Position, Hand[]> handsKnownByUsers)
        {
            Card toAddCard = null;
            // Count asks SignalCards for a count card. Any other value asks for an attitude
            // card, which also needs the trump and declarer's partner.
            if (signCardPlay == SignCardPlay.Count)
            {
                toAddCard = SignalCards.cardSignalCount(handsKnownByUsers, originalHands, handsOfUser, actualPlayer, cardFrequency, cardStorage);
            }
            else
            {
                toAddCard = SignalCards.cardSignalAttitude(handsKnownByUsers, actualTrick.Trump, originalHands, handsOfUser, actualPlayer, Utils.partner(declarer), cardFrequency, cardStorage);
            }

            // The slot is chosen by the suit of the card SignalCards returned, not by the suit
            // led.
            if (firstCardUsers[actualPlayer][(int)toAddCard.Suit] == null)
            {
                firstCardUsers[actualPlayer][(int)toAddCard.Suit] = toAddCard;

                return firstCardUsers[actualPlayer][(int)toAddCard.Suit];
            }
            else if (secondCardUsers[actualPlayer][(int)toAddCard.Suit] == null)
            {
                // The second signal keeps the kind stored on the first card's FirstSign rather
                // than the signCardPlay argument. The first card is passed along so SignalCards
                // can build the follow-up from it.
                if (firstCardUsers[actualPlayer][(int)toAddCard.Suit].FirstSign == SignCardPlay.Count)
                {
                    secondCardUsers[actualPlayer][(int)toAddCard.Suit] = SignalCards.cardSignalCount(handsKnownByUsers, originalHands, handsOfUser, actualPlayer, cardFrequency, cardStorage, firstCardUsers[actualPlayer][(int)toAddCard.Suit]);
                }
                else
                {
                    secondCardUsers[actualPlayer][(int)toAddCard.Suit] = SignalCards.cardSignalAttitude(handsKnownByUsers, actualTrick.Trump, originalHands, handsOfUser, actualPlayer, Utils.partner(declarer), cardFrequency, cardStorage, firstCardUsers[actualPlayer][(int)toAddCard.Suit]);
                }

                return secondCardUsers[actualPlayer][(int)toAddCard.Suit];
            }

            // Both signals in this suit are already given.
            return null;
        }


    
        /// <summary>
        /// Mirrors chooseSignal for a card c that has already been picked. The trump test uses c's
        /// own suit, and the result is either a signal card from addFirstSecondSignal or c
        /// unchanged.
        /// </summary>
        public Card addSignal(Dictionary<Position, Hand[]> handsKnownByUsers, Card c, Position actualPlayer)
        {
            if (actualTrick.Trump == BidSuit.NT || c.Suit != Utils.bidSuitToSuit(actualTrick.Trump))
            {
                if (!Utils.isTeam(actualPlayer, declarer))
                {
                    Position winningPlayer;
                    if (actualTrick.Complete)
                    {
                        winningPlayer = actualTrick.Winner;
                    }
                    else
                    {
                        winningPlayer = actualTrick.Opener;
                    }

                    if (Utils.relativePosition(winningPlayer, actualPlayer) == RelativePosition.Partner)
                    {
                        // Unlike chooseSignal, winnerCard here is the winning player's own card.
                        Card winnerCard = actualTrick.getCard(winningPlayer);

                        if (!canWinCardUser(c))
                        {
                            Card choosen = null;
                            // hasCardsInSuitUser only compares suits, so when c differs from
                            // winnerCard's suit it counts as a discard.
                            if (!hasCardsInSuitUser(c, winnerCard))
                            {
                                if (actualTrick.Trump == BidSuit.NT)
                                {
                                    choosen = addFirstSecondSignal(actualPlayer, c, signDiscardNT, handsKnownByUsers);
                                }
                                else
                                {
                                    choosen = addFirstSecondSignal(actualPlayer, c, signDiscardSuit, handsKnownByUsers);
                                }
                            }
                            else
                            {
                                choosen = addFirstSecondSignal(actualPlayer, c, signResponsePartner, handsKnownByUsers);
                            }

                            if (choosen != null)
                            {
                                return choosen;
                            }
                        }
                    }
                    else if (!Utils.isTeam(winningPlayer, actualPlayer))
                    {
                        Card winnerCard = actualTrick.getCard(winningPlayer);
                        Card rivalCard = actualTrick.getCard(Utils.partner(winningPlayer));
                        Card partnerCard = actualTrick.getCard(Utils.partner(actualPlayer));

                        // Any c that cannot win is turned into a signal. Following an opponent's
                        // suit signals Count.
                        if (!canWinCardUser(c))
                        {
                            Card choosen = null;
                            if (!hasCardsInSuitUser(c, winnerCard))
                            {
                                if (actualTrick.Trump == BidSuit.NT)
                                {
                                    choosen = addFirstSecondSignal(actualPlayer, c, signDiscardNT, handsKnownByUsers);
                                }
                                else
                                {
                                    choosen = addFirstSecondSignal(actualPlayer, c, signDiscardSuit, handsKnownByUsers);
                                }
                            }
                            else
                            {
                                choosen = addFirstSecondSignal(actualPlayer, c, SignCardPlay.Count, handsKnownByUsers);
                            }

                            if (choosen != null)
                            {
                                return choosen;
                            }
                        }
                        else if (rivalCard != null && partnerCard != null && !canWinCardUser(c))
                        {
                            Card choosen = null;
                            if (!hasCardsInSuitUser(c, winnerCard))
                            {
                                if (actualTrick.Trump == BidSuit.NT)
                                {
                                    choosen = addFirstSecondSignal(actualPlayer, c, signDiscardNT, handsKnownByUsers);
                                }
                                else
                                {
                                    choosen = addFirstSecondSignal(actualPlayer, c, signDiscardSuit, handsKnownByUsers);
                                }
                            }
                            else
                            {
                                choosen = addFirstSecondSignal(actualPlayer, c, SignCardPlay.Count, handsKnownByUsers);
                            }

                            if (choosen != null)
                            {
                                return choosen;
                            }
                        }

                    }
                }
            }

            // Any case that gives no signal returns the given card as it is.
            return c;
        }


        private Card addFirstSecondSignal(Position actualPlayer, Card c, SignCardPlay signCardPlay, Dictionary<Position, Hand[]> handsKnownByUsers)
        {
            // Slots are indexed by c's suit. The User variants of SignalCards derive the signal
            // from c and the known hands instead of the candidate tally.
            if (firstCardUsers[actualPlayer][(int)c.Suit] == null)
            {
                if (signCardPlay == SignCardPlay.Count)
                {
                    firstCardUsers[actualPlayer][(int)c.Suit] = SignalCards.cardSignalCountUser(handsKnownByUsers, actualPlayer, c);
                }
                else
                {
                    firstCardUsers[actualPlayer][(int)c.Suit] = SignalCards.cardSignalAttitudeUser(handsKnownByUsers, actualPlayer, c);
                }

                return firstCardUsers[actualPlayer][(int)c.Suit];
            }
            else if (secondCardUsers[actualPlayer][(int)c.Suit] == null)
            {
                // As in chooseFirstSecondSignal, the second signal follows the first card's
                // FirstSign and receives that first card.
                if (firstCardUsers[actualPlayer][(int)c.Suit].FirstSign == SignCardPlay.Count)
                {
                    secondCardUsers[actualPlayer][(int)c.Suit] = SignalCards.cardSignalCountUser(handsKnownByUsers, actualPlayer, c, firstCardUsers[actualPlayer][(int)c.Suit]);
                }
                else
                {
                    secondCardUsers[actualPlayer][(int)c.Suit] = SignalCards.cardSignalAttitudeUser(handsKnownByUsers, actualPlayer, c, firstCardUsers[actualPlayer][(int)c.Suit]);
                }

                return secondCardUsers[actualPlayer][(int)c.Suit];
            }

            return null;
        }

        /// <summary>
        /// Joker Bo
        /// </summary>
        /// <param name="originalCard"></param>
        /// <param name="actualPlayer"></param>
        /// <returns></returns>
        private Card chooseBestEquivalentCard(Card originalCard, Position actualPlayer)
        {
            // Cards with EquivalentBo 0, and any card of the declaring side, are returned
            // unchanged. Otherwise EquivalentBo is expanded into cards of the same suit and the
            // one with the lowest Value is returned; for example, values 10, 11 and 12 give the
            // card with 10.
            if (originalCard.EquivalentBo == 0 || actualPlayer == declarer || actualPlayer == Utils.partner(declarer))
            {
                return originalCard;
            }
            List<Card> equCards = TranslateBoDomain.intToEquivalentCards(originalCard.Suit, originalCard.EquivalentBo);
            Card cEq = equCards.Find(x => x.Value == equCards.Min(y => y.Value));
            return cEq;
        }

        #region Library

        private bool hasCardsInSuit(Position player, Card c)
        {
            // Checks the remaining hand, so cards already played do not count.
            return handsOfUser.getHand(player).toListCardsSuit((int)c.Suit).Count != 0;
        }

        private bool hasCardsInSuitUser(Card cUser, Card cPlayer)
        {
            // Suit comparison only; no hand is consulted.
            return cUser.Suit == cPlayer.Suit;
        }


        private bool canWinCard(Position player)
        {
            // A finished trick reports true, so callers skip signalling until playCard starts the
            // next trick.
            if (actualTrick.Complete)
            {
                return true;
            }

            
            // Cards are indexed by (int)Position, and the opener's card gives the suit led.
            // positionInTrick becomes 1 plus the cards played: 2 after the lead alone, 4 after
            // three cards.
            Card[] trick = actualTrick.getCards();
            Position opener = actualTrick.Opener;
            Suit firstSuit = trick[(int)opener].Suit;
            int positionInTrick = 1;
            foreach (Card c in trick)
            {
                if (c != null)
                {
                    ++positionInTrick;
                }
            }

            // trumpList stays empty in notrump.
            List<Card> sameSuitCards = handsOfUser.getHand(player).toListCardsSuit((int)firstSuit);
            List<Card> trumpList = new List<Card>();
            if (actualTrick.Trump != BidSuit.NT)
            {
                trumpList = handsOfUser.getHand(player).toListCardsSuit((int)Utils.bidSuitToSuit(actualTrick.Trump));
            }

            // With neither the suit led nor a trump, the player cannot win.
            if (sameSuitCards.Count == 0 && trumpList.Count == 0)
            {
                return false;
            }

            // The player must beat every relevant card already played; one failure returns false.
            // Cards of other suits are ignored.
            foreach (Card c in trick)
            {
                if (c != null)
                {
                    if (actualTrick.Trump != BidSuit.NT)
                    {
                        if (c.Suit == Utils.bidSuitToSuit(actualTrick.Trump))
                        {
                            // A trump has been played. A player who must follow suit, or who holds
                            // no trump, cannot beat it; otherwise a higher trump is needed.
                            if (sameSuitCards.Count != 0 || trumpList.Count == 0)
                            {
                                return false;
                            }

                            if (!canWinCardsInSuit(trumpList, c, positionInTrick))
                            {
                                return false;
                            }
                        }
                        else if (c.Suit == firstSuit)
                        {
                            // Cards of the suit led only matter while the player still holds that
                            // suit. A void player with trumps passes this check.
                            if (sameSuitCards.Count != 0 && !canWinCardsInSuit(sameSuitCards, c, positionInTrick))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // In notrump, trumpList is empty, so the check at 470 guarantees the
                        // player holds the suit led.
                        if (c.Suit == firstSuit)
                        {
                            if (!canWinCardsInSuit(sameSuitCards, c, positionInTrick))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Needs one own card that outranks the rival by Value. At position 2 or lower it must also
        /// be at least a Ten. For example, against a 7 at position 2, a 9 fails and a Jack
        /// succeeds; at position 3 the 9 also succeeds.
        /// </summary>
        private bool canWinCardsInSuit(List<Card> ownCards, Card cRival, int positionInTrick)
        {
            foreach (Card ownCard in ownCards)
            {
                if (ownCard.Value > cRival.Value)
                {
                    if (positionInTrick > 2 || (positionInTrick <= 2 && ownCard.Value >= (int)CardValueStandard.Ten))
                    {
                        return true;
                    }
                }
            }
           
            return false;

        }

        /// <summary>
        /// Same test as canWinCard, but for a single card. A played card equal to cUser is not
        /// counted in positionInTrick, and Complete is not checked.
        /// </summary>
        private bool canWinCardUser(Card cUser)
        {
            Card[] trick = actualTrick.getCards();
            Position opener = actualTrick.Opener;
            Suit firstSuit = trick[(int)opener].Suit;
            int positionInTrick = 1;
            foreach (Card c in trick)
            {
                if (c != null && !c.Equals(cUser))
                {
                    ++positionInTrick;
                }
            }

            // A card that is neither of the suit led nor a trump cannot win.
            if ((actualTrick.Trump == BidSuit.NT && firstSuit != cUser.Suit) || (actualTrick.Trump != BidSuit.NT && firstSuit != cUser.Suit && Utils.bidSuitToSuit(actualTrick.Trump) != cUser.Suit))
            {
                return false;
            }
            
            foreach (Card c in trick)
            {
                if (c != null)
                {
                    if (actualTrick.Trump != BidSuit.NT)
                    {
                        if (c.Suit == Utils.bidSuitToSuit(actualTrick.Trump))
                        {
                            // Once a trump is in the trick, only a higher trump from cUser can
                            // win.
                            if (cUser.Suit != Utils.bidSuitToSuit(actualTrick.Trump))
                            {
                                return false;
                            }
                            
                            if (!canWinCardsInSuit(new List<Card> { cUser}, c, positionInTrick))
                            {
                                return false;
                            }
                        }
                        else if (c.Suit == firstSuit)
                        {
                            // Cards of the suit led are only compared when cUser follows suit; a
                            // trump cUser passes them.
                            if (cUser.Suit == firstSuit)
                            {
                                if (!canWinCardsInSuit(new List<Card> { cUser }, c, positionInTrick))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (c.Suit == firstSuit)
                        {
                            if (cUser.Suit == firstSuit)
                            {
                                if (!canWinCardsInSuit(new List<Card> { cUser }, c, positionInTrick))
                                {
                                    return false;
                                }
                            }
                        }
                    }      
                }
            }

            // True when no played card beats cUser under the checks above.
            return true;
        }

        #endregion
    }
}
