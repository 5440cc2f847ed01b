/*
 * Holds a bridge-style contract as a BidCard level and suit plus a pass, double or redouble
 * marker. It can be built from those parts or parsed from a string ending in X or XX. Its methods
 * answer questions about the level and suit and turn a count of won tricks into made, undertrick
 * and overtrick figures, each relative to the level plus 6.
 */
using ZentaRa.Model;
using System;
using System.Linq;

namespace ZentaRa.Bidding.ExtendedModel
{
    public class Contract
    {
        private BidCard contract;
        private Special special;

        public Contract(BidCard contract, Special special)
        {
            this.contract = contract;
            this.special = special;
        }

        /// <summary>
        /// Special.X.ToString() is the enum name "X", and "XX" also contains it, so the redouble
        /// check must sit inside the double check. The marker is assumed to be at the end: "3NTXX"
        /// loses two characters and "4H X" loses one, then spaces are removed before BidCard parses
        /// what is left.
        /// </summary>
        public Contract(string contract)
        {
            Special s = Special.PASS;

            if (contract.Contains(Special.X.ToString()))
            {
                if (contract.Contains(Special.XX.ToString()))
                {
                    s = Special.XX;
                    contract = contract.Substring(0, contract.Length - 2).Replace(" ", string.Empty);
                }
                else 
                {
                    s = Special.X;
                    contract = contract.Substring(0, contract.Length - 1).Replace(" ", string.Empty);
                }
            }
            
            BidCard c = new BidCard(contract);

            this.contract = c;
            this.special = s;

        }

        public bool isDouble()
        {
            // Matches only a plain double. A redoubled contract returns false here.
            if (special == Special.X) return true;
            return false;
        }

        public bool isReDouble()
        {
            if (special == Special.XX) return true;
            return false;
        }
        
        public bool isPass()
        {
            // Both conditions are needed: the bid card must be special and no double or redouble
            // marker may be set.
            if (contract.IsSpecial && special == Special.PASS)
            {
                return true;
            }
            
            return false;
        }


        public BidSuit getSuit()
        {
            return contract.BidSuit;
        }

        public string getNameSymbol()
        {
            string res = string.Empty;
            // NT gives the text "NT" and the four suits give their symbols. Any other BidSuit
            // value returns an empty string.
            if (contract.BidSuit == BidSuit.NT)
            {
                res = "NT";
            }
            else
            {
                switch (contract.BidSuit)
                {
                    case BidSuit.S:
                        res = "♠";
                        break;
                    case BidSuit.H:
                        res = "♥";
                        break;
                    case BidSuit.D:
                        res = "♦";
                        break;
                    case BidSuit.C:
                        res = "♣";
                        break;
                }
            }
            return res;
        }

        public bool isSlam()
        {
            // Only level 6 counts here, so a level-7 contract returns false and is reported by
            // isGrandSlam instead.
            if (contract.Value == 6) 
                return true;

            return false;
        }

        public bool isGrandSlam()
        {
            if (contract.Value == 7)
                return true;

            return false;
        }

        public bool isCompleted(int wintricks)
        {
            // Tricks beyond the first six are compared with the level. For example, a level-4
            // contract with 10 tricks gives 4 >= 4, so it is made.
            if (wintricks - 6 >= contract.Value)
            {
                return true;
            }
            return false;
        }

        public int numPenaltys(int wintricks)
        {
            // Shortfall from level + 6, so a level-4 contract with 8 tricks gives 2. The result is
            // zero or negative when the contract is made.
            return contract.Value + 6 - wintricks;
        }

        public int numOverTricks(int wintricks)
        {
            // Excess over level + 6, so a level-4 contract with 11 tricks gives 1. The result is
            // negative when the contract fails.
            return wintricks - (contract.Value + 6);
        }
        
        public int getValueContract()
        {
            return contract.Value;
        }
        
        override
        public string ToString()
        {
            // The marker's enum name is appended directly after the bid card's name, with nothing
            // in between. A pass marker adds nothing.
            if (special != Special.PASS)
            {
                return contract.getName() + String.Empty + special.ToString();
            }
            return contract.getName();
        }

    }
}
