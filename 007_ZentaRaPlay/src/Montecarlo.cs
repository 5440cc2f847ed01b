/*
 * Picks a card to play by sampling deals and scoring each candidate card with a double-dummy
 * solver. calculateCard repeatedly asks the play status for a deal as seen by the active player,
 * and updateCardFrequency solves it and adds each card's contract score to a running total keyed
 * by the card's hash code. The card with the highest total is chosen, and RequestStop ends the
 * sampling early.
 */
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Bidding.ExtendedModel;

namespace ZentaRa.Play
{
    public class Montecarlo
    {
        private const int NUMHANDS = 10;
        private const double DIFF_ADJUSTMENT = 0.2;

        private Dictionary<int, int> cardFrequency;
        private Dictionary<int, Card> cardStorage;
        private DDS ddsolver;
        private StatusPlay statusPlay;
        private Vulnerability vul;
        private Position activePlayer;
        private bool _shouldStop;
        private Card calculatedCard;

        public Montecarlo(DDS dds, StatusPlay statusPlay, Vulnerability vul)
        {
            ddsolver = dds;
            this.statusPlay = statusPlay;
            this.vul = vul;
            cardFrequency = new Dictionary<int, int>();
            cardStorage = new Dictionary<int, Card>();
        }

        public Card CalculatedCard
        {
            get { return calculatedCard; }
        }

        public Dictionary<int, int> CardFrequency
        {
            get { return cardFrequency; }
        }

        public Dictionary<int, Card> CardStorage
        {
            get { return cardStorage; }
        }

        public Position ActivePlayer
        {
            set { activePlayer = value; }
        }

        // Calculate card to be played
        public void calculateCard()
        {
            _shouldStop = false;
            cardFrequency.Clear();
            cardStorage.Clear();
            int i = 0;
            int NUMGENERATION;

            // Only 5 deals are sampled when the active player is on the declaring side together
            // with South, or is South; every other case samples 100.
            if ((Utils.isTeam(activePlayer, statusPlay.Declarer) && Utils.isTeam(activePlayer, Position.S)) || activePlayer == Position.S)
                NUMGENERATION = 5;
            else
                NUMGENERATION = 100;

            for (int numGen = 0; numGen < NUMGENERATION; numGen++)
            {
                // The stop flag is read before each deal, so a stop request ends the loop once the
                // current solve finishes.
                if (_shouldStop) break;
                updateCardFrequency(statusPlay.PosHand(this.activePlayer));
                i++;
            }

            // Fewer than 5 completed deals gives no card.
            if (i < 5)
            {
                calculatedCard = null;
            }
            else
            {
                // Picks the key whose summed points are highest; on ties, the first such entry met
                // while enumerating the dictionary.
                calculatedCard = cardStorage[cardFrequency.First(x => x.Value == cardFrequency.Values.Max()).Key];
                calculatedCard.IterationNum = i;
            }
        }

        public void RequestStop()
        {
            _shouldStop = true;
        }

        public void updateCardFrequency(Hands h)
        {
            string PBN = h.getPBN(statusPlay.Declarer);

            ddsolver.setRemainingCardsDDS(PBN);
            ddsolver.solveBoardDDS();
            Card card;

            for (int i = 0; i < ddsolver.getNumAlternativesDDS(); i++)
            {
                card = new Card(TranslateBoDomain.intToSuit(ddsolver.getSuitCardDDS(i)), ddsolver.getRankCardDDS(i), ddsolver.getEquivalentCardsDDS(i));
                int score = ddsolver.getScoreCardDDS(i);
                // The solver's score counts tricks still to come, so the tricks the active side
                // has already won are added. Example: North to play, NS have won 3, and a card
                // worth 6 more gives 9.
                int tricks = score + (activePlayer == Position.N || activePlayer == Position.S ? statusPlay.NumWinNS : statusPlay.NumWinEW);
                // A defender's card is worth the declarer's score negated, the declarer taking the
                // tricks the defenders do not.
                int points = Utils.isTeam(activePlayer, statusPlay.Declarer) ? PointsCalculator.calculateScore(statusPlay.Contract, vul, activePlayer, tricks)
                    : -PointsCalculator.calculateScore(statusPlay.Contract, vul, statusPlay.Declarer, 13 - tricks);
                // Cards with the same hash code share one running total, and the Card object first
                // seen for that key is the one stored and later returned.
                int keyCard = card.GetHashCode();

                if (cardFrequency.ContainsKey(keyCard))
                {
                    cardFrequency[keyCard] += points;
                }
                else
                {
                    cardFrequency.Add(keyCard, points);
                    cardStorage.Add(keyCard, card);
                }
            }
        }

        public override string ToString()
        {
            string str = "[ ";
            foreach (KeyValuePair<int, int> pair in cardFrequency)
            {
                str += "(" + Utils.hashToCard(pair.Key) + "," + pair.Value + ") ";
            }
            str += " ]";
            return str;
        }
    }
}
