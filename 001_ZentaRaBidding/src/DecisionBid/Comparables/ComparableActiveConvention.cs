/*
 * Checks whether a bidding convention, named by one stored string, is active in the shared
 * preferences singleton. The name comes from the constructor or from XML read by generate, which
 * also prints a console warning each time it runs.
 */
using System;
using System.Xml.Linq;
using ZentaRa.Bidding;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

namespace ZentaRa.Bidding.DecisionBid.Comparables {

	public class ComparableActiveConvention : ComparableAbstract, Comparable {
		string convention;

		public ComparableActiveConvention (string convention) : this() {
			this.convention = convention;
		}

		public ComparableActiveConvention() {}

		/// <summary>
		/// The bid knowledge is ignored, so the result depends only on the global preference state.
		/// </summary>
		public bool evaluate (BidKnowledge bidKnowledge) {
			return BidSystemPreferences.Instance.isActiveConvention(convention);
		}

		public Comparable generate (XElement xmlnode) {
			Console.WriteLine ("NO DEBERÍA ESTAR UTILIZANDO ESTE COMPARABLE! isActiveConvention debe sustituirse por isActivePreference!");
			// Element and Attribute return null when absent, so a node without parameters or
			// convention throws here.
			XElement parameters = xmlnode.Element ("parameters");
			convention = parameters.Attribute ("convention").Value;
			return this;
		}

		public override string ToString() {
		    string toString = "ActiveConvention " + convention;
			return toString;
		}

		/**
         * Any comparable calculating the value of any kind of implicit knowledge,
         * must not be known by the other players.
         */
		public override bool isVisibleForAll() {
			// Returning true marks this check as visible to all players.
			return true;
		}
	}
}
