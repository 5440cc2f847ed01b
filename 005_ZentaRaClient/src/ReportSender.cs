/*
 * Builds an HTML report of one bridge deal from the bidding, play, user and device data handed to
 * it. generateBody is the only public entry point. It appends fragments in a fixed order: header,
 * four-hand diagram, bidding sequence, contract and tricks, score, settings table and comment.
 * Every helper is static and keeps no state, and each returns a string that the caller
 * concatenates. The sequence helpers share the constant NUMCELLSSEQUENCE, which sets both how bids
 * are chunked and how the eight-cell row pair is indexed.
 */
using System;
using System.Collections.Generic;
using ZentaRa.Model;
using Newtonsoft.Json;
using ZentaRa.Bidding.ExtendedModel;
using Newtonsoft.Json.Converters;
using ZentaRa.Utilities;
using System.Linq;
using ZentaRa.Play;

namespace ZentaRa.Client
{
	public class ReportSender
	{
		/// <summary>
		/// Sections are chosen by game type and play state. Mini games skip the bidding sequence
		/// and use the mini contract line. Contract and tricks appear only when play is non-null,
		/// and the score appears only once play has ended. The bidding object b is dereferenced at
		/// once, so it must be non-null even when play is null.
		/// </summary>
		public static string generateBody(Deal d, User u, string version, string device, string os, GameType gameType, Play.Play play, Bidding.Bidding b, string comment) {
			string body = generateHeader (b.PBN, b.Dealer.ToString (), b.Vulnerability.ToString (), u,version, device, os, d);
			body += generateGameTable (b);
			if (gameType != GameType.Mini)
				body += generateSequence (b.Dealer, b.Active.BidKnowledge.AllPlayedBidCards, b);
			if (play != null) {
				if (gameType != GameType.Mini) {
					body += generateContract (play.Contract, play);
				} else {
					body += generateMiniContract (play.Contract, play);
				}
				body += generateTricksSequence (play.getDeclarer(), play.allPlayedTricks ());
				// Score text needs every trick to be played, because over- and undertricks are
				// derived from the final trick count.
				if (play.isPlayEnd())
					body += generateScore (play.numWinTricks (play.getDeclarer ()), play.getScore(), b, play);
			}
			body += generateSettings (u);
			body += generateComment (comment);
			return body;
		}
			
		/// <summary>
		/// Format items 0 to 9 map in order to nickname, user ID, version, device, OS, email, PBN,
		/// deal ID, dealer and vulnerability. The raw device identifier is replaced by a readable
		/// model name when convertAppleModel knows it.
		/// </summary>
		private static string generateHeader(string PBN, string dealer, string vulnerability, User u, string version, string device, string os, Deal d) {
			return String.Format ("<p><strong>Nickname:</strong> {0}<strong> IDUser:</strong> {1}</p>" +
				"<p><strong>Bundle Version:</strong> {2}<strong> Device:</strong> {3}<strong> OS:</strong> {4}</p>" +
				"<p><strong>Email:</strong> {5}" +
				"<p><strong>PBN:</strong>&nbsp;{6}</p><strong> DealID:</strong> {7}</p>" +
				"<p><strong>Dealer</strong>: {8} -&nbsp;<strong>Vulnerability</strong>:&nbsp;{9}</p>",
				u.getInfo().Nickname, u.getInfo().UserID,version, convertAppleModel(device), os, u.getInfo().Email, PBN, d.getId(), dealer, vulnerability);
			
		}
		/// <summary>
		/// Bids per table row, one per seat. generateTableSequence writes bid cells at 0..3 and
		/// rule cells at i plus this value into an eight-slot array, so changing it would break the
		/// array size and the eight-item template.
		/// </summary>
		private static int NUMCELLSSEQUENCE = 4;

		/// <summary>
		/// The args are ordered by their position in the grid, read left to right and top to
		/// bottom, not by seat. North's four suits come first, then rows that mix West's suit, a
		/// centre honor-point cell and East's suit, and finally South's four suits.
		/// </summary>
		private static string generateGameTable(Bidding.Bidding b) {
			string[] args = new string[20];
			args[0] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.N).Hand,
				Suit.S);
			args[1] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.N).Hand,
				Suit.H);
			args[2] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.N).Hand,
				Suit.D);
			args[3] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.N).Hand,
				Suit.C);

			args[4] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.W).Hand,
				Suit.S);
			// North's honor points go in the centre cell below North's hand. "{0:00}" pads to two
			// digits, so 7 prints as "07".
			args[5] = String.Format("{0:00}", b.Players.Find (x => x.Position == Position.N).BidKnowledge.OwnHonorPoints);
			args[6] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.E).Hand,
				Suit.S);

			args[7] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.W).Hand,
				Suit.H);
			// West's and East's points share one centre cell that spans two rows (slots 8 and 9).
			args[8] = String.Format("{0:00}", b.Players.Find (x => x.Position == Position.W).BidKnowledge.OwnHonorPoints);
			args[9] = String.Format("{0:00}", b.Players.Find (x => x.Position == Position.E).BidKnowledge.OwnHonorPoints);
			args[10] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.E).Hand,
				Suit.H);

			args[11] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.W).Hand,
				Suit.D);
			args[12] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.E).Hand,
				Suit.D);

			args[13] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.W).Hand,
				Suit.C);
			// South's points sit in the centre cell just above South's hand.
			args[14] = String.Format("{0:00}", b.Players.Find (x => x.Position == Position.S).BidKnowledge.OwnHonorPoints);
			args[15] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.E).Hand,
				Suit.C);

			args[16] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.S).Hand,
				Suit.S);
			args[17] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.S).Hand,
				Suit.H);
			args[18] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.S).Hand,
				Suit.D);
			args[19] = getCardsSuit (
				b.Players.Find (x => x.Position == Position.S).Hand,
				Suit.C);

			// Row six's centre cell has rowspan='2', so row seven has only two cells, West's and
			// East's diamonds. The template must keep exactly 20 placeholders to match args.
			string table = String.Format (
				"<table border='0' cellpadding='1' cellspacing='1' style='table-layout: fixed; width: 500px;'>" +
				"\t<tbody>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp; &nbsp;<span style='color:#0000FF;'>&spades;</span>&nbsp;{0}</td>" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp; &nbsp;<span style='color:#B22222;'>&hearts;</span> {1}</td>" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp; &nbsp;<span style='color:#FF8C00;'>&diams;</span> {2}</td>" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp; &nbsp;<span style='color:#808080;'>&clubs;</span> {3}</td>" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td style='text-align: right;'><span style='text-align: right;'>{4} <span style='color:#0000FF;'>&spades;</span> &nbsp; &nbsp;&nbsp;</span></td>" +
				"\t\t\t<td style='text-align: center;'><span style='text-align: center;'>{5}hp</span></td>" +
				"\t\t\t<td>&nbsp; &nbsp;<span style='color:#0000FF;'>&spades;</span> {6}</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td style='text-align: right;'>{7} &nbsp;<span style='color:#B22222;'>&hearts;</span> &nbsp; &nbsp;&nbsp;</td>" +
				"\t\t\t<td colspan='1' rowspan='2'><strong style='text-align: center;'>&nbsp; &nbsp; &nbsp;</strong><span style='text-align: center;'>{8}hp &nbsp; &nbsp; &nbsp; &nbsp; &nbsp; &nbsp; <b>&nbsp; &nbsp; &nbsp;</b></span><span style='text-align: center;'>{9}hp</span></td>" +
				"\t\t\t<td>&nbsp; &nbsp;<span style='color:#B22222;'>&hearts;</span> {10}</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td style='text-align: right;'>{11} <span style='color:#FF8C00;'>&diams;</span> &nbsp; &nbsp;&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp;<span style='color:#FF8C00;'>&diams;</span> {12}</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td style='text-align: right;'>&nbsp;{13}&nbsp;<span style='text-align: right;'><span style='color:#808080;'>&clubs;</span> &nbsp; &nbsp;&nbsp;</span></td>" +
				"\t\t\t<td style='text-align: center;'><span style='text-align: center;'>{14}hp</span></td>" +
				"\t\t\t<td>&nbsp; &nbsp;<span style='color:#808080;'>&clubs;</span> {15}</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp; &nbsp;<span style='color:#0000FF;'>&spades;</span> {16}</td>" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp; &nbsp;<span style='color:#B22222;'>&hearts;</span> {17}</td>" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp; &nbsp;<span style='color:#FF8C00;'>&diams;</span> {18}</td>" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t</tr>" +
				"\t\t<tr>\t\t\t" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t\t<td>&nbsp; &nbsp; &nbsp;<span style='color:#808080;'>&clubs;</span> {19}</td>" +
				"\t\t\t<td>&nbsp;</td>" +
				"\t\t</tr>" +
				"\t</tbody>" +
				"</table>" +
				"<p>&nbsp;</p>",
				args);
			return table;
		}

		/// <summary>
		/// Splits the bids into chunks of NUMCELLSSEQUENCE and renders each chunk as a two-row
		/// block. For example, 10 bids give chunks at i=0 (4 bids), i=4 (4 bids) and i=8, where
		/// 8+4&gt;10, so the tail is GetRange(8, 2).
		/// </summary>
		private static string generateSequence(Position dealer, List<BidCard> allPlayedCards, Bidding.Bidding b) {
			string table = "<table border='0' cellpadding='1' cellspacing='5' style='table-layout: fixed; width: 400px;'><tbody>";
			for (int i = 0; i < allPlayedCards.Count; i = i + NUMCELLSSEQUENCE) {
				if (i + NUMCELLSSEQUENCE > allPlayedCards.Count) {
					// In the short tail the rule list is cut to its own remaining count. GetRange
					// throws if logBiddingRules has fewer entries than the bids taken at index i.
					table += generateTableSequence(dealer, allPlayedCards.GetRange(i, allPlayedCards.Count - i), b.reportBidding.logBiddingRules.GetRange(i, b.reportBidding.logBiddingRules.Count-i));
				} else {
					table += generateTableSequence(dealer, allPlayedCards.GetRange(i, NUMCELLSSEQUENCE), b.reportBidding.logBiddingRules.GetRange(i, NUMCELLSSEQUENCE));
				}
			}

			table += "</tbody></table>";
			return table;
		}

		/// <summary>
		/// Fills the bid cells in the first row and each bid's rule label directly below it. Slots
		/// not filled by a short chunk stay null, and String.Format prints null as empty. For
		/// example, two bids fill slots 0, 1, 4 and 5 and leave six blank cells.
		/// </summary>
		private static string generateTableSequence(Position dealer, List<BidCard> biddings, List<string> idtables) {
			string[] names = new string[8];
			// Seat labels restart from the dealer in every chunk, so each block's first column is
			// always labelled with the dealer.
			Position currentP = dealer;
			for (int i = 0; i < biddings.Count; i++) {
				// colorSpanCard opens a coloured span that the following line closes after the bid
				// symbol.
				names [i] = currentP.ToString () + ":&nbsp;" + colorSpanCard(biddings.ElementAt (i)) + biddings.ElementAt (i).getNameSymbol();
				names[i] += "</span>";

				// Each rule label is followed by "<p>" to space it from the next block.
				names [i + NUMCELLSSEQUENCE] = idtables.ElementAt (i) + "<p>";
				currentP = Utils.nextPlayer(currentP);
			}

			return String.Format (
				"<tr>" +
				"\t\t\t<td>{0}</td>" +
				"\t\t\t<td>{1}</td>" +
				"\t\t\t<td>{2}</td>" +
				"\t\t\t<td>{3}</td>" +
				"\t\t</tr>" +
				"\t\t<tr>" +
				"\t\t\t<td>{4}</td>" +
				"\t\t\t<td>{5}</td>" +
				"\t\t\t<td>{6}</td>" +
				"\t\t\t<td>{7}</td>" +
				"\t\t</tr>", names);
		}

		/// <summary>
		/// Full contract line used for non-Mini games: the contract's text and the declarer seat.
		/// </summary>
		private static string generateContract (Contract c, Play.Play play) {
				return "<p><strong>Contract:</strong> " + c.ToString () + ". <strong>Declarer:</strong> " + play.getDeclarer ()+"</p>";
		}

		/// <summary>
		/// A contract value of 1 is reported as PARTIAL and any other value as GAME. The suit
		/// colour span wraps only the contract symbol.
		/// </summary>
		private static string generateMiniContract (Contract c, Play.Play play) {
			if (c.getValueContract () == 1) {
				//Mini partial
				return "<p><strong>Mini Contract:</strong> " +colorSpanCardSuit(c.getSuit())+ c.getNameSymbol() +"</span> PARTIAL"+ ". <strong>Declarer:</strong> " + play.getDeclarer ()+"</p>";
			} 
			//Mini game
			return "<p><strong>Mini Contract:</strong> " +colorSpanCardSuit(c.getSuit())+ c.getNameSymbol() +"</span> GAME"+ ". <strong>Declarer:</strong> " + play.getDeclarer ()+"</p>";
		}

		/// <summary>
		/// The heading names the opening leader as the seat after the declarer, via
		/// Utils.nextPlayer. Each trick is then listed in its own paragraph using Trick.ToString,
		/// in list order.
		/// </summary>
		private static string generateTricksSequence(Position declarer, List<Trick> tricks) {
			string table = "<strong>Tricks:</strong> (Opener --> " + Utils.nextPlayer (declarer) + ")";
			foreach (Trick t in tricks) {
				table += "<p>" + t.ToString () + "</p>";
			}
			return table;
		}

		/// <summary>
		/// The result is recomputed from b and play as tricks won minus contract level minus 6.
		/// Contract level 4 with 8 tricks gives -2 and prints "- 2". With 11 tricks it gives 1 and
		/// prints "+ 1". Exactly ten tricks gives 0 and prints "+ 0".
		/// </summary>
		private static string generateScore(int result, int score, Bidding.Bidding b, Play.Play play) {
			// In the negative branch the sign comes from the literal " - " and the number from
			// Math.Abs, so the shortfall prints without a doubled minus.
			if (play.numWinTricks (b.getDeclarer ()) - b.getContract ().getValueContract () - 6 < 0)
				return String.Format ("<p><strong>Declarer:</strong> " + b.getDeclarer () + "; <strong>Contract:</strong> " + b.getContract().ToString() + " - " + (Math.Abs(play.numWinTricks (b.getDeclarer ()) - b.getContract ().getValueContract () - 6))+"; <strong>Score:</strong> "+play.getScore() +"</p>");
			return String.Format ("<p><strong>Declarer:</strong> " + b.getDeclarer () + "; <strong>Contract:</strong> " + b.getContract().ToString() + " + " + (play.numWinTricks (b.getDeclarer ()) - b.getContract ().getValueContract () - 6)+"; <strong>Score:</strong> "+play.getScore() +"</p>");
		}

		/// <summary>
		/// One table row per entry of u.PrefDic, showing the enum name and its integer value, in
		/// dictionary enumeration order. An empty dictionary leaves only the header row.
		/// </summary>
		private static string generateSettings(User u) {
			string table = "<p><strong>Settings:</strong></p> <table border='5' style='width:100%' >" +
				"<tr>" +
				"<th>Preference</th>" +
				"<th>Option</th>" +
				"</tr>";

			Dictionary<Preferences, int> dicPref = u.PrefDic;
			foreach (KeyValuePair<Preferences, int> kvp in dicPref) {
				table += "<tr><td>" + kvp.Key.ToString () + "</td><td>" + kvp.Value.ToString () + "</td></tr>";
			}

			table += "</table>";
			return table;
		}

		/// <summary>
		/// The comment is passed as a format argument, so braces inside it are printed as they are
		/// and not parsed, and a null comment prints as empty.
		/// </summary>
		private static string generateComment(string comment) {
			return String.Format ("<p><strong>Comment:</strong></p>" +
				"<p><blockquote><em>{0}</em></blockquote></p>", comment);
		}

		/// <summary>
		/// Returns the symbols of one suit's cards. Only the first two cards are compared, so the
		/// output is high-to-low only if the hand list is already sorted in one direction. A void
		/// suit returns an empty string.
		/// </summary>
		private static string getCardsSuit(List<Card> cards, Suit s) {
			string line = string.Empty;
			List<Card> cardsSuit = cards.FindAll (x => x.Suit == s);

			//Inverto per discendente il valore
			if ((cardsSuit.Count > 1) && (cardsSuit[0].Value < cardsSuit[1].Value))
				cardsSuit.Reverse ();

			foreach (Card c in cardsSuit) {
				line += Utils.getSymbolValue (c.Value);
			}
			return line;
		}

		/// <summary>
		/// Maps a device identifier string to a display name. The table is rebuilt on every call.
		/// </summary>
		private static string convertAppleModel(string appleModel) {
			Dictionary<string, string> models=new Dictionary<string, string>();
			//iPhone
			models.Add("iPhone1,1", "iPhone");
			models.Add("iPhone1,2", "iPhone 3G");
			models.Add("iPhone2,1", "iPhone 3GS");
			models.Add("iPhone3,1", "iPhone 4 (GSM)");
			models.Add("iPhone3,3", "iPhone 4 (CDMA)");
			models.Add("iPhone4,1", "iPhone 4S");
			models.Add("iPhone5,1", "iPhone 5 (A1428)");
			models.Add("iPhone5,2", "iPhone 5 (A1429)");
			models.Add("iPhone5,3", "iPhone 5c (A1456/A1532)");
			models.Add("iPhone5,4", "iPhone 5c (A1507/A1516/A1529)");
			models.Add("iPhone6,1", "iPhone 5s (A1433/A1453)");
			models.Add("iPhone6,2", "iPhone 5s (A1457/A1518/A1530)");
			models.Add("iPhone7,1", "iPhone 6 Plus");
			models.Add("iPhone7,2", "iPhone 6");
			models.Add("iPhone8,1", "iPhone 6s");
			models.Add("iPhone8,2", "iPhone 6s Plus");
			//iPad
			models.Add("iPad1,1", "iPad");
			models.Add("iPad2,1", "iPad 2 (Wi-Fi)");
			models.Add("iPad2,2", "iPad 2 (GSM)");
			models.Add("iPad2,3", "iPad 2 (CDMA)");
			models.Add("iPad2,4", "iPad 2 (Wi-Fi, revised)");
			models.Add("iPad2,5", "iPad mini (Wi-Fi)");
			models.Add("iPad2,6", "iPad mini (A1454)");
			models.Add("iPad2,7", "iPad mini (A1455)");
			models.Add("iPad3,1", "iPad (3rd gen, Wi-Fi)");
			models.Add("iPad3,2", "iPad (3rd gen, Wi-Fi+LTE Verizon)");
			models.Add("iPad3,3", "iPad (3rd gen, Wi-Fi+LTE AT&T)");
			models.Add("iPad3,4", "iPad (4th gen, Wi-Fi)");
			models.Add("iPad3,5", "iPad (4th gen, A1459)");
			models.Add("iPad3,6", "iPad (4th gen, A1460)");
			models.Add("iPad4,1", "iPad Air (Wi-Fi)");
			models.Add("iPad4,2", "iPad Air (Wi-Fi+LTE)");
			models.Add("iPad4,3", "iPad Air (Rev)");
			models.Add("iPad4,4", "iPad mini 2 (Wi-Fi)");
			models.Add("iPad4,5", "iPad mini 2 (Wi-Fi+LTE)");
			models.Add("iPad4,6", "iPad mini 2 (Rev)");
			models.Add("iPad4,7", "iPad mini 3 (Wi-Fi)");
			models.Add("iPad4,8", "iPad mini 3 (A1600)");
			models.Add("iPad4,9", "iPad mini 3 (A1601)");
			models.Add("iPad5,1", "iPad mini 4 (Wi-Fi)");
			models.Add("iPad5,2", "iPad mini 4 (Wi-Fi+LTE)");
			models.Add("iPad5,3", "iPad Air 2 (Wi-Fi)");
			models.Add("iPad5,4", "iPad Air 2 (Wi-Fi+LTE)");
			models.Add("iPad6,7", "iPad Pro (WiFi)");
			models.Add("iPad6,8", "iPad Pro (Wi-Fi+LTE)");
			//iPod
			models.Add("iPod1,1", "iPod touch");
			models.Add("iPod2,1", "iPod touch (2nd gen)");
			models.Add("iPod3,1", "iPod touch (3rd gen)");
			models.Add("iPod4,1", "iPod touch (4th gen)");
			models.Add("iPod5,1", "iPod touch (5th gen)");
			models.Add("iPod7,1", "iPod touch (6th gen)");
			// An unknown identifier throws KeyNotFoundException and a null one throws
			// ArgumentNullException. The bare catch handles both and returns the input unchanged.
			try {
				return models [appleModel];
			} catch {
				return appleModel;
			}
		}

		/// <summary>
		/// Returns only an opening span tag, which the caller must close. Pass, double and redouble
		/// bids (Special) are coloured by that kind, and all other bids by their suit.
		/// </summary>
		private static string colorSpanCard(BidCard bc) {
			if (bc.IsSpecial)
				return colorSpanCardSpecial (bc.Special);
			else
				return colorSpanCardSuit (bc.BidSuit);
		}

		/// <summary>
		/// The suit colours match those in the hand diagram, so bids and cards share one palette.
		/// NT and any unlisted suit both fall back to black.
		/// </summary>
		private static string colorSpanCardSuit(BidSuit bs) {
			switch (bs) {
			case BidSuit.S:
				return "<span style='color:#0000FF;'>";
			case BidSuit.H:
				return "<span style='color:#B22222;'>";
			case BidSuit.D:
				return "<span style='color:#FF8C00;'>";
			case BidSuit.C:
				return "<span style='color:#808080;'>";
			case BidSuit.NT:
				return "<span style='color:#000000;'>";
			default:
				return "<span style='color:#000000;'>";
			}
		}

		/// <summary>
		/// PASS, X and XX each get their own colour. Any other value is black.
		/// </summary>
		private static string colorSpanCardSpecial(Special sp) {
			switch (sp) {
			case Special.PASS:
				return "<span style='color:#008000;'>";
			case Special.X:
				return "<span style='color:#FF0000;'>";
			case Special.XX:
				return "<span style='color:#0033cc;'>";
			default:
				return "<span style='color:#000000;'>";
			}
		}
	}
}
