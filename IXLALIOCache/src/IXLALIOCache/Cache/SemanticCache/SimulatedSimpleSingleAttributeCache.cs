/*
 * Simulates a semantic cache over one numeric attribute so that an experiment can ask for a query
 * of a chosen kind: a cache hit, a miss, a partial hit or an extended hit. Each generator samples
 * the fraction of the relation a query should select and merges the intervals of the cached
 * regions' predicates. It maps those intervals through the attribute's quantile into probability
 * space, where 0 to 1 covers the whole relation, and then places a range predicate inside or
 * outside that coverage. The miss and partial-hit generators add a region to the shared
 * SemanticRegions list, and AddToCache evicts by oldest LastUsed. The hit and extended-hit
 * generators only refresh LastUsed on the regions they reuse.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FenviRen.ExtensionMethods;
using FenviRen.Generators;
using FenviRen.IntervalTree;
using FenviRen.Interfaces;
using FenviRen.Predicates;
using FenviRen.Query;
using FenviRen.Variables;

#endregion //using

namespace IXLALIOCache.Cache.SemanticCache {
    /// <summary>
    /// Query generator driven by an experiment, where RT is the record type and AT is the
    /// comparable value type of the single attribute that every generated predicate ranges over.
    /// </summary>
    public class SimulatedSimpleSingleAttributeCache<RT, AT>
        : SemanticCacheBase<RT>, ISemanticQueryGenerator<RT>
        where RT : new()
        where AT : struct, IComparable<AT> {
        #region Private Members

        /// <summary>
        /// Selects the one attribute; it is used both to resolve the quantile and to build every
        /// range predicate.
        /// </summary>
        private Expression<Func<RT, AT>> _attributeExpression;
        private ICachedQueryBatchExperiment<RT> _experiment;

        #endregion //Private Members

        /// <summary>
        /// The base class receives the experiment's MaxCachedTuples and MaxCacheRegions, while
        /// AddToCache limits the region count by Experiment.MaxCacheableRegions.
        /// </summary>
        public SimulatedSimpleSingleAttributeCache(Expression<Func<RT, AT>> attributeExpression
            , ICachedQueryBatchExperiment<RT> experiment) : base(experiment.MaxCachedTuples
            , experiment.MaxCacheRegions) {
            Experiment = experiment;
            this._attributeExpression = attributeExpression;
        }

        #region ISemanticQueryGenerator Members

        public ICachedQueryBatchExperiment<RT> Experiment {
            get { return _experiment; }
            set { _experiment = value; }
        }

        /// <summary>
        /// Trimming is never done by this simulated cache; every call throws.
        /// </summary>
        public override ISemanticCacheTrimmedQuery<RT, PT> TrimQuery<PT>(IQuery<RT, PT> query) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stamping LastUsed before adding makes the new region the most recent, so eviction
        /// removes older regions first. For example, with a limit of 3 and a fourth region added,
        /// the region with the earliest LastUsed is removed. If the limit is 0 the new region is
        /// removed too, and the Count &gt; 0 check ends the loop once the list is empty.
        /// </summary>
        public override void AddToCache<PT>(ISemanticCacheRegion<RT, PT> region) {
            region.LastUsed = DateTime.Now;
            SemanticRegions.Add(region);

            while (SemanticRegions.Count > Experiment.MaxCacheableRegions && SemanticRegions.Count > 0) {
                SemanticRegions
                    .Remove(SemanticRegions.OrderBy(r => r.LastUsed)
                        .First());
            }
        } //adds query to cache

        /// <summary>
        /// Picks the cached region whose predicate selectivity is closest to a sampled fraction.
        /// For example, a sample of 0.1 against regions of 0.05 and 0.2 gives distances of 0.05 and
        /// 0.1, so the first is chosen. OrderBy is stable, so on a tie the earlier region in the
        /// list wins. First throws InvalidOperationException when the cache holds no regions.
        /// </summary>
        public IQuery<RT> GetCacheHit(RandomNumericVariableBase percentOfRelationVariable) {
            var percentOfRelation = percentOfRelationVariable.Sample();
            ISemanticCacheRegion<RT> r = SemanticRegions.OrderBy(x =>
                Math.Abs(percentOfRelation - x.UnTypedQuery.Predicate.PercentOfRelation())).First();
            // Refreshing LastUsed keeps the reused region away from LRU eviction in AddToCache.
            r.LastUsed = DateTime.Now;
            return r.UnTypedQuery;
        }


        /// <summary>
        /// Builds a range that lies wholly in a part of the relation no cached region covers, then
        /// records it as a new region.
        /// </summary>
        public IQuery<RT> GetCacheMiss(RandomNumericVariableBase percentOfRelationVariable) {
            var percentOfRelation = percentOfRelationVariable.Sample();
            IList<Interval<double>> cachedIntervals = new List<Interval<double>>();
            // Union, in attribute-value space, of the intervals of every cached predicate.
            foreach (ISemanticCacheRegion<RT> r in SemanticRegions) {
                IList<Interval<double>> rIntervals = r.UnTypedQuery.Predicate.ComputeIntervals<RT, double>();
                cachedIntervals = cachedIntervals.CombineIntervals(rIntervals);
            }
            // The quantile turns attribute values into cumulative probabilities, so cached
            // intervals become fractions of the relation.
            var quantile =
                _attributeExpression.ResolveAttributeDesc()
                    .ResolveQuantileForSingleAttributeNumeric();
            var ba = new ComparableAttributePredicateGenerator<RT>();
            IPredicate<RT> ap;
            if (cachedIntervals.Count > 0) {
                IList<Interval<double>> cachedProbabilityIntervals = new List<Interval<double>>();
                foreach (Interval<double> i in cachedIntervals) {
                    var start = quantile.CalculateProbability(i.Start);
                    var end = quantile.CalculateProbability(i.End);
                    cachedProbabilityIntervals.Add(new Interval<double>(start, end));
                }

                // Complement inside [0, 1]. For example, cached [0.2, 0.5] leaves [0, 0.2] and
                // [0.5, 1].
                var unCachedIntervals = cachedProbabilityIntervals.NegateIntervals(0d, 1d);
                // A gap qualifies only when it is strictly wider than the fraction, so the whole
                // range fits. With a fraction of 0.25, [0, 0.2] is dropped and [0.5, 1] is kept.
                var intervalsEnoughSize =
                    unCachedIntervals.Where(i => i.End - i.Start > percentOfRelation).ToList();
                // Draws new fractions until at least one gap is wide enough; the method continues
                // only after such a draw.
                while (intervalsEnoughSize.Count == 0) {
                    percentOfRelation = percentOfRelationVariable.Sample();
                    intervalsEnoughSize = unCachedIntervals.Where(i => i.End - i.Start > percentOfRelation).ToList();
                }
                Interval<double> pickedInterval;
                if (intervalsEnoughSize.Count > 1) {
                    // With several candidate gaps, a uniform sample over the list length is
                    // truncated to an index.
                    var pickFromIntervalsVar = new UniformVariable(0, intervalsEnoughSize.Count);
                    var pickFromIntervals = (int) pickFromIntervalsVar.Sample();
                    pickedInterval = intervalsEnoughSize[pickFromIntervals];
                } else {
                    pickedInterval = intervalsEnoughSize.First();
                }
                // Limiting the start to End minus the fraction keeps the range inside the gap. For
                // the gap [0.5, 1] and a fraction of 0.25, the start falls in [0.5, 0.75].
                var startVar = new UniformVariable(pickedInterval.Start
                    , pickedInterval.End - percentOfRelation);
                ap = ba.GenerateAttributeConjunctionRangePredicate(_attributeExpression
                    , new ConstantVariable(percentOfRelation)
                    , startVar);
            } else {
                // With nothing cached, the range may start anywhere that still leaves room for its
                // width before 1.
                var startVar = new UniformVariable(0, 1 - percentOfRelation);
                ap = ba.GenerateAttributeConjunctionRangePredicate(_attributeExpression
                    , new ConstantVariable(percentOfRelation)
                    , startVar);
            }
            IQuery<RT, RT> sq = new SimpleQuery<RT>(ap);
            // Recording the new query as a region makes later calls treat its range as cached; the
            // region is created with a null second argument.
            AddToCache(new SemanticCacheRegion<RT, RT>(sq, null));
            return sq;
        }

        /// <summary>
        /// Returns an OR of two ranges: one of width fraction × overlap inside a cached interval
        /// and one of width fraction × (1 − overlap) inside an uncached gap. For example, a
        /// fraction of 0.2 and an overlap of 0.4 give 0.08 inside and 0.12 outside the cache.
        /// </summary>
        public IQuery<RT> GetCachePartialHit(RandomNumericVariableBase percentOfRelationVariable
            , RandomNumericVariableBase percentOfCacheOverlapVariable) {
            var percentOfRelation = percentOfRelationVariable.Sample();
            var percentOfCacheOverlap = percentOfCacheOverlapVariable.Sample();

            IList<Interval<double>> cachedIntervals = new List<Interval<double>>();
            foreach (ISemanticCacheRegion<RT> r in SemanticRegions) {
                IList<Interval<double>> rIntervals = r.UnTypedQuery.Predicate.ComputeIntervals<RT, double>();
                cachedIntervals = cachedIntervals.CombineIntervals(rIntervals);
            }

            var quantile =
                _attributeExpression.ResolveAttributeDesc()
                    .ResolveQuantileForSingleAttributeNumeric();
            var ba = new ComparableAttributePredicateGenerator<RT>();
            IList<Interval<double>> cachedProbabilityIntervals = new List<Interval<double>>();
            foreach (Interval<double> i in cachedIntervals) {
                var start = quantile.CalculateProbability(i.Start);
                var end = quantile.CalculateProbability(i.End);
                cachedProbabilityIntervals.Add(new Interval<double>(start, end));
            }

            var unCachedIntervals = cachedProbabilityIntervals.NegateIntervals(0d, 1d);
            var cachedPercentOfRelation = percentOfRelation * percentOfCacheOverlap;
            var unCachedPercentOfRelation = percentOfRelation * (1 - percentOfCacheOverlap);

            // Neither candidate list is resampled here. If no cached interval or no gap is wider
            // than its share, First throws InvalidOperationException.
            var cacheExtendingIntervals = cachedProbabilityIntervals.ToCachedProbabilityIntervals()
                .Where(cpi => cpi.Size > cachedPercentOfRelation).ToList();
            var nonCachedIntervals = unCachedIntervals.ToUnCachedProbabilityIntervals()
                .Where(ucp => ucp.Size > unCachedPercentOfRelation).ToList();
            CachedProbabilityInterval extendedInterval;
            if (cacheExtendingIntervals.Count > 1) {
                var pickFromIntervalsVar = new UniformVariable(0, cacheExtendingIntervals.Count);
                var pickFromIntervals = (int) pickFromIntervalsVar.Sample();
                extendedInterval = cacheExtendingIntervals[pickFromIntervals];
            } else {
                extendedInterval = cacheExtendingIntervals.First();
            }

            UnCachedProbabilityInterval nonCachedInterval;
            if (nonCachedIntervals.Count > 1) {
                var pickFromIntervalsVarNC = new UniformVariable(0, nonCachedIntervals.Count);
                var pickFromIntervals = (int) pickFromIntervalsVarNC.Sample();
                nonCachedInterval = nonCachedIntervals[pickFromIntervals];
            } else {
                nonCachedInterval = nonCachedIntervals.First();
            }
            // extendedStartVar places ep inside the chosen cached interval, and cachedStartVar
            // places cp inside the chosen uncached gap, each leaving room for its own width.
            var extendedStartVar = new UniformVariable(extendedInterval.Interval.Start
                , extendedInterval.Interval.End - cachedPercentOfRelation);
            var cachedStartVar = new UniformVariable(nonCachedInterval.Interval.Start
                , nonCachedInterval.Interval.End - unCachedPercentOfRelation);


            var ep = ba.GenerateAttributeConjunctionRangePredicate(_attributeExpression
                , new ConstantVariable(cachedPercentOfRelation)
                , extendedStartVar);
            var cp = ba.GenerateAttributeConjunctionRangePredicate(_attributeExpression
                , new ConstantVariable(unCachedPercentOfRelation)
                , cachedStartVar);
            var bp = new BinaryPredicate<RT>(ep, cp, BinaryComparisonType.OR);


            // Only the uncached part, cp, becomes a new region, because the other part already
            // lies within cached coverage; the caller still gets the full OR query.
            IQuery<RT, RT> sq = new SimpleQuery<RT>(cp);
            AddToCache(new SemanticCacheRegion<RT, RT>(sq, null));
            return new SimpleQuery<RT>(bp);
        }

        /// <summary>
        /// Builds a range that lies wholly inside one merged cached interval and adds no region.
        /// </summary>
        public IQuery<RT> GetCacheExtendedHit(RandomNumericVariableBase percentOfRelationVariable) {
            IList<Interval<double>> cachedIntervals = new List<Interval<double>>();
            foreach (ISemanticCacheRegion<RT> r in SemanticRegions) {
                IList<Interval<double>> rIntervals = r.UnTypedQuery.Predicate.ComputeIntervals<RT, double>();
                cachedIntervals = cachedIntervals.CombineIntervals(rIntervals);
            }

            var quantile =
                _attributeExpression.ResolveAttributeDesc()
                    .ResolveQuantileForSingleAttributeNumeric();
            var ba = new ComparableAttributePredicateGenerator<RT>();
            IList<Interval<double>> cachedProbabilityIntervals = new List<Interval<double>>();
            foreach (Interval<double> i in cachedIntervals) {
                var start = quantile.CalculateProbability(i.Start);
                var end = quantile.CalculateProbability(i.End);
                cachedProbabilityIntervals.Add(new Interval<double>(start, end));
            }

            double percentOfRelation;
            List<CachedProbabilityInterval> cacheExtendingIntervals;
            // Resamples the fraction until some merged cached interval is strictly wider than it,
            // because the range must fit inside that interval.
            do {
                percentOfRelation = percentOfRelationVariable.Sample();
                cacheExtendingIntervals = cachedProbabilityIntervals.ToCachedProbabilityIntervals()
                    .Where(cp => cp.Size > percentOfRelation).ToList();
            } while (cacheExtendingIntervals.Count == 0);
            CachedProbabilityInterval extendedInterval;
            if (cacheExtendingIntervals.Count > 1) {
                var pickFromIntervalsVar = new UniformVariable(0, cacheExtendingIntervals.Count);
                var pickFromIntervals = (int) pickFromIntervalsVar.Sample();
                extendedInterval = cacheExtendingIntervals[pickFromIntervals];
            } else {
                extendedInterval = cacheExtendingIntervals.First();
            }
            var extendedStartVar = new UniformVariable(extendedInterval.Interval.Start
                , extendedInterval.Interval.End - percentOfRelation);
            var ep = ba.GenerateAttributeConjunctionRangePredicate(_attributeExpression
                , new ConstantVariable(percentOfRelation)
                , extendedStartVar);

            // The generated predicate's intervals are compared with each region to find which
            // regions it reuses.
            var predicateIntervals = ep.ComputeIntervals<RT, double>();

            foreach (ISemanticCacheRegion<RT> r in SemanticRegions) {
                IList<Interval<double>> cachedRegionIntervals = r.UnTypedQuery.Predicate.ComputeIntervals<RT, double>();
                var isMatch = false;
                // A region counts as a match when one of its intervals intersects a predicate
                // interval and the intersection equals that predicate interval exactly, meaning
                // the region contains it. Because the candidates came from merged intervals, a
                // range that spans two adjacent regions matches neither one.
                foreach (var predInterval in predicateIntervals) {
                    var intersect = cachedRegionIntervals.Where(i => i.IsOverlaped(predInterval))
                        .Select(i => i.ComputeIntervalsIntersect(predInterval))
                        .Where(x => x.Start == predInterval.Start && x.End == predInterval.End);
                    if (intersect.Any()) {
                        isMatch = true;
                        break;
                    }
                }

                // Every containing region is refreshed, not only the first one found.
                if (isMatch)
                    r.LastUsed = DateTime.Now;
            }

            // Unlike the miss and partial-hit generators, nothing is added to the cache here.
            return new SimpleQuery<RT>(ep);
        }

        #endregion //ISemanticQueryGenerator Members
    }

    /// <summary>
    /// Wraps an interval in probability space; Size is its width, the fraction of the relation it
    /// covers.
    /// </summary>
    internal class ProbabilityInterval {
        private Interval<double> _interval;

        internal ProbabilityInterval(Interval<double> interval) {
            this.Interval = interval;
        }

        internal Interval<double> Interval {
            get { return _interval; }
            private set { _interval = value; }
        }

        internal double Size {
            get {
                return Interval.End - Interval.Start;
            }
        }
    }

    /// <summary>
    /// Adds no behaviour; the type only marks an interval as taken from cached coverage.
    /// </summary>
    internal class CachedProbabilityInterval : ProbabilityInterval {
        internal CachedProbabilityInterval(Interval<double> interval) : base(interval) {
        }
    }

    /// <summary>
    /// Adds no behaviour; the type only marks an interval as taken from uncached gaps.
    /// </summary>
    internal class UnCachedProbabilityInterval : ProbabilityInterval {
        internal UnCachedProbabilityInterval(Interval<double> interval) : base(interval) {
        }
    }

    /// <summary>
    /// Wraps each interval into its marker type in a new list, keeping the input order so indexes
    /// picked by the generators stay aligned.
    /// </summary>
    internal static class CacheHelper {
        internal static List<CachedProbabilityInterval> ToCachedProbabilityIntervals(
            this IEnumerable<Interval<double>> intervals) {
            var cachedIntervals = new List<CachedProbabilityInterval>(intervals.Select(i => new CachedProbabilityInterval(i)));
            return cachedIntervals;
        }

        internal static List<UnCachedProbabilityInterval> ToUnCachedProbabilityIntervals(
            this IEnumerable<Interval<double>> intervals) {
            var unCachedIntervals = new List<UnCachedProbabilityInterval>(intervals.Select(i => new UnCachedProbabilityInterval(i)));
            return unCachedIntervals;
        }
    }
}
