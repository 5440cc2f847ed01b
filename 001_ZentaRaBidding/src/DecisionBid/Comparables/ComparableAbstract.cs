/*
 * Supplies the default, least-informative answers that bid conditions give about a hand:
 * full-width ranges, unknown statuses and empty card lists. Subclasses narrow these answers by
 * overriding the virtual deduce methods. deduceTotalPoints is the one method that builds on
 * others: it calls deduceDistributionPoints, deduceHonorPoints and deduceNumSuitCards through
 * virtual dispatch, so overriding any of them changes its result. The Blackwood methods and
 * isFiveAces read the shared BidSystemPreferences.Instance, so their answers follow whichever
 * settings are active when they are called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
	public abstract class ComparableAbstract
	{
		protected ComparableAbstract()
		{
			// Do nothing
		}

		public virtual Range deduceHonorPoints(BidKnowledge bk)
		{
			return new Range(0, 37);
		}

		public virtual Range deduceHonorPointsPair(BidKnowledge bk)
		{
			return new Range(0, 40);
		}

		public virtual KnowStatus deduceIsVoid(BidKnowledge bk)
		{
			return KnowStatus.unknown;
		}

		public virtual KnowStatus deduceIsSingleton(BidKnowledge bk)
		{
			return KnowStatus.unknown;
		}

		public virtual Range deduceDistributionPoints(BidKnowledge bk)
		{
			return new Range(0, 9);
		}

		/// <summary>
		/// Adds the distribution and honor point bounds, then adds length points. In a trump fit
		/// these count the fitted suit's cards beyond eight; in notrump they come from the first
		/// suit range when its minimum exceeds eight. The sum is passed through limitRange(0, 40).
		/// With the defaults here that sum is 0 to 46 before the length points are added.
		/// </summary>
		public virtual Range deduceTotalPoints(BidKnowledge bk)
		{
			// These fallback bounds stay in force in notrump when the first suit's minimum is
			// eight or less.
			int minLengthPoints = 0;
			int maxLengthPoints = 5;

			Range dp = new Range(this.deduceDistributionPoints(bk).Min + this.deduceHonorPoints(bk).Min,
				this.deduceDistributionPoints(bk).Max + this.deduceHonorPoints(bk).Max);

			if (bk.FittedSuit != BidSuit.NT)
			{
				// Example: a fitted suit known to hold 9 to 11 cards gives length points 1 to 3,
				// and the default 0 to 13 gives 0 to 5.
				Range noArdCards = this.deduceNumSuitCards(bk)[Utils.bidSuitToSuit(bk.FittedSuit)];
				minLengthPoints = System.Math.Max(0, noArdCards.Min - 8);
				maxLengthPoints = System.Math.Max(0, noArdCards.Max - 8);
			}
			else
			{
				// First() takes the first range that the dictionary's values yield.
				List<Range> lr = this.deduceNumSuitCards(bk).Values.ToList<Range>();

				if (lr.First().Min > 8)
				{
					// The maximum is capped at 5.
					minLengthPoints = System.Math.Max(0, lr.First().Min - 8);
					maxLengthPoints = System.Math.Min(5, lr.First().Max - 8);
				}
			}

			dp.Min += minLengthPoints;
			dp.Max += maxLengthPoints;
			dp.limitRange(0, 40);

			return dp;
		}

		public virtual Range deduceHdpPair(BidKnowledge bk)
		{
			return new Range(0, 40);
		}

		/// <summary>
		/// Each call builds a new dictionary holding a separate Range per suit, so a caller can
		/// edit the entries without touching another call's result.
		/// </summary>
		public virtual Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
		{
			Dictionary<Suit, Range> numSuits = new Dictionary<Suit, Range>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				numSuits.Add(s, new Range(0, 13));
			}

			return numSuits;
		}

		public virtual Range deduceLongSuitNumCards(BidKnowledge bk)
		{
			return new Range(4, 13);
		}

		public virtual Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
		{
			Dictionary<Suit, Range> numSuits = new Dictionary<Suit, Range>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				numSuits.Add(s, new Range(0, 13));
			}

			return numSuits;
		}

		public virtual BidSuitKnow deduceLongSuit(BidKnowledge bk)
		{
			return BidSuitKnow.S;
		}

		public virtual Range deduceNumAces(BidKnowledge bk)
		{
			return new Range(0, 4);
		}

		public virtual Range deduceNumKings(BidKnowledge bk)
		{
			return new Range(0, 4);
		}

		public virtual List<Card> deduceHasCards(BidKnowledge bk)
		{
			return new List<Card>();
		}

		public virtual List<Card> deduceNotHasCards(BidKnowledge bk)
		{
			return new List<Card>();
		}

		/// <summary>
		/// Maps every Suit value to unknown in a dictionary that is new on each call; the control
		/// methods below follow the same pattern.
		/// </summary>
		public virtual Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
		{
			Dictionary<Suit, KnowStatus> hasStopper = new Dictionary<Suit, KnowStatus>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				hasStopper.Add(s, KnowStatus.unknown);
			}

			return hasStopper;
		}

		public virtual Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
		{
			Dictionary<Suit, KnowStatus> hasControl = new Dictionary<Suit, KnowStatus>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				hasControl.Add(s, KnowStatus.unknown);
			}

			return hasControl;
		}

		public virtual Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
		{
			Dictionary<Suit, KnowStatus> hasFirstControl = new Dictionary<Suit, KnowStatus>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				hasFirstControl.Add(s, KnowStatus.unknown);
			}

			return hasFirstControl;
		}

		/// <summary>
		/// Offers every ace-count answer from 0 to 4, and adds 5 when FIVE_ACES or A_K_Q_J is
		/// active, the same test that isFiveAces makes.
		/// </summary>
		public virtual List<int> deduceAcesBlackwood(BidKnowledge bk)
		{
			List<int> values = new List<int>();
			for (int i = 0; i <= 4; i++)
			{
				values.Add(i);
			}

			if (BidSystemPreferences.Instance.isActivePreference(Preferences.CBlackwood, (int)Black.FIVE_ACES) ||
				BidSystemPreferences.Instance.isActivePreference(Preferences.CBlackwood, (int)Black.A_K_Q_J))
			{
				values.Add(5);
			}

			return values;
		}

		/// <summary>
		/// Offers king counts 0 to 3. It adds 4 when FIVE_KINGS is active, or when
		/// RKCB_NEW_LAST_RULE is active and the partner's last bid card exists and matches a
		/// level-5 diamond or heart bid.
		/// </summary>
		public virtual List<int> deduceKingsBlackwood(BidKnowledge bk)
		{
			List<int> values = new List<int>();
			for (int i = 0; i <= 3; i++)
			{
				values.Add(i);
			}

			if (BidSystemPreferences.Instance.isActivePreference(Preferences.CBlackwood, (int)Black.FIVE_KINGS))
			{
				values.Add(4);
			}
			else if (BidSystemPreferences.Instance.isActivePreference(Preferences.CBlackwood, (int)Black.RKCB_NEW_LAST_RULE) &&
				bk.LastBidCardPartner != null)
			{
				// Bids are compared by name with a level-5 bid card of that suit.
				if (bk.LastBidCardPartner.getName().Equals((new BidCard(BidSuit.D, 5)).getName()) ||
					bk.LastBidCardPartner.getName().Equals((new BidCard(BidSuit.H, 5)).getName()))
				{
					values.Add(4);
				}
			}

			return values;
		}

		public virtual bool isVisibleForAll()
		{
			return false;
		}

		/// <summary>
		/// Returns true under the same two Blackwood settings that make deduceAcesBlackwood offer a
		/// fifth value.
		/// </summary>
		public bool isFiveAces()
		{
			if (BidSystemPreferences.Instance.isActivePreference(Preferences.CBlackwood, (int)Black.FIVE_ACES) ||
				BidSystemPreferences.Instance.isActivePreference(Preferences.CBlackwood, (int)Black.A_K_Q_J))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
