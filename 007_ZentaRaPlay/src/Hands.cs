/*
 * Holds the four players' hands in an array indexed by the Position value cast to int, and sends
 * card additions and removals to the hand of the given seat; getPBN turns all four into a deal
 * string with the given dealer.
 */
using System.Collections.Generic;
using ZentaRa.Model;
using ZentaRa.Utilities;
using ZentaRa.Bidding;

namespace ZentaRa.Play
{
    public class Hands
    {
        private Hand[] hands;

        public Hands(Dictionary<Position, Hand> hands)
        {
            this.hands = new Hand[4];
            foreach (var hand in hands)
            {
                setHand(hand.Key, hand.Value);
            }
        }

        public Hands(Dictionary<Position, List<Card>> hands)
        {
            this.hands = new Hand[4];
            foreach (var hand in hands)
            {
                setHand(hand.Key, new Hand(hand.Value));
            }
        }

        public Hands()
        {
            hands = new Hand[4];
        }

        public Hands(Hand[] hands)
        {
            // Keeps the given array itself, so later setHand calls write into the caller's array.
            this.hands = hands;
        }

        public void setHand(Position p, Hand h)
        {
            hands[(int)p] = h;
        }

        public Hand getHand(Position p)
        {
            return hands[(int)p];
        }

        public void playCard(Position p, Card c)
        {
            hands[(int)p].removeCard(c);
        }

        public void addCard(Position p, Card c)
        {
            hands[(int)p].addCard(c);
        }

        public string getPBN(Position dealer)
        {
            Dictionary<Position, List<Card>> h = new Dictionary<Position, List<Card>>();

            // Reads all four slots, so each must have been set; a dictionary constructor missing a
            // seat leaves that slot null.
            for (int i = 0; i < 4; i++)
            {
                h.Add((Position)i, hands[i].toListCards());
            }
            return Utils.DictionaryToPBN(h, dealer);
        }
        
    }
}
