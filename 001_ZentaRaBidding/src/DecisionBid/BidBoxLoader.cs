/*
 * Works out which XML rules file applies to a player's next bid, then loads that file's rules into
 * the player's bid box. getNextPath or isForcingOrDefault run loadNextPaths, which builds a path
 * from the system folder, a round folder and a file. The file is chosen by opener position, by a
 * request card from the partner, or by a PathLoader lookup on the auction since the opening bid. A
 * secondary system, then forcing or default files, are fallbacks. loadNextBidCardsRules then gives
 * matching box cards their attributes and evaluators, built recursively by generateEvaluator and
 * generateComparable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;
using ZentaRa.Bidding.DecisionBid.Comparables;
using ZentaRa.Utilities;
namespace ZentaRa.Bidding.DecisionBid
{
    /// <summary>
    /// Holds per-call lookup state in fields, so one instance should serve one lookup at a time:
    /// getNextPath and isForcingOrDefault both rewrite every field before reading it.
    /// </summary>
    public class BidBoxLoader
    {
        /// <summary>
        /// Number of full four-call cycles since the opening bid, or 0 before any opening; it
        /// becomes the round folder of the rules path.
        /// </summary>
        private int round;
        /// <summary>
        /// System folder of the player's own side, in the form "/name/"; PathLoader.getPath can
        /// overwrite it through its out parameter.
        /// </summary>
        private String systemPath = String.Empty;
        /// <summary>
        /// System folder of the side using the default preferences; also rewritten through
        /// getPath's out parameter.
        /// </summary>
        private String defaultSystemPath = String.Empty;


        /// <summary>
        /// Looks up rule files for the N side in the map given to the constructor.
        /// </summary>
        private PathLoader pathloader;
        /// <summary>
        /// Looks up rule files for the other side in the default map.
        /// </summary>
        private PathLoader defaultPathLoader;
        /// <summary>
        /// Result of the last lookup; between steps it holds only the round folder, such as "2/" or
        /// "100/", and it also feeds the rules ID in comparable errors.
        /// </summary>
        private String rulespath = String.Empty;

        /// <summary>
        /// Map for a second bidding system; null means there is no secondary fallback, which is how
        /// the nested secondary loader avoids recursing again.
        /// </summary>
        private XElement secondaryMap;
        private XElement defaultMap;


        /// <summary>
        /// Set when the last lookup ended on forcing.xml.
        /// </summary>
        private bool isForcing = false;
        /// <summary>
        /// Set when the last lookup ended on a role default file.
        /// </summary>
        private bool isDefault = false;
        

        public List<String> comparablesTested = new List<string>();
        private BidSystemPreferences bidSystemPreferences;
        /// <summary>
        /// Takes the preferences from the shared BidSystemPreferences.Instance.
        /// </summary>
        public BidBoxLoader(XElement map, XElement secondaryMap, XElement defaultMap)
        {
            bidSystemPreferences = BidSystemPreferences.Instance;
            systemPath = "/" + bidSystemPreferences.System + "/";
            defaultSystemPath = "/" + BidSystemPreferences.DefaultInstance.System + "/";
            pathloader = new PathLoader(map, false);
            defaultPathLoader = new PathLoader(defaultMap, true);
            this.secondaryMap = secondaryMap;
            this.defaultMap = defaultMap;
            isForcing = false;
            isDefault = false;
        }

        /// <summary>
        /// Takes preferences explicitly, so the nested secondary loader shares the object whose
        /// system was just switched with useSecondarySystem.
        /// </summary>
        public BidBoxLoader(XElement map, XElement secondaryMap, XElement defaultMap, BidSystemPreferences bsp)
        {
            bidSystemPreferences = bsp;
            systemPath = "/" + bidSystemPreferences.System + "/";
            defaultSystemPath = "/" + BidSystemPreferences.DefaultInstance.System + "/";
            pathloader = new PathLoader(map, false);
            defaultPathLoader = new PathLoader(defaultMap, true);
            this.secondaryMap = secondaryMap;
            this.defaultMap = defaultMap;
            isForcing = false;
            isDefault = false;
        }

        private void loadNextPaths(Player player)
        {
            // Both folders are rebuilt on each call because earlier getPath calls may have
            // overwritten them through out parameters.
            systemPath = "/" + bidSystemPreferences.System + "/";
            defaultSystemPath = "/" + BidSystemPreferences.DefaultInstance.System + "/";
            BidCard openbidcard = null;
            openbidcard = player.BidKnowledge.getOpenBidCard();

            BidSuit fittedsuit = player.BidKnowledge.FittedSuit;
            BidCard lastbidcardpartner = player.BidKnowledge.LastBidCardPartner;
            String path = string.Empty;
            // The round counts calls from the opening bid through the last call, divided by four
            // with integer division. With seven calls and the opening at index 2, (7 - 2) / 4 = 1;
            // with four calls and the opening at index 1, 3 / 4 = 0.
            round = openbidcard == null ? 0 : ((player.BidKnowledge.AllPlayedBidCards.Count - player.BidKnowledge.AllPlayedBidCards.FindIndex(x => x.getName().Equals(openbidcard.getName())))) / 4;

            // A provisional round folder; request lookups and the round-100 fallback replace it
            // with "100/".
            rulespath = round + "/";
            // No opening bid yet, so the opener file depends only on position order. Because round
            // is 0 whenever openbidcard is null, every later branch has a non-null opening bid.
            if (round==0 && openbidcard==null) path += getOpenerRules(player.BidKnowledge.PositionOrder);
            else if ((lastbidcardpartner != null) && (lastbidcardpartner.isRequestCard()))
            {
                // A partner's request card overrides the auction lookup; the negated team test
                // sends the non-N side to the default loader.
                if (lastbidcardpartner.RequestCard==RequestCard.takeoutX) path += getTakeoutXRequestPath(player.BidKnowledge.AllPlayedBidCards, !Utils.isTeam(player.Position, Position.N));
                else path += getRequestPath(fittedsuit, lastbidcardpartner.RequestCard, !Utils.isTeam(player.Position, Position.N));
            }
            else
            {

                // Players on N's team use this loader's own system; the other side is always
                // looked up in the default system.
                if (Utils.isTeam(player.Position, Position.N))
                {
                    // The key is every call from the opening bid onward, concatenated and ended
                    // with "#".
                    path = pathloader.getPath(round, player.BidKnowledge.RolePlayer, player.Position, secuenceFromOpenBidToString(player.BidKnowledge.AllPlayedBidCards,openbidcard), bidSystemPreferences, out systemPath);
                    if (path.Equals(String.Empty))
                    {
                        // When no round-specific rule matches, the same sequence is tried again as
                        // round 100 with the Opener role.
                        path = pathloader.getPath(100, RolePlayer.Opener, player.Position, secuenceFromOpenBidToString(player.BidKnowledge.AllPlayedBidCards, openbidcard), bidSystemPreferences, out systemPath);
                        rulespath = 100 + "/";
                    }
                }
                else
                {
                    path = defaultPathLoader.getPath(round, player.BidKnowledge.RolePlayer, player.Position, secuenceFromOpenBidToString(player.BidKnowledge.AllPlayedBidCards, openbidcard), BidSystemPreferences.DefaultInstance, out defaultSystemPath);
                    if (path.Equals(String.Empty))
                    {
                        path = defaultPathLoader.getPath(100, RolePlayer.Opener, player.Position, secuenceFromOpenBidToString(player.BidKnowledge.AllPlayedBidCards, openbidcard), BidSystemPreferences.DefaultInstance, out defaultSystemPath);
                        rulespath = 100 + "/";
                    }
                }
            }
            

            // Empty path means no lookup matched; the fallbacks are the secondary system, then
            // forcing.xml, then a role default file.
            if (path.Equals(String.Empty))
            {
                rulespath = String.Empty;
                if (this.secondaryMap != null)
                {
                    // Switches the shared preferences, so the nested loader and its own getPath
                    // calls see the secondary system until returnToPrimarySystem.
                    bidSystemPreferences.useSecondarySystem();
                    // Passing null as its secondary map keeps the nested loader from falling back
                    // to another system.
                    BidBoxLoader secondaryLoader = new BidBoxLoader(secondaryMap, null, defaultMap, bidSystemPreferences);
                    // The secondary loader is used only if it finds a real rules file. When the
                    // secondary system is BanditSystem and that loader would end on forcing or default
                    // rules, rulespath stays empty. The forcing/default files of this loader's own
                    // system are then used instead.
                    if (bidSystemPreferences.SecondarySystem != SystemsBidding.BanditSystem || !secondaryLoader.isForcingOrDefault(player)) rulespath = secondaryLoader.getNextPath(player);
                    
                    // Puts the shared preferences back, so later lookups use the primary system
                    // again.
                    bidSystemPreferences.returnToPrimarySystem();
                }
                // Neither system had a rule, so rulespath is still empty and the += below produce
                // a full path such as systemPath + "forcing.xml".
                if (rulespath.Equals(String.Empty))
                {
                    if (Utils.isTeam(player.Position, Position.N))
                    {
                        // A forcing auction takes forcing.xml before any role default.
                        if (player.BidKnowledge.Forcing)
                        {
                            rulespath += systemPath + "forcing.xml";
                            isForcing = true;
                        }
                        else
                        {
                            rulespath += systemPath + defaultPath(player.BidKnowledge.RolePlayer);
                            isDefault = true;
                        }
                    }
                    else
                    {
                        if (player.BidKnowledge.Forcing)
                        {
                            rulespath += defaultSystemPath + "forcing.xml";
                            isForcing = true;
                        }
                        else
                        {
                            rulespath += defaultSystemPath + defaultPath(player.BidKnowledge.RolePlayer);
                            isDefault = true;
                        }
                    }
                    
                }
            }
            else
            {
                // Joins folder, round and file, for example "/name/" + "2/" + "file.xml", giving
                // "/name/2/file.xml".
                if (Utils.isTeam(player.Position, Position.N)) rulespath = systemPath + rulespath + path;
                else rulespath = defaultSystemPath + rulespath + path;
                isForcing = false;
                isDefault = false;
            }

        }

        /// <summary>
        /// Position order 0 and 1 share one opener file; any order outside 0 to 3 gets default.xml
        /// in the round-0 folder.
        /// </summary>
        private String getOpenerRules(int positionOrder){
            switch (positionOrder){
                case 0:
                case 1:
                    return "00010.xml";
                case 2:
                    return "00011.xml";
                case 3:
                    return "00020.xml";
                default:
                    return "default.xml";
            }
        }

        /// <summary>
        /// Builds the lookup key for a partner's takeout double; the caller needs at least two
        /// calls, as the second-to-last one is indexed directly.
        /// </summary>
        private String getTakeoutXRequestPath(List<BidCard> allBidCards, bool isDefaultSystem)
        {
            
            // Request rules live in the round-100 folder, so this side effect replaces the round
            // folder set by loadNextPaths.
            rulespath = 100 + "/";
            // Only when the second-to-last call is a double or redouble does the key name a suit.
            if (allBidCards[allBidCards.Count - 2].Special == Special.X || allBidCards[allBidCards.Count - 2].Special == Special.XX)
            {
                // Scans back to the latest non-special bid; an NT bid does not end the scan, so an
                // earlier suit bid can still be used.
                for (int i = allBidCards.Count - 3; i >= 0; i--)
                {
                    if (!allBidCards[i].IsSpecial)
                    {
                        if (allBidCards[i].BidSuit != BidSuit.NT)
                        {
                            // Key is "takeoutX" plus the suit plus "#"; the default side is looked
                            // up as E and the own side as N.
                            if (isDefaultSystem) return defaultPathLoader.getPath(RequestCard.takeoutX.ToString() + allBidCards[i].BidSuit + "#", Position.E, BidSystemPreferences.DefaultInstance, out defaultSystemPath);
                            return pathloader.getPath(RequestCard.takeoutX.ToString() + allBidCards[i].BidSuit + "#", Position.N, bidSystemPreferences, out systemPath);
                        }
                    }
                }
            }
            // No suit found, so the key is just "takeoutX#".
            if (isDefaultSystem) return defaultPathLoader.getPath(RequestCard.takeoutX.ToString() + "#", Position.E, BidSystemPreferences.DefaultInstance, out defaultSystemPath);
            return pathloader.getPath(RequestCard.takeoutX.ToString() + "#", Position.N, bidSystemPreferences, out systemPath);
        }

        /// <summary>
        /// Builds the lookup key for a partner's request card; only the listed request kinds, with
        /// a fitted suit that is not NT, get the suit in the key.
        /// </summary>
        private String getRequestPath(BidSuit fittedSuit, RequestCard requestcard, bool isDefaultSystem)
        {
            
            // Same side effect as for takeout doubles: the rules file is read from the round-100
            // folder.
            rulespath = 100 + "/";
            if (fittedSuit != BidSuit.NT)
            {
                switch (requestcard)
                {
                    case RequestCard.suitrequest:
                    case RequestCard.trialbid:
                    case RequestCard.trialbid2:
                    case RequestCard.control:
                    case RequestCard.controlcon:
                    case RequestCard.askking:
                    case RequestCard.askqueen:
                    case RequestCard.stopperask:
                        // Key is the request name plus the fitted suit plus "#".
                        if (isDefaultSystem) return defaultPathLoader.getPath(requestcard.ToString() + fittedSuit.ToString() + "#", Position.E, BidSystemPreferences.DefaultInstance, out defaultSystemPath);
                        return pathloader.getPath(requestcard.ToString() + fittedSuit.ToString() + "#", Position.N, bidSystemPreferences, out systemPath);
                    default:
                        // Other request kinds ignore the fitted suit.
                        if (isDefaultSystem) return defaultPathLoader.getPath(requestcard.ToString() + "#", Position.E, BidSystemPreferences.DefaultInstance, out defaultSystemPath);
                        return pathloader.getPath(requestcard.ToString() + "#", Position.N, bidSystemPreferences, out systemPath);
                }
            }

            // An NT fit gives the same suit-less key as the default case.
            if (isDefaultSystem) return defaultPathLoader.getPath(requestcard.ToString() + "#", Position.E, BidSystemPreferences.DefaultInstance, out defaultSystemPath);
            return pathloader.getPath(requestcard.ToString() + "#", Position.N, bidSystemPreferences, out systemPath);
        }

        private void notRules() {
            throw new ArgumentException("No tengo reglas para este caso.", "rulespath");
        }

        /// <summary>
        /// Rebuilds player.BidBox.BoxCards. Cards whose rule loads come first in XML order, with
        /// evaluators and info set; every other card follows in its old order with no evaluator and
        /// reset info.
        /// </summary>
        public void loadNextBidCardsRules(Player player, XElement xml)
        {
            BidCard bidcardaux;
            IEnumerable<XElement> reglasUsuario = xml.Elements();
            List<BidCard> newboxcards = new List<BidCard>();
            // Clears evaluators first, so a card whose rule is skipped keeps none from an earlier
            // file.
            cleanEvaluators(player.BidBox.BoxCards);

            foreach (var item in reglasUsuario)
            {
                // Sequence elements are skipped; every other child must carry a "bidcard"
                // attribute.
                if (!item.Name.LocalName.Equals("sequence"))
                {
                    bidcardaux = new BidCard(item.Attribute("bidcard").Value);
                    // Swaps the parsed card for the box instance with the same name; a name not in
                    // the box gives null and the rule is skipped.
                    bidcardaux = player.BidBox.BoxCards.Find(x => x.getName().Equals(bidcardaux.getName()));
                    if (bidcardaux != null)
                    {
                        bidcardaux.resetInfoCard();
                        // A failed load condition leaves the card in the box, so a later rule for
                        // the same bid can still load it.
                        if (isLoadCard(item.Element("loadcondition"), player.BidKnowledge))
                        {
                            // Attribute lookups use defaults when an attribute is missing: null
                            // for text, false for flags, RequestCard.none for the request.
                            bidcardaux.ConventionName = findConventionValue(item.Attributes());
                            bidcardaux.Artificial = findArtificialValue(item.Attributes());
                            bidcardaux.Forcing = findForcingValue(item.Attributes());
                            bidcardaux.ForcingGame = findForcingGameValue(item.Attributes());
                            bidcardaux.ClosedContract = findClosedContractValue(item.Attributes());
                            bidcardaux.IdInfo = findInfoValue(item.Attributes());
                            bidcardaux.RequestCard = findRequestValue(item.Attributes());
                            Evaluator eval;
                            try
                            {
                                // Each loaded rule needs an "evaluator" child; errors are thrown
                                // again with the bid name appended.
                                eval = generateEvaluator(item.Element("evaluator"));
                            }
                            catch (GenerateComparableException ex)
                            {
                                throw new GenerateComparableException(ex.Message + " Bid: " + bidcardaux.getName());
                            }
                            if (bidcardaux != null)
                            {
                                bidcardaux.Evaluator = eval;
                                try
                                {
                                    bidcardaux.updateInfoCard(player.BidKnowledge);
                                }
                                catch (DiscordantKnowException ex)
                                {
                                    // Conflicts found while updating card info are also thrown
                                    // again with the bid name.
                                    throw new DiscordantKnowException(ex.Message + " Bid: " + bidcardaux.getName());
                                }
                                newboxcards.Add(bidcardaux);
                                // Removing the card from the box means a later rule with the same
                                // bid name finds nothing, so the first rule that loads wins.
                                player.BidBox.BoxCards.Remove(bidcardaux);
                            }
                        }
                    }
                }
            }

            // Cards not loaded by any rule stay available but carry no evaluator.
            foreach (BidCard bidcardrest in player.BidBox.BoxCards)
            {
                bidcardrest.Evaluator = null;
                bidcardrest.resetInfoCard();
                newboxcards.Add(bidcardrest);
            }

            player.BidBox.BoxCards = newboxcards;
        }

        /// <summary>
        /// A rule with no loadcondition always loads; otherwise its nested evaluator is tested
        /// against the player's bid knowledge, and build errors here do not carry the bid name.
        /// </summary>
        private bool isLoadCard(XElement loadcondition, BidKnowledge bk)
        {
            if (loadcondition == null) return true;
            Evaluator eval = generateEvaluator(loadcondition.Element("evaluator"));
            return eval.evaluate(bk);
        }
        private void cleanEvaluators(List<BidCard> boxcards)
        {
            foreach (BidCard bid in boxcards)
            {
                bid.Evaluator = null;
            }
        }
         
        /// <summary>
        /// Returns the first attribute whose full name is "convention"; XName.ToString includes any
        /// namespace, so namespaced attributes do not match.
        /// </summary>
        private String findConventionValue(IEnumerable<XAttribute> attributes)
        {
            foreach (XAttribute att in attributes)
            {
                if (att.Name.ToString().Equals("convention"))
                    return att.Value;
            }
            return null;
        }

        /// <summary>
        /// Parsing of the text into a bool is left to Utils.stringToBool.
        /// </summary>
        private bool findArtificialValue(IEnumerable<XAttribute> attributes)
        {
            foreach (XAttribute att in attributes)
            {
                if (att.Name.ToString().Equals("artificial"))
                    return Utils.stringToBool(att.Value);
            }
            return false;
        }
        
        private bool findForcingValue(IEnumerable<XAttribute> attributes)
        {
            foreach (XAttribute att in attributes)
            {
                if (att.Name.ToString().Equals("forcing"))
                    return Utils.stringToBool(att.Value);
            }
            return false;
        }

        /// <summary>
        /// The ForcingGame flag is read from the "forcingManga" attribute.
        /// </summary>
        private bool findForcingGameValue(IEnumerable<XAttribute> attributes)
        {
            foreach (XAttribute att in attributes)
            {
                if (att.Name.ToString().Equals("forcingManga"))
                    return Utils.stringToBool(att.Value);
            }
            return false;
        }

        private bool findClosedContractValue(IEnumerable<XAttribute> attributes)
        {
            foreach (XAttribute att in attributes)
            {
                if (att.Name.ToString().Equals("closedContract"))
                    return Utils.stringToBool(att.Value);
            }
            return false;
        }
        

        private String findInfoValue(IEnumerable<XAttribute> attributes)
        {
            foreach (XAttribute att in attributes)
            {
                if (att.Name.ToString().Equals("idinfo"))
                    return att.Value;
            }
            return null;
        }

        /// <summary>
        /// A missing "request" attribute gives RequestCard.none.
        /// </summary>
        private RequestCard findRequestValue(IEnumerable<XAttribute> attributes)
        {
            foreach (XAttribute att in attributes)
            {
                if (att.Name.ToString().Equals("request"))
                    return Utils.stringToRequestCard(att.Value);
            }
            return RequestCard.none;
        }

        /// <summary>
        /// Returns the calls from the first one named like the opening bid through the end. The
        /// opening must be present: if FindIndex gives -1, ElementAt(-1) throws.
        /// </summary>
        public List<BidCard> getSecuenceFromOpenBid(List<BidCard> playedcards, BidCard openbid)
        {
            int init = playedcards.FindIndex(x => x.getName().Equals(openbid.getName()));
            List<BidCard> res = new List<BidCard>();
            for (int i = init; i < playedcards.Count(); i++)
            {
                res.Add(playedcards.ElementAt(i));
            }
            return res;
        }

        /// <summary>
        /// Joins call names with no separator and ends with "#", giving the key format that
        /// PathLoader lookups receive.
        /// </summary>
        private String secuenceFromOpenBidToString(List<BidCard> playedcards, BidCard openbid)
        {
            String aux = String.Empty;
            foreach (BidCard item in getSecuenceFromOpenBid(playedcards, openbid))
            {
                aux += item.getName();
            }
            return aux + "#";
        }

        /// <summary>
        /// Runs the whole lookup again and returns the full rules path.
        /// </summary>
        public String getNextPath(Player player)
        {
            loadNextPaths(player);
            return rulespath;
        }

        /// <summary>
        /// Also runs the whole lookup, so calling it before getNextPath makes two lookups and
        /// switches the secondary system twice.
        /// </summary>
        public bool isForcingOrDefault(Player player)
        {
            loadNextPaths(player);
            return (isForcing || isDefault);
        }

        /// <summary>
        /// Interventor and Advancer share one default file. Unknown roles get "default.xml"
        /// without the Default folder.
        /// </summary>
        public String defaultPath(RolePlayer role)
        {
            // The returned file is relative; loadNextPaths puts the system folder in front.
            switch (role)
            {
                case RolePlayer.Opener:
                    return "Default/defaultOpener.xml";
                case RolePlayer.Responser:
                    return "Default/defaultResponser.xml";
                case RolePlayer.Interventor:
                case RolePlayer.Advancer:
                    return "Default/defaultInterventorAdvancer.xml";
                default:
                    return "default.xml";
            }
        }

        /// <summary>
        /// Returns true whenever it returns; any failure from loading comes out as an exception.
        /// </summary>
        public Boolean loadNextBidBox(Player player, XElement xml)
        {
            loadNextBidCardsRules(player, xml);
            return true;
        }

        //*** Evaluator

        public Evaluator generateEvaluator(XElement xmlevaluator)
        {
            // Children named "evaluator" nest recursively and "comparable" children become leaf
            // tests; children with other names are ignored.
            IEnumerable<XElement> reglasUsuario = xmlevaluator.Elements();
            // The "type" attribute is required and sets how this evaluator combines its
            // Comparables.
            Evaluator eval = new Evaluator(stringToComparator(xmlevaluator.Attribute("type").Value));
            foreach (var item in reglasUsuario)
            {
                if (item.Name.ToString().Equals("evaluator"))
                    eval.Comparables.Add(generateEvaluator(item));
                else if (item.Name.ToString().Equals("comparable"))
                {
                    try
                    {
                    // A failure building one comparable is printed and thrown again as
                    // GenerateComparableException with its type and the rules ID. With rulespath
                    // "/name/1/00010.xml" the ID is "00010".
                    eval.Comparables.Add(generateComparable(item));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    throw new GenerateComparableException("Error loading comparable (" + item.Attribute("type").Value + ") Rules ID: " + rulespath.Split('/').Last().Replace(".xml", String.Empty));
                    }
                }
            }
            return eval;
        }

        /// <summary>
        /// Only the exact text of Comparator.AND, "AND", gives AND; any other value, in any other
        /// case, gives OR.
        /// </summary>
        private Comparator stringToComparator(String value)
        {
            if (Comparator.AND.ToString() == value) return Comparator.AND;
            return Comparator.OR;
        }

        /// <summary>
        /// Maps the "type" attribute to a new comparable instance and lets that instance's generate
        /// read the rest of the element.
        /// </summary>
        public Comparable generateComparable(XElement xmlcomparable)
        {

            switch (xmlcomparable.Attribute("type").Value)
            {
                case "ComparableBetweenHP":
                    return new ComparableBetweenHP().generate(xmlcomparable);
                case "ComparableDistributionHand":
                    return new ComparableDistributionHand().generate(xmlcomparable);
                case "ComparableHasCards":
                    return new ComparableHasCards().generate(xmlcomparable);
                case "ComparableHPLongSuit":
                    return new ComparableHPLongSuit().generate(xmlcomparable);
                case "ComparableNumSuitCard":
                    return new ComparableNumSuitCard().generate(xmlcomparable);
                case "ComparableIsLongSuit":
                    return new ComparableIsLongSuit().generate(xmlcomparable);
                case "ComparableNumLoserHands":
                    return new ComparableNumLoserHands().generate(xmlcomparable);
                case "ComparableIsVoid":
                    return new ComparableIsVoid().generate(xmlcomparable);
                case "ComparableIsSingleton":
                    return new ComparableIsSingleton().generate(xmlcomparable);
                case "ComparableBetweenKP":
                    return new ComparableBetweenKP().generate(xmlcomparable);
                case "ComparableIsVul":
                    return new ComparableIsVul().generate(xmlcomparable);
                case "ComparableOpeningSuit":
                    return new ComparableOpeningSuit().generate(xmlcomparable);
                case "ComparableCardsOpeningSuit":
                    return new ComparableCardsOpeningSuit().generate(xmlcomparable);
                case "ComparableCardsTwoLongSuit":
                    return new ComparableCardsTwoLongSuit().generate(xmlcomparable);
                case "ComparableOpeningSuitHP":
                    return new ComparableOpeningSuitHP().generate(xmlcomparable);
                case "ComparableDistributionHandPrecised":
                    return new ComparableDistributionHandPrecised().generate(xmlcomparable);
                case "ComparableLongSuitIsOpeningSuit":
                    return new ComparableLongSuitIsOpeningSuit().generate(xmlcomparable);
                case "ComparableLastPartnerCardPlayed":
                    return new ComparableLastPartnerCardPlayed().generate(xmlcomparable);
                case "ComparableBetweenHDP":
                    return new ComparableBetweenHDP().generate(xmlcomparable);
                case "ComparableVulnerability":
                    return new ComparableVulnerability().generate(xmlcomparable);
                case "ComparableCardsLongSuit":
                    return new ComparableCardsLongSuit().generate(xmlcomparable);
                case "ComparablePairBetweenHP":
                    return new ComparablePairBetweenHP().generate(xmlcomparable);
                case "ComparablePairBetweenHDP":
                    return new ComparablePairBetweenHDP().generate(xmlcomparable);
                case "ComparablePairNumSuitCard":
                    return new ComparablePairNumSuitCard().generate(xmlcomparable);
                case "ComparableHonorCardsLongSuit":
                    return new ComparableHonorCardsLongSuit().generate(xmlcomparable);
                case "ComparableLastPartnerSuitPlayed":
                    return new ComparableLastPartnerSuitPlayed().generate(xmlcomparable);
                case "ComparableLastOponentSuitHP":
                    return new ComparableLastOponentSuitHP().generate(xmlcomparable);
                case "ComparableLastOponentSuitNumCards":
                    return new ComparableLastOponentSuitNumCards().generate(xmlcomparable);
                case "ComparableHonorCardsSuit":
                    return new ComparableHonorCardsSuit().generate(xmlcomparable);
                case "ComparableNumAces":
                    return new ComparableNumAces().generate(xmlcomparable);
                case "ComparableHPTwoLongSuit":
                    return new ComparableHPTwoLongSuit().generate(xmlcomparable);
                case "ComparableIsForcing":
                    return new ComparableIsForcing().generate(xmlcomparable);
                case "ComparableNotHasCards":
                    return new ComparableNotHasCards().generate(xmlcomparable);
                case "ComparableBetweenDP":
                    return new ComparableBetweenDP().generate(xmlcomparable);
                case "ComparableNumKings":
                    return new ComparableNumKings().generate(xmlcomparable);
                case "ComparableControlInSuit":
                    return new ComparableControlInSuit().generate(xmlcomparable);
                case "ComparableNotControlInSuit":
                    return new ComparableNotControlInSuit().generate(xmlcomparable);
                case "ComparableStopperInSuit":
                    return new ComparableStopperInSuit().generate(xmlcomparable);
                case "ComparableNotStopperInSuit":
                    return new ComparableNotStopperInSuit().generate(xmlcomparable);
                case "ComparableFirstControlInSuit":
                    return new ComparableFirstControlInSuit().generate(xmlcomparable);
                case "ComparableNotFirstControlInSuit":
                    return new ComparableNotFirstControlInSuit().generate(xmlcomparable);
                case "ComparableIsNotLongSuit":
                    return new ComparableIsNotLongSuit().generate(xmlcomparable);
                case "ComparablePartnerHonorPoints":
                    return new ComparablePartnerHonorPoints().generate(xmlcomparable);
                case "ComparablePartnerCardsInSuit":
                    return new ComparablePartnerCardsInSuit().generate(xmlcomparable);
                case "ComparablePartnerFirstCardIsPass":
                    return new ComparablePartnerFirstCardIsPass().generate(xmlcomparable);
                case "ComparablePartnerFirstCardPlayed":
                    return new ComparablePartnerFirstCardPlayed().generate(xmlcomparable);
                case "ComparablePartnerFirstSuitPlayed":
                    return new ComparablePartnerFirstSuitPlayed().generate(xmlcomparable);
                case "ComparableHasCardsFittedSuit":
                    return new ComparableHasCardsFittedSuit().generate(xmlcomparable);
                case "ComparableNotHasCardsFittedSuit":
                    return new ComparableNotHasCardsFittedSuit().generate(xmlcomparable);
                case "ComparableIsFittedSuit":
                    return new ComparableIsFittedSuit().generate(xmlcomparable);
                case "ComparableAcesBlackwood":
                    return new ComparableAcesBlackwood().generate(xmlcomparable);
                case "ComparableAcesBlackwoodTeam":
                    return new ComparableAcesBlackwoodTeam().generate(xmlcomparable);
                case "ComparableHasCardsFittedSuitTeam":
                    return new ComparableHasCardsFittedSuitTeam().generate(xmlcomparable);
                case "ComparableNotHasCardsFittedSuitTeam":
                    return new ComparableNotHasCardsFittedSuitTeam().generate(xmlcomparable);
                case "ComparableKingsBlackwood":
                    return new ComparableKingsBlackwood().generate(xmlcomparable);
                case "ComparableRolePlayer":
                    return new ComparableRolePlayer().generate(xmlcomparable);
                case "ComparableLevelBid":
                    return new ComparableLevelBid().generate(xmlcomparable);
                case "ComparableOrderBid":
                    return new ComparableOrderBid().generate(xmlcomparable);
                case "ComparableLastCardOponentLeft":
                    return new ComparableLastCardOponentLeft().generate(xmlcomparable);
                case "ComparableLastCardOponentRight":
                    return new ComparableLastCardOponentRight().generate(xmlcomparable);
                case "ComparableControlInSuitTeam":
                    return new ComparableControlInSuitTeam().generate(xmlcomparable);
                case "ComparableStopperInSuitTeam":
                    return new ComparableStopperInSuitTeam().generate(xmlcomparable);
                case "ComparableLastSuitOponentRight":
                    return new ComparableLastSuitOponentRight().generate(xmlcomparable);
                case "ComparableLastSuitOponentLeft":
                    return new ComparableLastSuitOponentLeft().generate(xmlcomparable);
                case "ComparableOwnFirstCardIsPass":
                    return new ComparableOwnFirstCardIsPass().generate(xmlcomparable);
                case "ComparableOwnFirstCardPlayed":
                    return new ComparableOwnFirstCardPlayed().generate(xmlcomparable);
                case "ComparableNotControlInSuitTeam":
                    return new ComparableNotControlInSuitTeam().generate(xmlcomparable);
                case "ComparableActiveConvention":
                    return new ComparableActiveConvention().generate(xmlcomparable);
                case "ComparablePairNumAces":
                    return new ComparablePairNumAces().generate(xmlcomparable);
                case "ComparableKingsBlackwoodTeam":
                    return new ComparableKingsBlackwoodTeam().generate(xmlcomparable);
                case "ComparablePairGuaranteeCards":
                    return new ComparablePairGuaranteeCards().generate(xmlcomparable);
                case "ComparableIsActivePreference":
                    return new ComparableIsActivePreference().generate(xmlcomparable);
                case "ComparableIsActivePreferenceOpponents":
                    return new ComparableIsActivePreferenceOpponents().generate(xmlcomparable);
                case "ComparableIsActiveSystemOpponents":
                    return new ComparableIsActiveSystemOpponents().generate(xmlcomparable);
                case "ComparablePromisedSuit":
                    return new ComparablePromisedSuit().generate(xmlcomparable);
                case "ComparablePromiseSix":
                    return new ComparablePromiseSix().generate(xmlcomparable);
                case "ComparableNotPromisedSuit":
                    return new ComparableNotPromisedSuit().generate(xmlcomparable);
                case "ComparableLastCardNotPlayed":
                    return new ComparableLastCardNotPlayed().generate(xmlcomparable);
                case "ComparableLastCardPlayedMe":
                    return new ComparableLastCardPlayedMe().generate(xmlcomparable);
                case "ComparableLastSuitMe":
                    return new ComparableLastSuitMe().generate(xmlcomparable);
                case "ComparableHasBidSuit":
                    return new ComparableHasBidSuit().generate(xmlcomparable);
            }

            // An unknown type becomes an ArgumentException whose parameter name carries the type;
            // generateEvaluator wraps it with the rules ID.
            throw new ArgumentException("Invalid comparable name", "ComparableName: " + xmlcomparable.Attribute("type").Value);

        }

        /// <summary>
        /// Adds a name only if the list does not hold it yet, so the list keeps one entry per name.
        /// </summary>
        private void addToComparablesTested(String s)
        {
            if (!comparablesTested.Exists(x => x.Equals(s))) comparablesTested.Add(s);
        }
        /// <summary>
        /// Returns the comparablesTested list itself, so changes through either name are seen by
        /// both.
        /// </summary>
        public List<String> comparablesUsed
        {
            get { return comparablesTested; }
        }
    }
}
