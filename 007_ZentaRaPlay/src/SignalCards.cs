/*
 * Chooses and tags cards that carry count and attitude signals, recording for every Position how
 * it would read each card. cardSignalCount and cardSignalAttitude start from the most frequent
 * card in cardFrequency, try to swap in a card below 10 of that suit in the order a bidding-system
 * preference sets, and fall back to the default card when none fits. cardSignalCountUser and
 * cardSignalAttitudeUser tag a card the caller gives instead. A first call, with no firstCUser,
 * stores FirstSign and the like or even flag; a second call passes the first card so positions
 * that already read a final signal are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Play
{
    public class SignalCards
    {

        public static Card cardSignalCount(Dictionary<Position, Hand[]> handsKnownByUsers, Hands originalHands, Hands handsOfUser, Position actualPlayer, Dictionary<int, int> cardFrequency, Dictionary<int, Card> cardStorage, Card firstCUser = null)
        {
            // Recuperamos la carta en primer lugar
            Card cUser = cardStorage[cardFrequency.First(x => x.Value == cardFrequency.Values.Max()).Key];
            // Condición interior, para saber como decir las señales de conteo
            bool upDown = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.getPreference(
                    ZentaRa.Model.Preferences.PCC).Active == 0 ? true
                    : false;
            // Parity comes from the suit length in originalHands, while candidates come from the
            // current hand in handsOfUser. With preference PCC at 0, upDown is true, so an even
            // length is shown by the highest card below 10 and an odd length by the lowest.
            List<Card> cardsInSuit = originalHands.getHand(actualPlayer).toListCardsSuit(((int)cUser.Suit));
            List<Card> cardsInSuitHand = handsOfUser.getHand(actualPlayer).toListCardsSuit(((int)cUser.Suit));
            // ¿Cuál es primera carta?
            if (firstCUser == null)
            {
                // For the first card, the chosen card records EvenSuit and FirstSign, which the
                // second card and addExtremeSignal read later.
                if (cardsInSuit.Count % 2 == 0)
                {
                    Card c = chooseCardAndAddSignal(handsKnownByUsers, cardsInSuitHand, actualPlayer, Signalling.Count, upDown, SignCardPlay.Count, true);
                    if (c != null)
                    {
                        c.EvenSuit = true;
                        c.FirstSign = SignCardPlay.Count;
                        return c;
                    }
                }
                else
                {
                    Card c = chooseCardAndAddSignal(handsKnownByUsers, cardsInSuitHand, actualPlayer, Signalling.Count, !upDown, SignCardPlay.Count, false);
                    if (c != null)
                    {
                        c.EvenSuit = false;
                        c.FirstSign = SignCardPlay.Count;
                        return c;
                    }
                }
            }
            else
            {
                // The second card of a count signal uses Even or Odd and reuses the first
                // card's per-user signals, so positions that already read a final signal are
                // skipped.
                if (cardsInSuit.Count % 2 == 0)
                {
                    // This second card sets no EvenSuit or FirstSign of its own; those stay on the
                    // first card.
                    Card c = chooseCardAndAddSignal(handsKnownByUsers, cardsInSuitHand, actualPlayer, Signalling.Even, upDown, SignCardPlay.Count, true, firstCUser.SignalsPerUser);
                    if (c != null)
                    {
                        return c;
                    }
                }
                else
                {
                    Card c = chooseCardAndAddSignal(handsKnownByUsers, cardsInSuitHand, actualPlayer, Signalling.Odd, !upDown, SignCardPlay.Count, false, firstCUser.SignalsPerUser);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            // Si no lo hemos elegido antes, return la mejor
            return cUser;
        }

        public static Card cardSignalAttitude(Dictionary<Position, Hand[]> handsKnownByUsers, BidSuit trump, Hands originalHands, Hands handsOfUser, Position actualPlayer, Position dummy, Dictionary<int, int> cardFrequency, Dictionary<int, Card> cardStorage, Card firstCUser = null)
        {
            // Same default as in cardSignalCount: the most frequent card taken from cardStorage.
            Card cUser = cardStorage[cardFrequency.First(x => x.Value == cardFrequency.Values.Max()).Key];
            // Condición interior, para saber como decir las señales de actitud
            bool higherLower = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.getPreference(
                    ZentaRa.Model.Preferences.PA).Active == 0 ? true
                    : false;
            // With preference PA at 0, higherLower is true, so a liked suit is shown with the
            // highest card below 10 and a disliked one with the lowest.
            List<Card> cardsInSuit = originalHands.getHand(actualPlayer).toListCardsSuit(((int)cUser.Suit));
            List<Card> cardsInSuitHand = handsOfUser.getHand(actualPlayer).toListCardsSuit(((int)cUser.Suit));
            List<Card> cardsInSuitDummy = handsOfUser.getHand(dummy).toListCardsSuit(((int)cUser.Suit));
            // Stays null in NT, which makes likeThisSuitDoubleton return false.
            List<Card> cardsInTrump = null;
            if (trump != BidSuit.NT)
            {
                cardsInTrump = handsOfUser.getHand(actualPlayer).toListCardsSuit((int)ZentaRa.Utilities.Utils.bidSuitToSuit(trump));
            }

            if (firstCUser == null)
            {
                // An attitude signal starts only while at most one card of the suit has left the
                // hand: from an original 5 cards, at least 4 must remain, since 5 - 2 must be
                // below the current count.
                if (cardsInSuit.Count - 2 < cardsInSuitHand.Count)
                {
                    // Liked suits use the higherLower order and disliked suits the reverse, and
                    // the card keeps LikeSuit, FirstSign and the signalled suit for the second
                    // card.
                    if (likeThisSuitHonors(cardsInSuitHand) || likeThisSuitDoubleton(cardsInSuitHand, cardsInTrump, cardsInSuitDummy))
                    {
                        Card c = chooseCardAndAddSignal(handsKnownByUsers, cardsInSuitHand, actualPlayer, Signalling.Attitude, higherLower, SignCardPlay.Attitude, true);
                        if (c != null)
                        {
                            c.LikeSuit = true;
                            c.FirstSign = SignCardPlay.Attitude;
                            c.SignallingLikeSuit = c.Suit;
                            return c;
                        }
                    }
                    else
                    {
                        Card c = chooseCardAndAddSignal(handsKnownByUsers, cardsInSuitHand, actualPlayer, Signalling.Attitude, !higherLower, SignCardPlay.Attitude, false);
                        if (c != null)
                        {
                            c.LikeSuit = false;
                            c.FirstSign = SignCardPlay.Attitude;
                            c.SignallingLikeSuit = c.Suit;
                            return c;
                        }
                    }
                }
            }
            else
            {
                // The second card follows the first card's attitude, not a fresh look at the hand.
                if (firstCUser.LikeSuit)
                {
                    Card c = chooseCardAndAddSignal(handsKnownByUsers, cardsInSuitHand, actualPlayer, Signalling.Like, higherLower, SignCardPlay.Attitude, true, firstCUser.SignalsPerUser);
                    if (c != null)
                    {
                        c.SignallingLikeSuit = c.Suit;
                        return c;
                    }
                }
                else
                {
                    Card c = chooseCardAndAddSignal(handsKnownByUsers, cardsInSuitHand, actualPlayer, Signalling.Dislike, !higherLower, SignCardPlay.Attitude, false, firstCUser.SignalsPerUser);
                    if (c != null)
                    {
                        c.SignallingLikeSuit = c.Suit;
                        return c;
                    }
                }
            }
            // Si no lo hemos elegido antes, return la mejor
            return cUser;
        }

        /// <summary>
        /// Adds the final signal only when the card carries both Attitude and Count. Any other card is
        /// returned unchanged.
        /// </summary>
        public static Card addExtremeSignal(Card card, List<Position> knowInfoPosition)
        {
            if (card.Signal == null || !card.Signal.Contains(Signalling.Attitude) || !card.Signal.Contains(Signalling.Count))
            {
                return card;
            }

            // A FirstSign other than Attitude or Count leaves the signal list as it is.
            if (card.FirstSign == SignCardPlay.Attitude)
            {
                if (card.LikeSuit)
                {
                    card.Signal.Add(Signalling.Like);
                }
                else
                {
                    card.Signal.Add(Signalling.Dislike);
                }
            }
            else if (card.FirstSign == SignCardPlay.Count)
            {
                if (card.EvenSuit)
                {
                    card.Signal.Add(Signalling.Even);
                }
                else
                {
                    card.Signal.Add(Signalling.Odd);
                }
            }

            return card;
        }

        /// <summary>
        /// Same honours rule as ConditionAttitude: the first card above 10 decides and needs more
        /// than 14 minus its value cards, so a 12 needs at least 3.
        /// </summary>
        private static bool likeThisSuitHonors(List<Card> cardsInSuit)
        {
            foreach (Card i in cardsInSuit)
            {
                if (i.Value > 10)
                {
                    return cardsInSuit.Count > (14 - i.Value);
                }
            }

            return false;
        }

        private static bool likeThisSuitDoubleton(List<Card> cardsInSuit, List<Card> cardsInTrump, List<Card> cardsInSuitDummy)
        {
            // A null trump list means NT, so shortness never makes the suit liked.
            if (cardsInTrump == null)
            {
                return false;
            }
            return cardsInSuit.Count <= 2 &&
                    cardsInSuit.Count <= cardsInSuitDummy.Count && cardsInTrump.Count > 0;
        }

        private static Card chooseCardAndAddSignal(Dictionary<Position, Hand[]> handUsers, List<Card> cardsInSuit, Position actualPlayer, Signalling signal, bool upDown, SignCardPlay firstSign, bool likeEvenSuit, Dictionary<Position, List<Signalling>> firstCardSignals = null)
        {
            // Sorts the passed list in place: upDown puts high cards first, otherwise low cards
            // come first.
            if (upDown)
            {
                cardsInSuit.Sort(CompareCardByValueUpDown);
            }
            else
            {
                cardsInSuit.Sort(CompareCardByValueDownUp);
            }
            foreach (Card c in cardsInSuit)
            {
                // Only cards below 10 can signal; the first one in sort order is taken and the
                // rest are not looked at. With none below 10, null is returned and the caller
                // keeps its default card.
                if (c.Value < 10)
                {
                    // Every Position gets an entry, so handUsers needs a key for each one, and the
                    // card must not already hold an entry for a position, since Dictionary.Add
                    // rejects a repeated key.
                    foreach (Position user in (Position[])Enum.GetValues(typeof(Position)))
                    {
                        if (firstCardSignals != null && firstCardSignals.ContainsKey(user))
                        {
                            // Positions that already read a final signal from the first card get
                            // no entry on this one.
                            if (hasFinalSignal(firstCardSignals[user]))
                            {
                                continue;
                            }

                        }
                        // A position that can tell from the cards it knows that this is the
                        // extreme card reads the final signal at once; every other position reads
                        // only the plain signal.
                        if (isExtremeCard(handUsers[user], user == actualPlayer, actualPlayer, c, upDown))
                        {
                            c.SignalsPerUser.Add(user, new List<Signalling>() { extremeSignal(firstSign, likeEvenSuit) });
                        }
                        else
                        {
                            c.SignalsPerUser.Add(user, new List<Signalling>() { signal });
                        }
                    }
                    return c;
                }
            }

            return null;
        }

        private static Boolean isExtremeCard(Hand[] handUser, bool isActualPlayer, Position actualPlayer, Card c, bool upDown)
        {
            // Collects the suit's cards from every non-null hand this position knows, leaving out
            // the actual player's hand when the position is the actual player.
            List<Card> cardsPlayedOut = new List<Card>();
            foreach (Position j in (Position[])Enum.GetValues(typeof(Position)))
            {
                if (isActualPlayer)
                {
                    if (j == actualPlayer)
                    {
                        continue;
                    }
                }

                if (handUser[(int)j] != null)
                {
                    cardsPlayedOut.AddRange(handUser[(int)j].toListCardsSuit((int)c.Suit));
                }
            }

            // Upward, c is extreme when every value from 9 down to just above c's value is among
            // the known cards. With known 9 and 8 and c of 7, expected goes 9, 8 and then matches
            // 7, giving true. A known 8 alone with c of 7 fails at once, since neither matches 9.
            if (upDown)
            {
                cardsPlayedOut.Sort(CompareCardByValueUpDown);
                int expectedValue = 9;
                foreach (Card k in cardsPlayedOut)
                {
                    if (k.Value < 10)
                    {
                        if (k.Value == expectedValue || c.Value == expectedValue)
                        {
                            if (c.Value == expectedValue)
                            {
                                return true;
                            }
                            expectedValue--;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                if (c.Value == expectedValue)
                {
                    return true;
                }
            }
            else
            {
                // Downward the same walk starts at 2 and counts up, and known cards of 10 and
                // above are not filtered out here. Known 2 with c of 3 gives true after one step;
                // known 5 with c of 2 gives true at the first step.
                cardsPlayedOut.Sort(CompareCardByValueDownUp);
                int expectedValue = 2;
                foreach (Card k in cardsPlayedOut)
                {
                    if (k.Value == expectedValue || c.Value == expectedValue)
                    {
                        if (c.Value == expectedValue)
                        {
                            return true;
                        }
                        expectedValue++;
                    }
                    else
                    {
                        return false;
                    }
                }
                if (c.Value == expectedValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// likeEvenSuit picks the positive form: Like or Even when true, Dislike or Odd when false.
        /// </summary>
        private static Signalling extremeSignal(SignCardPlay firstSign, bool likeEvenSuit)
        {
            if (firstSign == SignCardPlay.Attitude)
            {
                if (likeEvenSuit)
                {
                    return Signalling.Like;
                }
                return Signalling.Dislike;
            }
            else if (firstSign == SignCardPlay.Count)
            {
                if (likeEvenSuit)
                {
                    return Signalling.Even;
                }
                return Signalling.Odd;
            }
            // Thrown for any first sign other than Attitude or Count.
            throw new Exception("Esto no es una señal buena");
        }

        /// <summary>
        /// A position with an Even, Odd, Like or Dislike entry has already completed its
        /// reading, and later cards do not change it.
        /// </summary>
        private static bool hasFinalSignal(List<Signalling> signals)
        {
            // A null list counts as having no final signal.
            if (signals == null)
            {
                return false;
            }
            foreach (Signalling sign in signals)
            {
                if (sign == Signalling.Even || sign == Signalling.Odd || sign == Signalling.Like || sign == Signalling.Dislike)
                {
                    return true;
                }
            }

            return false;
        }


        public static Card cardSignalCountUser(Dictionary<Position, Hand[]> handsKnownByUser, Position actualPlayer, Card cUser, Card firstCUser = null)
        {
            // Condición interior, para saber como decir las señales de conteo
            bool upDown = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.getPreference(
                    ZentaRa.Model.Preferences.PCC).Active == 0 ? true
                    : false;

            // A first card gets Count marks only if it is below 10, but FirstSign is set either
            // way, even when no marks were added.
            if (firstCUser == null)
            {
                cUser = addSignalForUser(handsKnownByUser, actualPlayer, cUser, Signalling.Count, upDown, SignCardPlay.Count);
                cUser.FirstSign = SignCardPlay.Count;
            }
            else
            {
                // A second card in another suit is returned unchanged.
                if (cUser.Suit == firstCUser.Suit)
                {
                    int number = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.getPreference(
                                        ZentaRa.Model.Preferences.PCC).Active;
                    // The multiplier flips the comparison when the preference is not 0. With
                    // preference 0 and a first card of 7, a second card of 4 gives 7 > 4, which is
                    // Even.
                    int multiplier = number == 0 ? 1 : -1;
                    if ((multiplier * firstCUser.Value) > (multiplier * cUser.Value))
                    {
                        cUser = addSignalForUser(handsKnownByUser, actualPlayer, cUser, Signalling.Even, upDown, SignCardPlay.Count, firstCUser.SignalsPerUser);
                    }
                    else
                    {
                        cUser = addSignalForUser(handsKnownByUser, actualPlayer, cUser, Signalling.Odd, upDown, SignCardPlay.Count, firstCUser.SignalsPerUser);
                    }
                }
            }
            return cUser;
        }

        public static Card cardSignalAttitudeUser(Dictionary<Position, Hand[]> handsKnownByUser, Position actualPlayer, Card cUser, Card firstCUser = null)
        {
            // Condición interior
            bool higherLower = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.getPreference(
                    ZentaRa.Model.Preferences.PA).Active == 0 ? true
                    : false;

            if (firstCUser == null)
            {
                // As with count, a first card of 10 or more gets no marks but still records its
                // suit and FirstSign.
                cUser = addSignalForUser(handsKnownByUser, actualPlayer, cUser , Signalling.Attitude, higherLower, SignCardPlay.Attitude);
                cUser.SignallingLikeSuit = cUser.Suit;
                cUser.FirstSign = SignCardPlay.Attitude;
            }
            else
            {
                // With preference 0, a first card higher than the second reads as Like: 8 then 3
                // gives 8 > 3. A non-zero preference flips the signs, so -8 > -3 is false and the
                // pair reads as Dislike; equal values also read as Dislike.
                if (cUser.Suit == firstCUser.Suit)
                {
                    int number = ZentaRa.Bidding.ExtendedModel.BidSystemPreferences.Instance.getPreference(
                                        ZentaRa.Model.Preferences.PA).Active;
                    int multiplier = number == 0 ? 1 : -1;
                    if ((multiplier * firstCUser.Value) > (multiplier * cUser.Value))
                    {
                        cUser = addSignalForUser(handsKnownByUser, actualPlayer, cUser, Signalling.Like, higherLower, SignCardPlay.Attitude, firstCUser.SignalsPerUser);
                        cUser.SignallingLikeSuit = cUser.Suit;
                    }
                    else
                    {
                        cUser = addSignalForUser(handsKnownByUser, actualPlayer, cUser, Signalling.Dislike, higherLower, SignCardPlay.Attitude, firstCUser.SignalsPerUser);
                        cUser.SignallingLikeSuit = cUser.Suit;
                    }
                }
            }
            return cUser;
        }

        /// <summary>
        /// Cards of value 10 and above carry no signals. Extreme-card checks leave out
        /// the actual player's own hand from its own entry and test both directions, and prefHL decides which
        /// direction counts as high.
        /// </summary>
        private static Card addSignalForUser(Dictionary<Position, Hand[]> handUsers, Position actualPlayer, Card c, Signalling signal, bool prefHL, SignCardPlay firstSign, Dictionary<Position, List<Signalling>> firstCardSignals = null)
        {
            if (c.Value < 10)
            {
                foreach (Position user in (Position[])Enum.GetValues(typeof(Position)))
                {
                    if (firstCardSignals != null && firstCardSignals.ContainsKey(user))
                    {
                        if (hasFinalSignal(firstCardSignals[user]))
                        {
                            continue;
                        }

                    }
                    // The upward test runs first, so a card extreme both ways is read as high.
                    // With prefHL true a high extreme maps to Like or Even and a low one to
                    // Dislike or Odd, and prefHL false swaps them. With prefHL true, no known
                    // cards in the suit and a Count first sign, a 9 reads as Even.
                    if (isExtremeCard(handUsers[user], user == actualPlayer, actualPlayer, c, true))
                    {
                        if (prefHL)
                        {
                            c.SignalsPerUser.Add(user, new List<Signalling>() { extremeSignal(firstSign, true) });
                        }
                        else
                        {
                            c.SignalsPerUser.Add(user, new List<Signalling>() { extremeSignal(firstSign, false) });
                        }
                    }
                    else if(isExtremeCard(handUsers[user], user == actualPlayer, actualPlayer, c, false))
                    {
                        if (prefHL)
                        {
                            c.SignalsPerUser.Add(user, new List<Signalling>() { extremeSignal(firstSign, false) });
                        }
                        else
                        {
                            c.SignalsPerUser.Add(user, new List<Signalling>() { extremeSignal(firstSign, true) });
                        }
                    }
                    else
                    {
                        c.SignalsPerUser.Add(user, new List<Signalling>() { signal });
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Ascending by value.
        /// </summary>
        private static int CompareCardByValueDownUp(Card a, Card b)
        {
            return a.Value.CompareTo(b.Value);
        }

        /// <summary>
        /// Descending by value.
        /// </summary>
        private static int CompareCardByValueUpDown(Card a, Card b)
        {
            return b.Value.CompareTo(a.Value);
        }
    }
}
