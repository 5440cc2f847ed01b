using ZentaRa.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Model { 
    /// <summary>
    /// A deck is held as a flat list of cards where hand i occupies positions i*13 to i*13+12, the
    /// layout dealCards and the filtered generators rely on.
    /// </summary>
    public class Deck
    {
        private List<Card> cards;
        /// <summary>
        /// Practice-mode thresholds for the first and third hands, counted with Jack 1 to Ace 4 (40
        /// in the whole deck).
        /// </summary>
        private const int POINTSMINDECLARER = 22;
        private const int POINTSMAXDEFENCE = 15;
        private const int POINTSMINSLAM = 30; 
        private const int MINNUMUNUSUAL = 11;
        private const int POINTSMINNSMINI = 21;

        /// <summary>
        /// It initializes a new Deck depending on the game mode
        /// </summary>
        /// <param name="pm">The mode to generate the deck</param>
        public Deck(PractiseMode pm)
        {
            // A mode missing from this switch leaves cards null.
            switch (pm)
            {
                case PractiseMode.declarer:
                    cards = generateDeclarer();
                    break;
                case PractiseMode.defence:
                    cards = generateDefence();
                    break;
                case PractiseMode.slams:
                    cards = generateSlams();
                    break;
                case PractiseMode.unusual:
                    cards = generateUnusual();
                    break;
                case PractiseMode.mini:
                    cards = generateMini();
                    break;
            }
        }

        /// <summary>
        /// It initializes a new Deck with a complete generated deck and shuffling it
        /// </summary>
        public Deck()
        {
            cards = generateNewDeck();
            shuffle();

        }

        /// <summary>
        /// Initializes a new deck with a specific set of Cards
        /// It assumes that all cards will be different.
        /// </summary>
        /// <param name="hands"></param>
        public Deck(Dictionary<Position, List<Card>> hands)
        {
            Position pos = Position.S;
            cards = new List<Card>();
            // Goes through hands.Count players starting at South in turn order, so the first list
            // in the deck is South's hand.
            for (int i = 0; i < hands.Count; i++)
            {
                cards.AddRange(hands[pos]);
                pos = Utils.nextPlayer(pos);
            }
        }

        public Deck(String hp = "", String cards = "")
        {
            List<Card> remainingCards = this.generateNewDeck();
            Card[] generatedHand = new Card[BridgeConstants.NUMCARDS];
            // Without a layout string every card is dealt at random.
            if (cards != string.Empty)
            {
                generateByCards(cards.Replace(" ", string.Empty), remainingCards, generatedHand);
            }
            this.cards = fillRandom(remainingCards, generatedHand);
        }

        public List<Card> Cards
        {
            get { return cards; }
            set { cards = value; }
        }

        public Dictionary<Position, List<Card>> dealCards()
        {
            Dictionary<Position, List<Card>> cardByPlayer = new Dictionary<Position, List<Card>>();
            // With 52 cards each player gets 13; a remainder that does not divide evenly is never
            // dealt.
            int numCards = cards.Count / BridgeConstants.NUMPLAYERS;
            for (int playerID = 0; playerID < BridgeConstants.NUMPLAYERS; playerID++)
            {
                cardByPlayer.Add((Position)playerID, new List<Card>());
                cardByPlayer[(Position)playerID].AddRange(cards.GetRange(playerID * numCards, numCards));
            }
            return cardByPlayer;
        }

        private List<Card> fillRandom(List<Card> remainingCards, Card[] generatedHand)
        {
            // Remaining cards are shuffled once and then put in order into the empty slots, so
            // fixed cards stay in their positions and the rest are random.
            remainingCards.shuffle();
            for (int i = 0; i < generatedHand.Length && remainingCards.Count > 0; i++)
            {
                if (generatedHand[i] == null)
                {
                    generatedHand[i] = remainingCards.First();
                    // Remove takes the first equal card; callers rely on the remaining list
                    // holding no duplicates.
                    remainingCards.Remove(remainingCards.First());
                }
            }
            return generatedHand.ToList();
        }

        private void generateByCards(string cards, List<Card> remainingCards, Card[] generatedHand)
        {
            List<Card> auxlistcards;
            // Layout format: players separated by ';', each entry starting with a position letter,
            // then suits separated by ','.
            string[] byplayersets = cards.Split(';');
            Dictionary<Position, String> cardsInString = new Dictionary<Position, String>();
            Dictionary<Position, List<Card>> handByPlayer = new Dictionary<Position, List<Card>>();
            initStringByPlayer(cardsInString, byplayersets);
            foreach (KeyValuePair<Position, string> st in cardsInString)
            {
                string[] bysuit = st.Value.Split(',');
                for (int i = 0; i < bysuit.Length; i++)
                {
                    auxlistcards = stringToCards(bysuit[i]);
                    if (!handByPlayer.ContainsKey(st.Key))
                    {
                        handByPlayer.Add(st.Key, new List<Card>());
                    }
                    handByPlayer[st.Key].AddRange(auxlistcards);
                    // Compared by name so that Card instances parsed from text match the deck's
                    // own instances.
                    remainingCards.RemoveAll((Card x) => { return auxlistcards.Exists((Card y) => { return y.getName().Equals(x.getName()); }); });
                }
            }

            foreach (KeyValuePair<Position, List<Card>> set in handByPlayer)
            {
                for (int i = 0; i < set.Value.Count; i++)
                {
                    // A player's given cards fill their 13-card block from the start; more than 13
                    // would spill into the next player's block.
                    generatedHand[((int)set.Key * BridgeConstants.NUMSUITCARDS) + i] = set.Value.ElementAt(i);
                }
            }
        }

        private List<Card> stringToCards(string cards)
        {
            Suit symbol = Utils.stringToSuit(cards.Last().ToString()).First();
            List<Card> generatedCards = new List<Card>();
            // The last two characters are the separator and the suit letter, so "AK3.S" gives the
            // cards A, K and 3.
            foreach (char c in cards.Substring(0, cards.Length - 2).AsEnumerable())
            {
                generatedCards.Add(new Card(symbol, this.charToValueCard(c)));
            }
            return generatedCards;
        }

        private int charToValueCard(Char c)
        {
            switch (c)
            {
                case 'K':
                    return (int)CardValueStandard.King;
                case 'Q':
                    return (int)CardValueStandard.Queen;
                case 'J':
                    return (int)CardValueStandard.Jack;
                case 'T':
                    return (int)CardValueStandard.Ten;
                case 'A':
                    return (int)CardValueStandard.Ace;
                default:
                    // Any other character is read as a single digit, which covers the values 2 to
                    // 9; other characters throw on parsing.
                    return int.Parse(c.ToString());
            }
        }

        private void initStringByPlayer(Dictionary<Position, String> cardByPlayer, String[] byPlayer)
        {
            char player = ' ';
            for (int i = 0; i < byPlayer.Length; i++)
            {
                player = byPlayer[i].First();
                switch (player)
                {
                    case Constants.POSITIONS.NORTH:
                        // Skips the position letter and the character after it.
                        cardByPlayer.Add(Position.N, byPlayer[i].Substring(2));
                        break;
                    case Constants.POSITIONS.SOUTH:
                        cardByPlayer.Add(Position.S, byPlayer[i].Substring(2));
                        break;
                    case Constants.POSITIONS.WEST:
                        cardByPlayer.Add(Position.W, byPlayer[i].Substring(2));
                        break;
                    case Constants.POSITIONS.EAST:
                        cardByPlayer.Add(Position.E, byPlayer[i].Substring(2));
                        break;
                }
            }
        }

        /// <summary>
        /// Generate a new deck that contains the 52 cards ordered by suit and value
        /// </summary>
        /// <returns></returns>
        public List<Card> generateNewDeck()
        {
            List<Card> cards = new List<Card>();
            foreach (Suit suit in (Suit[])Enum.GetValues(typeof(Suit)))
            {
                for (int value = Resources.MINCARDVALUE; value <= Resources.MAXCARDVALUE; value++)
                    cards.Add(new Card(suit, value));
            }
            return cards;
        }

        /// <summary>
        /// Shuffles the entire deck
        /// </summary>
        public void shuffle()
        {
            this.cards.shuffle();

        }

        /// <summary>
        /// Generates a random deck with the condition that the first and third hands sum at least 22 HP.
        /// </summary>
        /// <returns>A random Deck with at least 22 HP in the pair</returns>
        private List<Card> generateDeclarer()
        {
            int sum1 = 0;
            int sum2 = 0;
            int sum = 0;
            List<Card> gCards = null;
            do
            {
                gCards = generateNewDeck();
                // Rejection sampling: decks are drawn until the first and third hands reach the
                // threshold, so a higher threshold means more retries.
                gCards.shuffle();
                sum1 = sumPoints(gCards.GetRange(0, BridgeConstants.NUMSUITCARDS));
                sum2 = sumPoints(gCards.GetRange(BridgeConstants.NUMSUITCARDS*2, BridgeConstants.NUMSUITCARDS));
                sum = sum1 + sum2;
            } while (sum < POINTSMINDECLARER);
            return gCards;
        }

        /// <summary>
        /// Calculates all the HP that are in a list of cards.
        /// </summary>
        /// <param name="cards">The list of cards</param>
        /// <returns>the HP of that list of cards</returns>
        private int sumPoints(List<Card> cards)
        {
            int sum = 0;
            foreach (Card c in cards)
            {
                if (c.Value > (int)CardValueStandard.Ten)
                {
                    sum += c.Value - (int)CardValueStandard.Ten;
                }
            }
            return sum;
        }

        /// <summary>
        /// Generates a deck with HCP combined for a defensive Bidding. 
        /// </summary>
        /// <returns>randomdeck</returns>
        private List<Card> generateDefence()
        {
            int sum1 = 0;
            int sum2 = 0;
            // Set to 40 only as a starting value; the loop always overwrites it before the test.
            int sum = Resources.MAXTEAMPOINTS;
            List<Card> gCards = null;
            do
            {
                gCards = generateNewDeck();
                gCards.shuffle();
                sum1 = sumPoints(gCards.GetRange(0, BridgeConstants.NUMSUITCARDS));
                sum2 = sumPoints(gCards.GetRange(BridgeConstants.NUMSUITCARDS * 2, BridgeConstants.NUMSUITCARDS));
                sum = sum1 + sum2;
            } while (sum > POINTSMAXDEFENCE);
            return gCards;
        }

        /// <summary>
        /// Generates a deck with HCP combined for a slam Bidding. 
        /// </summary>
        /// <returns>randomdeck</returns>
        private List<Card> generateSlams()
        {
            int sum1 = 0;
            int sum2 = 0;
            int sum = 0;
            List<Card> gCards = null;
            do
            {
                gCards = generateNewDeck();
                gCards.shuffle();
                sum1 = sumPoints(gCards.GetRange(0, BridgeConstants.NUMSUITCARDS));
                sum2 = sumPoints(gCards.GetRange(BridgeConstants.NUMSUITCARDS * 2, BridgeConstants.NUMSUITCARDS));
                sum = sum1 + sum2;
            } while (sum < POINTSMINSLAM);
            return gCards;
        }

        /// <summary>
        /// Generates a random deck for an unusual Bidding practise. Two suits of the first hand need to sum at least 11 cards.
        /// </summary>
        /// <returns>randomDeck</returns>
        private List<Card> generateUnusual()
        {
            int[] numCardsBySuit1 = new int[BridgeConstants.NUMSUITS];
            List<Card> gCards = null;
            do
            {
                gCards = generateNewDeck();
                gCards.shuffle();
                List<Card> list1 =gCards.GetRange(0, BridgeConstants.NUMSUITCARDS);
                // The counts are filled by suit name rather than by suit index; isUnusual sorts
                // them, so only the set of values matters.
                numCardsBySuit1[0] = list1.FindAll((x) => { return x.Suit == Suit.C; }).ToList().Count;
                numCardsBySuit1[1] = list1.FindAll((x) => { return x.Suit == Suit.D; }).ToList().Count;
                numCardsBySuit1[2] = list1.FindAll((x) => { return x.Suit == Suit.S; }).ToList().Count;
                numCardsBySuit1[3] = list1.FindAll((x) => { return x.Suit == Suit.H; }).ToList().Count;

            } while (!this.isUnusual(numCardsBySuit1, MINNUMUNUSUAL));
            
            return gCards;
        }

        /// <summary>
        /// Generates a random deck for a mini game where the pair has at least 21HP and the first hand has no less HP than the third
        /// </summary>
        /// <returns></returns>
        private List<Card> generateMini()
        {
            int sum1 = 0;
            int sum2 = 0;
            int sum = 0;
            List<Card> gCards = null;
            do
            {
                gCards = generateNewDeck();
                gCards.shuffle();
                sum1 = sumPoints(gCards.GetRange(0, BridgeConstants.NUMSUITCARDS));
                sum2 = sumPoints(gCards.GetRange(BridgeConstants.NUMSUITCARDS * 2, BridgeConstants.NUMSUITCARDS));
                sum = sum1 + sum2;
            } while (sum < POINTSMINNSMINI || sum1 < sum2);
            return gCards;
        }

        /// <summary>
        /// boolean that indicates if the two longest suits sum at least "min"
        /// </summary>
        /// <param name="suits">array of numCards by suit</param>
        /// <param name="min">minimun</param>
        /// <returns></returns>
        private bool isUnusual(int[] suits,int min)
        {
            // Sorting descending gives the two longest suits, for example 6-5-1-1 sums to 11 and
            // passes.
            suits = suits.OrderByDescending(c => c).ToArray();
            return suits[0] + suits[1] >= min;
        }

        public override string ToString()
        {
            String result = string.Empty;
            foreach (Card c in this.cards)
            {
                result += c.ToString() + "\n";
            }
            return result;
        }
    }
}
