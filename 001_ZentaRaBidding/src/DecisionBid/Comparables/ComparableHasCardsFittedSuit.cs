/*
 * Tests whether the hand holds every listed rank in the fitted suit, and turns that condition into
 * bounds on the hand. The rank list comes from the list constructor or from generate. Until one of
 * them runs, ranks is null and any member that reads it throws. evaluate checks bidKnowledge.Hand.
 * The deduce overrides use only the rank list and FittedSuit.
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
	public class ComparableHasCardsFittedSuit : ComparableAbstract, Comparable
	{
		private List<int> ranks;

		public ComparableHasCardsFittedSuit (List<int> ranks) : this()
		{
			this.ranks = ranks;
		}

		public ComparableHasCardsFittedSuit ()
		{
		}
		
		/// <summary>
		/// Each listed rank must match a hand card of that value in the fitted suit. One miss
		/// returns false, and an empty list returns true for any non-NT fit.
		/// </summary>
		public bool evaluate (BidKnowledge bidKnowledge)
		{
			if (bidKnowledge.FittedSuit == BidSuit.NT)
				return false;

			foreach (int rank in ranks) {
				if (!bidKnowledge.Hand.Exists (x => x.Value == rank && x.Suit == Utils.bidSuitToSuit (bidKnowledge.FittedSuit)))
					return false;
			}
			return true;
		}
		
		public override Model.Range deduceHonorPoints (BidKnowledge bk)
		{
			Model.Range range = new Model.Range(0,37);
			
			// Ranks above 10 score rank minus 10, so jack 1, queen 2, king 3 and ace 4. For
			// example, {14, 12, 5} gives a minimum of 4 + 2 = 6, and the maximum stays 37.
			range.Min = ranks.FindAll (rank => rank > 10).Select (rank => rank-10).Sum ();
		    
			
			return range;
		}
		
		public override Model.Range deduceHonorPointsPair (BidKnowledge bk)
		{
			Model.Range range = new Model.Range (ranks.FindAll (rank => rank > 10).Select (rank => rank-10).Sum (), 40);
			
			return range;
		}				
		
		public override Model.KnowStatus deduceIsVoid (BidKnowledge bk)
		{
			if (ranks.Count > 11)
				return KnowStatus.yes;
			return KnowStatus.no;
		}
		
		public override Model.KnowStatus deduceIsSingleton (BidKnowledge bk)
		{
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (ranks.Count > 12)
					return KnowStatus.yes;
			}
			return KnowStatus.no;
		}
		
		public override Model.Range deduceDistributionPoints (BidKnowledge bk)
		{
			Model.Range distpts = new Model.Range (0, 9);
			
			// Each listed card lowers the distribution ceiling by one, capped at three. Two ranks
			// give (0, 7), and three or more give (0, 6).
			if (ranks.Count > 2)
				distpts.Max -=3;
			else if (ranks.Count == 2)
				distpts.Max -=2;
			else if (ranks.Count == 1)
				distpts.Max -=1;
			
			if (deduceIsSingleton (bk) == KnowStatus.yes)
				distpts.Min +=2;
			
			if (deduceIsVoid (bk) == KnowStatus.yes)
				distpts.Min +=3;
				
			return distpts;
		}
		
		public override Model.Range deduceHdpPair (BidKnowledge bk)
		{
			Model.Range hdp = new Model.Range(0,23);
			Model.Range distpts = deduceDistributionPoints (bk);
			Model.Range hpts = deduceHonorPointsPair (bk);
			
			hdp.Min = distpts.Min;
			// The 23 ceiling shrinks by whatever distpts.Max lost from 9. With {14, 13, 2},
			// distpts is (0, 6) and hdp is (0, 20), so the pair honours (7, 40) become (7, 60)
			// before limitRange(0, 40).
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
			// The fitted suit holds at least the listed cards, and each other suit holds at most
			// the remainder of 13. Three ranks give (3, 13) and (0, 10).
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (bk.FittedSuit == BidSuit.NT)
					res.Add (suit, new Model.Range (0, 13));
				else if (Utils.bidSuitToSuit (bk.FittedSuit) == suit)
					res.Add (suit,new Model.Range (ranks.Count, 13));
				else
					res.Add (suit,new Model.Range (0, 13-ranks.Count));				
			}

			return res;
		}
		
		public override Model.Range deduceLongSuitNumCards (BidKnowledge bk)
		{
			Model.Range range = new Model.Range (4, 13);
			int bonus = 0;

			if (ranks.Count > 4)
				range.limitRange (bonus, 13);
			
			return range;
		}
		
		public override Dictionary<Suit, Model.Range> deduceNumSuitCardsPair (BidKnowledge bk)
		{
			Dictionary<Suit, Model.Range> res = new Dictionary<Suit, Model.Range> ();
			// Unlike deduceNumSuitCards, the other suits keep (0, 13).
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (bk.FittedSuit == BidSuit.NT)
					res.Add (suit, new Model.Range (0, 13));
				else if (Utils.bidSuitToSuit (bk.FittedSuit) == suit)
					res.Add (suit,new Model.Range (ranks.Count, 13));
				else
					res.Add (suit,new Model.Range (0, 13));				
			}

			return res;
		}
		
		/*Deduce long suit*/
		public override BidSuitKnow deduceLongSuit (BidKnowledge bk)
		{
			// Enum.Parse maps the suit by name, so BidSuitKnow needs a member with the same name
			// or the call throws ArgumentException.
			if (bk.FittedSuit != BidSuit.NT)
				if (ranks.Count > 6)
				return (BidSuitKnow)Enum.Parse (typeof (BidSuitKnow), bk.FittedSuit.ToString ());
			
			return BidSuitKnow.unknown;
		}
		
		/*Deduce num Aces*/
		public override Model.Range deduceNumAces (BidKnowledge bk)
		{
			Model.Range range = new Model.Range(0,4);
			
			if (ranks.Contains (14))
				range.Min++;
			
			return range;
		}
		
		/*Deduce num Kings*/
		public override Model.Range deduceNumKings (BidKnowledge bk)
		{
			Model.Range range = new Model.Range(0,4);
			
			if (ranks.Contains (13))
				range.Min++;
			
			return range;
		}
		
		/*Deduce cards the ai has */
		public override List<Card> deduceHasCards (BidKnowledge bk)
		{
			List<Card> cards = new List<Card>();
			
			if (bk.FittedSuit == BidSuit.NT)
				return cards;
			
			Suit suit = Utils.bidSuitToSuit(bk.FittedSuit);
			// Each listed rank becomes a card of the fitted suit.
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
					// ranks.Count includes the honour itself, so a king needs one more listed
					// card, a queen two and a jack three. An ace stops the suit alone.
					if (ranks.Contains (14))
						res.Add(suit,KnowStatus.yes);
					else if (ranks.Contains(13) && ranks.Count > 1)
						res.Add(suit,KnowStatus.yes);
					else if (ranks.Contains(12) && ranks.Count > 2)
						res.Add(suit,KnowStatus.yes);
					else if (ranks.Contains(11) && ranks.Count > 3)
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
		
		/*Deduce Controls in a suit*/
		public override Dictionary<Suit, KnowStatus> deduceControlInSuit (BidKnowledge bk)
		{			
			Dictionary<Suit, KnowStatus> res = new Dictionary<Suit, KnowStatus> ();
			
			foreach (Suit suit in Enum.GetValues(typeof (Suit))) {
				if (bk.FittedSuit != BidSuit.NT && bk.FittedSuit == Utils.SuitToBidSuit (suit)) {
					// Control needs the ace, or the king with at least one other listed card.
					if (ranks.Contains (14))
						res.Add(suit,KnowStatus.yes);
					else if (ranks.Contains(13) && ranks.Count > 1)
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
					if (ranks.Contains (14))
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
		/// Overwrites any list given to the constructor and returns this same instance. A missing
		/// parameters element or cards attribute throws NullReferenceException.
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
			res = "HasCardsFittedSuit -> " + ranks.ToString ();
			return res;
		}
	}
}
