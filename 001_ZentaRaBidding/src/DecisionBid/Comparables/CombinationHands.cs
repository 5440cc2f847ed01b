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
	/// Rule condition that matches a hand by its loose shape and infers bounds from it. A shape
	/// without its own case falls back to wide defaults.
	/// </summary>
	public class ComparableDistributionHand : ComparableAbstract, Comparable {

		HandDistribution dist;

		public ComparableDistributionHand(HandDistribution dist) : this() {
			this.dist = dist;
		}
		
		public ComparableDistributionHand() {

		}

		/// <summary>
		/// Matches only when the hand's loose shape equals the configured one exactly.
		/// </summary>
		public Boolean evaluate(BidKnowledge bidKnowledge) {

			if (bidKnowledge.DistributionHand == dist) {
				return true;
			}
			return false;
		}
	
		public override Range deduceHonorPoints(BidKnowledge bk) {
			

			switch (dist) {

				case HandDistribution.Balanced:
					return new Range(0, 37);
				case HandDistribution.Distrib4441:
					return new Range(0, 37);
				case HandDistribution.Distrib5332:
					return new Range(0, 32);
				case HandDistribution.Distrib5431:
					return new Range(0, 34);
				case HandDistribution.Distrib6421:
					return new Range(0, 34);
				default:
					return new Range(0, 37);

					
			}
		}

		/// <summary>
		/// Only the 4441 shape rules out a void. Every other shape stays INCONCLUSIVE rather than
		/// guessing.
		/// </summary>
		public override KnowStatus deduceIsVoid(BidKnowledge bk) {
			if (dist == HandDistribution.Distrib4441) {
				return KnowStatus.NO;
			}
			return KnowStatus.INCONCLUSIVE;
		}

		public override KnowStatus deduceIsSingleton(BidKnowledge bk) {
			if (dist == HandDistribution.Distrib4441) {
				return KnowStatus.NO;
			}
			return KnowStatus.INCONCLUSIVE;
		}

		public override Range deduceDistributionPoints(BidKnowledge bk) {
			switch (dist) {

				case HandDistribution.Balanced:
					return new Range(0, 9);
				case HandDistribution.Distrib4441:
					return new Range(0, 1);
				case HandDistribution.Distrib5332:
					return new Range(2, 9);
				case HandDistribution.Distrib5431:
					return new Range(2, 6);
				case HandDistribution.Distrib6421:
					return new Range(2, 3);
				// The fallback here uses the honor-point ceiling of 37, while the detailed class
				// falls back to 0..9.
				default:
					return new Range(0, 37);
			}
		}

		public override Range deduceHdpPair(BidKnowledge bk) { 
			Range hpRange = new Range(0, 23);
			Range dpRange = deduceDistributionPoints(bk);
			Range honorpRange = deduceHonorPointsPair(bk);

			hpRange.Min = dpRange.Min;
			// Worked example: a distribution-points range of 2..3 gives a per-hand range of 2..17,
			// since 23 - (9 - 3) = 17. The 9 here matches the top of the Balanced
			// distribution-points range.
			hpRange.Max = 23 - (9 - dpRange.Max);

			// The per-hand range is added onto the partnership honor-point range, so the result
			// counts both honor and distribution points for the pair.
			honorpRange.Min += hpRange.Min;
			honorpRange.Max += hpRange.Max;

			// Clamps the sum to 0..40, because adding two ranges can push the maximum past 40.
			honorpRange.limitRange(0, 40);

			return honorpRange;
			
		}


		public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
			Dictionary<Suit, Range> retDictionary = new Dictionary<Suit, Range>();

			switch (dist) {
				case HandDistribution.Balanced:

					// Every suit gets the same bounds. Enum.GetValues lists each Suit value once,
					// so Add never meets a duplicate key.
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 13));
					}

					return retDictionary;


				case HandDistribution.Distrib4441:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(2, 5));
					}

					return retDictionary;

				case HandDistribution.Distrib5332:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 13));
					}

					return retDictionary;

				case HandDistribution.Distrib5431:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 9));
					}

					return retDictionary;

				case HandDistribution.Distrib6421:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 5));
					}

					return retDictionary;


				default:
					// Callers must handle null for shapes without a case. deduceNumSuitCardsPair
					// does not handle it.
					return null;
			}

		}
		/// <summary>
		/// This is the length range of the longest suit. An unknown shape gives 0..13.
		/// </summary>
		public override Range deduceLongSuitNumCards(BidKnowledge bk) {
			switch (dist) {
				case HandDistribution.Balanced:
					return new Range(4, 13);
				case HandDistribution.Distrib4441:
					return new Range(4, 5);
				case HandDistribution.Distrib5332:
					return new Range(4, 13);
				case HandDistribution.Distrib5431:
					return new Range(4, 9);
				case HandDistribution.Distrib6421:
					return new Range(4, 5);
				default:
					return new Range(0, 13);
			}
		}

		/// <summary>
		/// Partner's holding is open, so only the lower bound of each suit length is kept and the
		/// upper bound becomes 13. This throws a NullReferenceException for any shape without a
		/// case in deduceNumSuitCards, because that method returns null for those shapes.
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

		public Comparable generate(XElement xmlnode) {
			
			var parameters = xmlnode.Element("parameters");
			// Throws a NullReferenceException if the "parameters" element or its "dist" attribute
			// is missing. The constructed instance is filled in and returned itself, so generate
			// overwrites any shape given to the constructor.
			dist = stringToDistributionHand(parameters.Attribute("dist").Value);
			return this;
		}
	}

	

	/// <summary>
	/// Rule condition that matches a hand by its detailed shape, including void and singleton
	/// variants. It gives tighter bounds than the loose-shape condition.
	/// </summary>
	public class ComparableDistributionHandPrecised : ComparableAbstract, Comparable {

		HandDistributionPrecised dist;

		public ComparableDistributionHandPrecised(HandDistributionPrecised dist) : this() {
			this.dist = dist;
		}

		public ComparableDistributionHandPrecised() {

		}

		/// <summary>
		/// Matches only when the hand's detailed shape equals the configured one exactly.
		/// </summary>
		public Boolean evaluate(BidKnowledge bidKnowledge) {

			if (bidKnowledge.HandDistributionPrecised == dist) {
				return true;
			}
			return false;
		}

		public override Range deduceHonorPoints(BidKnowledge bk) {


			switch (dist) {

				case HandDistributionPrecised.Balanced:
					return new Range(0, 37);
				case HandDistributionPrecised.Distrib4441:
					return new Range(0, 37);
				case HandDistributionPrecised.Distrib5332:
					return new Range(0, 35);
				case HandDistributionPrecised.Distrib5431:
					return new Range(0, 33);
				case HandDistributionPrecised.Distrib6421:
					return new Range(0, 31);
				case HandDistributionPrecised.Distrib7411:
					return new Range(0, 28);
				case HandDistributionPrecised.DistribVoid5431:
					return new Range(0, 34);
				case HandDistributionPrecised.DistribVoid6421:
					return new Range(0, 31);
				case HandDistributionPrecised.DistribVoid7411:
					return new Range(0, 28);
				case HandDistributionPrecised.DistribVoid5422:
					return new Range(0, 28);
				case HandDistributionPrecised.DistribSingl6331:
					return new Range(0, 34);
				case HandDistributionPrecised.DistribSingl7321:
					return new Range(0, 30);

				default:
					return new Range(0, 37);


			}
		}

		/// <summary>
		/// YES, NO or INCONCLUSIVE is decided per shape. Shapes not listed stay INCONCLUSIVE.
		/// </summary>
		public override KnowStatus deduceIsVoid(BidKnowledge bk) {

			switch (dist) {

				case HandDistributionPrecised.Balanced:
					return KnowStatus.INCONCLUSIVE;

				case HandDistributionPrecised.Distrib4441:
					return KnowStatus.NO;

				case HandDistributionPrecised.Distrib5332:
					return KnowStatus.NO;

				case HandDistributionPrecised.Distrib5431:
					return KnowStatus.NO;

				case HandDistributionPrecised.DistribVoid5431:
					return KnowStatus.NO;

				case HandDistributionPrecised.DistribSingl6331:
					return KnowStatus.NO;
				case HandDistributionPrecised.DistribSingl7321:
					return KnowStatus.YES;
				
				default:
					return KnowStatus.INCONCLUSIVE;
			}
		}

		/// <summary>
		/// Only DistribSingl6331 gives YES. Shapes not listed stay INCONCLUSIVE.
		/// </summary>
		public override KnowStatus deduceIsSingleton(BidKnowledge bk) {

			switch (dist) {	

				case HandDistributionPrecised.Balanced:
					return KnowStatus.INCONCLUSIVE;

				case HandDistributionPrecised.Distrib4441:
					return KnowStatus.NO;

				case HandDistributionPrecised.Distrib5332:
					return KnowStatus.NO;

				case HandDistributionPrecised.DistribSingl6331:
					return KnowStatus.YES;

				case HandDistributionPrecised.DistribSingl7321:
					return KnowStatus.NO;

				default:
					return KnowStatus.INCONCLUSIVE;
			}
		}

		public override Range deduceDistributionPoints(BidKnowledge bk) {
			switch (dist) {

				case HandDistributionPrecised.Balanced:
					return new Range(0, 9);
				case HandDistributionPrecised.Distrib4441:
					return new Range(0, 1);
				case HandDistributionPrecised.Distrib5332:
					return new Range(1, 1);
				case HandDistributionPrecised.Distrib5431:
					return new Range(2, 2);
				case HandDistributionPrecised.Distrib6421:
					return new Range(3, 3);
				case HandDistributionPrecised.Distrib7411:
					return new Range(4, 9);
				case HandDistributionPrecised.DistribVoid5431:
					return new Range(2, 2);
				case HandDistributionPrecised.DistribVoid6421:
					return new Range(3, 3);
				case HandDistributionPrecised.DistribVoid7411:
					return new Range(4, 4);
				case HandDistributionPrecised.DistribVoid5422:
					return new Range(4, 6);
				case HandDistributionPrecised.DistribSingl6331:
					return new Range(2, 2);
				case HandDistributionPrecised.DistribSingl7321:
					return new Range(3, 3);

				default:
					return new Range(0, 9);
			}
		}

		public override Range deduceHdpPair(BidKnowledge bk) {
			Range hpRange = new Range(0, 23);
			Range dpRange = deduceDistributionPoints(bk);
			Range honorpRange = deduceHonorPointsPair(bk);

			hpRange.Min = dpRange.Min;
			// Same formula as the loose-shape class. For DistribVoid7411 (dp 4..4), the per-hand
			// range is 4..18, since 23 - (9 - 4) = 18.
			hpRange.Max = 23 - (9 - dpRange.Max);

			// The partnership honor range is widened by this hand's range and then clamped to
			// 0..40 below.
			honorpRange.Min += hpRange.Min;
			honorpRange.Max += hpRange.Max;

			honorpRange.limitRange(0, 40);

			return honorpRange;

		}


		public override Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk) {
			Dictionary<Suit, Range> retDictionary = new Dictionary<Suit, Range>();

			switch (dist) {

				case HandDistributionPrecised.Balanced:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 13));
					}
					return retDictionary;

				case HandDistributionPrecised.Distrib4441:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(2, 4));
					}
					return retDictionary;

				case HandDistributionPrecised.Distrib5332:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(2, 5));
					}
					return retDictionary;

				case HandDistributionPrecised.Distrib5431:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(1, 6));
					}
					return retDictionary;

				case HandDistributionPrecised.Distrib6421:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 7));
					}
					return retDictionary;

				case HandDistributionPrecised.Distrib7411:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 13));
					}
					return retDictionary;

				case HandDistributionPrecised.DistribVoid5431:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(1, 5));
					}
					return retDictionary;

				case HandDistributionPrecised.DistribVoid6421:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 6));
					}
					return retDictionary;

				case HandDistributionPrecised.DistribVoid7411:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 8));
					}
					return retDictionary;

				case HandDistributionPrecised.DistribVoid5422:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 9));
					}
					return retDictionary;

				case HandDistributionPrecised.DistribSingl6331:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(1, 4));
					}
					return retDictionary;

				case HandDistributionPrecised.DistribSingl7321:
					foreach (Suit suit in Enum.GetValues(typeof(Suit))) {
						retDictionary.Add(suit, new Range(0, 5));
					}
					return retDictionary;



				default:
					// Returns null for unlisted shapes, unlike the Range methods, which fall back
					// to a wide range.
					return null;
			}

		}
		public override Range deduceLongSuitNumCards(BidKnowledge bk) {
			switch (dist) {

				case HandDistributionPrecised.Balanced:
					return new Range(4, 13);
				case HandDistributionPrecised.Distrib4441:
					return new Range(4, 4);
				case HandDistributionPrecised.Distrib5332:
					return new Range(5, 5);
				case HandDistributionPrecised.Distrib5431:
					return new Range(6, 6);
				case HandDistributionPrecised.Distrib6421:
					return new Range(7, 7);
				case HandDistributionPrecised.Distrib7411:
					return new Range(8, 13);
				case HandDistributionPrecised.DistribVoid5431:
					return new Range(5, 5);
				case HandDistributionPrecised.DistribVoid6421:
					return new Range(5, 6);
				case HandDistributionPrecised.DistribVoid7411:
					return new Range(6, 7);
				case HandDistributionPrecised.DistribVoid5422:
					return new Range(7, 9);
				case HandDistributionPrecised.DistribSingl6331:
					return new Range(4, 4);
				case HandDistributionPrecised.DistribSingl7321:
					return new Range(5, 5);
				
				default:
					return new Range(4, 13);

			}
		}

		/// <summary>
		/// Keeps each suit's minimum and opens the maximum to 13. This throws when
		/// deduceNumSuitCards returns null for an unlisted shape.
		/// </summary>
		public override Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk) {
			Dictionary<Suit, Range> retDictionary = new Dictionary<Suit, Range>();

			foreach (var kvp in deduceNumSuitCards(bk)) {
				retDictionary.Add(kvp.Key, new Range(kvp.Value.Min, 13));
			}

			return retDictionary;
		}

		/// <summary>
		/// Only DistribSingl7321 caps aces below four. Every other shape allows 0..4.
		/// </summary>
		public override Range deduceNumAces(BidKnowledge bk) {

			switch (dist) {

				case HandDistributionPrecised.DistribSingl7321:
					return new Range(0, 3);
				default:
					return new Range(0, 4);
			}
		}

		public override Range deduceNumKings(BidKnowledge bk) {

			switch (dist) {

				case HandDistributionPrecised.DistribSingl7321:
					return new Range(0, 3);
				default:
					return new Range(0, 4);
			}
		}

		public override String ToString() {
			String aux = "DistributionHandPrecised -> " + dist.ToString();
			return aux;
		}

		public Comparable generate(XElement xmlnode) {

			var parameters = xmlnode.Element("parameters");
			// Reads the "distPrec" attribute, not "dist". A missing element or attribute throws a
			// NullReferenceException. This instance is mutated and returned.
			dist = stringToDistributionHandPrecised(parameters.Attribute("distPrec").Value);
			return this;
		}
	}


}
