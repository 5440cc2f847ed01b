/*
 * Represents one bidding seat. It sorts the hand it is given, marks itself dealer when
 * positionOrder is 0, and owns a BidBox, a BidKnowledge built from the sorted hand, and a
 * KAPManager with one entry per other position. Outside code drives it through forwarding methods,
 * which pass bid cards to the BidBox and ask BidKnowledge about doubling, and through
 * updateKnowledge, which runs a fixed three-step update. The other methods render the hand as
 * text, and CompareTo orders players by position order.
 */
using ZentaRa.Bidding.DeduceEngine;
using ZentaRa.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Bidding.ExtendedModel
{
    public class Player : IComparable
    {
        private List<Card> hand;
        private Position position;
        private bool dealer;
        private BidBox bidbox;
        private BidKnowledge bidKnowledge;
        private bool active;
        private KAPManager kapManager;
        
        public Player(List<Card> hand, Position position, Vulnerability vul, int positionOrder, List<BidCard> allPlayedBidCards)
        {
            this.hand = hand;
            // The list passed in is stored and sorted in place, so the caller's list is sorted
            // too, and BidKnowledge below receives the sorted hand.
            organizeHand();
            this.position = position;
            if (positionOrder == 0) dealer = true;
            bidbox = new BidBox();
            bidKnowledge= new BidKnowledge(hand,position,vul, positionOrder, allPlayedBidCards);
            // Must run after position is set, because it skips the player's own position.
            initKAPManager();
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }
        public List<Card> Hand
        {
            get { return hand; }
            set { hand = value; }
        }
        public Position Position
        {
            get { return position; }
            set { position = value; }
        }
        public BidBox BidBox
        {
            get { return bidbox; }
            set { bidbox = value; }
        }
        public BidKnowledge BidKnowledge
        {
            get { return bidKnowledge; }
            set { bidKnowledge = value; }
        }
        public bool Dealer 
        { 
            get { return dealer; }
            set { dealer = value; } 
        }
        public KAPManager KAPManager 
        { 
            get { return kapManager; }
            set { kapManager = value; } 
        }
        private void initKAPManager()
        {
            kapManager = new KAPManager();
            // Leaves one KAP for every Position value except this player's own.
            foreach(Position pos in Enum.GetValues(typeof(Position)))
            {
                if(pos!=position)
                    kapManager.createKAP(pos);
            }
        }


        //Cada carta en formato "CARD,"
        public String handToString()
        {
            String result = String.Empty;
            foreach (Card ca in hand)
                result += ca.ToString() + ",";
            // Cuts the trailing comma: cards A and B give "A,B," and then "A,B\n". An empty hand
            // makes Substring(0, -1) throw ArgumentOutOfRangeException.
            return result.Substring(0, result.Length - 1) + "\n";
        }

        //Formato palos de izquierda a derecha
        public String handToStringVerticalFormat()
        {
            // The row count is the card count of the suit returned by getLongHighSuit(). Each
            // suit's cards are reversed from the hand's sorted order. Row i shows each suit's i-th
            // card, or two spaces when that suit is shorter, and every cell is followed by " | ".
            // Each row starts with "\n".
            Dictionary<Suit, List<Card>> suits = new Dictionary<Suit, List<Card>>();
            String result = String.Empty;

            //Adquiriendo el palo mas largo
            int longSuit = this.BidKnowledge.NumSuitCards[this.BidKnowledge.getLongHighSuit()];
            //Creando diccionario [Palo-Listacartas]
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                suits.Add(s, hand.FindAll(x => x.Suit == s));
                suits[s].Reverse();
            }
            //Creando formato
            for (int i = 0; i < longSuit; i++)
            {
                result += "\n";
                foreach (Suit s in Enum.GetValues(typeof(Suit)))
                {
                    if (suits[s].Count <= i)
                        result += "  ";
                    else
                        result += suits[s].ElementAt(i).getNameSymbol();
                    result += " | ";
                }
            }
            return result;
        }

        //Cada carta separada por spazios
        public String handToStringSuit(Suit s)
        {
            String result = String.Empty;
            //Creando diccionario [Palo-Listacartas]
            Dictionary<Suit, List<Card>> suits = new Dictionary<Suit, List<Card>>();
            // Only the requested suit is stored, reversed as in the vertical format. Each symbol
            // is followed by a space, so the result ends with one and is empty for a suit with no
            // cards.
            suits.Add(s, hand.FindAll(x => x.Suit == s));
            suits[s].Reverse();

            //Devolviendo el string
            for (int i = 0; i < suits[s].Count; i++)
            {
                result += suits[s].ElementAt(i).getNameSymbol();
                result += " ";
            }
            return result;
        }

        //Cada carta en formato "CARD,", pero separando por .-->SUIT
        public String handToStringCod()
        {
            String result = String.Empty;
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                // Cards keep the hand's sorted order here, and a suit with no cards adds nothing.
                // If values 14 and 10 are a suit's only cards, that suit gives "AT." and the suit
                // name followed by a comma. The final comma is cut, and an empty hand throws
                // there.
                List<Card> c = hand.FindAll(x => x.Suit == s);
                foreach (Card ca in c)
                    result += ValueCardToChar(ca.Value);
                if (c.Count > 0)
                    result += "." + s.ToString() + ",";
            }
            return result.Substring(0,result.Length-1);
        }

        /// <summary>
        /// Values 14 down to 10 map to A, K, Q, J and T. Any other value is written as its number,
        /// so 9 gives "9".
        /// </summary>
        private String ValueCardToChar(int value)
        {
            switch (value)
            {
                case 14:
                    return "A";
                case 13:
                    return "K";
                case 12:
                    return "Q";
                case 11:
                    return "J";
                case 10:
                    return "T";
            };
            return value.ToString();
        }


        //Organiza la mano en orden DESC (AS-->2)
        public void organizeHand()
        {
            hand.Sort();
        }

        public override string ToString()
        {
            string result = String.Empty;
            if (dealer)
                result += "DEALER: ";
            result += "Player " + position.ToString() + "\n";
            result += bidKnowledge.ToString();
            result += "\n";
            result += handToString();
            result += "\n";
            result += bidbox.ToString();
            result += "\n";
            result += kapManager.ToString();
            result += "\n";
            return result;
        }

        public void addToPlayedInBidBox(BidCard bidcard)
        {
            bidbox.playBidCard(bidcard);
        }
        public void removeCardsBidBox(BidCard bidcard)
        {
            bidbox.removeBoxCards(bidcard);
        }

        public void setDoublesCards(BidKnowledge activePlayerBK)
        {
            bidbox.setDoublesCards(activePlayerBK);
        }

        public void updateKnowledge(Dictionary<Position, BidCard> lastBidCards, Position active)
        {
            // The order matters: the before-KAP update runs first, then the KAPManager deduces
            // from the last bid cards and the active position, and only then does the after-KAP
            // update receive the manager.
            bidKnowledge.updateDynamicKnowledgeBeforeKAP();

            //KAP Deduce logic controled from outside
            kapManager.deduceKnowledge(bidKnowledge, lastBidCards, active);

            bidKnowledge.updateDynamicKnowledgeAfterKAP(kapManager);

        }

        public bool canIDouble()
        {
            return bidKnowledge.isDoublePosition();
        }
        public bool canIRedouble()
        {
            return bidKnowledge.isReDoublePosition();
        }


        public int CompareTo(Object obj)
        {
            // A null argument sorts before this player.
            if (obj == null)
            {
                return 1;
            }

            // An object that is not a Player leaves p null, and the next line throws
            // NullReferenceException. Otherwise players order by BidKnowledge.PositionOrder.
            Player p = obj as Player;

            return this.BidKnowledge.PositionOrder.CompareTo(p.BidKnowledge.PositionOrder);
        }
    }
}
