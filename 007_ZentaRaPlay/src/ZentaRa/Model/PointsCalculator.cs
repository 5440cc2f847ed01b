using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;

namespace ZentaRa.Model
{
    /// <summary>
    /// Scores a deal from the declaring side. A made contract gives positive points and a defeated
    /// one gives negative points. calculateIMP compares two such scores.
    /// </summary>
    public static class PointsCalculator
    {
        /// <summary>
        /// Returns the amount of IMPS that correspond to the difference of points.
        /// </summary>
        /// <param name="scoreMe"> IP of the score of my team.</param>
        /// <param name="scoreEnemy">IP of the score of the enemy team.</param>
        /// <returns>IMPS of the difference between the two teams.</returns>
        public static int calculateIMP(int scoreMe, int scoreEnemy)
        {
            // Only the size of the difference is looked up, and the sign is restored on return, so
            // swapping the arguments negates the result. For example, 420 against 620 is a
            // difference of 200, which falls in the 161 to 210 band, giving -5 IMPs.
            int result = scoreMe - scoreEnemy;
            int sign = 1;
            int imps = 0;
            if (result < 0)
            {
                result = -result;
                sign = -1;

            }
            // Each band's upper bound is inclusive, so a tie or a difference of up to 10 scores no
            // IMPs.
            if (result <= 10)
            {
                imps = 0;
            }
            else if (result <= 40)
            {
                imps = 1;
            }
            else if (result <= 80)
            {
                imps = 2;
            }
            else if (result <= 120)
            {
                imps = 3;
            }
            else if (result <= 160)
            {
                imps = 4;
            }
            else if (result <= 210)
            {
                imps = 5;
            }
            else if (result <= 260)
            {
                imps = 6;
            }
            else if (result <= 310)
            {
                imps = 7;
            }
            else if (result <= 360)
            {
                imps = 8;
            }
            else if (result <= 420)
            {
                imps = 9;
            }
            else if (result <= 490)
            {
                imps = 10;
            }
            else if (result <= 590)
            {
                imps = 11;
            }
            else if (result <= 740)
            {
                imps = 12;
            }
            else if (result <= 890)
            {
                imps = 13;
            }
            else if (result <= 1090)
            {
                imps = 14;
            }
            else if (result <= 1290)
            {
                imps = 15;
            }
            else if (result <= 1490)
            {
                imps = 16;
            }
            else if (result <= 1740)
            {
                imps = 17;
            }
            else if (result <= 1990)
            {
                imps = 18;
            }
            else if (result <= 2240)
            {
                imps = 19;
            }
            else if (result <= 2490)
            {
                imps = 20;
            }
            else if (result <= 2990)
            {
                imps = 21;
            }
            else if (result <= 3490)
            {
                imps = 22;
            }
            else if (result <= 3990)
            {
                imps = 23;
            }
            else if (4000 <= result)
            {
                imps = 24;
            }
            
            return imps * sign;
        }

        /// <summary>
        /// This function calculates my score, by looking at my contract and seeing if I managed to complete it. If not, I calculated the fine.
        /// </summary>
        /// <param name="c">Create contract</param>
        /// <param name="v">Vulnerability of the Table</param>
        /// <param name="declarer">Declarer</param>
        /// <returns>Score</returns>
        public static int calculateScore(Contract c, Vulnerability v, Position declarer, int wintricks)
        {
            int score = 0;
            // A passed-out deal scores 0 whatever the trick count.
            if (c.isPass())
            {
                return 0;
            }
            else if (c.isCompleted(wintricks))
            {
                score += sumTricks(c);
                // Both bonus helpers see score before either is added, that is, trick points only.
                // 100 or more earns the game bonus and less earns the 50 partscore bonus. For
                // example, 4H vulnerable with one overtrick scores 120 + 500 + 30 = 650.
                score += sumBonus(c, score, Utils.isVul(v, declarer)).Value + sumBonusCompleted(score, c).Value;
                score += sumOverTricks(c, c.numOverTricks(wintricks), Utils.isVul(v, declarer)).Value;
                score += sumInsult(c).Value;
            }
            else
            {
                // A defeated contract gets only the negative penalty, with no trick or bonus
                // points.
                score += sumPenalty(c, c.numPenaltys(wintricks), Utils.isVul(v, declarer));
            }
            return score;
        }

        /// <summary>
        /// This function calculates my score, by looking at my contract and seeing if I managed to complete it. If not, I calculated the fine. Gives you all the information of the partial scoring.
        /// </summary>
        /// <param name="c">Create contract</param>
        /// <param name="v">Vulnerability of the Table</param>
        /// <param name="declarer">Declarer</param>
        /// <returns>Dictionary with all the partial score</returns>
        public static Dictionary<string, int> scoreSummary(Contract c, Vulnerability v, Position declarer, int wintricks)
        {
            // Keys must stay distinct because Dictionary.Add throws on a duplicate. "Total" is
            // always added last and equals the sum of the other entries.
            Dictionary<string, int> result = new Dictionary<string, int>();
            int score = 0;
            if (c.isPass())
            {
                result.Add("Pass", 0);
                result.Add("Total", 0);
                return result;
            }
            else if (c.isCompleted(wintricks))
            {
                int trickVal = sumTricks(c);
                result.Add("Contract", trickVal);
                score += trickVal;

                KeyValuePair<string, int> bonusVal = sumBonus(c, score, Utils.isVul(v, declarer));
                // Zero-valued parts are skipped. Several helpers return the same "NoBonus" key, so
                // adding them unfiltered would throw.
                if (bonusVal.Value != 0)
                {
                    result.Add(bonusVal.Key, bonusVal.Value);
                }
                score += bonusVal.Value;

                // Unlike in calculateScore, score here already includes the bonus. A bonus is
                // non-zero only for slams or for trick points of 100 or more, so the partscore 50
                // is still granted only below 100 and the total matches calculateScore.
                KeyValuePair<string, int> bonusComp = sumBonusCompleted(score, c);
                if (bonusComp.Value != 0)
                {
                    result.Add(bonusComp.Key, bonusComp.Value);
                }
                score += sumBonusCompleted(score, c).Value;

                // Insult and overtricks are added in the opposite order from calculateScore. The
                // sum is unchanged and only the insertion order differs.
                KeyValuePair<string, int> insultVal = sumInsult(c);
                if (insultVal.Value != 0)
                {
                    result.Add(insultVal.Key, insultVal.Value);
                }
                score += insultVal.Value;

                KeyValuePair<string, int> overtricksVal = sumOverTricks(c, c.numOverTricks(wintricks), Utils.isVul(v, declarer));
                if (overtricksVal.Value != 0)
                {
                    result.Add(overtricksVal.Key, overtricksVal.Value);
                }
                score += overtricksVal.Value;
                
            }
            else
            {
                int penalty = sumPenalty(c, c.numPenaltys(wintricks), Utils.isVul(v, declarer));
                if (penalty != 0)
                {
                    // The itemised penalty replaces the dictionary. Its undertrick entries sum to
                    // penalty, so "Total" still matches.
                    result = dicPenalty(c, c.numPenaltys(wintricks), Utils.isVul(v, declarer));
                }
                score += penalty;
            }
            result.Add("Total", score);
             return result;
        }

        private static Dictionary<string, int> addKVPairToDic(KeyValuePair<string, int> KVPair, Dictionary<string, int> dic)
        {
            dic.Add(KVPair.Key, KVPair.Value);
            return dic;
        }

        /// <summary>
        /// This function is used to calculate how many points I get for completing the tricks of my Contract
        /// </summary>
        /// <param name="c">Create contract</param>
        /// <returns>Amount of point</returns>
        private static int sumTricks(Contract c)
        {
            // Gives trick points for the bid level only, since overtricks are scored separately. A
            // double multiplies by 2 and a redouble by 4, including the extra 10 for no trump. For
            // example, 3NT doubled is (30*3+10)*2 = 200.
            if (c.isReDouble())
            {
                if (c.getSuit() == BidSuit.C || c.getSuit() == BidSuit.D)
                {
                    return (20 * c.getValueContract() * 4);
                }
                else if (c.getSuit() == BidSuit.H || c.getSuit() == BidSuit.S)
                {
                    return (30 * c.getValueContract() * 4);

                }
                else
                {
                    return (30 * c.getValueContract() * 4 + 40);
                }
            }
            else if (c.isDouble())
            {
                if (c.getSuit() == BidSuit.C || c.getSuit() == BidSuit.D)
                {
                    return (20 * c.getValueContract() * 2);
                }
                else if (c.getSuit() == BidSuit.H || c.getSuit() == BidSuit.S)
                {
                    return (30 * c.getValueContract() * 2);

                }
                else
                {
                    return (30 * c.getValueContract() * 2 + 20);
                }

            }
            else
            {
                if (c.getSuit() == BidSuit.C || c.getSuit() == BidSuit.D)
                {
                    return (20 * c.getValueContract());
                }
                else if (c.getSuit() == BidSuit.H || c.getSuit() == BidSuit.S)
                {
                    return (30 * c.getValueContract());

                }
                else
                {
                    return (30 * c.getValueContract() + 10);
                }
            }
        }

        /// <summary>
        /// This function is used in case the contract was completed and the contract has added scores in the manga territory. The purpose of the function is to give back the amount of points
        /// that correspond to playing in a specific contract.
        /// </summary>
        /// <param name="c">Create contract</param>
        /// <param name="pointsmanga"> Amount of manga points scored.</param>
        /// <param name="isVul">If team is vulnerable.</param>
        /// <returns></returns>
        private static KeyValuePair<string, int> sumBonus(Contract c, int pointsmanga, bool isVul)
        {
            // pointsmanga must be the trick points for the bid level. A slam takes its own bonus
            // instead of the game bonus, not in addition. The key names become summary keys.
            if (c.isGrandSlam())
            {
                if (isVul)
                {
                    return new KeyValuePair<string, int>("GrandSlam", 2000);
                }
                else
                {
                    return new KeyValuePair<string, int>("GrandSlam", 1300);
                }
            }
            else if (c.isSlam())
            {
                if (isVul)
                {
                    return new KeyValuePair<string, int>("SmallSlam", 1250);
                }
                else
                {
                    return new KeyValuePair<string, int>("SmallSlam", 800);
                }
            }
            else if (pointsmanga >= 100)
            {
                if (isVul)
                {
                    return new KeyValuePair<string, int>("GameBonus", 500);
                }
                else
                {
                    return new KeyValuePair<string, int>("GameBonus", 300);
                }
            }
            else
            {
                return new KeyValuePair<string, int>("NoBonus", 0);
            }
            
        }

        /// <summary>
        /// This function is used in case the contract was completed. It gives back the partscore bonus when fewer than 100 manga points
        /// were scored.
        /// </summary>
        /// <param name="pointsmanga">Amount of manga points scored.</param>
        /// <param name="c">Create contract</param>
        /// <returns></returns>
        private static KeyValuePair<string, int> sumBonusCompleted(int pointsmanga, Contract c)
        {

            // Any contract under 100 trick points earns the flat partscore bonus, and the contract
            // itself is not consulted.
            if (pointsmanga < 100)
            {
                return new KeyValuePair<string, int>("Partscore", 50);
            }
            else
            {
                return new KeyValuePair<string, int>("NoBonus", 0);
            }

        }

        /// <summary>
        /// Given the number of tricks overtaken, this function gives back the amount of points that correspond to the tricks, depending if the bid was x2 or x1.
        /// </summary>
        /// <param name="c">Create contract</param>
        /// <param name="overtricks">Number of overtricks</param>
        /// <param name="isVul">If team is vulnerable.</param>
        /// <returns></returns>
        private static KeyValuePair<string, int> sumOverTricks(Contract c, int overtricks, bool isVul)
        {
            // When doubled or redoubled, overtricks pay a flat amount set by vulnerability alone,
            // whatever the suit. Undoubled, they pay the suit's trick value and vulnerability is
            // ignored. The key carries the count, so two doubled vulnerable overtricks give
            // "Overtrick2" = 400.
            if (c.isReDouble())
            {
                if (isVul)
                {
                    return new KeyValuePair<string, int>("Overtrick"+overtricks, 400 * overtricks);
                }
                else
                {
                    return new KeyValuePair<string, int>("Overtrick" + overtricks, 200 * overtricks);
                }
            }
            else if (c.isDouble())
            {
                if (isVul)
                {
                    return new KeyValuePair<string, int>("Overtrick" + overtricks, 200 * overtricks);
                }
                else
                {
                    return new KeyValuePair<string, int>("Overtrick" + overtricks, 100 * overtricks);
                }
            }
            else
            {
                if (c.getSuit() == BidSuit.NT)
                {
                    return new KeyValuePair<string, int>("Overtrick" + overtricks, 30 * overtricks);
                }
                else if (c.getSuit() == BidSuit.C || c.getSuit() == BidSuit.D)
                {
                    return new KeyValuePair<string, int>("Overtrick" + overtricks, 20 * overtricks);
                }
                else
                {
                    return new KeyValuePair<string, int>("Overtrick" + overtricks, 30 * overtricks);
                }
            }

        }

        /// <summary>
        /// This function is used in case the contract was not completed. Its purpose is to calculate the fine of the enemy group for the tricks not completed.
        /// </summary>
        /// <param name="c">Create contract</param>
        /// <param name="numpenaltys">Number of undertricks</param>
        /// <param name="isVul">If team is vulnerable.</param>
        /// <returns></returns>
        private static int sumPenalty(Contract c, int numpenaltys, bool isVul)
        {
            // Zero undertricks give 0 before doubling is considered.
            if (numpenaltys == 0)
            {
                return 0;
            }

            // Doubled penalties step up. Non-vulnerable pays 100, then 200 each for the second and
            // third, then 300 each. Vulnerable pays 200, then 300 each. Redoubled is exactly twice
            // doubled. For example, doubled non-vulnerable 5 down is 200*5-100+100*2 = 1100, which
            // is 100+200+200+300+300.
            if (c.isReDouble())
            {
                if (isVul)
                {
                    return (-(600 * numpenaltys - 200));
                }
                else
                {
                    if (numpenaltys < 4)
                    {
                        return (-(400 * numpenaltys - 200));
                    }
                    else
                    {
                        return (-(400 * numpenaltys - 200 + 200 * (numpenaltys - 3)));
                    }
                }
            }
            else if (c.isDouble())
            {
                if (isVul)
                {
                    return (-(300 * numpenaltys - 100));
                }
                else
                {
                    if (numpenaltys < 4)
                    {
                        return (-(200 * numpenaltys - 100));
                    }
                    else
                    {
                        return (-(200 * numpenaltys - 100 + 100 * (numpenaltys - 3)));
                    }
                }
            }
            else
            {
                if (isVul)
                {
                    return (-(100 * numpenaltys));
                }
                else
                {
                    return (-(50 * numpenaltys));
                }
            }


        }

        /// <summary>
        /// This function is used in case the contract was not completed. Its purpose is to calculate the fine of the enemy group for the tricks not completed. Gives you all the information of
        /// the partial scoring.
        /// </summary>
        /// <param name="c">Create contract</param>
        /// <param name="numpenaltys">Number of undertricks</param>
        /// <param name="isVul">If team is vulnerable.</param>
        /// <returns></returns>
        private static Dictionary<string, int> dicPenalty(Contract c, int numpenaltys, bool isVul)
        {
            // Itemises the same penalty as sumPenalty with one "UndertrickN" entry per trick, so
            // the values sum to sumPenalty's result for the same arguments. Zero undertricks give
            // a single "NoPenalty" entry.
            Dictionary<string, int> dicpenaltys = new Dictionary<string,int>();
            if (numpenaltys == 0)
            {
                dicpenaltys.Add("NoPenalty", 0);
            }

            if (c.isReDouble())
            {
                if (isVul)
                {
                    for (int i = 1; i <= numpenaltys; i++)
                    {
                        if (i == 1)
                        {
                            dicpenaltys.Add("Undertrick"+i, -(400));
                        }
                        else
                        {
                            dicpenaltys.Add("Undertrick" + i, -(600));
                        }
                    }
                }
                else
                {
                    for (int i = 1; i <= numpenaltys; i++)
                    {
                        if (i == 1)
                        {
                            dicpenaltys.Add("Undertrick" + i, -(200));
                        }
                        if ((1 < i) && (i < 4))
                        {
                            dicpenaltys.Add("Undertrick" + i, -(400));
                        }
                        if (4 <= i)
                        {
                            dicpenaltys.Add("Undertrick" + i, -(600));
                        }
                    }
                }
             }
            else if (c.isDouble())
            {
                if (isVul)
                {
                    for (int i = 1; i <= numpenaltys; i++)
                    {
                        if (i == 1)
                        {
                            dicpenaltys.Add("Undertrick" + i, -(200));
                        }
                        else
                        {
                            dicpenaltys.Add("Undertrick" + i, -(300));
                        }
                    }
                }
                else
                {
                    for (int i = 1; i <= numpenaltys; i++)
                    {
                        if (i == 1)
                        {
                            dicpenaltys.Add("Undertrick" + i, -(100));
                        }
                        if ((1 < i) && (i < 4))
                        {
                            dicpenaltys.Add("Undertrick" + i, -(200));
                        }
                        if (4 <= i)
                        {
                            dicpenaltys.Add("Undertrick" + i, -(300));
                        }
                    }
                }
            }
            else
            {
                if (isVul)
                {
                    for (int i = 1; i <= numpenaltys; i++)
                    {
                        dicpenaltys.Add("Undertrick" + i, -(100));
                    }
                }
                else
                {
                    for (int i = 1; i <= numpenaltys; i++)
                    {
                        dicpenaltys.Add("Undertrick" + i, -(50));
                    }
                }
            }

            return dicpenaltys;


        }

        /// <summary>
        /// In case the team played with a redouble or a double, the method gives back the number of points gained.
        /// </summary>
        /// <param name="c">Creanted contract</param>
        /// <returns></returns>
        private static KeyValuePair<string,int> sumInsult(Contract c)
        {
            // This is the bonus for making a doubled or redoubled contract, added once regardless
            // of overtricks.
            if (c.isReDouble())
            {
                return new KeyValuePair<string,int>("RedoubleBonus",100);
            }
            else if (c.isDouble())
            {
                return new KeyValuePair<string,int>("DoubleBonus",50);
            }
            else
            {
                return new KeyValuePair<string,int>("NoBonus",0);
            }
        }

        
    }
}
