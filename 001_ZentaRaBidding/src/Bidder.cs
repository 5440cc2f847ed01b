using System;
using System.Collections.Generic;
using System.Linq;
using ZentaRa.Model;
using ZentaRa.Bidding.ExtendedModel;
using BidClass = ZentaRa.Bidding.ExtendedModel.BidCard;
using ZentaRa.Utilities;
using ZentaRa.Bidding.DecisionBid;

namespace ZentaRa.Bidding {
	public class DeduceNumAces : IDeduce {

		public DeduceNumAces () {
		}

		public void deduceIndividual (BidKnowledge bk, BidClass infoPlayer, KnowledgeAboutPlayer kap, Position kapp) {
			kap.NumAces.Min = infoPlayer.NumAcesPromised.Min;
			kap.NumAces.Max = infoPlayer.NumAcesPromised.Max;

			kap.NumAces.limitRange (0, (4-bk.NumAces)); //4 -bk.NumAces = numero de ases que no tengo yo.
		}

		/// <summary>
		/// Deduces the group.
		/// For every other player, narrows the number of aces using the aces promised in the last bid cards
		/// and the aces that this player and the rest of the players can hold.
		/// </summary>
		/// <returns><c>true</c>, if group was deduced, <c>false</c> otherwise.</returns>
		/// <param name="lastBidCards">Last bidcards.</param>
		/// <param name="KAPs">K a ps.</param>
		public bool deduceGroup (BidKnowledge bk, Dictionary<Position, BidClass> lastBidCards, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {


			Dictionary<Position, Range> knownAcesInTeam = new Dictionary<Position, Range> ();

			foreach (var info in lastBidCards.Where(x => x.Key != bk.Position )) {
				// The map is rebuilt per target player because the target itself must be left out
				// of the sum.
				knownAcesInTeam.Clear ();

				foreach (var i in lastBidCards.Where(x => x.Key != bk.Position && x.Key != info.Key)) {
					// The range for each other player is the intersection of what their last bid
					// promised and what was already known, so earlier deductions are never
					// widened.
					knownAcesInTeam.Add ( i.Key, new Range (Math.Max (lastBidCards [i.Key].NumAcesPromised.Min, KAPs[i.Key].NumAces.Min),
						Math.Min (lastBidCards [i.Key].NumAcesPromised.Max, KAPs[i.Key].NumAces.Max)));
				}

				// Four aces exist: this player's own aces plus the most the others can hold bound
				// the minimum from below. Example: holding 1 ace while the other two hold at most
				// 1 each gives a minimum of 4 - (1 + 2) = 1.
				KAPs [info.Key].NumAces.Min = Math.Max (Math.Max (KAPs [info.Key].NumAces.Min, lastBidCards [info.Key].NumAcesPromised.Min), 
					4 - (bk.NumAces + knownAcesInTeam.Select (r => r.Value.Max).Sum ()));
				// Symmetrically, the fewest aces the others must hold caps the maximum. Example:
				// holding 1 ace while the others hold at least 1 and 0 gives a maximum of 4 - (1 +
				// 1) = 2.
				KAPs [info.Key].NumAces.Max = Math.Min (Math.Min (KAPs [info.Key].NumAces.Max, lastBidCards [info.Key].NumAcesPromised.Max), 
					4 - (bk.NumAces + knownAcesInTeam.Select (r => r.Value.Min).Sum ()));
			}

			// Returns false when any player's ace range no longer fits within 0 to 4.
			return !checkIncongruence (KAPs);
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			foreach (var kap in KAPs) {
				if (kap.Value.NumAces.checkIncongruence (4)) {
					return true;
				}
			}
			return false;
		}
	}

	public class DeduceNumKings : IDeduce {

		public DeduceNumKings () {
		}

		public void deduceIndividual (BidKnowledge bk, BidClass infoPlayer, KnowledgeAboutPlayer kap, Position kapp) {
			kap.NumKings.Min = infoPlayer.NumKingsPromised.Min;
			kap.NumKings.Max = infoPlayer.NumKingsPromised.Max;

			kap.NumKings.limitRange (0, (4-bk.NumKings)); //4 -bk.NumKings = numero de reyes que no tengo yo.
		}

		/// <summary>
		/// Deduces the group.
		/// For every other player, narrows the number of kings using the kings promised in the last bid cards
		/// and the kings that this player and the rest of the players can hold.
		/// </summary>
		/// <returns><c>true</c>, if group was deduced, <c>false</c> otherwise.</returns>
		/// <param name="lastBidCards">Last bidcards.</param>
		/// <param name="KAPs">K a ps.</param>
		public bool deduceGroup (BidKnowledge bk, Dictionary<Position, BidClass> lastBidCards, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {


			Dictionary<Position, Range> knownKingsInTeam = new Dictionary<Position, Range> ();

			foreach (var info in lastBidCards.Where(x => x.Key != bk.Position )) {
				knownKingsInTeam.Clear ();

				foreach (var i in lastBidCards.Where(x => x.Key != bk.Position && x.Key != info.Key)) {
					knownKingsInTeam.Add ( i.Key, new Range (Math.Max (lastBidCards [i.Key].NumKingsPromised.Min, KAPs[i.Key].NumKings.Min),
						Math.Min (lastBidCards [i.Key].NumKingsPromised.Max, KAPs[i.Key].NumKings.Max)));
				}

				// Same counting as for aces: the four kings are split between this player and the
				// others, and the other players' outer bounds limit the target's range.
				KAPs [info.Key].NumKings.Min = Math.Max (Math.Max (KAPs [info.Key].NumKings.Min, lastBidCards [info.Key].NumKingsPromised.Min), 
					4 - (bk.NumKings + knownKingsInTeam.Select (r => r.Value.Max).Sum ()));
				KAPs [info.Key].NumKings.Max = Math.Min (Math.Min (KAPs [info.Key].NumKings.Max, lastBidCards [info.Key].NumKingsPromised.Max), 
					4 - (bk.NumKings + knownKingsInTeam.Select (r => r.Value.Min).Sum ()));
			}

			// Returns false when any player's king range no longer fits within 0 to 4.
			return !checkIncongruence (KAPs);
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			foreach (var kap in KAPs) {
				if (kap.Value.NumKings.checkIncongruence (4)) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Deduces the knowledge about a player.
	/// Uses the information from HasCardsPromised and the last Bidcard to deduce.
	/// </summary>
	public class DeduceHasCards : IDeduce {

		public DeduceHasCards () {
		}

		public void deduceIndividual (BidKnowledge bk, BidClass infoPlayer, KnowledgeAboutPlayer kap, Position kapp) {
			// Only cards with a positive value are kept; the previous list is replaced, not
			// merged.
			kap.HasCards = infoPlayer.HasCardsPromised.FindAll(x => x.Value > 0);
		}

		public bool deduceGroup (BidKnowledge bk, Dictionary<Position, BidClass> lastBidCards, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {
			return false;
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			return false;
		}
	}

	public class DeduceNotHasCards : IDeduce {

		public DeduceNotHasCards () {
		}

		public void deduceIndividual (BidKnowledge bk, BidClass infoPlayer, KnowledgeAboutPlayer kap, Position kapp) { 
			// Replaces the previous list, keeping only cards with a positive value.
			kap.NotHasCards = infoPlayer.NotHasCardsPromised.FindAll(x => x.Value > 0);
		}

		public bool deduceGroup (BidKnowledge bk, Dictionary<Position, BidClass> lastBidCards, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {
			return false;
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			return false;
		}
	}

	/// <summary>
	/// Deduces the stoppers of a player.
	/// Stopper can be in two states UNNOWN or TRUE
	/// </summary>
	public class DeduceStoppers : IDeduce {

		public DeduceStoppers () {
		}

		public void deduceIndividual (BidKnowledge bk, ZentaRa.Bidding.ExtendedModel.BidCard lastBidCards, ZentaRa.Bidding.ExtendedModel.KnowledgeAboutPlayer kap, Position kapp) {
			// Only suits named in the bid are touched; other suits keep their earlier status.
			foreach (Suit suit in lastBidCards.StopperSuitPromised.Keys) {
				//Si lo que nos ha dicho es TRUE o UNKNOWN
				if (lastBidCards.StopperSuitPromised [suit] == KnowStatus.yes || lastBidCards.StopperSuitPromised [suit] == KnowStatus.unknown) {
					//Si el min del player es mayor o igual que 4 La stopperSuit del partner es SURE;
					if (lastBidCards.NumSuitCardsPromised [suit].Min >= 4) {
						// Four or more promised cards in the suit upgrade a TRUE or UNKNOWN
						// promise to SURE.
						kap.StopperSuit [suit] = KnowStatus.yes;
					} else {
						kap.StopperSuit [suit] = lastBidCards.StopperSuitPromised [suit];
					}
				} else { //No nos ha dicho nada o nos ha dicho que no
					kap.StopperSuit [suit] = lastBidCards.StopperSuitPromised [suit];
				}
			}
		}

		public bool deduceGroup (BidKnowledge bk, Dictionary<Position, ZentaRa.Bidding.ExtendedModel.BidCard> publicInfo, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {
			return false;
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			return false;
		}
	}

	/// <summary>
	/// Deduces the controls of a player.
	/// </summary>
	public class DeduceControls : IDeduce {

		public DeduceControls () {
		}

		public void deduceIndividual (BidKnowledge bk, ZentaRa.Bidding.ExtendedModel.BidCard infoPlayer, ZentaRa.Bidding.ExtendedModel.KnowledgeAboutPlayer kap, Position kapp) {
			foreach (Suit suit in infoPlayer.ControlSuitPromised.Keys) {
				kap.ControlSuit[suit] = infoPlayer.ControlSuitPromised[suit];
			}
		}

		public bool deduceGroup (BidKnowledge bk, Dictionary<Position, ZentaRa.Bidding.ExtendedModel.BidCard> lastBidCards, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {
			return false;
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			return false;
		}
	}

	/// <summary>
	/// Deduces the first controls of a player.
	/// </summary>
	public class DeduceFirstControls : IDeduce {

		public DeduceFirstControls () {
		}

		public void deduceIndividual (BidKnowledge bk, ZentaRa.Bidding.ExtendedModel.BidCard infoPlayer, ZentaRa.Bidding.ExtendedModel.KnowledgeAboutPlayer kap, Position kapp) {
			foreach (Suit suit in infoPlayer.FirstControlSuitPromised.Keys) {
				kap.FirstControlSuit[suit] = infoPlayer.FirstControlSuitPromised[suit];
			}
		}

		public bool deduceGroup (BidKnowledge bk,Dictionary<Position, ZentaRa.Bidding.ExtendedModel.BidCard> lastBidCards, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {
			return false;
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			return false;
		}
	}

	public class DeduceNumAcesBlackwood : IDeduce {


		public DeduceNumAcesBlackwood () {
		}

		//No deducimos individual porque no siempre significa las mismas aces.
		public void deduceIndividual (BidKnowledge bk, BidClass infoPlayer, KnowledgeAboutPlayer kap, Position kapp) {
		}

		public bool deduceGroup (BidKnowledge bk,Dictionary<Position, BidClass> lastBidCards, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {
			int minAces, maxAces;
			// Partnership membership decides whose fitted suit counts as trump for this reply.
			BidSuit blackSuit = Utils.isTeam (active, bk.Position) ? bk.FittedSuit : bk.FittedSuitOponent;

			foreach (var info in lastBidCards.Where(x => x.Key != bk.Position )) {
				
				// Keeps only the answer counts that both the bid and earlier knowledge allow, so
				// the list can only shrink.
				KAPs [info.Key].NumAcesBlackwood = info.Value.NumAcesBlackwood.Intersect (KAPs [info.Key].NumAcesBlackwood).ToList ();
				minAces = KAPs [info.Key].NumAces.Min;
				maxAces = KAPs[info.Key].NumAces.Max;

				//Si la pareja ha usado jacoby, suponemos que hay fit y por consecuencia los ases del palo trump no cuentan como ases (segun jacoby).
				if (BidSystemPreferences.Instance.isActivePreference(Preferences.CAcesAftX,1) || BidSystemPreferences.Instance.isActivePreference(Preferences.CAcesAftX,0)){
					// With these preferences a reply may count the trump king as an extra ace, so
					// one more is allowed unless ruled out below.
					maxAces++;
					// A player holding no kings cannot count a trump king, so the extra is
					// withdrawn.
					if(KAPs [info.Key].NumKings.Max == 0){
						maxAces--;
					}else if(blackSuit != BidSuit.NT && bk.Hand.Exists(x=> x.Value == 13 && x.Suit == Utils.bidSuitToSuit (blackSuit))){
						// If this player holds the trump king, the other player cannot count it.
						maxAces--;
					}else if (blackSuit != BidSuit.NT && KAPs [info.Key].HasCards.Exists(x=> x.Value == 13 && x.Suit == Utils.bidSuitToSuit (blackSuit))){
						// If the other player is known to hold the trump king, it must be counted,
						// raising the minimum.
						minAces++;
					}
					
				}

				//Eliminamos las posibilidades que no se ajustan a los discards
				KAPs [info.Key].NumAcesBlackwood = KAPs [info.Key].NumAcesBlackwood.FindAll (
					x => (x >= minAces) && (x <= maxAces));
			}

			// Always reports success; an empty list of possibilities is not treated as a conflict.
			return true;
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			return false;
		}
	}

	public class DeduceNumKingsBlackwood : IDeduce {


		public DeduceNumKingsBlackwood () {
		}

		//No deducimos individual porque no siempre significa las mismas kings.
		public void deduceIndividual (BidKnowledge bk, BidClass infoPlayer, KnowledgeAboutPlayer kap, Position kapp) {
		}

		public bool deduceGroup (BidKnowledge bk,Dictionary<Position, BidClass> lastBidCards, 
								 Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {
			int minKings, maxKings;
			ZentaRa.Bidding.ExtendedModel.BidCard lastBidCard = null;
			// Looks five bids back; with fewer than five bids played there is no earlier bid to
			// test.
			if (bk.AllPlayedBidCards.Count - 5 >= 0)
				lastBidCard = bk.AllPlayedBidCards.ElementAt (bk.AllPlayedBidCards.Count - 5);

			foreach (var info in lastBidCards.Where(x => x.Key != bk.Position )) {

				KAPs [info.Key].NumKingsBlackwood = info.Value.NumKingsBlackwood.Intersect (KAPs [info.Key].NumKingsBlackwood).ToList ();
				minKings = KAPs [info.Key].NumKings.Min;
				// Capped at 3 before any preference adjustment below.
				maxKings = Math.Min (KAPs [info.Key].NumKings.Max, 3); //Max número de kings = 3, nunca va a salir más.

				//Si la pareja ha usado jacoby, cuando un rey lleva puesto su atributo (por ejemplo: hasCards.Negative)
				//esto implica que Rey de pica tanto en 5C como en 5S tiene el mismo valor 1 (si no uno sería 1 y otro 2)
				if (BidSystemPreferences.Instance.isActivePreference(Preferences.CAcesAftX,2)){
					// Under this preference one more king is allowed in the reply.
					maxKings++;
				} else if(BidSystemPreferences.Instance.isActivePreference(Preferences.CAcesAftX,3) && lastBidCard != null){
					// Under this preference the extra king is allowed only when that earlier bid
					// was 5 of spades or 5 of clubs.
					if (lastBidCard.getName ().Equals ((new BidClass (BidSuit.S, 5)).getName ()) || 
						lastBidCard.getName ().Equals ((new BidClass (BidSuit.C, 5)).getName ())) {
						maxKings++;
					}
				}

				//Eliminamos las posibilidades que no se ajustan a los discards
				KAPs [info.Key].NumKingsBlackwood = KAPs [info.Key].NumKingsBlackwood.FindAll (
					x => (x >= minKings) && (x <= maxKings));
			}

			// Always reports success, even when no possibility remains.
			return true;
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			return false;
		}
	}

	/// <summary>
	/// Deduces the distribution points.
	/// He haves separate class (not incluided in DeduceSimpleAttributes) because is a oponent and a teamate can have diferent DistributionPoints
	/// (ex. 1D preempt, doubles 3h so oponents don't know the distribution of the oponents)
	/// </summary>
	public class DeduceDistributionPoints : IDeduce {
		public DeduceDistributionPoints () {
		}

		public void deduceIndividual (BidKnowledge bk, ZentaRa.Bidding.ExtendedModel.BidCard infoPlayer, ZentaRa.Bidding.ExtendedModel.KnowledgeAboutPlayer kap, Position kapp) {
			//Los distributionPoints no son iguales entre todos los players de la pareja.
			kap.DistributionPoints.Min = infoPlayer.DistributionPointsPromised.Min; 
			// Taken only from this player's own bid, with no group narrowing.
			kap.DistributionPoints.Max = infoPlayer.DistributionPointsPromised.Max;
		}

		public bool deduceGroup (BidKnowledge bk, Dictionary<Position, ZentaRa.Bidding.ExtendedModel.BidCard> lastBidCards,
			Dictionary<Position, KnowledgeAboutPlayer> KAPs, Position active) {
			return false;
		}

		public bool checkIncongruence (Dictionary<Position, KnowledgeAboutPlayer> KAPs) {
			return false;
		}
	}
}
