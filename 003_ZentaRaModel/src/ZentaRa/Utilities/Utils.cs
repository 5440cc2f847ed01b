/*
 * Static helpers for the bridge model: an in-place shuffle, text renderings of lists and
 * dictionaries, and parsers that turn text into cards, suits, positions, ranges and other enums.
 * They also provide seat arithmetic that wraps round the four positions and conversion between PBN
 * deal strings and per-position card lists. Most parsers scan the enum values, or test Contains in
 * a fixed order, and fall back to a default when nothing matches. bidSuitToSuit,
 * bidSuitKnowToSuit, getSymbolSuit and stringToPracticeMode throw instead. Several methods are
 * extension methods on IList, BidSuit, Suit and Position.
 */
using ZentaRa.Model;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

namespace ZentaRa.Utilities
{
    public static class Utils
    {
        // Card and suit counts, sort weights and bid levels read by the bidding engine.
        public const int VALUE_KING = 13;
        public const int VALUE_FIVE = 5;
        public const int CARDS_FOR_SUITS = 13;
        public const int NUM_SUITS = 4;
        /// <summary>
        /// 13 cards over 4 suits, rounded down.
        /// </summary>
        public const int NUM_AVERAGE_FOR_SUITS = 3;
        public const int HALF_SUITS_LENGTH = 6;
        /// <summary>
        /// Suit sort weights: a minimum length times the priority must outweigh any spare-card
        /// remainder (below 40).
        /// </summary>
        public const int MIN_NEUTRAL_PRIORTY = 100;
        public const int MAX_HIGH_PRIORITY = 1000;
        /// <summary>
        /// Order of the next call while nobody has opened; after an opening the order counts from 2.
        /// </summary>
        public const int PASS_ORDER_BID = 0;
        public const int FIRST_BID_LEVEL = 1;
        public const int MIN_NUM_POINTS_UNKNOWN = 0;
        public const int MAX_NUM_POINTS_SHORT_UNKNOWN = 9;
        public const int MIN_NUM_CARDS_SHORT_SUIT_SECURED = 1;
        public const int MIN_NUM_CARDS_SHORT_SUIT_UNKNOWN = 0;
        public const int MAX_NUM_CARDS_SUIT = 13;
        public const int MIN_NUM_CARDS_LONG_SUIT = 4;
        public const int MAX_NUM_CARDS_LONG_SUIT = 13;

        // Fisher-Yates shuffle (based on http://stackoverflow.com/a/1262619).
        public static void shuffle<T>(this IList<T> list)
        {
            System.Random rng = new System.Random();
            shuffle<T>(list, rng);
        }

        /// <summary>
        /// For n from the last index down to 1, swaps position n with a random index k in 0..n.
        /// Given a uniform generator, every element is equally likely to end in each slot. Lists of
        /// zero or one element are left unchanged.
        /// </summary>
        public static void shuffle<T>(this IList<T> list, System.Random random)
        {
            int n = list.Count;

            while (n > 1)
            {
                n--;
                int k = random.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// ToTitleCase leaves all-capital words as they are, so the text is lowercased first; for
        /// example "NORTH" becomes "North".
        /// </summary>
        public static string toTitleCase(string str)
        {
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());
        }

        /// <summary>
        /// Renders "{ [k1,v1] [k2,v2]  }" in the dictionary's enumeration order; an empty
        /// dictionary gives "{  }".
        /// </summary>
        public static string toStringDictionary<T, E>(Dictionary<T, E> dictionary)
        {
            string text = "{ ";
            foreach (KeyValuePair<T, E> keyValuePair in dictionary)
            {
                text = text + "[" + keyValuePair.Key.ToString() + ",";
                text += keyValuePair.Value.ToString();
                text += "] ";
            }

            text += " }";

            return text;
        }

        /// <summary>
        /// Renders "k1=v1  k2=v2  " with two spaces after each pair, and an empty string for an
        /// empty dictionary.
        /// </summary>
        public static string toStringDictionaryFormat2<T, E>(Dictionary<T, E> dictionary)
        {
            string text = string.Empty;
            foreach (KeyValuePair<T, E> keyValuePair in dictionary)
            {
                text = text + keyValuePair.Key.ToString() + "=";
                text += keyValuePair.Value.ToString();
                text += "  ";
            }

            return text;
        }

        /// <summary>
        /// Same layout as the other overload, with each list value rendered by toStringList.
        /// </summary>
        public static string toStringDictionary<T, E>(Dictionary<T, List<E>> dictionary)
        {
            string text = "{ ";
            foreach (KeyValuePair<T, List<E>> keyValuePair in dictionary)
            {
                text = text + "[" + keyValuePair.Key.ToString() + ",";
                text += toStringList(keyValuePair.Value);
                text += "] ";
            }

            text += " }";

            return text;
        }

        /// <summary>
        /// Builds "{ a,b," and then drops the last character, which removes the trailing comma. For
        /// an empty list it removes the space instead, giving "{ }".
        /// </summary>
        public static string toStringList<E>(List<E> list)
        {
            string text = "{ ";
            foreach (E t in list)
            {
                text = text + t.ToString() + ",";
            }

            text = text.Substring(0, text.Length - 1) + " }";

            return text;
        }

        public static string toStringListFormat2<E>(List<E> list)
        {
            // The early return is needed because an empty list would give Substring a length of
            // -1, which throws.
            if (list.Count == 0)
            {
                return string.Empty;
            }

            string text = string.Empty;
            foreach (E t in list)
            {
                text = text + t.ToString() + ",";
            }

            // Drops the trailing comma, so a list of 1 and 2 gives "1,2".
            text = text.Substring(0, text.Length - 1) + string.Empty;

            return text;
        }

        /// <summary>
        /// Maps by reversed order, 3 minus the BidSuit value, so values 0..3 become suits 3..0. NT
        /// has no suit and is rejected.
        /// </summary>
        public static Suit bidSuitToSuit(this BidSuit bidSuit)
        {
            if (bidSuit == BidSuit.NT)
            {
                throw new System.ArgumentException("Parameter cannot be BidSuit.NT", "bidSuit");
            }

            return (Suit)(3 - (int)bidSuit);
        }

        /// <summary>
        /// Converts by enum name, so each remaining BidSuitKnow member must share its name with a
        /// Suit member or Enum.Parse throws.
        /// </summary>
        public static Suit bidSuitKnowToSuit(BidSuitKnow bidSuitknow)
        {
            if (bidSuitknow == BidSuitKnow.unknown || bidSuitknow == BidSuitKnow.firstcase)
            {
                throw new System.ArgumentException("Parameter cannot be BidSuitKnow.firstcase o BidSuitKnow.unknown ", "bidSuitknow");
            }

            return (Suit)Enum.Parse(typeof(Suit), bidSuitknow.ToString());
        }

        /// <summary>
        /// Converts by name in the other direction; a Suit name missing from BidSuitKnow makes
        /// Enum.Parse throw.
        /// </summary>
        public static BidSuitKnow suitToBidSuitKnow(this Suit suit)
        {
            return (BidSuitKnow)Enum.Parse(typeof(BidSuitKnow), suit.ToString());
        }

        /// <summary>
        /// Inverse of bidSuitToSuit using the same 3-minus-value mapping, with no check on the
        /// input.
        /// </summary>
        public static BidSuit SuitToBidSuit(Suit suit)
        {
            return (BidSuit)(3 - (int)suit);
        }

        /// <summary>
        /// Takes the difference of the two seat numbers and wraps it into 0..3; seats 1 and 3 give
        /// -2, which is returned as 2.
        /// </summary>
        public static RelativePosition relativePosition(Position playerposition, Position otherplayerposition)
        {
            int num = (int)playerposition - (int)otherplayerposition;
            if (num < 0)
            {
                return (RelativePosition)(4 + num);
            }

            return (RelativePosition)num;
        }

        /// <summary>
        /// Wraps the last seat (3) back to 0.
        /// </summary>
        public static Position nextPlayer(this Position p)
        {
            int num = (int)(p + 1);
            if (num >= 4)
            {
                num = 0;
            }

            return (Position)num;
        }

        //check if two positions are THIS one and partenaire
        public static bool isTeam(Position playerposition, Position otherplayerposition)
        {
            // A seat counts as being on its own team, so equal positions return true before the
            // partner test.
            if (playerposition == otherplayerposition)
            {
                return true;
            }

            if (partner(playerposition) == otherplayerposition)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds two seats modulo 4, pairing 0 with 2 and 1 with 3.
        /// </summary>
        public static Position partner(this Position pos)
        {
            return (Position)((int)(pos + 2) % 4);
        }

        /// <summary>
        /// Reduces both order numbers modulo 4 before subtracting, so orders 6 and 3 give 2 - 3 =
        /// -1, which wraps to 3.
        /// </summary>
        public static RelativePosition relativePosition(int positionorderA, int positionorderB)
        {
            int num1 = positionorderA % 4 - positionorderB % 4;
            if (num1 < 0)
            {
                return (RelativePosition)(4 + num1);
            }

            return (RelativePosition)num1;
        }

        /// <summary>
        /// Wraps seat 0 back to 3.
        /// </summary>
        public static Position previousPlayer(Position p)
        {
            int num = (int)(p - 1);
            if (num < 0)
            {
                num = 3;
            }

            return (Position)num;
        }

        /// <summary>
        /// Counts 1 to 4 points for card values 11 to 14 (jack to ace) in the player's hand as
        /// parsed from the PBN deal; for example A, K and J give 4 + 3 + 1 = 8. The player must be
        /// one of the seats present in the deal.
        /// </summary>
        public static int calculateHonorPoints(string PBN, Position player)
        {
            Dictionary<Position, List<Card>> dictionary = Utils.PBNtoDictionary(PBN);
            List<Card> list = dictionary[player];
            int num = 0;
            foreach (Card card in list)
            {
                if (card.Value > 10)
                {
                    num += card.Value - 10;
                }
            }

            return num;
        }

        /// <summary>
        /// Expects comma-separated entries made of a number followed by a single suit letter. The
        /// last character picks the suit through getSuitofString and the rest is parsed as the
        /// value, so "12S" gives value 12 in suit S.
        /// </summary>
        public static List<Card> stringToCards(string cards)
        {
            string[] array = cards.Split(new char[]
            {
                ','
            });
            List<Card> list = new List<Card>();
            foreach (string text in array)
            {
                Suit suit = Utils.getSuitofString(text);
                int value = int.Parse(text.Remove(text.Length - 1));
                list.Add(new Card(suit, value));
            }

            return list;
        }

        public static List<int> stringToRanks(string ranks)
        {
            string[] array = ranks.Split(new char[]
            {
                ','
            });
            List<int> list = new List<int>();
            for (int i = 0; i < array.Length; i++)
            {
                list.Add(int.Parse(array[i]));
            }

            return list;
        }

        /// <summary>
        /// Checks C, D, H and S in that order and returns the first letter found anywhere in the
        /// text, falling back to S when none occurs.
        /// </summary>
        private static Suit getSuitofString(string suit)
        {
            if (suit.Contains(Suit.C.ToString()))
            {
                return Suit.C;
            }

            if (suit.Contains(Suit.D.ToString()))
            {
                return Suit.D;
            }

            if (suit.Contains(Suit.H.ToString()))
            {
                return Suit.H;
            }

            if (suit.Contains(Suit.S.ToString()))
            {
                return Suit.S;
            }

            return Suit.S;
        }

        public static bool suitIsMajor(Suit s)
        {
            return s == Suit.S || s == Suit.H;
        }

        public static List<Suit> stringToSuit(string suits)
        {
            string[] array = suits.Split(new char[]
            {
                ','
            });
            List<Suit> list = new List<Suit>();
            for (int i = 0; i < array.Length; i++)
            {
                list.Add(Utils.getSuitofString(array[i]));
            }

            return list;
        }

        /// <summary>
        /// Each entry goes through getBidSuitofString, so unmatched text becomes C rather than an
        /// error.
        /// </summary>
        public static List<BidSuit> stringToBidSuitList(string suits)
        {
            string[] array = suits.Split(new char[]
            {
                ','
            });
            List<BidSuit> list = new List<BidSuit>();
            for (int i = 0; i < array.Length; i++)
            {
                list.Add(getBidSuitofString(array[i]));
            }

            return list;
        }

        /// <summary>
        /// int.Parse throws on any entry that is not a plain integer, including the empty entry
        /// that a trailing comma leaves.
        /// </summary>
        public static List<int> stringToInts(string ints)
        {
            string[] array = ints.Split(new char[]
            {
                ','
            });
            List<int> list = new List<int>();
            for (int i = 0; i < array.Length; i++)
            {
                list.Add(int.Parse(array[i]));
            }

            return list;
        }

        /// <summary>
        /// Counts whole seconds from the fixed reference instant; the int cast drops any fraction.
        /// </summary>
        public static int date2int(DateTime dateTime)
        {
            return (int)(dateTime - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Tests C, D, H, S and then NT with Contains and returns the first hit; text matching none
        /// of them becomes C.
        /// </summary>
        public static BidSuit stringToBidSuit(string bidsuit)
        {
            if (bidsuit.Contains(BidSuit.C.ToString()))
            {
                return BidSuit.C;
            }

            if (bidsuit.Contains(BidSuit.D.ToString()))
            {
                return BidSuit.D;
            }

            if (bidsuit.Contains(BidSuit.H.ToString()))
            {
                return BidSuit.H;
            }

            if (bidsuit.Contains(BidSuit.S.ToString()))
            {
                return BidSuit.S;
            }

            if (bidsuit.Contains(BidSuit.NT.ToString()))
            {
                return BidSuit.NT;
            }

            return BidSuit.C;
        }

        /// <summary>
        /// Needs an exact, case-sensitive name match and returns none otherwise.
        /// </summary>
        public static VulnerabilityCompared stringToVulnerabilityCompared(string xmlvul)
        {
            foreach (VulnerabilityCompared vulnerabilityCompared in (VulnerabilityCompared[])Enum.GetValues(typeof(VulnerabilityCompared)))
            {
                if (vulnerabilityCompared.ToString().Equals(xmlvul))
                {
                    return vulnerabilityCompared;
                }
            }

            return VulnerabilityCompared.none;
        }

        /// <summary>
        /// Returns the first member whose name occurs anywhere in the text, in the order
        /// Enum.GetValues lists them (by underlying value). A name contained in a longer name can
        /// therefore match first; unknown is the fallback.
        /// </summary>
        public static HandDistribution stringToDistributionHand(string distributionHand)
        {
            foreach (HandDistribution handDistribution in (HandDistribution[])Enum.GetValues(typeof(HandDistribution)))
            {
                if (distributionHand.Contains(handDistribution.ToString()))
                {
                    return handDistribution;
                }
            }

            return HandDistribution.unknown;
        }

        /// <summary>
        /// Uses the same first-contained-name rule as stringToDistributionHand.
        /// </summary>
        public static HandDistributionPrecised stringToDistributionHandPrecised(string distributionHand)
        {
            foreach (HandDistributionPrecised handDistributionPrecised in (HandDistributionPrecised[])Enum.GetValues(typeof(HandDistributionPrecised)))
            {
                if (distributionHand.Contains(handDistributionPrecised.ToString()))
                {
                    return handDistributionPrecised;
                }
            }

            return HandDistributionPrecised.unknown;
        }

        /// <summary>
        /// Exact match only; any other text returns none.
        /// </summary>
        public static RequestCard stringToRequestCard(string requestname)
        {
            foreach (RequestCard requestCard in (RequestCard[])Enum.GetValues(typeof(RequestCard)))
            {
                if (requestname.Equals(requestCard.ToString()))
                {
                    return requestCard;
                }
            }

            return RequestCard.none;
        }

        /// <summary>
        /// XX is tested before X because any text containing "XX" also contains "X". special is
        /// written only on a match, and the return value tells the caller whether one was found.
        /// </summary>
        public static bool getSpecialofString(ref Special special, string bidsuit)
        {
            if (bidsuit.Contains(Special.PASS.ToString()))
            {
                special = Special.PASS;
                return true;
            }

            if (bidsuit.Contains(Special.XX.ToString()))
            {
                special = Special.XX;
                return true;
            }

            if (bidsuit.Contains(Special.X.ToString()))
            {
                special = Special.X;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same test order and the same C fallback as stringToBidSuit.
        /// </summary>
        public static BidSuit getBidSuitofString(string bidsuit)
        {
            if (bidsuit.Contains(BidSuit.C.ToString()))
            {
                return BidSuit.C;
            }

            if (bidsuit.Contains(BidSuit.D.ToString()))
            {
                return BidSuit.D;
            }

            if (bidsuit.Contains(BidSuit.H.ToString()))
            {
                return BidSuit.H;
            }

            if (bidsuit.Contains(BidSuit.S.ToString()))
            {
                return BidSuit.S;
            }

            if (bidsuit.Contains(BidSuit.NT.ToString()))
            {
                return BidSuit.NT;
            }

            return BidSuit.C;
        }

        /// <summary>
        /// Only "yes" in any letter case gives true; everything else, including "y", gives false.
        /// </summary>
        public static bool stringToBool(string yesno)
        {
            if (yesno.ToLower().Equals("yes"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts the exact name or its upper-case form, so "n" matches N; unmatched text falls
        /// back to S.
        /// </summary>
        public static Position stringToPosition(string position)
        {
            foreach (Position position2 in (Position[])Enum.GetValues(typeof(Position)))
            {
                if (position.Equals(position2.ToString()) || position.ToUpper().Equals(position2.ToString()))
                {
                    return position2;
                }
            }

            return Position.S;
        }

        /// <summary>
        /// Compares case-insensitively; unmatched text falls back to NS.
        /// </summary>
        public static Vulnerability stringToVulnerability(string vulnerability)
        {
            foreach (Vulnerability vulnerability2 in (Vulnerability[])Enum.GetValues(typeof(Vulnerability)))
            {
                if (vulnerability.ToLower().Equals(vulnerability2.ToString().ToLower()))
                {
                    return vulnerability2;
                }
            }

            return Vulnerability.NS;
        }

        /// <summary>
        /// Splits on '-': "8-12" gives Min 8 and Max 12, while "8" gives Min 8 and Max maxdefault.
        /// Parts beyond the second are ignored.
        /// </summary>
        public static Model.Range stringToRange(string range, int maxdefault)
        {
            string[] array = range.Split(new char[]
            {
                '-'
            });
            Model.Range result = new Model.Range();
            result.Min = int.Parse(array[0]);
            if (array.Length == 1)
            {
                result.Max = maxdefault;
            }
            else
            {
                result.Max = int.Parse(array[1]);
            }

            return result;
        }

        /// <summary>
        /// Matches the name case-insensitively, with unknown as the fallback.
        /// </summary>
        public static RolePlayer stringToRolePlayer(string role)
        {
            foreach (RolePlayer rolePlayer in (RolePlayer[])Enum.GetValues(typeof(RolePlayer)))
            {
                if (rolePlayer.ToString().ToLower().Equals(role.ToLower()))
                {
                    return rolePlayer;
                }
            }

            return RolePlayer.unknown;
        }

        /// <summary>
        /// Only the four single letters are accepted; anything else throws ArgumentException.
        /// </summary>
        public static string getSymbolSuit(string suit)
        {
            switch (suit)
            {
                case "S": return "♠";
                case "H": return "♥";
                case "D": return "♦";
                case "C": return "♣";
            }

            throw new System.ArgumentException();
        }

        /// <summary>
        /// Values 10 to 14 become T, J, Q, K and A, the single-character forms PBNCard reads back;
        /// other values are written as digits.
        /// </summary>
        public static string getSymbolValue(int value)
        {
            switch (value)
            {
                case 10: return "T";
                case 11: return "J";
                case 12: return "Q";
                case 13: return "K";
                case 14: return "A";
            }

            return value.ToString();
        }

        /// <summary>
        /// Bit i of the mask gives a card of value i. The binary string is reversed so that index 0
        /// is the lowest bit, so mask 20 (binary 10100) yields values 2 and 4.
        /// </summary>
        public static List<Card> bitMapToCards(Suit suit, int bitMapMask)
        {
            List<Card> list = new List<Card>();
            char[] array = Convert.ToString(bitMapMask, 2).ToCharArray();
            Array.Reverse(array);
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == '1')
                {
                    list.Add(new Card(suit, i));
                }
            }

            return list;
        }

        /// <summary>
        /// Reads a PBN deal of the form "N:AKQ.JT9.876.5432 ...". The first character names the
        /// first hand's seat and the two-character prefix is dropped. Space-separated hands then go
        /// to successive seats through nextPlayer. Within a hand, the j-th dot-separated group is
        /// suit (Suit)j and each character is one card.
        /// </summary>
        public static Dictionary<Position, List<Card>> PBNtoDictionary(string PBN)
        {
            Dictionary<Position, List<Card>> dictionary = new Dictionary<Position, List<Card>>();
            Position playerDealer = Utils.stringToPosition(PBN[0].ToString());
            PBN = PBN.Substring(2);
            char[] separator = new char[]
            {
                ' '
            };
            string[] array = PBN.Split(separator);
            foreach (string text in array)
            {
                // A repeated seat, as happens when more than four hands are given, makes
                // Dictionary.Add throw.
                dictionary.Add(playerDealer, new List<Card>());
                string[] array2 = text.Split(new char[]
                {
                    '.'
                });
                for (int j = 0; j < array2.Length; j++)
                {
                    for (int k = 0; k < array2[j].Length; k++)
                    {
                        dictionary[playerDealer].Add(Utils.PBNCard(j, array2[j].Substring(k, 1)));
                    }
                }

                playerDealer = Utils.nextPlayer(playerDealer);
            }

            return dictionary;
        }

        /// <summary>
        /// Writes the dealer letter and a colon, then four hands starting at the dealer. Each hand
        /// is four suit groups in Suit order 0..3 joined by dots, and hands are separated by
        /// spaces. Every seat must be present in hands.
        /// </summary>
        public static string DictionaryToPBN(Dictionary<Position, List<Card>> hands, Position dealer)
        {
            string text = string.Empty;
            Position position = dealer;
            text = text + dealer.ToString() + ":";
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    text += Utils.getValuesSuit(hands[position].FindAll((Card x) => (int)x.Suit == j));
                    if (j < 3)
                    {
                        text += ".";
                    }
                }

                position = Utils.nextPlayer(position);
                if (i < 3)
                {
                    text += " ";
                }
            }

            return text;
        }

        /// <summary>
        /// Reverses the list in place, so cards are written in the opposite of their stored order.
        /// FindAll hands it a new list, so the hand itself is not reordered.
        /// </summary>
        private static string getValuesSuit(List<Card> cards)
        {
            string text = string.Empty;
            if (cards.Count == 0)
            {
                return text;
            }

            cards.Reverse();
            foreach (Card card in cards)
            {
                text += Utils.getSymbolValue(card.Value);
            }

            return text;
        }

        /// <summary>
        /// Maps the PBN letters T, J, Q, K and A to 10 through 14 and parses any other character as
        /// a digit.
        /// </summary>
        private static Card PBNCard(int suit, string value)
        {
            int value2;
            switch (value)
            {
                case "T": value2 = 10; break;
                case "J": value2 = 11; break;
                case "Q": value2 = 12; break;
                case "K": value2 = 13; break;
                case "A": value2 = 14; break;
                default: value2 = int.Parse(value); break;
            }

            return new Card((Suit)suit, value2);
        }

        /// <summary>
        /// Tests the keywords in this order with Contains, and the first one found decides; text
        /// containing none gives Claim.no.
        /// </summary>
        public static Claim stringToClaim(string claim)
        {
            if (claim.Contains("ACCEPTED"))
            {
                return Claim.accepted;
            }

            if (claim.Contains("REFUSED"))
            {
                return Claim.refused;
            }

            if (claim.Contains("ACLAIM_NS"))
            {
                return Claim.autoH;
            }
            
            if (claim.Contains("ACLAIM_EW"))
            {
                return Claim.autoR;
            }

            if (claim.Contains("SURRENDER"))
            {
                return Claim.surrender;
            }

            return Claim.no;
        }

        /// <summary>
        /// Encodes claim messages as cards with negative values, so PBNCard can return them in
        /// place of a real card. Text containing "ACCEPTED" gives a D card whose value is minus the
        /// number read from index 9 onward, or 0 when the text is shorter than 9 characters. The
        /// other keywords need an exact match.
        /// </summary>
        private static ZentaRa.Model.Card checkClaim(string PBNCard)
        {
            if (PBNCard.Contains("ACCEPTED"))
            {
                string s;
                try
                {
                    s = PBNCard.Substring(9);
                }
                catch
                {
                    s = 0.ToString();
                }
                return new ZentaRa.Model.Card(ZentaRa.Model.Suit.D, -int.Parse(s));
            }
            if (PBNCard == "REFUSED")
            {
                return new Card(Suit.C, -2);
            }
            if (PBNCard == "ACLAIM_EW")
            {
                return new Card(Suit.C, -3);
            }
            if (PBNCard == "ACLAIM_NS")
            {
                return new Card(Suit.C, -4);
            }
            if (PBNCard == "SURRENDER")
            {
                return new Card(Suit.C, -5);
            }
            return null;
        }

        /// <summary>
        /// Claim texts are resolved first. Otherwise the first character is the suit letter and the
        /// second is the rank, so "HA" gives the ace (14) of suit H.
        /// </summary>
        public static Card PBNCard(string PBNCard)
        {
            ZentaRa.Model.Card card = checkClaim(PBNCard);
            if (card != null)
            {
                return card;
            }
            string value = PBNCard.Substring(1, 1);
            ZentaRa.Model.Suit s = getSuitofString(PBNCard.Substring(0, 1));
            card = Utils.PBNCard((int)s, value);
            return card;
        }

        
        /// <summary>
        /// All and None settle the answer for every seat; EW and NS make only their own two seats
        /// vulnerable.
        /// </summary>
        public static bool isVul(Vulnerability v, Position p)
        {
            if (v == Vulnerability.All)
            {
                return true;
            }

            if (v == Vulnerability.None)
            {
                return false;
            }

            if (v == Vulnerability.EW)
            {
                if (p == Position.E || p == Position.W)
                {
                    return true;
                }
            }

            if (v == Vulnerability.NS)
            {
                if (p == Position.N || p == Position.S)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here, so the lowercased text matches only lower-case member
        /// names and anything else throws.
        /// </summary>
        public static PractiseMode stringToPracticeMode(string pm)
        {
            return (PractiseMode)Enum.Parse(typeof(PractiseMode), pm.ToString().ToLower());
        }

        /// <summary>
        /// Inverse of suit * 13 + (value - 2): hash 27 gives suit 27 / 13 = 2 and value 27 % 13 + 2
        /// = 3.
        /// </summary>
        public static Card hashToCard(int hashCard)
        {
            Suit suit = (Suit)(hashCard / CARDS_FOR_SUITS);
            int val = hashCard % CARDS_FOR_SUITS + 2;
            Card card = new Card(suit,val);
            return card;
        }
    }
}
