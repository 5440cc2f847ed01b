using ZentaRa.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Model
{
    /// <summary>
    /// Cards are indexed by the player's Position, not by the order they were played; opener
    /// records who led.
    /// </summary>
    public class Trick
    {
        private Card[] trick;
        private Position winner;
        private Position opener;
        private Position next;
        private bool complete;
        private BidSuit trump;
        private Card winRank;
        private int numcards;

        public Trick(BidSuit trump)
        {
            trick = new Card[CardPlayConstants.CARDS_PER_TRICK];
            this.trump = trump;
        }

        public Trick nullShallowCopy()
        {
            Trick newTrick = (Trick)this.MemberwiseClone();
            // winRank is null until a complete trick is scored, and stays null when the trick
            // mixes suits, so the copy keeps null in those cases.
            newTrick.winRank = winRank == null ? null : winRank.nullShallowCopy();
            // MemberwiseClone shares the trick array, so the copy gets its own array first.
            newTrick.trick = new Card[CardPlayConstants.CARDS_PER_TRICK];
            for (int i = 0; i < CardPlayConstants.CARDS_PER_TRICK; i++)
            {
                if (trick[i] != null)
                {
                    newTrick.trick[i] = trick[i].nullShallowCopy();
                }
            }
            return newTrick;
        }

        public bool isEmpty()
        {
            if (numcards == 0) return true;
            return false;
        }

        public Position Opener
        {
            get { return opener; }
            set { opener = value; }
        }

        public bool Complete
        {
            get { return complete; }
            set { complete = value; }
        }

        /// <summary>
        /// Calculates the winner of this Trick.
        /// If its trump (BidSuit.NT) the suit played first wins.
        /// Otherwise the trump wins.
        /// </summary>
        public void calcWinner()
        {
            if (!this.Complete)
            {
                // Only complete tricks are scored, because every seat's card is read and an empty
                // seat would be null.
                throw new InvalidOperationException("La ronda no está completa, no puede calcularse si es ganadora");
            }
            if (trump == BidSuit.NT)
            {
                winner = winnerByNT();
            }
            else
            {
                winner = winnerByTrump(trump.bidSuitToSuit());
            }
        }

        /// <summary>
        /// Calculates the winner of this trick with a Bid Suit NT.
        /// It marks who played the higher card of the suit opening this trick.
        /// </summary>
        private Position winnerByNT()
        {
            Card actualwinCard = this.trick[(int)opener];
            Position actualWinner = opener;
            Position iterPlayer = Utils.nextPlayer(opener);
            for (int i = 1; i < this.trick.Length; i++)
            {
                // In no-trump only cards of the led suit can win; discards of other suits never
                // win.
                if (this.trick[(int)iterPlayer].Suit.CompareTo(actualwinCard.Suit) == 0
                    && this.trick[(int)iterPlayer].Value > actualwinCard.Value)
                {
                    actualwinCard = this.trick[(int)iterPlayer];
                    actualWinner = iterPlayer;
                }
                iterPlayer = Utils.nextPlayer(iterPlayer);
            }
            return actualWinner;
        }

        /// <summary>
        /// Calculates the winner of this trick with a BidSuit different from NT
        /// It marks the highest trump. If there is NO trump and several cards of the secondsuit, the highest wins.
        /// </summary>
        private Position winnerByTrump(Suit trump)
        {
            Card actualwinCard = this.trick[(int)opener];
            Position actualWinner = opener;
            Position iterPlayer = Utils.nextPlayer(opener);
            // Becomes true once the current winning card is a trump, whether led or ruffed in.
            bool trumpBegin = false;
            if (actualwinCard.Suit.Equals(trump)) { trumpBegin = true; }
            for (int i = 1; i < this.trick.Length; i++)
            {
                /* the winner card is a trump and the iter is a winner trump bigger card
                 the winner card is NOT trump, and the iter is a winner trump bigger card
                 the winner card is NOT trump and the iter is a trump bigger card
                 NOT (the winner card is NOT trump and the iter is NOT trump bigger card). */
                if (trumpBegin && this.trick[(int)iterPlayer].Suit.Equals(trump) &&
                    this.trick[(int)iterPlayer].Value > actualwinCard.Value)
                {
                    actualwinCard = this.trick[(int)iterPlayer];
                    actualWinner = iterPlayer;
                }
                else if (!trumpBegin)
                {
                    if (this.trick[(int)iterPlayer].Suit.Equals(trump))
                    {
                        actualwinCard = this.trick[(int)iterPlayer];
                        actualWinner = iterPlayer;
                        // The first trump played beats any led-suit card; after that only a higher
                        // trump can take the lead.
                        trumpBegin = true;
                    }
                    else if (this.trick[(int)iterPlayer].Suit.Equals(actualwinCard.Suit) &&
                        this.trick[(int)iterPlayer].Value > actualwinCard.Value)
                    {
                        actualwinCard = this.trick[(int)iterPlayer];
                        actualWinner = iterPlayer;
                    }
                }
                iterPlayer = Utils.nextPlayer(iterPlayer);
            }
            return actualWinner;
        }

        public BidSuit Trump
        {
            get { return trump;}
        }
        public Position Winner
        {
            get {
                if (complete) return winner;
                throw new InvalidOperationException("La ronda no está completa, no puede calcularse si es ganadora"); 
            }
        }

        public Card WinRank
        {
            get {
                if (complete) return winRank;
                throw new InvalidOperationException("La ronda no está completa, no puede calcularse si es winRank");
            }
        }

        
        private void calcWinRank()
        {
            if (!Complete)
            {
                throw new InvalidOperationException("La ronda no está completa, no puede obtenerse el winRank");
            }
            // WinRank is set only when all four cards share a suit, and it holds the highest value
            // among them; any mixed trick gives null.
            Suit winSuit = trick[0].Suit;
            int winValue = 0;
            foreach (Card c in trick)
            {
                if (winSuit != c.Suit)
                {
                    winRank = null;
                    return;
                }
                winValue = winValue >= c.Value ? winValue : c.Value;
            }
            winRank = new Card(winSuit, winValue);
            return;
        }

        /// <summary>
        /// Adds a Card to a specified player and if the trick is complete it will set the complete to true.
        /// If the value of the card is 0 it mustn't complete the trick.
        /// </summary>
        /// <param name="p">The player</param>
        /// <param name="c">The card</param>
        /// <exception type="InvalidOperationException">If there is already i card for that player</exception>
        public void addCard(Position p, Card c)
        {
            if (trick[(int)p] != null)
            {
                throw new InvalidOperationException("Ya hay una carta para este jugador en este trick");
            }
            if (isEmpty())
            {
                opener = p;
                next = opener;
            }
            trick[(int)p] = c;
            numcards++;
            // A card with value 0 fills the fourth seat without completing or scoring the trick.
            if (numcards == CardPlayConstants.CARDS_PER_TRICK && c.Value > 0)
            {
                this.complete = true;
                calcWinner();
                calcWinRank();
            }
            // next only advances in turn order from the opener and does not check that p was the
            // expected player.
            next = Utils.nextPlayer(next);
        }

        /// <summary>
        /// Returns the suit selected in the trick.
        /// Throws a InvaildOperationException if the trick is empty.
        /// </summary>
        public Suit selectedSuit()
        {
            if (this.isEmpty())
            {
                throw new InvalidOperationException("La ronda está vacía, no hay Suit seleccionada.");
            }
            return trick[(int)opener].Suit;
        }

        public Trick copyTrick()
        {
            Trick newTrick = (Trick)this.MemberwiseClone();
            newTrick.trick = new Card[CardPlayConstants.CARDS_PER_TRICK];
            // The copy gets its own array, but the Card objects in it are shared with this trick.
            Array.Copy(trick, newTrick.trick, trick.Length);
            return newTrick;
        }

        /// <summary>
        /// Returns the Card of a Player.
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        public Card getCard(Position player)
        {
            return trick[(int)player];
        }

        /// <summary>
        /// Returns the String that represents all the cards of the trick in a PBN file.
        /// It starts with the position. Ex: position start SEWN
        /// </summary>
        /// <param name="pos"></param>
        /// <returns>A String that represents the trick for a PBN File.</returns>
        public String cardsToPBN(Position pos)
        {
            String pbnTrick = string.Empty;

            for (int i = 0; i < CardPlayConstants.CARDS_PER_TRICK; i++)
            {
                // Seats are read clockwise from pos by index, with empty seats left blank between
                // commas; the trailing comma is then cut off.
                if (trick[((int)pos+i) % CardPlayConstants.CARDS_PER_TRICK] != null)
                {
                    pbnTrick += trick[((int)pos+i) % CardPlayConstants.CARDS_PER_TRICK].getPBNName();
                }
                pbnTrick += Constants.COMMA;
            }

            return pbnTrick.Substring(0, pbnTrick.Length-1);
        }

        /// <summary>
        /// Strings that represents the trick. 
        /// The positions order starts with the firstLeader.
        /// If there are 4 cards it represents the position of the winner
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            String result = "[";
            Position pos = this.opener;
            for (int i = 0; i < trick.Length; i++)
            {
                if (trick[(int)pos] != null)
                {
                    result += "<strong>" + pos.ToString() + "</strong>: " +
                        trick[(int)pos].getNameSymbol() + ",";
                }
                else
                {
                    result += pos.ToString() + " -,";
                }
                pos = Utils.nextPlayer(pos);
            }
            // Winner throws while the trick is incomplete, and that exception is what selects the
            // output without a winner.
            try
            {
                return result.Substring(0, result.Length - 1) + "] Winner --> <strong>" + this.Winner+"</strong>";
            }catch(Exception e)
            {
                return result.Substring(0, result.Length - 1) + "]";
            }
        }

        /// <summary>
        /// Returns the next position of the player that has to play one card in this trick.
        /// In case the result is the winner, because the trick is completed, it returns the winner.
        /// In other cases it throws an Exception.
        /// </summary>
        public Position nextPlayer()
        {
            if (isEmpty())
            {
                throw new InvalidOperationException("No hay ninguna carta no se sabe el siguiente.");
            }
            if (this.complete)
            {
                // Once the trick is complete, the next player is the winner, because the winner
                // leads the following trick.
                return this.Winner;
            }
            return next;
        }


        public void remove(Card c, Position p)
        {
            if (trick[(int)p] == null)
            {
                throw new InvalidOperationException("No hay ninguna carta en esta posición."); 
            }
            trick[(int)p] = null;
            numcards--;
            // Removing any card reopens the trick, but winner and winRank keep their old values
            // until it is completed again.
            complete = false;
            next = Utils.previousPlayer(next);
        }

        public Card[] getCards()
        {
            // The internal array itself is returned, so changes the caller makes also change the
            // trick.
            return trick;
        }

        public int NumCards
        {
            get { return numcards; }
        }

        /// <summary>
        /// Represents the trick as a list of cards.
        /// </summary>
        /// <param name="pos">The index of the position of the array of card.</param>
        /// <returns></returns>
        public List<Card> trickToList(Position pos)
        {
            List<Card> result = new List<Card>();
            for (int i = 0; i < trick.Length; i++)
            {
                int posi = ((int)pos + i) % CardPlayConstants.CARDS_PER_TRICK;
                if (trick[posi] != null)
                {
                    Card c = trick[posi];
                    // Sets PlayedBy on the shared Card instances themselves, not on copies.
                    c.PlayedBy = (Position)posi;
                    result.Add(c);
                }
            }
            return result;
        }
    }
}
