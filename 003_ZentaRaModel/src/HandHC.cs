/*
 * Stores one player's cards as four doubly linked lists, one per suit, each kept in descending
 * rank order from a head (rootsHC) to a tail (lastsHC). Each card is addressed by its suit index
 * and a rank index equal to its value minus 2. nodesHC maps that pair straight to the card's node,
 * so removal needs no search. addCard and initHand build the lists, remove unlinks a node and
 * clears its grid slot, and the getters read the list ends or walk down from the head. copyHandHC
 * produces an independent copy by re-adding every card.
 */
using System.Collections.Generic;
using ZentaRa.Utilities;

namespace ZentaRa.Model
{
    public class HandHC
    {
        /// <summary>
        /// Highest-ranked node of each suit, indexed by the suit's enum value; null while the suit
        /// is empty.
        /// </summary>
        private NodeHC[] rootsHC;

        /// <summary>
        /// Lowest-ranked node of each suit; it is the same node as the head when the suit holds a
        /// single card.
        /// </summary>
        private NodeHC[] lastsHC;

        /// <summary>
        /// Node of every held card at [suit, value - 2]; the slots of absent cards hold null.
        /// </summary>
        private NodeHC[,] nodesHC;

        /// <summary>
        /// All three arrays start filled with null, so every suit begins empty.
        /// </summary>
        public HandHC()
        {
            nodesHC = new NodeHC[BridgeConstants.NUMSUITS, BridgeConstants.NUMSUITCARDS];
            rootsHC = new NodeHC[BridgeConstants.NUMSUITS];
            lastsHC = new NodeHC[BridgeConstants.NUMSUITS];
        }

        /// <summary>
        /// Cards may arrive in any order, since addCard places each one by its rank.
        /// </summary>
        public void initHand(List<Card> cards)
        {
            foreach (Card c in cards)
            {
                addCard(c);
            }
        }

        /// <summary>
        /// The rank index puts a two at 0 and an ace (14) at 12. Which branch runs depends on the
        /// suit's current ends. With K and 5 held (indices 11 and 3), an ace (12) becomes the new
        /// head, a three (1) becomes the new tail, and a nine (7) goes through the middle search.
        /// </summary>
        public void addCard(Card c)
        {
            int indexSuit = (int)c.Suit;
            int indexRank = c.Value - 2;
            if (rootsHC[indexSuit] == null)
            {
                //First node of suit.
                nodesHC[indexSuit, indexRank] = new NodeHC(indexRank, null, null);
                rootsHC[indexSuit] = nodesHC[indexSuit, indexRank];
                lastsHC[indexSuit] = nodesHC[indexSuit, indexRank];
            }
            else if (indexRank > rootsHC[indexSuit].Value)
            {
                //Add head node (hugther value node).
                nodesHC[indexSuit, indexRank] = new NodeHC(indexRank, null, rootsHC[indexSuit]);
                rootsHC[indexSuit].PointPrevious = nodesHC[indexSuit, indexRank];//Link current head node with new head node.
                rootsHC[indexSuit] = nodesHC[indexSuit, indexRank];
            }
            else if (indexRank < lastsHC[indexSuit].Value)
            {
                //Add last node (smallest value node).
                nodesHC[indexSuit, indexRank] = new NodeHC(indexRank, lastsHC[indexSuit], null);
                lastsHC[indexSuit].PointNext = nodesHC[indexSuit, indexRank];
                lastsHC[indexSuit] = nodesHC[indexSuit, indexRank];
            }
            else
            {
                //Add medium node, search position.
                NodeHC nCurrent, nPrevious;
                // Middle cards with a value above 7 are sought from the head and the rest from the
                // tail, so the search starts at the end nearer to where the card belongs.
                if (c.Value > 7)
                {

                    nPrevious = rootsHC[indexSuit];
                    nCurrent = rootsHC[indexSuit];
                    // Steps down while the nodes outrank the new card. This leaves nPrevious on
                    // the last higher node and nCurrent on the first lower one, and the new node
                    // is linked between them.
                    while (nCurrent == null || nCurrent.Value > indexRank)
                    {
                        nPrevious = nCurrent;
                        nCurrent = nCurrent.PointNext;
                    }
                    //Creamos nuevo nodo.
                    nodesHC[indexSuit, indexRank] = new NodeHC(indexRank, nPrevious, nCurrent);
                    nCurrent.PointPrevious = nodesHC[indexSuit, indexRank];
                    nPrevious.PointNext = nodesHC[indexSuit, indexRank];

                    if (nCurrent == null)
                    {
                        //New node it is the last.
                        lastsHC[indexSuit] = nodesHC[indexSuit, indexRank];
                    }
                }
                else
                {
                    nCurrent = lastsHC[indexSuit];
                    nPrevious = lastsHC[indexSuit];
                    // Mirror of the head-side search: it steps up while the nodes rank below the
                    // new card. nCurrent ends on the first higher node, which becomes the new
                    // node's previous link, and nPrevious on the last lower one, which becomes its
                    // next link.
                    while (nCurrent == null || nCurrent.Value < indexRank)
                    {
                        nPrevious = nCurrent;
                        nCurrent = nCurrent.PointPrevious;
                    }

                    nodesHC[indexSuit, indexRank] = new NodeHC(indexRank, nCurrent, nPrevious);
                    nCurrent.PointNext = nodesHC[indexSuit, indexRank];
                    nPrevious.PointPrevious = nodesHC[indexSuit, indexRank];

                    if (nCurrent == null)
                    {
                        //New node it is the first.
                        rootsHC[indexSuit] = nodesHC[indexSuit, indexRank];
                    }
                }
            }
        }

        /// <summary>
        /// The suit must hold at least one card, because its head is dereferenced first. The head
        /// and tail cases move the end pointer inward and cut the old end's link, and a lone card
        /// empties the suit.
        /// </summary>
        public void remove(Card c)
        {
            int indexSuit = (int)c.Suit;
            int indexRank = c.Value - 2;

            if (rootsHC[indexSuit].Value == indexRank)
            {
                //is first node
                if (rootsHC[indexSuit].PointNext != null)
                {
                    //New first node in suit
                    rootsHC[indexSuit] = rootsHC[indexSuit].PointNext;
                    rootsHC[indexSuit].PointPrevious = null;
                    nodesHC[indexSuit, indexRank] = null;
                }
                else
                {
                    //Clean suit.
                    rootsHC[indexSuit] = null;
                    lastsHC[indexSuit] = null;
                }
            }
            else if (lastsHC[indexSuit].Value == indexRank)
            {
                //Is last node
                if (lastsHC[indexSuit].PointPrevious != null)
                {
                    //Delete last node and update reference
                    lastsHC[indexSuit] = lastsHC[indexSuit].PointPrevious;
                    lastsHC[indexSuit].PointNext = null;
                    nodesHC[indexSuit, indexRank] = null;
                }
                else
                {
                    lastsHC[indexSuit] = null;
                }
            }
            else
            {
                //Delete in any part
                nodesHC[indexSuit, indexRank].PointPrevious.PointNext = nodesHC[indexSuit, nodesHC[indexSuit, indexRank].PointNext.Value];
                nodesHC[indexSuit, indexRank].PointNext.PointPrevious = nodesHC[indexSuit, nodesHC[indexSuit, indexRank].PointPrevious.Value];
            }
            // Clearing the slot in every branch keeps nodesHC in step with the lists.
            nodesHC[indexSuit, indexRank] = null;
        }

        /// <summary>
        /// Turns the head's rank index back into a card value by adding 2; the suit must not be
        /// empty.
        /// </summary>
        public Card getHighCard(Suit s)
        {
            Card result = new Card(s, rootsHC[(int)s].Value + 2);
            return result;
        }

        public Card getLowCard(Suit s)
        {
            Card result = new Card(s, lastsHC[(int)s].Value + 2);
            return result;
        }

        /// <summary>
        /// Returns 15 for an empty suit, one above the ace's 14, and otherwise the lowest value
        /// held. getHighCardValue mirrors this with 1, one below the two, so callers can compare
        /// values without a null check.
        /// </summary>
        public int getLowCardValue(int s)
        {
            if (lastsHC[s] == null)
            {
                return 15;
            }
            return lastsHC[s].Value + 2;
        }

        public int getHighCardValue(int s)
        {
            if (rootsHC[s] == null)
            {
                return 1;
            }
            return rootsHC[s].Value + 2;
        }

        /// <summary>
        /// Follows n - 1 next links from the head, so with A, K and Q held, n = 3 yields the queen.
        /// n must lie between 1 and the suit's length.
        /// </summary>
        public Card getNHighCard(Suit s, int n)
        {
            int indexSuit = 0;
            NodeHC current = null;
            if (n == 1) return getHighCard(s);

            indexSuit = (int)s;
            current = rootsHC[indexSuit];
            for (int i = 1; i < n; i++)
            {
                current = current.PointNext;
            }

            return new Card(s, current.Value + 2);
        }

        /// <summary>
        /// Collects the n highest cards of the suit into a temporary Hand and returns whatever
        /// Hand.getCardsSuit reports for that suit.
        /// </summary>
        public int getNHighCardLikeInt(Suit s, int n)
        {
            Hand h = new Hand(false);
            for (int i = 1; i <= n; i++)
            {
                h.addCard(this.getNHighCard(s, i));
            }

            return h.getCardsSuit((int)s);
        }

        /// <summary>
        /// Walks each suit from head to tail and re-adds its cards to a fresh HandHC, so the copy
        /// shares no nodes with this hand. Because the cards arrive in descending order, every card
        /// after the first takes the tail branch of addCard and no middle search runs.
        /// </summary>
        public HandHC copyHandHC()
        {
            HandHC h = new HandHC();
            Card c = null;
            NodeHC nc = null; Suit s;
            for (int i = 0; i < 4; i++)
            {
                s = (Suit)i;
                // c is null on entry for every suit, so an empty suit skips the loop below.
                if (rootsHC[i] != null)
                {
                    c = new Card(s, rootsHC[i].Value + 2);
                    nc = rootsHC[i];
                }
                while (c != null)
                {
                    h.addCard(c);
                    if (nc.PointNext == null)
                    {
                        c = null;
                    }
                    else
                    {
                        nc = nc.PointNext;
                        c = new Card(s, nc.Value + 2);
                    }
                }
                c = null;
            }
            return h;
        }
    }
}
