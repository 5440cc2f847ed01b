/*
 * Declares the calls to a solver: set up a game or a deal, play cards, set the leader or the
 * remaining cards, solve, then read back alternatives by index, best scores and claims, all passed
 * as ints or strings.
 */
using System;

namespace ZentaRa.Play
{
    public interface DDS
    {
        void initGameDDS(int trump, int first);

        int getNumAlternativesDDS();

        int getRankCardDDS(int index);

        int getSuitCardDDS(int index);

        int getScoreCardDDS(int index);

        int getEquivalentCardsDDS(int index);

        int solveBoardDDS();

        void setDDTableDealPBNDDS(String cards);

        int setDDTableDDS();

        int getBestScoreDDS(int trump, int pos);

        void playCardDDS(int suit, int rank);

        void setLeaderDDS(int position);

        void setRemainingCardsDDS(String cards);

        void initClaimDDS(String cards);

        int currentClaimDDS();
    }
}
