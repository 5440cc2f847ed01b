/*
 * Exposes functions of the native libddsMac32.dylib library as public instance methods of
 * DDSSolver, a DDS subclass. Each method hands its arguments to one extern function and returns
 * that function's result unchanged. The three string methods instead send the string one character
 * at a time, together with its index. The class holds no fields, so all state between calls, such
 * as a loaded deal or a game started by initGameDDS, lives in the native library. BestContract
 * shows one call order: setDDTableDealPBNDDS with the deal string, then setDDTableDDS, then
 * getBestScoreDDS for each trump and position.
 */
using System.Runtime.InteropServices;

namespace ZentaRa.Play
{
    public class DDSSolver : DDS
    {
        /// <summary>
        /// The library is located when one of these functions is first called, not when the class
        /// loads, so a missing dylib surfaces as a DllNotFoundException at that call.
        /// </summary>
        [DllImport("libddsMac32.dylib")]
        private static extern void initGame(int trump, int first);
        [DllImport("libddsMac32.dylib")]
        private static extern int getNumAlternatives();
        [DllImport("libddsMac32.dylib")]
        private static extern int getRankCard(int index);
        [DllImport("libddsMac32.dylib")]
        private static extern int getSuitCard(int index);
        [DllImport("libddsMac32.dylib")]
        private static extern int getScoreCard(int index);
        [DllImport("libddsMac32.dylib")]
        private static extern int getEquivalentCards(int index);
        [DllImport("libddsMac32.dylib")]
        private static extern int solveBoard();
        /// <summary>
        /// With no CharSet given, each char argument here and in setRemainingCards and
        /// setClaimPBNCard is marshalled as a single ANSI byte.
        /// </summary>
        [DllImport("libddsMac32.dylib")]
        private static extern void setDDTableDealPBN(char card, int index);
        [DllImport("libddsMac32.dylib")]
        private static extern int setDDTable();
        [DllImport("libddsMac32.dylib")]
        private static extern int getBestScore(int trump, int pos);
        [DllImport("libddsMac32.dylib")]
        private static extern void playCard(int suit, int rank);
        [DllImport("libddsMac32.dylib")]
        private static extern void setLeader(int position);
        [DllImport("libddsMac32.dylib")]
        private static extern void setRemainingCards(char card, int index);
        [DllImport("libddsMac32.dylib")]
        private static extern void setClaimPBNCard(char card, int index);
        [DllImport("libddsMac32.dylib")]
        private static extern int currentClaim();



        public DDSSolver() : base()
        {

        }

        public void initGameDDS(int trump, int first)
        {
            initGame(trump, first);
        }

        public int getNumAlternativesDDS()
        {
            return getNumAlternatives();
        }

        public int getRankCardDDS(int index)
        {
            return getRankCard(index);
        }

        public int getSuitCardDDS(int index)
        {
            return getSuitCard(index);
        }

        public int getScoreCardDDS(int index)
        {
            return getScoreCard(index);
        }

        public int getEquivalentCardsDDS(int index)
        {
            return getEquivalentCards(index);
        }

        public int solveBoardDDS()
        {
            return solveBoard();
        }

        public void setDDTableDealPBNDDS(string pbn)
        {
            // Sends every character with its position, so the native side rebuilds the string slot
            // by slot; no terminator is sent, and an empty string sends nothing.
            for (int i = 0; i < pbn.Length; i++ )
            {
                setDDTableDealPBN(pbn[i], i);
            }
        }

        public int setDDTableDDS()
        {
            return setDDTable();
        }

        public int getBestScoreDDS(int trump, int pos)
        {
            return getBestScore(trump, pos);
        }

        public void playCardDDS(int suit, int rank)
        {
            playCard(suit, rank);
        }

        public void setLeaderDDS(int position)
        {
            setLeader(position);
        }

        public void setRemainingCardsDDS(string pbn)
        {
            for (int i = 0; i < pbn.Length; i++)
            {
                setRemainingCards(pbn[i], i);
            }
        }

        public void initClaimDDS(string pbn)
        {
            for (int i = 0; i < pbn.Length; i++)
            {
                setClaimPBNCard(pbn[i], i);
            }
        }

        public int currentClaimDDS()
        {
            return currentClaim();
        }
    }
}
