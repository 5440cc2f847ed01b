/*
 * Tests whether a hand holds every card in a required list, and derives bounds from those cards
 * alone: honor points, distribution points, suit lengths, aces, kings, voids, singletons, stoppers
 * and controls. An instance is built either with the card list or with the parameterless
 * constructor followed by generate, which reads the list from XML. evaluate checks a
 * BidKnowledge's Hand against the list. The deduce overrides never read their BidKnowledge
 * argument. Several of them call one another: deduceHdpPair combines distribution and pair honor
 * ranges, deduceDistributionPoints consults the void and singleton checks, and deduceLongSuit
 * builds on deduceNumSuitCards.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using System.Xml.Linq;
using ZentaRa.Utilities;
using ZentaRa.Model;
using System.Linq;


namespace ZentaRa.Bidding.DecisionBid.Comparables
{

    public class ComparableHasCards : ComparableAbstract, Comparable
    {
        /// <summary>
        /// Required cards shared by every method; stays null after the parameterless constructor
        /// until generate assigns it.
        /// </summary>
        private List<Card> cards;

        public ComparableHasCards(List<Card> cards) : this()
        {
            this.cards = cards;
        }

        public ComparableHasCards()
        {

        }

        /// <summary>
        /// Cards are matched by getName rather than by reference, so equal cards from different
        /// lists match. An empty list yields true.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            foreach (Card card in cards)
            {
                bool exists = bidKnowledge.Hand.Exists(x => x.getName() == card.getName());
                if (!exists)
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Min is the sum of Value minus 10 over cards above 10, so a 14 adds 4 and an 11 adds 1;
        /// for example, 14, 13 and 11 give Min 8 with Max left at 37.
        /// </summary>
        public override Range deduceHonorPoints(BidKnowledge bk)
        {

            return new Range(0, 37)
            {
                Min = (from card in cards
                       where card.Value > 10
                       select card.Value  - 10).Sum()
            };
        }

        /// <summary>
        /// Same honor sum as deduceHonorPoints, but used as the lower bound of a 0 to 40 range.
        /// </summary>
        public override Range deduceHonorPointsPair(BidKnowledge bk)
        {
            return new Range((
                          from card in cards
                          where card.Value > 10
                          select card.Value - 10).Sum(),
                          40);
        }

        /// <summary>
        /// Yes only when the required cards hold 12 or more of one suit; any other list gives no,
        /// not unknown.
        /// </summary>
        public override KnowStatus deduceIsVoid(BidKnowledge bk)
        {

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if ((from x in cards
                     where x.Suit == s
                     select x).Count() > 11)
                {
                    return KnowStatus.yes;
                }

            }

            return KnowStatus.no;
        }

        /// <summary>
        /// Exactly 12 required cards in one suit gives yes. With 13 this method says no while
        /// deduceIsVoid says yes.
        /// </summary>
        public override KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if ((from x in cards
                     where x.Suit == s
                     select x).Count() == 12)
                {
                    return KnowStatus.yes;
                }

            }
            return KnowStatus.no;

        }


        /// <summary>
        /// Max starts at 9 and drops by each suit's required count, capped at 3 per suit. For
        /// example, two spades and one heart give Max 9 - 2 - 1 = 6. Min gains 2 for a singleton
        /// and 3 for a void, so 12 cards in one suit add 5.
        /// </summary>
        public override Range deduceDistributionPoints(BidKnowledge bk)
        {
            Range range = new Range(0, 9);
            int numCardSuit = 0;

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                numCardSuit = (from x in cards
                               where x.Suit == s
                               select x).Count();

                if (numCardSuit > 2)
                {
                    range.Max -= 3;
                }
                else
                {
                    if (numCardSuit == 2)
                    {
                        range.Max -= 2;
                    }
                    else
                    {
                        if (numCardSuit == 1)
                        {
                            range.Max -= 1;
                        }
                    }
                }
            }

            if (deduceIsSingleton(bk) == KnowStatus.yes)
            {
                range.Min += 2;
            }


            if (deduceIsVoid(bk) == KnowStatus.yes)
            {
                range.Min += 3;
            }

            return range;
        }

        public override Range deduceHdpPair(BidKnowledge bk)
        {
            Range range = new Range(0, 23);
            Range aux = deduceDistributionPoints(bk);
            Range auxPc = deduceHonorPointsPair(bk);

            range.Min = aux.Min;
            // Lowers 23 by whatever deduceDistributionPoints took off its 9 ceiling; a
            // distribution Max of 6 gives 20.
            range.Max = 23 - (9 - aux.Max);

            auxPc.Min += range.Min;
            // Adds the distribution bounds onto the pair honor range, whose Max of 40 can then
            // exceed 40, such as 40 + 20 = 60, before limitRange is applied.
            auxPc.Max += range.Max;


            auxPc.limitRange(0, 40);

            return auxPc;
        }

        /// <summary>
        /// Per suit, Min is the required count in that suit and Max is 13 minus the required cards
        /// in other suits. Spade ace, spade king and heart queen give spades (2, 12), hearts (1,
        /// 11) and every other suit (0, 10).
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {

            Dictionary<Suit, Range> toReturn = new Dictionary<Suit, Range>();

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                toReturn.Add(s, new Range((
                    from x in cards
                    where x.Suit == s
                    select x).Count(),
                    13 - (
                    from x in cards
                    where x.Suit != s
                    select x).Count()
                    ));

            }

            return toReturn;

        }

        /// <summary>
        /// Starts at (4, 13); only a suit with five or more required cards passes its count to
        /// limitRange, so four or fewer leave the default.
        /// </summary>
        public override Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            Range range = new Range(4, 13);
            int auxCounter = 0;
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                auxCounter = (from x in cards
                              where x.Suit == s
                              select x).Count();

                if (auxCounter > 4)
                {
                    range.limitRange(auxCounter, 13);

                }
            }

            return range;
        }

        /// <summary>
        /// Lower bounds match deduceNumSuitCards, but every upper bound stays 13 whatever the other
        /// suits hold.
        /// </summary>
        public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            Dictionary<Suit, Range> toReturn = new Dictionary<Suit, Range>();

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                toReturn.Add(s, new Range((
                    from x in cards
                    where x.Suit == s
                    select x).Count(),
                    13
                    ));

            }


            return toReturn;
        }


        public override BidSuitKnow deduceLongSuit(BidKnowledge bk)
        {
            Dictionary<Suit, Range> auxdic = deduceNumSuitCards(bk);


            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {

                // Suit s qualifies when no other suit's Max exceeds s's Min, meaning s is
                // guaranteed at least as long as any other suit can be. Seven required spades give
                // spades Min 7 and other Max 6, so spades is returned; six would not, since others
                // reach 7. The first qualifying suit in enum order wins.
                if (!auxdic.Keys.ToList().FindAll(x => x != s).Select(x => auxdic[x]).ToList().Exists(x => x.Max > auxdic[s].Min))
                {

                    return Utils.suitToBidSuitKnow(s);

                }
            }

            // Returned when no suit's guaranteed length beats the others.
            return BidSuitKnow.unknown;
        }


        public override Range deduceNumAces(BidKnowledge bk)
        {
            Range r = new Range(0, 4);

            // Aces are the cards with Value 14.
            r.Min = cards.FindAll(x => x.Value == 14).Count;

            // The cap is known aces plus the hand slots not taken by required cards. Three
            // required cards including one ace give 13 - 3 + 1 = 11, clipped to 4.
            r.Max = Math.Min(4, 13 - (cards.Count) + r.Min);

            return r;

        }

        public override Range deduceNumKings(BidKnowledge bk)
        {

            Range r = new Range(0, 4);

            // Kings are the cards with Value 13; the cap is worked out the same way as in
            // deduceNumAces.
            r.Min = cards.FindAll(x => x.Value == 13).Count;

            r.Max = Math.Min(4, 13 - (cards.Count) + r.Min);

            return r;


        }

        public override List<Card> deduceHasCards(BidKnowledge bk)
        {

            // Returns a new list holding the same Card objects, so callers can add or remove
            // entries without changing the required list.
            List<Card> retorno = new List<Card>();

            foreach (Card c in cards)
            {
                retorno.Add(c);
            }

            return retorno;

        }


        public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> result = new Dictionary<Suit, KnowStatus>();

            int count = 0;

            // Within each suit, a stopper is an ace, or a king with at least two required cards,
            // or a queen with three, or a jack with four. count covers only required cards, so a
            // missing stopper yields no rather than unknown.
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                count = (from x in cards
                         where x.Suit == s
                         select x).Count();

                if (cards.Exists(x => x.Value == 14 && x.Suit == s))
                {

                    result.Add(s, KnowStatus.yes);
                }
                else
                {
                    if (cards.Exists(x => x.Value == 13 && x.Suit == s) && count > 1)
                    {
                        result.Add(s, KnowStatus.yes);

                    }
                    else
                    {
                        if (cards.Exists(x => x.Value == 12 && x.Suit == s) && count > 2)
                        {
                            result.Add(s, KnowStatus.yes);

                        }
                        else
                        {
                            if (cards.Exists(x => x.Value == 11 && x.Suit == s) && count > 3)
                            {
                                result.Add(s, KnowStatus.yes);
                            }
                            else
                            {
                                result.Add(s, KnowStatus.no);
                            }
                        }
                    }
                }

            }

            return result;
        }

        public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> result = new Dictionary<Suit, KnowStatus>();

            int count = 0;

            // Control in a suit is an ace, or a king with at least one more required card in that
            // suit.
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                count = (from x in cards
                         where x.Suit == s
                         select x).Count();

                if (cards.Exists(x => x.Value == 14 && x.Suit == s))
                {

                    result.Add(s, KnowStatus.yes);
                }
                else
                {
                    if (cards.Exists(x => x.Value == 13 && x.Suit == s) && count > 1)
                    {

                        result.Add(s, KnowStatus.yes);

                    }
                    else
                    {
                        result.Add(s, KnowStatus.no);
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// First control in a suit is yes only when the required cards include that suit's ace.
        /// </summary>
        public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            Dictionary<Suit, KnowStatus> result = new Dictionary<Suit, KnowStatus>();


            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {

                if (cards.Exists(x => x.Value == 14 && x.Suit == s))
                {

                    result.Add(s, KnowStatus.yes);
                }
                else
                {
                    result.Add(s, KnowStatus.no);
                }

            }

            return result;
        }

        /// <summary>
        /// Reads the cards attribute of the parameters child, replaces the current list, and
        /// returns this so the call can follow the parameterless constructor.
        /// </summary>
        public Comparable generate(XElement xmlnode)
        {
            XElement parameters = xmlnode.Element("parameters");

            cards = Utils.stringToCards(parameters.Attribute("cards").Value);

            return this;
        }

        public override string ToString()
        {
            // Each card is followed by "; ", including the last.
            String toReturn = "HasCards -> ";
            foreach (Card c in cards)
            {

                toReturn += c.ToString() + "; ";
            }

            return toReturn;
        }
    }
}
