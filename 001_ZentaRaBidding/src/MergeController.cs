/*
 * Merges a partner's bid-card information into one card by running a fixed list of merge steps in
 * order, all reached through one lazily created shared instance.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

namespace ZentaRa.Bidding
{
    public class MergeController
    {
        private MergeController()
        {
            merges = new List<Mergeable>();
            foreach (Type t in mergesType)
            {
                // The mergesType field initializer runs before this body, so the list is filled by
                // the time the loop reads it.
                merges.Add((Mergeable)Activator.CreateInstance(t));
            }
        }

        private List<Mergeable> merges;

        /// <summary>
        /// Each type needs a parameterless constructor and must be a Mergeable, or the first
        /// Instance access throws.
        /// </summary>
        Type[] mergesType = { typeof(MergeableHP), typeof(MergeableHPTeam), typeof(MergeableNumSuitCards), typeof(MergeableTotalPoints), typeof(MergeableHDPTeam) };

        public static MergeController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MergeController();
                }
                return instance;
            }
        }

        public void mergeCardAttributes(BidCard mergedCard, BidCard infoPartner, BidSuit fittedSuit)
        {
            // Steps run in mergesType order, and each one writes into mergedCard.
            foreach (Mergeable m in merges)
            {
                m.mergeCardAttributes(mergedCard, infoPartner, fittedSuit);
            }
        }

        private static MergeController instance = null;
    }
}
