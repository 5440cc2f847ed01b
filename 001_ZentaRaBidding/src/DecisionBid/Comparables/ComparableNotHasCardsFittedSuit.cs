/*
 * Tests that the hand holds none of the listed ranks in the fitted suit, and turns that into
 * bounds. As in the positive form, ranks is null until the list constructor or generate sets it.
 * The deductions use only the rank list and FittedSuit, so excluded honours lower ceilings and
 * excluded cards shorten the fitted suit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Utilities;

namespace ZentaRa.Bidding.DecisionBid.Comparables
{
	public class ComparableNotHasCardsFittedSuit : ComparableAbstract, Comparable
	{
		private List<int> ranks;

		public ComparableNotHasCardsFittedSuit (List<int> ranks) : this()
		{
			this.ranks = ranks;
		}

		public ComparableNotHasCardsFittedSuit ()
		{
		}
		
		/// <summary>
		/// An NT fit passes outright. Otherwise any listed rank held in the fitted suit fails the
		/// test, and an empty list passes.
		/// </summary>
		public bool evaluate (BidKnowledge bidKnowledge)
		{
			if (bidKnowledge.FittedSuit == BidSuit.NT)
				return true;

			foreach (int rank in ranks) {
				if (bidKnowledge.Hand.Exists (x => x.Value == rank && x.Suit == Utils.bidSuitToSuit (bidKnowledge.FittedSuit)))
					return false;
			}
			return true;
		}
		
		public override Model.Range deduceHonorPoints (BidKnowledge bk)
		{
			Model.Range range = new Model.Range(0, 37);
			Model.Range hpts = new Model.Range (0, 40);

			hpts.Min = ranks.FindAll (rank => rank > 10).Select (rank => rank-10).Sum ();
			
			// For example, {14, 13} sums to 7, so the ceiling becomes 40 - 7 = 33. Math.Min keeps
			// it at 37 when fewer than 3 points are excluded.
			range.Max = Math.Min (37, 40 - hpts.Min);
			
			return range;
		}

		/*Deduce if is void*/
		public override KnowStatus deduceIsVoid (BidKnowledge bk)
		{
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (ranks.Count == 13)
					return KnowStatus.yes;
			}
			return KnowStatus.no;
		}
		
		public override Model.Range deduceDistributionPoints (BidKnowledge bk)
		{
			Model.Range distpts = new Model.Range (0, 9);
			
			// num is how many fitted-suit cards remain possible. Fewer than three raise the
			// minimum by the shortfall: 12 excluded ranks leave num = 1 and a minimum of 2.
			int num = 13-ranks.Count;
			
			if (num < 3)
				distpts.Min += 3-num;
			
			return distpts;
		}
		
		public override Model.Range deduceHdpPair (BidKnowledge bk)
		{
			Model.Range hdp = new Model.Range(0,23);
			Model.Range distpts = deduceDistributionPoints (bk);
			Model.Range hpts = deduceHonorPointsPair (bk);
			
			hdp.Min = distpts.Min;
			// This class never lowers distpts.Max, so hdp.Max is always 23 here before both ends
			// are added to the pair honour range.
			hdp.Max = 23-(9-distpts.Max);
			
			hpts.Min+=hdp.Min;
			hpts.Max+=hdp.Max;
			hpts.limitRange (0, 40);
			
			return hpts;
		}
		
		/*Deduce num cards for each suit*/
		public override Dictionary<Suit, Model.Range> deduceNumSuitCards (BidKnowledge bk)
		{
			Dictionary<Suit, Model.Range> res = new Dictionary<Suit, Model.Range> ();
			// Only the fitted suit narrows, to 13 minus the excluded count. Four excluded ranks
			// give (0, 9).
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (bk.FittedSuit == BidSuit.NT)
					res.Add (suit, new Model.Range (0, 13));
				else if (Utils.bidSuitToSuit (bk.FittedSuit) == suit)
					res.Add (suit,new Model.Range (0, 13-ranks.Count));
				else
					res.Add (suit,new Model.Range (0, 13));				
			}

			return res;
		}
		
		/*Deduce how many aces*/
		public override Model.Range deduceNumAces (BidKnowledge bk)
		{
			// Excluding the fitted suit's ace drops the possible ace count from four to three.
			if (ranks.Contains (14))
				return new Model.Range (0, 3);
			else
				return new Model.Range (0, 4);
		}
		
		/*Deduce how many kings*/		
		public override Model.Range deduceNumKings (BidKnowledge bk)
		{
			if (ranks.Contains (13))
				return new Model.Range (0, 3);
			else
				return new Model.Range (0, 4);
		}
		
		/*Deduce cards the ai does not have */
		public override List<Card> deduceNotHasCards (BidKnowledge bk)
		{
			List<Card> cards = new List<Card>();
			
			if (bk.FittedSuit == BidSuit.NT)
				return cards;
			
			Suit suit = Utils.bidSuitToSuit(bk.FittedSuit);
			// Each excluded rank becomes a fitted-suit card the hand is known not to hold.
			foreach (int rank in ranks) {
				cards.Add(new Card(suit, rank));
			}
			
			return cards;
		}
		

		/*Deduce Stoppers in a suit*/
		public override Dictionary<Suit, KnowStatus> deduceStopperInSuit (BidKnowledge bk)
		{
			Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus> ();
			
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (bk.FittedSuit != BidSuit.NT && bk.FittedSuit == Utils.SuitToBidSuit (suit)) {
					// The fitted suit moves off no, to unknown, only when ace, king, queen and
					// jack are all excluded.
					if (ranks.Contains (14)
					    && ranks.Contains (13) 
						&& ranks.Contains (12) 
						&& ranks.Contains (11))
						res.Add (suit, KnowStatus.unknown);
					else
						res.Add(suit,KnowStatus.no);
				}
				else{
						res.Add(suit,KnowStatus.no);
				}
			}
			
			return res;
		}
		
		/*Deduce Controls in a suit*/
		public override Dictionary<Suit, KnowStatus> deduceControlInSuit (BidKnowledge bk)
		{			
			Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus> ();
			
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (bk.FittedSuit != BidSuit.NT && bk.FittedSuit == Utils.SuitToBidSuit (suit)) {
					if (ranks.Count == 13 || ranks.Count == 12)
						res.Add(suit,KnowStatus.yes);
					else
						res.Add(suit,KnowStatus.no);
				}
				else{
						res.Add(suit,KnowStatus.no);
				}
			}
			return res;
		}
		
		/*Deduce if has the Ace in a suit*/
		public override Dictionary<Suit, KnowStatus> deduceFirstControlInSuit (BidKnowledge bk)
		{
			Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus> ();
			
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (bk.FittedSuit != BidSuit.NT && bk.FittedSuit == Utils.SuitToBidSuit (suit)) {
					if (ranks.Count == 13)
						res.Add(suit,KnowStatus.yes);
					else 
						res.Add(suit,KnowStatus.no);
				}
				else{
						res.Add(suit,KnowStatus.no);
				}
			}
			return res;
		}
		

		/// <summary>
		/// Replaces any constructor list and returns this same instance.
		/// </summary>
		public Comparable generate (XElement xmlnode)
		{
			XElement param = xmlnode.Element ("parameters");
			
			ranks = Utils.stringToRanks (param.Attribute ("cards").Value);
			
			return this;
		}
		
		public override string ToString ()
		{
			string res;
			res = "NotHasCardsFittedSuit -> " + ranks.ToString ();
			return res;
		}
	}
}
