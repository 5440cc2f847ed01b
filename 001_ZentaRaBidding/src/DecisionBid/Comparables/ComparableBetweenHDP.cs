/*
 * Represents a bid condition that holds when a hand's HDP lies between two inclusive bounds, and
 * turns those bounds into deductions about the hand. The bounds come from the two-argument
 * constructor or from generate, which reads them from XML and returns the same instance. Every
 * deduce override works only from min and max and never reads the BidKnowledge itself; it only
 * passes it on to other deduce methods. Several overrides apply the min tests first and the max
 * tests second, so the max case wins when both hold.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
	public class ComparableBetweenHDP : ComparableAbstract, Comparable
	{
		/// <summary>
		/// These are inclusive HDP bounds; both stay 0 after the parameterless constructor until
		/// generate sets them.
		/// </summary>
		private int min, max;
		public ComparableBetweenHDP(int min, int max)
			: this()
		{
			this.min = min;
			this.max = max;
		}

		public ComparableBetweenHDP()
		{
			// Do nothing
		}

		/// <summary>
		/// Both ends are included: with bounds 12 and 14, an HDP of 14 passes and 15 fails.
		/// </summary>
		public bool evaluate(BidKnowledge bidKnowledge)
		{
			if (bidKnowledge.HDP >= this.min && bidKnowledge.HDP <= this.max)
			{
				return true;
			}
			return false;
		}

		public override Range deduceHonorPoints(BidKnowledge bk)
		{
			// Distribution points are at most 9, so the honor minimum is min - 9, never below 0;
			// the maximum equals max.
			return new Range(Math.Max(0, this.min - 9), this.max);
		}

		/// <summary>
		/// A maximum below 3 caps the pair's honor points at 40 minus max, so bounds 0 and 2 give 0
		/// to 38.
		/// </summary>
		public override Range deduceHonorPointsPair(BidKnowledge bk)
		{
			if (this.max < 3)
			{
				return new Range(Math.Max(0, this.min - 9), 40 - this.max);
			}
			else
			{
				return new Range(Math.Max(0, this.min - 9), 40);
			}
		}

		public override KnowStatus deduceIsVoid(BidKnowledge bk)
		{
			// A very high minimum or a maximum below 3 rules out a void.
			if (this.min > 33)
			{
				return KnowStatus.no;
			}
			if (this.max < 3)
			{
				return KnowStatus.no;
			}

			return KnowStatus.unknown;
		}

		/// <summary>
		/// A minimum above 36 or a maximum below 2 rules out a singleton.
		/// </summary>
		public override KnowStatus deduceIsSingleton(BidKnowledge bk)
		{
			if (this.min > 36)
			{
				return KnowStatus.no;
			}
			if (this.max < 2)
			{
				return KnowStatus.no;
			}

			return KnowStatus.unknown;
		}

		/// <summary>
		/// Distribution points can't exceed the HDP maximum: bounds 0 and 5 give 0 to 5, and any
		/// max of 9 or more gives 0 to 9.
		/// </summary>
		public override Range deduceDistributionPoints(BidKnowledge bk)
		{
			return new Range(0, Math.Min(9, this.max));
		}

		public override Range deduceTotalPoints(BidKnowledge bk)
		{
			return new Range(this.min, this.max);
		}

		/// <summary>
		/// The starting range is overwritten. Its Min becomes the distribution minimum, which is 0,
		/// and its Max becomes 14 plus the distribution maximum. Example: bounds 12 and 14 make
		/// this range 0 to 23, and pair honor points of 3 to 40 become 3 to 63 before limitRange(0,
		/// 40).
		/// </summary>
		public override Range deduceHdpPair(BidKnowledge bk)
		{
			Range hdp = new Range(0, 23);
			Range lengthPoints = this.deduceDistributionPoints(bk);
			Range honorPoints = this.deduceHonorPointsPair(bk);

			hdp.Min = lengthPoints.Min;
			hdp.Max = 23 - (9 - lengthPoints.Max);

			honorPoints.Min = honorPoints.Min + hdp.Min;
			honorPoints.Max = honorPoints.Max + hdp.Max;
			honorPoints.limitRange(0, 40);

			return honorPoints;
		}

		/// <summary>
		/// Edits the Range objects in place, first from min and then from max. With bounds 3 and 5
		/// only the max ≤ 9 branch runs, giving each suit 0 to 9. With a max of 0, each suit ends
		/// at 3 to 4.
		/// </summary>
		public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
		{
			Dictionary<Suit, Range> numSuits = new Dictionary<Suit, Range>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				numSuits.Add(s, new Range(0, 13));
			}

			// Asumes that min is a value from the first couple if's
			if (this.min == 37)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					numSuits[s].Min = 3;
					numSuits[s].Max = 4;
				}
			}
			else if (this.min == 36)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					numSuits[s].Min = 1;
					numSuits[s].Max = 4;
				}
			}
			else if (this.min > 33)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					numSuits[s].Min = 1;
					numSuits[s].Max = 6;
				}
			}

			// Assumes that max is a desicion value from previous couple of from this if
			if (this.max == 0)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					numSuits[s].Min = 3;
					numSuits[s].Max = 4;
				}
			}
			else if (this.max == 1)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					numSuits[s].Min = 2;
					numSuits[s].Max = 5;
				}
			}
			else if (this.max == 2)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					numSuits[s].Min = 1;
					numSuits[s].Max = 6;
				}
			}
			else if (this.max <= 9)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					numSuits[s].Max = this.max + 4;
				}
			}

			return numSuits;
		}

		/// <summary>
		/// Follows the Max edits of deduceNumSuitCards while Min stays 4. Bounds 3 and 7 give 4 to
		/// 11; bounds 37 and 37 give 4 to 4, because a max above 9 leaves the min result in place.
		/// </summary>
		public override Range deduceLongSuitNumCards(BidKnowledge bk)
		{
			Range longSuitms = new Range(4, 13);

			if (this.min == 37)
			{
				longSuitms.Max = 4;
			}
			else if (this.min == 36)
			{
				longSuitms.Max = 4;
			}
			else if (this.min > 33)
			{
				longSuitms.Max = 6;
			}

			// Assumes that max is a desicion value from previous couple of from this if
			if (this.max == 0)
			{
				longSuitms.Max = 4;
			}
			else if (this.max == 1)
			{
				longSuitms.Max = 5;
			}
			else if (this.max == 2)
			{
				longSuitms.Max = 6;
			}
			else if (this.max <= 9)
			{
				longSuitms.Max = this.max + 4;
			}

			return longSuitms;
		}

		/// <summary>
		/// Keeps each suit's minimum from deduceNumSuitCards and raises every maximum to 13.
		/// </summary>
		public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
		{
			Dictionary<Suit, Range> numSuits = new Dictionary<Suit, Range>();
			foreach (KeyValuePair<Suit, Range> entry in this.deduceNumSuitCards(bk))
			{
				numSuits.Add(entry.Key, new Range(entry.Value.Min, 13));
			}

			return numSuits;
		}

		/// <summary>
		/// The maximum drops one ace for each 4-point band below 16, and the minimum rises at mins
		/// of 25, 29, 33 and 36. Bounds 25 and 30 give 1 to 4; bounds 0 and 10 give 0 to 2.
		/// </summary>
		public override Range deduceNumAces(BidKnowledge bk)
		{
			Range aces = new Range(0, 4);

			if (this.max < 4)
			{
				aces.Max = 0;
			}
			else if (this.max < 8)
			{
				aces.Max = 1;
			}
			else if (this.max < 12)
			{
				aces.Max = 2;
			}
			else if (this.max < 16)
			{
				aces.Max = 3;
			}

			if (this.min > 35)
			{
				aces.Min = 4;
			}
			else if (this.min > 32)
			{
				aces.Min = 3;
			}
			else if (this.min > 28)
			{
				aces.Min = 2;
			}
			else if (this.min > 24)
			{
				aces.Min = 1;
			}

			return aces;
		}

		/// <summary>
		/// The maximum drops one king for each 3-point band below 12, and the minimum rises at mins
		/// of 29, 32, 35 and 37. Bounds 30 and 37 give 1 to 4.
		/// </summary>
		public override Range deduceNumKings(BidKnowledge bk)
		{
			Range kings = new Range(0, 4);

			if (this.max < 3)
			{
				kings.Max = 0;
			}
			else if (this.max < 6)
			{
				kings.Max = 1;
			}
			else if (this.max < 9)
			{
				kings.Max = 2;
			}
			else if (this.max < 12)
			{
				kings.Max = 3;
			}

			if (this.min > 36)
			{
				kings.Min = 4;
			}
			else if (this.min > 34)
			{
				kings.Min = 3;
			}
			else if (this.min > 31)
			{
				kings.Min = 2;
			}
			else if (this.min > 28)
			{
				kings.Min = 1;
			}

			return kings;
		}

		/// <summary>
		/// Both tests can pass. A minimum of 37 lists the rank 14 and rank 13 cards of each suit,
		/// eight cards in all; 36 lists only the four rank 14 cards; lower minimums give an empty
		/// list.
		/// </summary>
		public override List<Card> deduceHasCards(BidKnowledge bk)
		{
			List<Card> cards = new List<Card>();
			if (this.min > 35)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					cards.Add(new Card(s, 14));
				}
			}
			if (this.min > 36)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					cards.Add(new Card(s, 13));
				}
			}

			return cards;
		}

		/// <summary>
		/// At most one test matches: a max of 3, 2, 1 or 0 denies the rank 14, 13, 12 or 11 card of
		/// each suit, and any other max gives an empty list.
		/// </summary>
		public override List<Card> deduceNotHasCards(BidKnowledge bk)
		{
			List<Card> cards = new List<Card>();
			if (this.max == 3)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					cards.Add(new Card(s, 14));
				}
			}
			if (this.max == 2)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					cards.Add(new Card(s, 13));
				}
			}
			if (this.max == 1)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					cards.Add(new Card(s, 12));
				}
			}
			if (this.max == 0)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					cards.Add(new Card(s, 11));
				}
			}

			return cards;
		}

		public override Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
		{
			Dictionary<Suit, KnowStatus> hasStopper = new Dictionary<Suit, KnowStatus>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				hasStopper.Add(s, KnowStatus.unknown);
			}
			// The max 0 check runs last, so no overrides yes when both hold.
			if (this.min >= 34)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					hasStopper[s] = KnowStatus.yes;
				}
			}
			if (this.max == 0)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					hasStopper[s] = KnowStatus.no;
				}
			}
			return hasStopper;
		}

		/// <summary>
		/// Uses the same order as deduceStopperInSuit, so a max of 0 overrides the yes set by a min
		/// of 34 or more.
		/// </summary>
		public override Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
		{
			Dictionary<Suit, KnowStatus> hasControl = new Dictionary<Suit, KnowStatus>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				hasControl.Add(s, KnowStatus.unknown);
			}
			if (this.min >= 34)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					hasControl[s] = KnowStatus.yes;
				}
			}
			if (this.max == 0)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					hasControl[s] = KnowStatus.no;
				}
			}
			return hasControl;
		}

		/// <summary>
		/// Example: bounds 36 and 37 stay yes in every suit. Bounds 34 and 34 end as no, because
		/// deduceIsVoid returns no for a min above 33.
		/// </summary>
		public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
		{
			Dictionary<Suit, KnowStatus> hasFirstControl = new Dictionary<Suit, KnowStatus>();
			foreach (Suit s in Enum.GetValues(typeof(Suit)))
			{
				hasFirstControl.Add(s, KnowStatus.unknown);
			}
			if (this.min > 35)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					hasFirstControl[s] = KnowStatus.yes;
				}
			}
			// The max below 35 test and a ruled-out void deny a first control in every suit,
			// overriding yes.
			if (this.max < 35 && this.deduceIsVoid(bk) == KnowStatus.no)
			{
				foreach (Suit s in Enum.GetValues(typeof(Suit)))
				{
					hasFirstControl[s] = KnowStatus.no;
				}
			}
			return hasFirstControl;
		}

		/// <summary>
		/// Overwrites max and min on this instance from the attributes of the parameters child.
		/// int.Parse throws on non-numeric text, and a missing element or attribute fails when
		/// .Value is read.
		/// </summary>
		public Comparable generate(XElement xmlnode)
		{
			XElement parameter = xmlnode.Element("parameters");
			this.max = int.Parse(parameter.Attribute("max").Value);
			this.min = int.Parse(parameter.Attribute("min").Value);
			return this;
		}

		public override string ToString()
		{
			string msg = "BetweenHDP -> (" + this.min + "," + this.max + ")";
			return msg;
		}
	}
}
