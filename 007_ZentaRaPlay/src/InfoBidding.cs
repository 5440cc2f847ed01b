/*
 * Holds, as one shared instance, what the auction showed about each seat, so play code can query
 * it. setBidCards must run first. It records the opener as owner and splits the per-seat bid cards
 * into the opener, the opener's partner and the opponents. Among the opponents, the seats right
 * after and right before the opener are also kept as dummy and declarer. The query methods read
 * those objects; before setBidCards runs they are null, and HasSetBidCards reports whether the
 * split has happened.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Utilities;

namespace ZentaRa.Play
{
	public class InfoBidding
	{
		private bool hasSetBidCards;
		private Position owner;

		private static InfoBidding instance;
		private List<InfoPlayerBid> opponents;
		private InfoPlayerBid dummy;
		private InfoPlayerBid declarer;
		private InfoPlayerBid partner;
		private InfoPlayerBid me;

		private InfoBidding(){
			hasSetBidCards = false;
		}

		public static InfoBidding Instance {
			
			get {
				
				if (instance == null)
					instance = new InfoBidding();
				return instance;
			}
		}

		public void setBidCards(Dictionary<Position, List<BidCard>> allPlayCards, Position opener){
			opponents = new List<InfoPlayerBid>();
			owner = opener;
			Position dum = Utils.nextPlayer(opener);
			// The local name hides the declarer field, which is why the assignment below has to
			// use this.declarer.
			Position declarer = Utils.previousPlayer(opener);

			foreach (KeyValuePair<Position,List<BidCard>> pair in allPlayCards) {

				if (!Utils.isTeam(opener, pair.Key)) {
					
					opponents.Add(new InfoPlayerBid(pair.Key, pair.Value));

					// Dummy and declarer are new InfoPlayerBid instances, separate from the
					// entries added to opponents, though built from the same key and value.
					if (dum == pair.Key) {

						dummy = new InfoPlayerBid(pair.Key, pair.Value);

					}

					if (declarer == pair.Key) {
						
						this.declarer = new InfoPlayerBid(pair.Key, pair.Value);

					}
					
				} else {
					
					if (owner == pair.Key) { 

						me = new InfoPlayerBid(pair.Key, pair.Value);
						
					} else {
						
						partner = new InfoPlayerBid(pair.Key, pair.Value);
					}
				}
			}

			hasSetBidCards = true;
		}

		public bool HasSetBidCards{
			get{ 
				return hasSetBidCards;
			}
		}

		public Position Opener {
			get{ 
				return owner;

			}
		}

		public bool opponentsHaveBid(){
			
			foreach (InfoPlayerBid pb in opponents) {
				if (pb.hasBid ())
					return true;
			}

			return false;
		}

		public bool oppenentsHasBidSuit(Suit suit){
			
			foreach (InfoPlayerBid pb in opponents) {

				if (pb.hasBid (suit))
					return true;
			}

			return false;
		} 

		/// <summary>
		/// Tests every Suit enum value; when no opponent has bid, all of them are returned.
		/// </summary>
		public List<Suit> notSuitBiddedByOpponents(){

			List<Suit> lstSuit = new List<Suit> ();

			foreach (Suit s in Enum.GetValues(typeof(Suit))) {

				if (!oppenentsHasBidSuit (s))
					lstSuit.Add (s);
				 
			}

			return lstSuit;

		}

		public InfoPlayerBid openerInfoBid(){
			
			return me;

		}

		public InfoPlayerBid openerPartnerInfoBid(){
			return partner;
		}


		public InfoPlayerBid declarerInfoBid(){

			return declarer;

		}

		public bool partnerHasBid(){
			
			return partner.hasBid ();
		}

		public bool partnerHasBid(Suit s){
			
			return partner.hasBid (s);
		}

		public bool partnerHasBidMoreThanOne(){
			
			return partner.hasBidMoreThanOne ();
		}

		public bool dummyHasBid(){
			
			return dummy.hasBid ();
		}

		public int meNumCards(Suit s){
			
			return me.numCards (s);
		}

		public int openerNumCards(Suit s){
			return meNumCards (s);
		}

		public int openerPartnerNumCards(Suit s){
			return partnerNumCards(s);
		}

		public int partnerNumCards(Suit s){
			
			return partner.numCards (s);
		}

		public int dummyNumCards(Suit s){
			
			return dummy.numCards (s);
		}

		public int declarerNumCards(Suit s){
			return declarer.numCards (s);
		}

		/// <summary>
		/// The seat is matched against the opener's side first; any other position is looked up
		/// among the opponents and must be one of the keys given to setBidCards.
		/// </summary>
		public Range rangeCardsPosition(Suit s, Position askPosition){
			
			if (Utils.partner (askPosition) == owner)
				return partner.rangeCards (s);

			if (askPosition == owner)
				return me.rangeCards (s);
			
			return opponents.Find (x => x.Position == askPosition ).rangeCards (s);

		}



	}
}
