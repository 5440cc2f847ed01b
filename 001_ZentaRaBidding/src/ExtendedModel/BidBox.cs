/*
 * Holds the bid cards a player can still choose from, plus a separate list of cards already
 * played. The constructor fills the box with one card per BidSuit value at each level from 1 to 7,
 * then one card per Special value. removeBoxCards, setDoublesCards and swapBidCards all change
 * that one list in place, so later lookups, random picks and swaps see the result of earlier
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZentaRa.Model;

namespace ZentaRa.Bidding.ExtendedModel
{
    public class BidBox
    {
        private List<BidCard> boxcards;
        private List<BidCard> playedCards;

        public BidBox(){
            playedCards = new List<BidCard>();
            generateNewBidBox();
        }

        public List<BidCard> BoxCards
        {
            get { return boxcards; }
            set { boxcards = value; }
        }
        public List<BidCard> PlayedCards
        {
            get { return playedCards; }
            set { playedCards = value; }
        }

        private void generateNewBidBox()
        {
            boxcards = new List<BidCard>();
            // Levels form the outer loop and suits the inner one, so the list is grouped by level:
            // with n BidSuit values, level k starts at index (k-1)·n.
            for (int i = 1; i <= 7; ++i)
            {
                foreach (BidSuit suits in Enum.GetValues(typeof(BidSuit)))
                {
                    boxcards.Add(new BidCard(suits, i));
                }
            }

            foreach (Special specials in Enum.GetValues(typeof(Special)))
            {
                boxcards.Add(new BidCard(specials));
            }
        }

        public override string ToString()
        {
            string result = "[BidBox]\n---------\n[BoxCards]\n";
            foreach (BidCard bidcard in boxcards)
            {
                result += " " + bidcard.ToString();
            }
            result += "\n[PlayedCards]\n";
            foreach (BidCard bidcard in playedCards)
            {
                result += " " + bidcard.ToString();
            }
            result += "\n";
            return result;
        }

        public void playBidCard(BidCard bidCard)
        {
            playedCards.Add(bidCard);
        }

        public void removeBoxCards(BidCard bidcard)
        {
            List<BidCard> removed = new List<BidCard>();
            // A special card removes nothing. Any other card removes every non-special card that
            // compares less than or equal to it, and special cards always stay.
            if (!bidcard.IsSpecial)
            {
                //Recorrer BoB y crear una lista con cartas a eliminar
                foreach(BidCard bc in boxcards)
                {
                if(bc.CompareTo(bidcard)<=0 && !bc.IsSpecial)
                    removed.Add(bc);
                }
                //Recorrer esta lista eliminando cartas de BoB
                foreach (BidCard bc in removed)
                {
                    boxcards.Remove(bc);
                }
            }
        }

        public void setDoublesCards(BidKnowledge bk)
        {
            // Both flags are read before any change, so a card is added only when it is missing
            // and removed only when it is present. RemoveAt drops just the first card with that
            // name.
            bool hasDouble = boxcards.Exists(x=> x.getName().Equals("X"));
            bool hasReDouble = boxcards.Exists(x=> x.getName().Equals("XX"));
            if (bk.isDoublePosition())
            {
                if (!hasDouble) boxcards.Add(new BidCard(Special.X));
            }
            else if (hasDouble) boxcards.RemoveAt(boxcards.FindIndex(x => x.getName().Equals("X")));
            
            if (bk.isReDoublePosition())
            {
                if (!hasReDouble) boxcards.Add(new BidCard(Special.XX));
            }
            else if (hasReDouble) boxcards.RemoveAt(boxcards.FindIndex(x => x.getName().Equals("XX")));
         }

        //Coge una carta aleatoria
        public BidCard randomCard()
        {
            // On an empty box, Next(0) returns 0 and ElementAt(0) throws
            // ArgumentOutOfRangeException.
            Random random = new Random();
            int r = random.Next(boxcards.Count);
            return boxcards.ElementAt(r);
        }

        public void swapBidCards(BidCard firstBidCard, BidCard secondBidCard)
        {
            int a = boxcards.IndexOf(firstBidCard); 
            int b = boxcards.IndexOf(secondBidCard);
            // If either card is absent, IndexOf gives -1 and nothing changes. Passing the same
            // card twice writes it back into its own slot.
            if ( a > -1 && b > -1 )
            {

                boxcards[b] = firstBidCard;
                boxcards[a] = secondBidCard;
            }
        }

        //FINDS
        public BidCard findInBidBox(BidCard b)
        {
            // Matches on getName() only and returns the first match, or the default value when no
            // card matches.
            return boxcards.Find(x => x.getName().Equals(b.getName()));
        }
        public BidCard findInBidBox(String name)
        {
            return boxcards.Find(x => x.getName().Equals(name));
        }


    }
}
