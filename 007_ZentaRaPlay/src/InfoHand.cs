/*
 * Keeps one shared view of a single player's hand and answers queries about it. setHand must be
 * called first: it stores the cards and builds one ExtendedSuit per Suit enum value, in enum
 * order, and every later search walks that list. Sequence searches ask each ExtendedSuit for a
 * high honor sequence. Suit pickers narrow the longest suits through chained filters that remove
 * candidates from a list in place, until one is left or the first remaining one is taken. Point
 * and honor counts read the raw card list directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;

namespace ZentaRa.Play
{
	public class InfoHand
	{
		private static InfoHand instance;
		private Position p;
		private List<ExtendedSuit> suits;
		private List<Card> hand;
		
		private InfoHand(){}
		
		public static InfoHand Instance {
			get {
				
				if (instance == null)

					instance = new InfoHand();

				return instance;
			}
		}
		
		/// <summary>
		/// Each ExtendedSuit gets only the cards of its suit, so a void suit still has an entry
		/// with no cards, and lookups by suit elsewhere find one.
		/// </summary>
		public void setHand(Position p, List<Card> hand){

			this.p = p;
			this.hand = hand;

			suits = new List<ExtendedSuit> ();

			foreach (Suit s in Enum.GetValues(typeof(Suit))) {

				suits.Add ( new ExtendedSuit (s, hand.FindAll (x => x.Suit == s)));

			}

		}

		public bool findHighCardSequence (int minSequence, int minHeadCard, bool forceTopCard, out Card card){
			return findHighCardSequence (minSequence, minHeadCard, forceTopCard, suits, out card);
		}

		/// <summary>
		/// Suits are tried in list order and the first card found wins, so the order of esuits
		/// decides which suit is chosen.
		/// </summary>
		public bool findHighCardSequence (int minSequence, int minHeadCard, bool forceTopCard, List<ExtendedSuit> esuits, out Card card){
			
			Card c = null;
			card = null;

			foreach (ExtendedSuit esuit in esuits) {

				c = esuit.findHonorHighSequence (minSequence, minHeadCard, forceTopCard);

				// For a suit of four or more cards and a two-card sequence, a sequence headed by
				// the position-1 card is passed over for the next suit when the position-3 card is
				// more than 3 below it: a head of 13 with 9 at position 3 gives 9 < 10.
				if (esuit.numCards () > 3 && minSequence == 2) {
					if (c == esuit.getCardByPosition (1, false) && esuit.getCardByPosition(3,false).Value < c.Value - 3)
						continue;
				}
				
				if (c != null) {
					
					card = c;
					return true;
				}
			}

			return false;

		}

		public bool findAllHighCardSequencesHPNumCards (int minSequence, int minHeadCard, bool forceTopCard, out List<Card> cards){

			return findAllHighCardSequencesHPNumCards (minSequence, minHeadCard, forceTopCard, suits, out cards);

		}



		/// <summary>
		/// When only one suit yields a card, it is returned as found. When several do, the suits
		/// are reordered by sortHPNumCardsMayor and searched again, so the returned cards follow
		/// that order. The result holds at most one card per suit.
		/// </summary>
		public bool findAllHighCardSequencesHPNumCards (int minSequence, int minHeadCard, bool forceTopCard, List<ExtendedSuit> esuits, out List<Card> cards){
			
			Card c = null;
			cards = new List<Card>();
			List<Card> tempCards = new List<Card> ();
			
			foreach (ExtendedSuit esuit in esuits) {
				
				c = esuit.findHonorHighSequence (minSequence, minHeadCard, forceTopCard);
				
				if (c != null) {
					tempCards.Add(c);
				}
			}
			
			if (tempCards.Count != 0) {
				
				if (tempCards.Count > 1) {

					esuits = sortHPNumCardsMayor(esuits);
					c = null;
					cards = new List<Card>();
					tempCards = new List<Card> ();

					foreach (ExtendedSuit esuit in esuits) {
						
						c = esuit.findHonorHighSequence (minSequence, minHeadCard, forceTopCard);


						if (c != null) {
							tempCards.Add(c);
						}
					}

				}

				cards = tempCards;
				return true;
			}
			
			return false;
		}	
		public bool findAllHighCardSequences (int minSequence, int minHeadCard, bool forceTopCard, out List<Card> cards){
		
			return findAllHighCardSequences (minSequence, minHeadCard, forceTopCard, suits, out cards);
			
		}			
		
		/// <summary>
		/// Gathers the same cards as the method above but keeps them in the order of esuits.
		/// </summary>
		public bool findAllHighCardSequences (int minSequence, int minHeadCard, bool forceTopCard, List<ExtendedSuit> esuits, out List<Card> cards){
		
			Card c = null;
			cards = new List<Card>();
			List<Card> tempCards = new List<Card> ();
			
			foreach (ExtendedSuit esuit in esuits) {
				
				c = esuit.findHonorHighSequence (minSequence, minHeadCard, forceTopCard);
				
				if (c != null) {
					tempCards.Add(c);
				}
			}

			if (tempCards.Count != 0) {

				cards = tempCards;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Works on the single suit s. With notUnderAce set and a value-14 card in the suit, it
		/// returns null at once. Otherwise it tries a sequence, then the first non-null card among
		/// the positions in order: order {3,2} gives the position-3 card if present, else position
		/// 2.
		/// </summary>
		public Card getHighSequenceOrPosition (int minSequence, int minHeadCard, bool forceTopCard, int[] order, Suit s, bool notUnderAce = false){
		
			Card c = null;
			
			List<ExtendedSuit> esuits = suits.FindAll (x => x.Suit == s);
			
			if (!notUnderAce || !headedByAce (s)) {
				
				if (findHighCardSequence (minSequence,minHeadCard,forceTopCard, esuits, out c))
					return c;

				foreach(int o in order){
					
					c = esuits.First().getCardByPosition(o, false);
					
					if (c != null)
						return c;
					
				}
				
			} 
			
			return null;
		}
		
		public Card getByPosition (int order, Suit s){
		
			ExtendedSuit esuit = suits.Find (x => x.Suit == s);

			return esuit.getCardByPosition(order,false);
			
		}

		/// <summary>
		/// Returns the card at the first position in order that exists in the suit, or null when
		/// none does or order is empty.
		/// </summary>
		public Card getByOrder (int[] order, Suit s){
		
			ExtendedSuit esuit = suits.Find (x => x.Suit == s);
			
			Card c = null;

			foreach(int o in order){
				
				c = esuit.getCardByPosition(o, false);
				
				if (c != null)
					return c;
				
			}

			return null;
			
		}



		public Suit longestSuitLessHonorsMayor (){

			List<Suit> suitstofind = new List<Suit>();

			foreach (Suit s in Enum.GetValues(typeof(Suit))) 
				suitstofind.Add (s);

			return longestSuitLessHonorsMayor (suitstofind);

		}


		/// <summary>
		/// Ties in length go to the suits with the fewest honor cards; then filterByMayor keeps
		/// isMayor suits if there are any, and the first one left in enum order is returned. An
		/// empty suitstofind makes Max throw.
		/// </summary>
		public Suit longestSuitLessHonorsMayor(List<Suit> suitstofind){
			
			List<ExtendedSuit> esuits = longestSuits (suits.FindAll (x => suitstofind.Contains (x.Suit)));
			
			if (esuits.Count == 1)
				return esuits.First ().Suit;
			
			filterByLessHonors (esuits);
			
			if (esuits.Count == 1)
				return esuits.First ().Suit;
			
			filterByMayor (esuits);
			
			return esuits.First ().Suit;
			
		}

		public List<Suit> longestSuitsMajorHCHPMayor(){

			List<Suit> suitstofind = new List<Suit>();
			
			foreach (Suit s in Enum.GetValues(typeof(Suit))) 
				suitstofind.Add (s);
			
			return longestSuitsMajorHCHPMayor (suitstofind);

		}

		/// <summary>
		/// Builds a ranking by repeatedly taking the best remaining suit from
		/// longestSuitMajorHCHPMayor and removing it. The first entry is therefore the suit that
		/// method would pick from the full list.
		/// </summary>
		public List<Suit> longestSuitsMajorHCHPMayor(List<Suit> suitstofind){
		
			List<Suit> lsuits = new List<Suit> ( suitstofind);
			List<Suit> lsuitret = new List<Suit> ();

			Suit suit = 0;

			while (lsuits.Count != 0) {

				suit = longestSuitMajorHCHPMayor (lsuits);

				lsuitret.Add (suit);

				lsuits.Remove (suit);

			}

			return lsuitret;

		}

		public Suit longestSuitMajorHCHPMayor(){
			
			List<Suit> suitstofind = new List<Suit>();

			foreach (Suit s in Enum.GetValues(typeof(Suit))) 
				suitstofind.Add (s);

			return longestSuitMajorHCHPMayor (suitstofind);
		}
		
		/// <summary>
		/// The tie-break chain is length, then isMayor, then most honor cards, then most honor
		/// points, then enum order.
		/// </summary>
		public Suit longestSuitMajorHCHPMayor(List<Suit> suitstofind){
			
			List<ExtendedSuit> esuits = longestSuits (suits.FindAll (x => suitstofind.Contains (x.Suit)));
			
			if (esuits.Count == 1)
				return esuits.First ().Suit;

			filterByMayor (esuits);

			if (esuits.Count == 1)
				return esuits.First ().Suit;

			filterByHonors (esuits);
			
			if (esuits.Count == 1)
				return esuits.First ().Suit;
			
			filterByHonorPoints (esuits);
			
			return esuits.First ().Suit;
			
		}
		






		/// <summary>
		/// Sorts first by length, then stably by honor points. The result is ordered by honor
		/// points descending, with suits of equal points kept longest first.
		/// </summary>
		public List<ExtendedSuit> sortHPNumCardsMayor(List<ExtendedSuit> suitstosort){
		
			suitstosort = sortByNumCards (suitstosort);
			suitstosort = sortByHonorPoints (suitstosort);

			return suitstosort;
		}
		
		public List<Card> checkCardByValue(int value){
			
			return hand.FindAll (x => x.Value == value);
			
		}
		
		public bool hasCard(Card card){
			
			return hand.Contains (card);
			
		}

		public bool headedByAce (Suit suit){
			
			List<Card> aces = checkCardByValue(14);
			
			foreach (Card c in aces){
				
				if (c.Suit == suit)
					return true;  
				
			}
			
			return false;  		
				
		}

		public bool hasWinnerTrick(Suit suit){
		
			ExtendedSuit esuit = suits.Find (x => x.Suit == suit);

			return esuit.hasWinnerTrick ();
		}
		
		/// <summary>
		/// Only a strictly longer suit replaces the current pick, so the first of several equally
		/// long suits wins. If every listed suit is void or the list is empty, (Suit)0 is returned.
		/// </summary>
		public Suit longestSuit (List<Suit> suits){
			
			int lCards = 0;
			Suit lSuit = 0;
			
			foreach (Suit s in suits) {
				
				if (numCards(s) > lCards){
					
					lCards = numCards (s);
					lSuit = s;
					
					
				}
			}
			
			return lSuit;
			
			}

		private List<ExtendedSuit> longestSuits(List<ExtendedSuit> suitstofind){
		
			List<ExtendedSuit> longestSuits = new List<ExtendedSuit> ();
			
			int longValue = suitstofind.Max (x => x.numCards ());
			
			foreach (ExtendedSuit esuit in suitstofind.FindAll (x => x.numCards() == longValue)) {

				longestSuits.Add (esuit);
			}
			
			
			return longestSuits;
			
		}
		
		private void filterByHonors (List<ExtendedSuit> longestsuits){
		
			int numHonorsMax = longestsuits.Max(x=>x.numHonorCards());
			longestsuits.RemoveAll(x => x.numHonorCards() < numHonorsMax);
			
		}

		/// <summary>
		/// Each pass appends all suits of the current greatest length, keeping input order among
		/// them, then recomputes what is left with Except. Lengths 4,5,4,0 come out as 5,4,4,0.
		/// </summary>
		private List<ExtendedSuit> sortByNumCards(List<ExtendedSuit> suitstosort){

			List<ExtendedSuit> sorteSuits = new List<ExtendedSuit>();
			List<ExtendedSuit> suitstoselect = new List<ExtendedSuit> (suitstosort);
			List<ExtendedSuit> suitsficticious = new List<ExtendedSuit> (suitstosort);

			while (suitsficticious.Count != 0) {
			
				sorteSuits.AddRange (longestSuits (suitsficticious));
				suitsficticious = suitstoselect.Except (sorteSuits).ToList();

			}

			return sorteSuits;
		}

		private void filterByLessHonors (List<ExtendedSuit> longestsuits){
		
			int numHonorsMin = longestsuits.Min(x=>x.numHonorCards());
			longestsuits.RemoveAll(x => x.numHonorCards() > numHonorsMin);
			
		}
		
		private void filterByHonorPoints (List<ExtendedSuit> longestsuits){
		
			int numHPSuitMax = longestsuits.Max(x=>x.numHonorPoints());
			longestsuits.RemoveAll (x => x.numHonorPoints() < numHPSuitMax);
			
		}

		/// <summary>
		/// suitsficticious starts as the argument itself, so the first filterByHonorPoints call
		/// removes entries from the caller's list; later passes work on fresh lists from Except.
		/// </summary>
		private List<ExtendedSuit> sortByHonorPoints (List<ExtendedSuit> suitstosort){
		
			List<ExtendedSuit> sortedSuits = new List<ExtendedSuit>();
			List<ExtendedSuit> suitstoselect = new List<ExtendedSuit> (suitstosort);

			List<ExtendedSuit> suitsficticious = suitstosort;

			while (suitsficticious.Count != 0) {

				filterByHonorPoints(suitsficticious);

				sortedSuits.AddRange(suitsficticious);
				suitsficticious = suitstoselect.Except (sortedSuits).ToList();

			}

			return sortedSuits;
		}
		
		/// <summary>
		/// When no suit passes isMayor, the list is left unchanged rather than emptied.
		/// </summary>
		private void filterByMayor(List<ExtendedSuit> longestsuits){
			
			if (longestsuits.Exists (x => x.isMayor())) {
				
				List<ExtendedSuit> suits = new List<ExtendedSuit>();
				
				foreach(ExtendedSuit s in longestsuits){
					
					if (s.isMayor())
						suits.Add (s);

				}

				longestsuits.Clear ();
				longestsuits.AddRange (suits);
			}
		}
		
		public int numCards(Suit s){
			
			return suits.Find (x => x.Suit == s).numCards ();
			
		}
		
		/// <summary>
		/// Counts only cards above 10, each worth Value minus 10. Values 11 to 14 score 1 to 4, so
		/// a hand holding a 14 and a 13 scores 7.
		/// </summary>
		public int numHP(){
			
			int HP = 0;
			
			foreach (Card c in hand) {
				
				if (c.Value > 10)
					HP += c.Value - 10;
				
			}
			
			return HP;
			
		}
		
		public int numHPSuit(Suit suit){
			
			int HP = 0;
			
			foreach (Card c in hand) {
				
				if (c.Value > 10 && c.Suit == suit)
					HP += c.Value - 10;
				
			}
			
			return HP;
			
		}
		
		/// <summary>
		/// Unlike numHP, this also counts value 10: a suit holding 14, 12 and 10 gives 3.
		/// </summary>
		public int numHonCards(Suit suit){
			
			int hc = 0;
			
			foreach (Card c in hand) {
				
				if (c.Value >= 10 && c.Suit == suit)
					hc += 1;
				
			}
			
			return hc;
			
		}
		
	}
		

}
