using System.Collections.Generic;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Play
{
    /// <summary>
    /// Used to find the optimal play that a hand & a dealer can get.
    /// </summary>
    public class BestContract
    {
        private DDS ddssolver; //Gives us the DoubleDummySolver

        /// <summary>
        /// Creates an object BestContract, using the PBN notation.
        /// </summary>
        /// <param name="PBN">Card configuration of all players using the PBN notation.</param>
        /// <param name="ddssolver">Instance of a DoubleDummySolver</param>
        public BestContract(string PBN, DDS ddssolver)
        {
            // A null solver is accepted, and every query then returns -1 instead of failing.
            this.ddssolver = ddssolver;
            if (ddssolver != null)
            {
                // The deal is loaded and the table is computed once here, and every later query
                // reads that table.
                ddssolver.setDDTableDealPBNDDS(PBN);
                ddssolver.setDDTableDDS();
            }
        }


        /// <summary>
        /// Creates an object BestContract. Since BestContract does not get a PBN card configuration, first we convert the value
        /// given into a PBN format and then we continue with the constructor BestContract(PBN).
        /// </summary>
        /// <param name="hands">Configuration of all hands of the players.</param>
        /// <param name="dealer">The dealer that started the game.</param>
        /// <param name="ddssolver">Instance of DoubleDummySolver</param>
        public BestContract(Dictionary<Position, List<Card>> hands, Position dealer, DDS ddssolver)
            : this(Utils.DictionaryToPBN(hands, dealer), ddssolver)
        {

        }


        /// <summary>
        /// Gives back the number of tricks the best possible contract could earn given the position. This function gives back the NORTH-SOUTH
        /// or the WEST-EAST position possibilities. Meaning, if we ask for NORTH, we are asking for NORTH-SOUTH possibilities.
        /// </summary>
        /// <param name="suit">Suit of the contract.</param>
        /// <param name="pos">Position of the player in which the contract is going to be played.</param>
        /// <returns>Number of tricks the contractor will be able to well play.</returns>
        public int getAllMaxTricks(int suit, int pos)
        {
            // suit and pos use the solver numbering from bidSuitToInt and positionToInt, not the
            // enum values.
            if (ddssolver!=null){
                return ddssolver.getBestScoreDDS(suit,pos);
            }
            return -1;
        }

        public int getAllMaxTricks(Model.BidSuit suit, Model.Position pos)
        {
            return getAllMaxTricks(TranslateBoDomain.bidSuitToInt(suit), TranslateBoDomain.positionToInt(pos));
        }

        /// <summary>
        /// Gives back the number of tricks the contractor will be able to well play given the contracted suit and the position. The value given is
        /// between 0 and 13, or -1 if there is no solver.
        /// </summary>
        /// <param name="suit">Suit of the contract.</param>
        /// <param name="pos">Position of the player in which the contract is going to be played.</param>
        /// <returns>Number of tricks the contractor will be able to well play.</returns>
        public int getMaxTricks(int suit, int pos)
        {
            int allBestScore = getAllMaxTricks(suit, pos);
            // Fewer than 7 tricks cannot make even a one-level contract, so the result is reported
            // as 0, while -1 still signals that there is no solver.
            if (allBestScore < 7)
            {
                return allBestScore == -1 ? -1 : 0;
            }
            return allBestScore;
        }

        public int getMaxTricks(Model.BidSuit suit, Model.Position pos)
        {
            return getMaxTricks(TranslateBoDomain.bidSuitToInt(suit), TranslateBoDomain.positionToInt(pos));
        }

        /// <summary>
        /// Gives back the highest contract that can be done by a player properly.
        /// </summary>
        /// <param name="suit">Suit of the contract.</param>
        /// <param name="pos">Position of the player in which the contract is going to be played.</param>
        /// <returns>The higher contract that can be contracted.</returns>
        public int getMaxContract(int suit, int pos)
        {
            int allBestScore = getAllMaxTricks(suit, pos);
            if (allBestScore < 7)
            {
                return allBestScore == -1 ? -1 : 0;
            }
            // The level is the trick count minus the six book tricks, so 9 tricks allow a 3-level
            // contract and 10 allow 4.
            return allBestScore - 6;

        }

        public int getMaxContract(Model.BidSuit suit, Model.Position pos)
        {
            return getMaxContract(TranslateBoDomain.bidSuitToInt(suit), TranslateBoDomain.positionToInt(pos));

            
        }

        public override string ToString()
        {
            string text = string.Empty;
            // The columns are labelled C, D, H, S, NT but filled by casting 0 to 4 to BidSuit, so
            // the labels are right only if BidSuit declares its members in that order.
            text += string.Format("{0,11}{1,5}{2,5}{3,5}{4,5}\n", "C", "D", "H", "S", "NT");
            //NS
            for (int i = 0; i <= 2; i+=2)
            {
                // i takes 0 then 2, which are North and South in the solver seat numbering. That
                // is why i is passed to getAllMaxTricks unconverted.
                text+= string.Format("{0,5}:", TranslateBoDomain.intToPosition(i).ToString());
                for (int j = 0; j<5; j++)
                {
                    BidSuit suit = (BidSuit)j;
                    text += string.Format("{0,5}", getAllMaxTricks(TranslateBoDomain.bidSuitToInt(suit), i).ToString());
                }
                text += "\n";
            }
            text += string.Format("{0,3}{1}\n",string.Empty,string.Empty.PadRight(29,'-'));
            //EW
            for (int i = 1; i <= 3; i+=2)
            {
                // i takes 1 then 3, which are East and West in the solver seat numbering.
                text += string.Format("{0,5}:", TranslateBoDomain.intToPosition(i).ToString());
                for (int j = 0; j < 5; j++)
                {
                    BidSuit suit = (BidSuit)j;
                    text += string.Format("{0,5}", getAllMaxTricks(TranslateBoDomain.bidSuitToInt(suit), i).ToString());
                }
                text += "\n";
            }
            return text;
        }
    }
}
