/*
 * Keeps one KnowledgeAboutPlayer per Position and a fixed list of deduction objects, and runs
 * those deductions over every player. createKAP must be called for a position before getKAP,
 * ToString(active) or deduceKnowledge reach it. deduceKnowledge walks the deductions in the order
 * of deducesType. Each deduction either handles all players in one group call or falls back to one
 * call per player.
 */
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using System;
using System.Collections.Generic;

namespace ZentaRa.Bidding.DeduceEngine
{
    public class KAPManager
    {
        private Dictionary<Position, KnowledgeAboutPlayer> knowledgeAboutPlayers;
        private List<IDeduce> deduces;

        /// <summary>
        /// The order of this array is the order in which deduceKnowledge runs the deductions.
        /// </summary>
        private Type[] deducesType = new Type[]
        {
            typeof(DeduceHP),
            typeof(DeduceHPTeam),
            typeof(DeduceVoid),
            typeof(DeduceSingleton),
            typeof(DeduceDistributionPoints),
            typeof(DeduceHDP),
            typeof(DeduceHDPTeam),
            typeof(DeduceNumSuitCards),
            typeof(DeduceLongSuitNumCards),
            typeof(DeduceNumSuitCardsTeam),
            typeof(DeduceLongSuit),
            typeof(DeduceNumAces),
            typeof(DeduceNumKings),
            typeof(DeduceHasCards),
            typeof(DeduceNotHasCards),
            typeof(DeduceStoppers),
            typeof(DeduceControls),
            typeof(DeduceFirstControls),
            typeof(DeduceNumAcesBlackwood),
            typeof(DeduceNumKingsBlackwood),
            typeof(DeduceForcingGame),
            typeof(DeduceForcing),
        };

        public KAPManager()
        {
            knowledgeAboutPlayers = new Dictionary<Position, KnowledgeAboutPlayer>();
            deduces = new List<IDeduce>();

            foreach (Type type in deducesType)
            {
                // Activator.CreateInstance needs a public parameterless constructor, and a type
                // that does not implement IDeduce fails the cast with InvalidCastException.
                deduces.Add((IDeduce)Activator.CreateInstance(type));
            }
        }

        public void createKAP(Position p)
        {
            // Dictionary.Add throws ArgumentException if the position already has an entry.
            knowledgeAboutPlayers.Add(p, new KnowledgeAboutPlayer(p));
        }

        public KnowledgeAboutPlayer getKAP(Position p)
        {
            // Throws KeyNotFoundException for a position never passed to createKAP.
            return knowledgeAboutPlayers[p];
        }

        public void deduceKnowledge(BidKnowledge bk,Dictionary<Position, BidCard> lastBidCards,Position active)
        {
            foreach (IDeduce deduce in deduces)
            {
                // When deduceGroup returns false, the same deduction runs once for each player
                // instead. lastBidCards needs an entry for every created position, or its indexer
                // throws.
                if (!deduce.deduceGroup(bk, lastBidCards, knowledgeAboutPlayers, active))
                {
                    foreach (var kap in knowledgeAboutPlayers)
                    {
                        deduce.deduceIndividual(bk, lastBidCards[kap.Key], kap.Value, active);
                    }
                }
            }
        }

        public KnowledgeAboutPlayer getKAP(Position myPosition,RelativePosition other)
        {
            // A linear scan that returns the first player whose position relative to myPosition
            // equals other, or null when none matches.
            foreach (var kap in knowledgeAboutPlayers)
            {
                if (Utils.relativePosition(myPosition,kap.Key) == other)
                {
                    return kap.Value;
                }
            }
            return null;
        }

        override public string ToString()
        {
            string s = "\tKNOWLEDGE ABOUT PLAYERS\n";
            foreach (KnowledgeAboutPlayer kap in knowledgeAboutPlayers.Values)
            {
                s += kap.ToString();
            }
            return s;
        }

        public string ToString(Position active)
        {
            string s = "\tKNOWLEDGE ABOUT PARTNER\n";
            // The partner of active must have a created entry, or the indexer throws
            // KeyNotFoundException.
            s += knowledgeAboutPlayers[Utils.partner(active)].ToString();
            return s;
        }
    }
}
