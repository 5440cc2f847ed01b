/*
 * Two bidding conditions each hold one hand-distribution category: they test whether the bid
 * knowledge reports exactly that category and, from it, supply fixed bounds the rest of the bidder
 * can use. These bounds cover honor points, distribution points, suit lengths, the long suit and
 * void or singleton status, and in the precised variant also aces and kings. Each object is built
 * either with a value or empty and then filled by generate from an XML node. The stored enum field
 * is the only state, and every deduce method is a switch over it. The pair methods build on
 * deduceDistributionPoints and deduceNumSuitCards of the same object, and on deduceHonorPointsPair
 * from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;
using static ZentaRa.Utilities.Utils;
using System.Xml.Linq;



namespace ZentaRa.Bidding.DecisionBid.Comparables {

	/// <summary>
	/// Condition on the coarse HandDistribution category; every answer below depends only on the
	/// dist field.
	/// </summary>
	public class ComparableDistributionHand : ComparableAbstract, Comparable {

		/// <summary>
		/// Set by the constructor or by generate; read by evaluate and all deduce methods.
		/// </summary>
		HandDistribution dist;

		public ComparableDistributionHand(HandDistribution dist) : this() {
			this.dist = dist;
		}
		
		public ComparableDistributionHand() {

		}

		/// <summary>
		/// Holds only when the knowledge carries exactly the stored category; no partial match
		/// between categories.
		/// </summary>
		public Boolean evaluate(BidKnowledge bidKnowledge) {

			if (bidKnowledge.DistributionHand == dist) {
				return true;
			}
			return false;
		}
	
		/// <summary>
		/// Only the upper bound varies by category, from 32 for unknown to 37; the lower bound is
		/// always 0.
		/// </summary>
		public override Range deduceHonorPoints(BidKnowledge bk) {
			

			switch (dist) {

				case HandDistribution.Balanced:
					return new Range(0, 37);
				case HandDistribution.Tricolor:
					return new Range(0, 37);
				case HandDistribution.unknown:
					return new Range(0, 32);
				case HandDistribution.Bicolor:
					return new Range(0, 34);
				case HandDistribution.Monocolor:
					return new Range(0, 34);
				default:
					return new Range(0, 37);

					
			}
		}

		/// <summary>
		/// Only Tricolor rules a void out; every other category leaves it open.
		/// </summary>
		public override KnowStatus deduceIsVoid(BidKnowledge bk) {
			if (dist == HandDistribution.Tricolor) {
				return KnowStatus.no;
			}
			return KnowStatus.unknown;
		}

		/// <summary>
		/// Same rule as deduceIsVoid: only Tricolor answers no.
		/// </summary>
		public override KnowStatus deduceIsSingleton(BidKnowledge bk) {
			if (dist == HandDistribution.Tricolor) {
				return KnowStatus.no;
			}
			return KnowStatus.unknown;
		}

		/// <summary>
		/// The default branch returns 0..37 rather than a 0..9 style range like the named cases.
		/// </summary>
		public override Range deduceDistributionPoints(BidKnowledge bk) {
			switch (dist) {

				case HandDistribution.Balanced:
					return new Range(0, 9);
				case HandDistribution.Tricolor:
					return new Range(0, 1);
				case HandDistribution.unknown:
					return new Range(2, 9);
				case HandDistribution.Bicolor:
					return new Range(2, 6);
				case HandDistribution.Monocolor:
					return new Range(2, 3);
				default:
					return new Range(0, 37);
			}
		}

		/// <summary>
		/// The shift is dp.Min at the low end and 14 + dp.Max at the high end (23 - (9 - max)).
		/// Example, Bicolor: dp is 2..6, so the shift is 2..20. It is added to the pair honor
		/// range, and the result is clamped to 0..40.
		/// </summary>
		public override Range deduceHdpPair(BidKnowledge bk) { 
			Range hpRange = new Range(0, 23);
			Range dpRange = deduceDistributionPoints(bk);
			Range honorpRange = deduceHonorPointsPair(bk);

			hpRange.Min = dpRange.Min;
			hpRange.Max = 23 - (9 - dpRange.Max);

			honorpRange.Min += hpRange.Min;
			honorpRange.Max += hpRange.Max;

			honorpRange.limitRange(0, 40);

			return honorpRange;
			
		}


		/// <summary>
		/// Every Suit value gets the same range, so the dictionary says nothing about which suit is
		/// long. For a value outside the listed cases it returns null, and a foreach over that null
		/// in deduceNumSuitCardsPair throws NullReferenceException.
		/// </summary>
		public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
			Dictionary<Suit, Range> retDictionary = new Dictionary<Suit, Range>();

			switch (dist) {
				case HandDistribution.Balanced:

					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 13));
					}

					return retDictionary;


				case HandDistribution.Tricolor:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(2, 5));
					}

					return retDictionary;

				case HandDistribution.unknown:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 13));
					}

					return retDictionary;

				case HandDistribution.Bicolor:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 9));
					}

					return retDictionary;

				case HandDistribution.Monocolor:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 5));
					}

					return retDictionary;


				default:
					return null;
			}

		}
		/// <summary>
		/// The lower bound is 4 for every named category, and the default widens it to 0..13.
		/// </summary>
		public override Range deduceLongSuitNumCards(BidKnowledge bk) {
			switch (dist) {
				case HandDistribution.Balanced:
					return new Range(4, 13);
				case HandDistribution.Tricolor:
					return new Range(4, 5);
				case HandDistribution.unknown:
					return new Range(4, 13);
				case HandDistribution.Bicolor:
					return new Range(4, 9);
				case HandDistribution.Monocolor:
					return new Range(4, 5);
				default:
					return new Range(0, 13);
			}
		}

		/// <summary>
		/// Keeps each suit's minimum from deduceNumSuitCards and opens the maximum to 13. Example,
		/// Tricolor: 2..5 becomes 2..13 for every suit.
		/// </summary>
		public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
			Dictionary<Suit, Range> retDictionary = new Dictionary<Suit, Range>();

			foreach (var kvp in deduceNumSuitCards(bk)) {
				retDictionary.Add(kvp.Key, new Range(kvp.Value.Min, 13));
			}

			return retDictionary;
		}

		public override String ToString() {
			String aux = "DistributionHand -> " + dist.ToString();
			return aux;
		}

		/// <summary>
		/// Reads the dist attribute of the child element parameters and overwrites the field on
		/// this same instance, which it returns. If the element or attribute is absent, the chained
		/// access throws NullReferenceException.
		/// </summary>
		public Comparable generate(XElement xmlnode) {
			
			var parameters = xmlnode.Element("parameters");
			dist = stringToDistributionHand(parameters.Attribute("dist").Value);
			return this;
		}
	}

	

	/// <summary>
	/// Condition on the finer HandDistributionPrecised category; same contract as
	/// ComparableDistributionHand but with narrower ranges and extra ace and king limits.
	/// </summary>
	public class ComparableDistributionHandPrecised : ComparableAbstract, Comparable {

		/// <summary>
		/// Only state; chosen by the constructor or by generate.
		/// </summary>
		HandDistributionPrecised dist;

		public ComparableDistributionHandPrecised(HandDistributionPrecised dist) : this() {
			this.dist = dist;
		}

		public ComparableDistributionHandPrecised() {

		}

		/// <summary>
		/// True only for an exact match of the precised category.
		/// </summary>
		public Boolean evaluate(BidKnowledge bidKnowledge) {

			if (bidKnowledge.HandDistributionPrecised == dist) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Upper bounds run from 28 (Bicolor_74, Monocolor_8, unknown) to 37 (Balanced_4,
		/// Tricolor_4); the lower bound is always 0.
		/// </summary>
		public override Range deduceHonorPoints(BidKnowledge bk) {


			switch (dist) {

				case HandDistributionPrecised.Balanced_4:
					return new Range(0, 37);
				case HandDistributionPrecised.Tricolor_4:
					return new Range(0, 37);
				case HandDistributionPrecised.Balanced_5:
					return new Range(0, 35);
				case HandDistributionPrecised.Bicolor_9:
					return new Range(0, 33);
				case HandDistributionPrecised.Bicolor_10:
					return new Range(0, 31);
				case HandDistributionPrecised.Bicolor_74:
					return new Range(0, 28);
				case HandDistributionPrecised.Tricolor_5:
					return new Range(0, 34);
				case HandDistributionPrecised.Bicolor_11:
					return new Range(0, 31);
				case HandDistributionPrecised.Monocolor_8:
					return new Range(0, 28);
				case HandDistributionPrecised.unknown:
					return new Range(0, 28);
				case HandDistributionPrecised.Monocolor_6:
					return new Range(0, 34);
				case HandDistributionPrecised.Monocolor_7:
					return new Range(0, 30);

				default:
					return new Range(0, 37);


			}
		}

		/// <summary>
		/// Answers no for Tricolor_4, Balanced_5, Bicolor_9, Tricolor_5 and Monocolor_6; all other
		/// values, listed or not, give unknown.
		/// </summary>
		public override KnowStatus deduceIsVoid(BidKnowledge bk) {

			switch (dist) {

				case HandDistributionPrecised.Balanced_4:
					return KnowStatus.unknown;

				case HandDistributionPrecised.Tricolor_4:
					return KnowStatus.no;

				case HandDistributionPrecised.Balanced_5:
					return KnowStatus.no;

				case HandDistributionPrecised.Bicolor_9:
					return KnowStatus.no;

				case HandDistributionPrecised.Tricolor_5:
					return KnowStatus.no;

				case HandDistributionPrecised.Monocolor_6:
					return KnowStatus.no;
				case HandDistributionPrecised.Monocolor_7:
					return KnowStatus.unknown;
				
				default:
					return KnowStatus.unknown;
			}
		}

		/// <summary>
		/// Monocolor_6 is the only category that asserts a singleton. Tricolor_4 and Balanced_5
		/// deny one, and the rest give unknown.
		/// </summary>
		public override KnowStatus deduceIsSingleton(BidKnowledge bk) {

			switch (dist) {	

				case HandDistributionPrecised.Balanced_4:
					return KnowStatus.unknown;

				case HandDistributionPrecised.Tricolor_4:
					return KnowStatus.no;

				case HandDistributionPrecised.Balanced_5:
					return KnowStatus.no;

				case HandDistributionPrecised.Monocolor_6:
					return KnowStatus.yes;

				case HandDistributionPrecised.Monocolor_7:
					return KnowStatus.unknown;

				default:
					return KnowStatus.unknown;
			}
		}

		/// <summary>
		/// Most cases pin distribution points to a single value, for example Bicolor_10 to exactly
		/// 3. Only Balanced_4 (0..9), Tricolor_4 (0..1), Bicolor_74 (4..9) and unknown (4..6) leave
		/// a spread.
		/// </summary>
		public override Range deduceDistributionPoints(BidKnowledge bk) {
			switch (dist) {

				case HandDistributionPrecised.Balanced_4:
					return new Range(0, 9);
				case HandDistributionPrecised.Tricolor_4:
					return new Range(0, 1);
				case HandDistributionPrecised.Balanced_5:
					return new Range(1, 1);
				case HandDistributionPrecised.Bicolor_9:
					return new Range(2, 2);
				case HandDistributionPrecised.Bicolor_10:
					return new Range(3, 3);
				case HandDistributionPrecised.Bicolor_74:
					return new Range(4, 9);
				case HandDistributionPrecised.Tricolor_5:
					return new Range(2, 2);
				case HandDistributionPrecised.Bicolor_11:
					return new Range(3, 3);
				case HandDistributionPrecised.Monocolor_8:
					return new Range(4, 4);
				case HandDistributionPrecised.unknown:
					return new Range(4, 6);
				case HandDistributionPrecised.Monocolor_6:
					return new Range(2, 2);
				case HandDistributionPrecised.Monocolor_7:
					return new Range(3, 3);

				default:
					return new Range(0, 9);
			}
		}

		/// <summary>
		/// Same arithmetic as in ComparableDistributionHand. Example, Balanced_5: dp is 1..1, so
		/// the shift is 1 to 23 - (9 - 1) = 15, which is added to the pair honor range and then
		/// clamped to 0..40.
		/// </summary>
		public override Range deduceHdpPair(BidKnowledge bk) {
			Range hpRange = new Range(0, 23);
			Range dpRange = deduceDistributionPoints(bk);
			Range honorpRange = deduceHonorPointsPair(bk);

			hpRange.Min = dpRange.Min;
			hpRange.Max = 23 - (9 - dpRange.Max);

			honorpRange.Min += hpRange.Min;
			honorpRange.Max += hpRange.Max;

			honorpRange.limitRange(0, 40);

			return honorpRange;

		}


		/// <summary>
		/// As in the coarse class, one range is applied to all suits alike. The default branch
		/// yields null, and a foreach over that null in deduceNumSuitCardsPair throws
		/// NullReferenceException.
		/// </summary>
		public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
			Dictionary<Suit, Range> retDictionary = new Dictionary<Suit, Range>();

			switch (dist) {

				case HandDistributionPrecised.Balanced_4:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 13));
					}
					return retDictionary;

				case HandDistributionPrecised.Tricolor_4:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(2, 4));
					}
					return retDictionary;

				case HandDistributionPrecised.Balanced_5:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(2, 5));
					}
					return retDictionary;

				case HandDistributionPrecised.Bicolor_9:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(1, 6));
					}
					return retDictionary;

				case HandDistributionPrecised.Bicolor_10:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 7));
					}
					return retDictionary;

				case HandDistributionPrecised.Bicolor_74:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 13));
					}
					return retDictionary;

				case HandDistributionPrecised.Tricolor_5:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(1, 5));
					}
					return retDictionary;

				case HandDistributionPrecised.Bicolor_11:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 6));
					}
					return retDictionary;

				case HandDistributionPrecised.Monocolor_8:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 8));
					}
					return retDictionary;

				case HandDistributionPrecised.unknown:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 9));
					}
					return retDictionary;

				case HandDistributionPrecised.Monocolor_6:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(1, 4));
					}
					return retDictionary;

				case HandDistributionPrecised.Monocolor_7:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 5));
					}
					return retDictionary;



				default:
					return null;
			}

		}
		/// <summary>
		/// Gives the length of the longest suit. Several cases fix it exactly, for example
		/// Bicolor_10 to 7 and Tricolor_5 to 5. Unlisted values fall back to 4..13.
		/// </summary>
		public override Range deduceLongSuitNumCards(BidKnowledge bk) {
			switch (dist) {

				case HandDistributionPrecised.Balanced_4:
					return new Range(4, 13);
				case HandDistributionPrecised.Tricolor_4:
					return new Range(4, 4);
				case HandDistributionPrecised.Balanced_5:
					return new Range(5, 5);
				case HandDistributionPrecised.Bicolor_9:
					return new Range(6, 6);
				case HandDistributionPrecised.Bicolor_10:
					return new Range(7, 7);
				case HandDistributionPrecised.Bicolor_74:
					return new Range(8, 13);
				case HandDistributionPrecised.Tricolor_5:
					return new Range(5, 5);
				case HandDistributionPrecised.Bicolor_11:
					return new Range(5, 6);
				case HandDistributionPrecised.Monocolor_8:
					return new Range(6, 7);
				case HandDistributionPrecised.unknown:
					return new Range(7, 9);
				case HandDistributionPrecised.Monocolor_6:
					return new Range(4, 4);
				case HandDistributionPrecised.Monocolor_7:
					return new Range(5, 5);
				
				default:
					return new Range(4, 13);

			}
		}

		/// <summary>
		/// Widens each per-suit maximum to 13 and keeps the minimum. Example, Balanced_5: 2..5
		/// becomes 2..13.
		/// </summary>
		public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
			Dictionary<Suit, Range> retDictionary = new Dictionary<Suit, Range>();

			foreach (var kvp in deduceNumSuitCards(bk)) {
				retDictionary.Add(kvp.Key, new Range(kvp.Value.Min, 13));
			}

			return retDictionary;
		}

		/// <summary>
		/// Monocolor_7 caps aces at 3; every other value allows the full 0..4.
		/// </summary>
		public override Range deduceNumAces(BidKnowledge bk) {

			switch (dist) {

				case HandDistributionPrecised.Monocolor_7:
					return new Range(0, 3);
				default:
					return new Range(0, 4);
			}
		}

		/// <summary>
		/// Mirrors deduceNumAces: only Monocolor_7 lowers the king cap to 3.
		/// </summary>
		public override Range deduceNumKings(BidKnowledge bk) {

			switch (dist) {

				case HandDistributionPrecised.Monocolor_7:
					return new Range(0, 3);
				default:
					return new Range(0, 4);
			}
		}

		public override String ToString() {
			String aux = "DistributionHandPrecised -> " + dist.ToString();
			return aux;
		}

		/// <summary>
		/// Like the coarse generate, but it reads the distPrec attribute and converts it with
		/// stringToDistributionHandPrecised. It mutates and returns this same instance.
		/// </summary>
		public Comparable generate(XElement xmlnode) {

			var parameters = xmlnode.Element("parameters");
			dist = stringToDistributionHandPrecised(parameters.Attribute("distPrec").Value);
			return this;
		}
	}


}
