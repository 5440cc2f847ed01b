/*
 * Combines a list of child Comparable conditions under an AND or OR comparator, both to test a
 * BidKnowledge and to work out what the combined condition implies. evaluate goes through the
 * children and stops as soon as the answer is settled. Each public deduce method passes a
 * KNOWLEDGETYPE to one of seven private reduceEvaluator folds, picked by the shape of the result:
 * Range, per-suit Range, KnowStatus, BidSuitKnow, card list, per-suit KnowStatus or int list. Each
 * fold asks every child for its own deduction and merges the answers with an overloaded
 * reduceRestrictive under AND or reduceNonRestrictive under OR. Null, or an enum value a merge
 * treats as neutral, stands for no information. The Range and dictionary merges write into their
 * first argument instead of building new objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using ZentaRa.Bidding.ExtendedModel;
using ZentaRa.Model;

namespace ZentaRa.Bidding.DecisionBid
{
    /// <summary>
    /// Evaluator is itself a Comparable, so a child may be another Evaluator. evaluate and the
    /// deduce methods then recurse through the whole tree, as deep as it goes.
    /// </summary>
    public class Evaluator : Comparable
    {
        /// <summary>
        /// Set once at construction. It chooses between all-must-hold and any-may-hold in evaluate,
        /// and between restrictive and non-restrictive merging in the reduce methods. Inside those
        /// methods a KNOWLEDGETYPE parameter is also named type and hides this field, so the
        /// comparator is read there only as this.type.
        /// </summary>
        private Comparator type;
        /// <summary>
        /// Children are evaluated and folded in list order. That order decides which child can stop
        /// an AND fold early and whose returned object becomes the one the later merges write into.
        /// </summary>
        private List<Comparable> comparables;

        public Evaluator(Comparator type) : base()
        {
            // The list starts empty, so until children are added evaluate returns false and every
            // reduce method returns its starting value.
            comparables = new List<Comparable>();
            this.type = type;
        }

        /// <summary>
        /// Hands out the live list, so callers add children to it directly. The setter stores the
        /// given list without copying it, and a null value would make the Count checks throw
        /// NullReferenceException.
        /// </summary>
        public List<Comparable> Comparables
        {
            get
            {
                return this.comparables;
            }

            set
            {
                this.comparables = value;
            }
        }

        /// <summary>
        /// Folds the Range that each child deduces for one numeric knowledge type. Under AND the
        /// ranges narrow to their overlap, so [10,15] then [12,20] gives [12,15]. Under OR they
        /// widen to cover both, giving [10,20]. Returns null when there are no children, when the
        /// comparator is neither AND nor OR, or when the knowledge type is not listed in the
        /// switch.
        /// </summary>
        private Range reduceEvaluatorRange(BidKnowledge bk, KNOWLEDGETYPE type)
        {
            Range result = null;
            Range fix = null;
            if (comparables.Count == 0)
            {
                return result;
            }
            if (this.type == Comparator.AND) //AND
            {
                if (result != null)
                {
                    fix = new Range(result.Min, result.Max);
                }
                foreach (Comparable c in comparables)
                {
                    // Only a child marked visible for all can stop the fold. If it fails evaluate,
                    // the method returns fix and drops the ranges merged so far. Nested Evaluators
                    // report not visible, so they never stop a parent's fold.
                    if (c.isVisibleForAll() && !(c.evaluate(bk)))
                    {
                        return fix;
                    }
                    // Here the bare type is the KNOWLEDGETYPE parameter, not the comparator field.
                    // A knowledge type with no case leaves result unchanged.
                    switch (type)
                    {
                        case KNOWLEDGETYPE.HonorPoints:
                            result = reduceRestrictive(result, c.deduceHonorPoints(bk));
                            break;
                        case KNOWLEDGETYPE.HonorPointsPair:
                            result = reduceRestrictive(result, c.deduceHonorPointsPair(bk));
                            break;
                        case KNOWLEDGETYPE.DistributionPoints:
                            result = reduceRestrictive(result, c.deduceDistributionPoints(bk));
                            break;
                        case KNOWLEDGETYPE.TotalPoints:
                            result = reduceRestrictive(result, c.deduceTotalPoints(bk));
                            break;
                        case KNOWLEDGETYPE.HDPPair:
                            result = reduceRestrictive(result, c.deduceHdpPair(bk));
                            break;
                        case KNOWLEDGETYPE.LongSuitNumCards:
                            result = reduceRestrictive(result, c.deduceLongSuitNumCards(bk));
                            break;
                        case KNOWLEDGETYPE.NumAces:
                            result = reduceRestrictive(result, c.deduceNumAces(bk));
                            break;
                        case KNOWLEDGETYPE.NumKings:
                            result = reduceRestrictive(result, c.deduceNumKings(bk));
                            break;
                    }
                }
                return result;
            }
            else if (this.type == Comparator.OR)
            { //OR
                // OR mode never calls evaluate, so every child adds its range whether or not it
                // currently holds.
                foreach (Comparable c in comparables)
                {
                    switch (type)
                    {
                        case KNOWLEDGETYPE.HonorPoints:
                            result = reduceNonRestrictive(result, c.deduceHonorPoints(bk));
                            break;
                        case KNOWLEDGETYPE.HonorPointsPair:
                            result = reduceNonRestrictive(result, c.deduceHonorPointsPair(bk));
                            break;
                        case KNOWLEDGETYPE.DistributionPoints:
                            result = reduceNonRestrictive(result, c.deduceDistributionPoints(bk));
                            break;
                        case KNOWLEDGETYPE.TotalPoints:
                            result = reduceNonRestrictive(result, c.deduceTotalPoints(bk));
                            break;
                        case KNOWLEDGETYPE.HDPPair:
                            result = reduceNonRestrictive(result, c.deduceHdpPair(bk));
                            break;
                        case KNOWLEDGETYPE.LongSuitNumCards:
                            result = reduceNonRestrictive(result, c.deduceLongSuitNumCards(bk));
                            break;
                        case KNOWLEDGETYPE.NumAces:
                            result = reduceNonRestrictive(result, c.deduceNumAces(bk));
                            break;
                        case KNOWLEDGETYPE.NumKings:
                            result = reduceNonRestrictive(result, c.deduceNumKings(bk));
                            break;
                    }
                }
                return result;
            }

            else
            {
                return result;
            }
        }

        /// <summary>
        /// Per-suit counterpart of reduceEvaluatorRange: each suit's range is merged on its own.
        /// After the first child, every merge throws ArgumentException unless both dictionaries
        /// have as many entries as there are Suit values; the first result passes through unchecked
        /// because result starts as null.
        /// </summary>
        private Dictionary<Suit, Range> reduceEvaluatorSuits(BidKnowledge bk, KNOWLEDGETYPE type)
        {
            Dictionary<Suit, Range> result = null;
            Dictionary<Suit, Range> fix = null;
            if (comparables.Count == 0)
            {
                return result;
            }
            if (this.type == Comparator.AND) //AND
            {
                if (result != null)
                {
                    fix = new Dictionary<Suit, Range>();
                    foreach (Suit s in result.Keys)
                    {
                        fix.Add(s, new Range(result[s].Min, result[s].Max));
                    }
                }
                foreach (Comparable c in comparables)
                {
                    // A visible child that fails ends the AND fold with fix. For suit card counts,
                    // a non-null fix is first tightened against the card total.
                    if (c.isVisibleForAll() && !(c.evaluate(bk)))
                    {
                        if (fix != null)
                        {
                            if (type == KNOWLEDGETYPE.NumSuitCards)
                            {
                                fixMaxRangeSuit(fix);
                            }
                        }
                        return fix;
                    }
                    switch (type)
                    {
                        case KNOWLEDGETYPE.NumSuitCards:
                            // After each NumSuitCards merge the ranges are tightened so the four
                            // suits stay consistent with a 13-card hand. NumSuitCardsPair results
                            // are not tightened.
                            result = reduceRestrictive(result, c.deduceNumSuitCards(bk));
                            if (result != null)
                            {
                                fixMaxRangeSuit(result);
                            }
                            break;
                        case KNOWLEDGETYPE.NumSuitCardsPair:
                            result = reduceRestrictive(result, c.deduceNumSuitCardsPair(bk));
                            break;
                    }
                }
                return result;
            }
            else if (this.type == Comparator.OR)
            { //OR
                foreach (Comparable c in comparables)
                {
                    switch (type)
                    {
                        case KNOWLEDGETYPE.NumSuitCards:
                            // The card-total tightening also runs after each OR merge. A range
                            // widened by the union can therefore be narrowed again by what the
                            // other suits allow.
                            result = reduceNonRestrictive(result, c.deduceNumSuitCards(bk));
                            if (result != null)
                            {
                                fixMaxRangeSuit(result);
                            }
                            break;
                        case KNOWLEDGETYPE.NumSuitCardsPair:
                            result = reduceNonRestrictive(result, c.deduceNumSuitCardsPair(bk));
                            break;
                    }
                }
                return result;
            }

            else
            {
                return result;
            }
        }

        /// <summary>
        /// Tightens each suit's range using the other suits and a total of 13 cards. If the other
        /// three maxima sum to 11, this suit holds at least 13-11=2. If the other three minima sum
        /// to 8, it holds at most 13-8=5. Suits are processed in enum order in one pass, so later
        /// suits see the values already tightened for earlier ones. The dictionary must contain
        /// every Suit value, or the indexer throws KeyNotFoundException.
        /// </summary>
        private void fixMaxRangeSuit(Dictionary<Suit, Range> diccards)
        {
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                diccards[s].Min = Math.Max(diccards[s].Min,
                    13 - diccards.Where(r => r.Key != s)
                        .Select(m => m.Value.Max).Sum());
                diccards[s].Max = Math.Min(diccards[s].Max,
                    13 - diccards.Where(r => r.Key != s)
                        .Select(m => m.Value.Min).Sum());
            }
        }

        /// <summary>
        /// Folds a single KnowStatus per child for void and singleton knowledge, starting from
        /// unknown. Under AND, unknown and firstcase give way to any other value, and two different
        /// other values merge to firstcase. Under OR, unknown gives way but firstcase wins over
        /// anything. Returns unknown when there are no children or the comparator is neither AND
        /// nor OR.
        /// </summary>
        private KnowStatus reduceEvaluatorKnowStatus(BidKnowledge bk, KNOWLEDGETYPE type)
        {

            KnowStatus result = KnowStatus.unknown;
            KnowStatus fix = KnowStatus.unknown;
            if (comparables.Count == 0)
            {
                return result;
            }
            if (this.type == Comparator.AND) //AND
            {

                if (result != KnowStatus.unknown || result != KnowStatus.firstcase)
                {
                    fix = result;
                }
                foreach (Comparable c in comparables)
                {
                    // Unlike the Range fold, a visible failing child here returns the status
                    // merged from the earlier children.
                    if (c.isVisibleForAll() && !(c.evaluate(bk)))
                    {
                        fix = result;
                        return fix;
                    }
                    switch (type)
                    {
                        case KNOWLEDGETYPE.IsVoid:
                            result = reduceRestrictive(result, c.deduceIsVoid(bk));
                            break;
                        case KNOWLEDGETYPE.IsSingleton:
                            result = reduceRestrictive(result, c.deduceIsSingleton(bk));
                            break;
                    }
                }
                return result;
            }
            else if (this.type == Comparator.OR)
            { //OR
                foreach (Comparable c in comparables)
                {
                    switch (type)
                    {
                        case KNOWLEDGETYPE.IsVoid:
                            result = reduceNonRestrictive(result, c.deduceIsVoid(bk));
                            break;
                        case KNOWLEDGETYPE.IsSingleton:
                            result = reduceNonRestrictive(result, c.deduceIsSingleton(bk));
                            break;
                    }
                }
                return result;
            }

            else
            {
                return result;
            }
        }

        /// <summary>
        /// Folds the BidSuitKnow each child deduces for the long suit, starting from firstcase,
        /// which the merges treat as no information. Under AND, two different definite values merge
        /// to unknown. Under OR, unknown wins as soon as either side has it.
        /// </summary>
        private BidSuitKnow reduceEvaluatorBidSuit(BidKnowledge bk, KNOWLEDGETYPE type)
        {
            BidSuitKnow result = BidSuitKnow.firstcase;
            BidSuitKnow fix = BidSuitKnow.firstcase;
            if (comparables.Count == 0)
            {
                return result;
            }
            if (this.type == Comparator.AND) //AND
            {

                if (result != BidSuitKnow.firstcase || result != BidSuitKnow.unknown)
                {
                    fix = result;
                }
                foreach (Comparable c in comparables)
                {
                    // A visible failing child returns the status merged from the children before
                    // it.
                    if (c.isVisibleForAll() && !(c.evaluate(bk)))
                    {
                        fix = result;
                        return fix;
                    }

                    switch (type)
                    {

                        case KNOWLEDGETYPE.LongSuit:
                            result = reduceRestrictive(result, c.deduceLongSuit(bk));
                            break;
                    }
                }
                return result;
            }
            else if (this.type == Comparator.OR)
            { //OR
                foreach (Comparable c in comparables)
                {

                    switch (type)
                    {

                        case KNOWLEDGETYPE.LongSuit:
                            result = reduceNonRestrictive(result, c.deduceLongSuit(bk));
                            break;
                    }
                }
                return result;
            }

            else
            {
                return result;
            }
        }

        /// <summary>
        /// Folds the card lists each child deduces. Under AND, reduceRestrictive adds to the list
        /// every card whose name is not already present. Under OR, reduceNonRestrictive keeps only
        /// the cards whose names appear in both lists. Returns null when no child yields a list.
        /// </summary>
        private List<Card> reduceEvaluatorCards(BidKnowledge bk, KNOWLEDGETYPE type)
        {
            List<Card> result = null;
            List<Card> fix = null;
            if (comparables.Count == 0)
            {
                return result;
            }
            if (this.type == Comparator.AND) //AND
            {

                if (result != null)
                {
                    fix = result.FindAll(x => x.Value > 0);
                }
                foreach (Comparable c in comparables)
                {
                    // A visible failing child ends the AND fold with fix instead of the cards
                    // gathered so far.
                    if (c.isVisibleForAll() && !(c.evaluate(bk)))
                    {
                        return fix;
                    }
                    switch (type)
                    {
                        case KNOWLEDGETYPE.HasCards:
                            result = reduceRestrictive(result, c.deduceHasCards(bk));
                            break;
                        case KNOWLEDGETYPE.NotHasCards:
                            result = reduceRestrictive(result, c.deduceNotHasCards(bk));
                            break;
                    }
                }
                return result;
            }
            else if (this.type == Comparator.OR)
            { //OR
                foreach (Comparable c in comparables)
                {
                    switch (type)
                    {
                        case KNOWLEDGETYPE.HasCards:
                            result = reduceNonRestrictive(result, c.deduceHasCards(bk));
                            break;
                        case KNOWLEDGETYPE.NotHasCards:
                            result = reduceNonRestrictive(result, c.deduceNotHasCards(bk));
                            break;
                    }
                }
                return result;
            }

            else
            {
                return result;
            }
        }

        /// <summary>
        /// Folds the per-suit status dictionaries for stopper, control and first-control knowledge.
        /// The merges compare suit by suit, and from the second child on they throw
        /// ArgumentException unless both dictionaries cover every Suit value.
        /// </summary>
        private Dictionary<Suit, KnowStatus> reduceEvaluatorSuitKnowStatus(BidKnowledge bk, KNOWLEDGETYPE type)
        {
            Dictionary<Suit, KnowStatus> result = null;
            Dictionary<Suit, KnowStatus> fix = null;
            if (comparables.Count == 0)
            {
                return result;
            }
            if (this.type == Comparator.AND) //AND
            {
                if (result != null)
                {
                    fix = new Dictionary<Suit, KnowStatus>();
                    foreach (Suit s in result.Keys)
                    {
                        fix.Add(s, KnowStatus.firstcase);
                    }
                }
                foreach (Comparable c in comparables)
                {
                    // A visible failing child ends the AND fold with fix instead of the statuses
                    // merged so far.
                    if (c.isVisibleForAll() && !(c.evaluate(bk)))
                    {
                        return fix;
                    }
                    switch (type)
                    {
                        case KNOWLEDGETYPE.StopperSuit:
                            result = reduceRestrictive(result, c.deduceStopperInSuit(bk));
                            break;
                        case KNOWLEDGETYPE.ControlSuit:
                            result = reduceRestrictive(result, c.deduceControlInSuit(bk));
                            break;
                        case KNOWLEDGETYPE.FirstControlSuit:
                            result = reduceRestrictive(result, c.deduceFirstControlInSuit(bk));
                            break;
                    }
                }
                return result;
            }
            else if (this.type == Comparator.OR)
            { //OR
                foreach (Comparable c in comparables)
                {
                    switch (type)
                    {
                        case KNOWLEDGETYPE.StopperSuit:
                            result = reduceNonRestrictive(result, c.deduceStopperInSuit(bk));
                            break;
                        case KNOWLEDGETYPE.ControlSuit:
                            result = reduceNonRestrictive(result, c.deduceControlInSuit(bk));
                            break;
                        case KNOWLEDGETYPE.FirstControlSuit:
                            result = reduceNonRestrictive(result, c.deduceFirstControlInSuit(bk));
                            break;
                    }
                }
                return result;
            }

            else
            {
                return result;
            }
        }

        /// <summary>
        /// Folds the lists of numbers each child deduces for ace and king Blackwood knowledge. AND
        /// keeps the numbers common to all lists, and OR keeps every number seen, each without
        /// repeats.
        /// </summary>
        private List<int> reduceEvaluatorNums(BidKnowledge bk, KNOWLEDGETYPE type)
        {
            List<int> result = null;
            List<int> fix = null;
            if (comparables.Count == 0)
            {
                return result;
            }
            if (this.type == Comparator.AND)
            {
                if (result != null)
                {
                    fix = result;
                }
                foreach (Comparable c in comparables)
                {
                    // A visible failing child returns the list merged from the children before it.
                    if (c.isVisibleForAll() && !(c.evaluate(bk)))
                    {
                        fix = result;
                        return fix;
                    }
                    switch (type)
                    {
                        case KNOWLEDGETYPE.AcesBlackwood:
                            result = reduceRestrictive(result, c.deduceAcesBlackwood(bk));
                            break;
                        case KNOWLEDGETYPE.KingsBlackwood:
                            result = reduceRestrictive(result, c.deduceKingsBlackwood(bk));
                            break;

                    }
                }
                return result;
            }
            else if (this.type == Comparator.OR)
            {
                foreach (Comparable c in comparables)
                {
                    switch (type)
                    {
                        case KNOWLEDGETYPE.AcesBlackwood:
                            result = reduceNonRestrictive(result, c.deduceAcesBlackwood(bk));
                            break;
                        case KNOWLEDGETYPE.KingsBlackwood:
                            result = reduceNonRestrictive(result, c.deduceKingsBlackwood(bk));
                            break;
                    }
                }
                return result;
            }

            else
            {
                return result;
            }
        }

        /// <summary>
        /// Narrows a to the overlap with b, so [10,15] and [12,20] give [12,15]. The object passed
        /// as a is changed in place and returned, with no copy made here. If the ranges do not
        /// overlap, Min can end up above Max, for example [1,3] and [5,8] give [5,3].
        /// </summary>
        private Range reduceRestrictive(Range a, Range b)
        {
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            if (a.Min < b.Min)
            {
                a.Min = b.Min;
            }
            if (a.Max > b.Max)
            {
                a.Max = b.Max;
            }
            return a;
        }

        /// <summary>
        /// Widens a to cover b, so [10,15] and [12,20] give [10,20]. The object passed as a is
        /// changed in place and returned.
        /// </summary>
        private Range reduceNonRestrictive(Range a, Range b)
        {
            //comprobaremos que no tenga pasarlos a null...
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            if (a.Min > b.Min)
            {
                a.Min = b.Min;
            }
            if (a.Max < b.Max)
            {
                a.Max = b.Max;
            }
            return a;
        }

        /// <summary>
        /// Applies the Range narrowing suit by suit, writing into the Range objects held by a. The
        /// count check compares only sizes, so a key in a that is missing from b still throws
        /// KeyNotFoundException at the b[r.Key] lookup.
        /// </summary>
        private Dictionary<Suit, Range> reduceRestrictive(Dictionary<Suit, Range> a, Dictionary<Suit, Range> b)
        {
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            if (a.Count != Enum.GetValues(typeof(Suit)).Length || b.Count != Enum.GetValues(typeof(Suit)).Length)
            {
                throw new ArgumentException("The arguments have to contain all suits.", "Dictionary<Suit,Range>");
            }
            foreach (KeyValuePair<Suit, Range> r in a)
            {
                if (r.Value.Min < b[r.Key].Min)
                {
                    a[r.Key].Min = b[r.Key].Min;
                }
                if (r.Value.Max > b[r.Key].Max)
                {
                    a[r.Key].Max = b[r.Key].Max;
                }
            }
            return a;
        }

        /// <summary>
        /// Applies the Range widening suit by suit, writing into a's Range objects, with the same
        /// count check as the restrictive version.
        /// </summary>
        private Dictionary<Suit, Range> reduceNonRestrictive(Dictionary<Suit, Range> a, Dictionary<Suit, Range> b)
        {
            //comprobaremos que no tenga pasarlos a null...
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            if (a.Count != Enum.GetValues(typeof(Suit)).Length || b.Count != Enum.GetValues(typeof(Suit)).Length)
            {
                throw new ArgumentException("The arguments have to contain all suits.", "Dictionary<Suit,Range>");
            }
            foreach (KeyValuePair<Suit, Range> r in a)
            {
                if (r.Value.Min > b[r.Key].Min)
                {
                    a[r.Key].Min = b[r.Key].Min;
                }
                if (r.Value.Max < b[r.Key].Max)
                {
                    a[r.Key].Max = b[r.Key].Max;
                }
            }
            return a;
        }

        /// <summary>
        /// unknown and firstcase count as no information and give way to the other argument,
        /// checking unknown first. So unknown with firstcase returns firstcase whichever side it is
        /// on. Two equal other values stay as they are, and two different ones give firstcase.
        /// </summary>
        private KnowStatus reduceRestrictive(KnowStatus a, KnowStatus b)
        {
            if (a == KnowStatus.unknown)
            {
                return b;
            }
            if (b == KnowStatus.unknown)
            {
                return a;
            }
            if (a == KnowStatus.firstcase)
            {
                return b;
            }
            if (b == KnowStatus.firstcase)
            {
                return a;
            }
            if (a != b)
            {
                a = KnowStatus.firstcase;
            }
            return a;
        }

        /// <summary>
        /// unknown gives way to the other argument, but firstcase on either side wins. Any other
        /// mismatch also gives firstcase, so only equal values survive unchanged.
        /// </summary>
        private KnowStatus reduceNonRestrictive(KnowStatus a, KnowStatus b)
        {
            //comprobaremos que no tenga pasarlos a null...
            if (a == KnowStatus.unknown)
            {
                return b;
            }
            if (b == KnowStatus.unknown)
            {
                return a;
            }
            if (a == KnowStatus.firstcase || b == KnowStatus.firstcase)
            {
                return KnowStatus.firstcase;
            }
            if (b == a)
            {
                return a;
            }
            if (a != b)
            {
                return KnowStatus.firstcase;
            }

            return a;
        }

        /// <summary>
        /// Merges per-suit statuses in a fixed Suit enum order. A firstcase in a takes b's value, a
        /// firstcase in b keeps a's value, and two different values give firstcase. Unlike the
        /// scalar merge, unknown gets no special treatment here.
        /// </summary>
        private Dictionary<Suit, KnowStatus> reduceRestrictive(Dictionary<Suit, KnowStatus> a, Dictionary<Suit, KnowStatus> b)
        {
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            if (a.Count != Enum.GetValues(typeof(Suit)).Length || b.Count != Enum.GetValues(typeof(Suit)).Length)
            {
                throw new ArgumentException("The arguments have to contain all suits.", "Dictionary<Suit,Range>");
            }
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (a[s] == KnowStatus.firstcase)
                {
                    a[s] = b[s];
                }
                else if (b[s] == KnowStatus.firstcase)
                {
                    // This copies a's value into b, so the returned dictionary a is unaffected and
                    // only the caller's b changes.
                    b[s] = a[s];
                }
                else if (a[s] != b[s])
                {
                    a[s] = KnowStatus.firstcase;
                }
            }
            return a;
        }

        /// <summary>
        /// Any suit where the two dictionaries differ becomes firstcase, whatever the values are.
        /// Matching suits keep their shared value, and a is changed in place and returned.
        /// </summary>
        private Dictionary<Suit, KnowStatus> reduceNonRestrictive(Dictionary<Suit, KnowStatus> a, Dictionary<Suit, KnowStatus> b)
        {
            //comprobaremos que no tenga pasarlos a null...
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            if (a.Count != Enum.GetValues(typeof(Suit)).Length || b.Count != Enum.GetValues(typeof(Suit)).Length)
            {
                throw new ArgumentException("The arguments have to contain all suits.", "Dictionary<Suit,Range>");
            }
            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                if (a[s] != b[s])
                {
                    a[s] = KnowStatus.firstcase;
                }
            }
            return a;
        }

        /// <summary>
        /// firstcase and then unknown give way to the other argument, so firstcase with unknown
        /// returns unknown. Two different definite values merge to unknown.
        /// </summary>
        private BidSuitKnow reduceRestrictive(BidSuitKnow a, BidSuitKnow b)
        {
            if (a == BidSuitKnow.firstcase)
            {
                return b;
            }
            if (b == BidSuitKnow.firstcase)
            {
                return a;
            }
            if (a == BidSuitKnow.unknown)
            {
                return b;
            }
            if (b == BidSuitKnow.unknown)
            {
                return a;
            }
            if (a != b)
            {
                a = BidSuitKnow.unknown;
            }
            return a;
        }

        /// <summary>
        /// firstcase gives way to the other argument. unknown on either side wins, and two
        /// different definite values also give unknown.
        /// </summary>
        private BidSuitKnow reduceNonRestrictive(BidSuitKnow a, BidSuitKnow b)
        {
            //comprobaremos que no tenga pasarlos a null...
            if (a == BidSuitKnow.firstcase)
            {
                return b;
            }
            if (b == BidSuitKnow.firstcase)
            {
                return a;
            }
            if (a == BidSuitKnow.unknown || b == BidSuitKnow.unknown)
            {
                return BidSuitKnow.unknown;
            }
            if (b == a)
            {
                return a;
            }
            if (a != b)
            {
                return BidSuitKnow.unknown;
            }

            return a;
        }

        /// <summary>
        /// Cards are matched by getName(). Every card in b whose name is not already in a is added
        /// to a, so {x,y} and {y,z} become {x,y,z}. The list passed as a is changed in place, and
        /// repeats already in a are left alone.
        /// </summary>
        private List<Card> reduceRestrictive(List<Card> a, List<Card> b)
        {
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            if (b != null)
            {
                foreach (Card c in b)
                {
                    if (!a.Exists(x => x.getName().Equals(c.getName())))
                    {
                        a.Add(c);
                    }
                }
            }
            return a;
        }

        /// <summary>
        /// Returns a new list of the cards in a whose names appear in b, so {x,y} and {y,z} give
        /// {y}. When b is empty, a itself is cleared and returned.
        /// </summary>
        private List<Card> reduceNonRestrictive(List<Card> a, List<Card> b)
        {
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            if (b == null || b.Count == 0)
            {
                a.Clear();
                return a;
            }
            return a.FindAll(c => b.Exists(x => c.getName() == x.getName()));
        }

        /// <summary>
        /// LINQ Intersect returns, as a new list, the distinct values found in both lists, in a's
        /// order. For example [1,2,2,3] and [2,3,4] give [2,3].
        /// </summary>
        private List<int> reduceRestrictive(List<int> a, List<int> b)
        {
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            return a.Intersect(b).ToList();
        }

        /// <summary>
        /// LINQ Union returns, as a new list, the distinct values of a followed by those only in b.
        /// For example [1,2] and [2,4] give [1,2,4].
        /// </summary>
        private List<int> reduceNonRestrictive(List<int> a, List<int> b)
        {
            if (a == null)
            {
                return b;
            }
            if (b == null)
            {
                return a;
            }
            return a.Union(b).ToList();
        }

        /// <summary>
        /// Tests the children against the BidKnowledge. AND returns false at the first failing
        /// child, and every other comparator returns true at the first passing one. No children
        /// always gives false, and children after the deciding one are not evaluated.
        /// </summary>
        public bool evaluate(BidKnowledge bidKnowledge)
        {
            if (comparables.Count == 0)
            {
                return false;
            }
            if (this.type == Comparator.AND)
            {
                foreach (Comparable c in comparables)
                {
                    if (!c.evaluate(bidKnowledge))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                foreach (Comparable c in comparables)
                {
                    if (c.evaluate(bidKnowledge))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Ignores xmlnode and returns this same instance. Building an Evaluator therefore happens
        /// through the constructor and the Comparables list, not through this method.
        /// </summary>
        public Comparable generate(XElement xmlnode)
        {
            return this;

        }

        /// <summary>
        /// Builds a header line with the comparator and then one line per child, numbered from 1,
        /// using each child's own ToString. A nested Evaluator's text is therefore included in
        /// full.
        /// </summary>
        public override String ToString()
        {
            String s = "Nodo con evaluador: " + this.type + "\n";
            int i = 1;
            foreach (Comparable c in comparables)
            {
                s += "Comparable " + i + " : " + c.ToString() + "\n";
                i++;
            }
            return s;

        }

        /// <summary>
        /// Always false. A parent AND fold therefore never stops early because of a nested
        /// Evaluator, even when that Evaluator does not hold.
        /// </summary>
        public bool isVisibleForAll()
        {
            return false;
        }

        // Gets the set of knowledge from commands.
        public Range deduceHonorPoints(BidKnowledge bk)
        {
            // Each deduce method only names its knowledge type and leaves all the combining to the
            // matching reduceEvaluator fold, so adding a knowledge type means adding a case to
            // that fold in both its AND and OR switches.
            return this.reduceEvaluatorRange(bk, KNOWLEDGETYPE.HonorPoints);
        }

        public Range deduceHonorPointsPair(BidKnowledge bk)
        {
            return this.reduceEvaluatorRange(bk, KNOWLEDGETYPE.HonorPointsPair);
        }

        public KnowStatus deduceIsVoid(BidKnowledge bk)
        {
            return this.reduceEvaluatorKnowStatus(bk, KNOWLEDGETYPE.IsVoid);
        }

        public KnowStatus deduceIsSingleton(BidKnowledge bk)
        {
            return this.reduceEvaluatorKnowStatus(bk, KNOWLEDGETYPE.IsSingleton);
        }

        public Range deduceDistributionPoints(BidKnowledge bk)
        {
            return this.reduceEvaluatorRange(bk, KNOWLEDGETYPE.DistributionPoints);
        }

        public Range deduceTotalPoints(BidKnowledge bk)
        {
            return this.reduceEvaluatorRange(bk, KNOWLEDGETYPE.TotalPoints);
        }

        public Range deduceHdpPair(BidKnowledge bk)
        {
            return this.reduceEvaluatorRange(bk, KNOWLEDGETYPE.HDPPair);
        }

        public Dictionary<Suit, Range> deduceNumSuitCards(BidKnowledge bk)
        {
            // The per-suit counts returned here are already tightened so the four suits fit a
            // 13-card hand, unlike the pair counts below.
            return this.reduceEvaluatorSuits(bk, KNOWLEDGETYPE.NumSuitCards);
        }

        public Range deduceLongSuitNumCards(BidKnowledge bk)
        {
            return this.reduceEvaluatorRange(bk, KNOWLEDGETYPE.LongSuitNumCards);
        }

        public Dictionary<Suit, Range> deduceNumSuitCardsPair(BidKnowledge bk)
        {
            return this.reduceEvaluatorSuits(bk, KNOWLEDGETYPE.NumSuitCardsPair);
        }

        public BidSuitKnow deduceLongSuit(BidKnowledge bk)
        {
            // Returns firstcase when there are no children, because that is the fold's starting
            // value.
            return this.reduceEvaluatorBidSuit(bk, KNOWLEDGETYPE.LongSuit);
        }

        public Range deduceNumAces(BidKnowledge bk)
        {
            return this.reduceEvaluatorRange(bk, KNOWLEDGETYPE.NumAces);
        }

        public Range deduceNumKings(BidKnowledge bk)
        {
            return this.reduceEvaluatorRange(bk, KNOWLEDGETYPE.NumKings);
        }

        public List<Card> deduceHasCards(BidKnowledge bk)
        {
            // Returns null when there are no children or when no child returns a list.
            return this.reduceEvaluatorCards(bk, KNOWLEDGETYPE.HasCards);
        }

        public List<Card> deduceNotHasCards(BidKnowledge bk)
        {
            return this.reduceEvaluatorCards(bk, KNOWLEDGETYPE.NotHasCards);
        }

        public Dictionary<Suit, KnowStatus> deduceStopperInSuit(BidKnowledge bk)
        {
            // The returned dictionary may be the object a child returned, already changed in place
            // by later merges.
            return this.reduceEvaluatorSuitKnowStatus(bk, KNOWLEDGETYPE.StopperSuit);
        }

        public Dictionary<Suit, KnowStatus> deduceControlInSuit(BidKnowledge bk)
        {
            return this.reduceEvaluatorSuitKnowStatus(bk, KNOWLEDGETYPE.ControlSuit);
        }

        public Dictionary<Suit, KnowStatus> deduceFirstControlInSuit(BidKnowledge bk)
        {
            return this.reduceEvaluatorSuitKnowStatus(bk, KNOWLEDGETYPE.FirstControlSuit);
        }

        public List<Int32> deduceAcesBlackwood(BidKnowledge bk)
        {
            // A child that returns null adds nothing. If every child returns null, the result is
            // null rather than an empty list.
            return this.reduceEvaluatorNums(bk, KNOWLEDGETYPE.AcesBlackwood);
        }

        public List<Int32> deduceKingsBlackwood(BidKnowledge bk)
        {
            return this.reduceEvaluatorNums(bk, KNOWLEDGETYPE.KingsBlackwood);
        }
    }
}
