/*
 * Builds batches of single-attribute queries for cache experiments by mixing queries drawn from a
 * simulated cache with cache-miss queries. The constructor wraps the attribute selector and
 * experiment in a SimulatedSimpleSingleAttributeCache and seeds it with any given regions.
 * GenerateQueryBatch then dispatches on the experiment's variable to one of three loops. Each loop
 * keeps the running share of experimental queries near Experiment.PercentExperimental and writes
 * every query's predicate to the console.
 */
using FenviRen;
using FenviRen.Interfaces;
using FenviRen.Variables;
using IXLALIOCache.Cache.SemanticCache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace IXLALIOQueryGeneration.QueryBatchGenerator
{
    public class SingleAttributeCachedQueryBatchGenerator<RT, AT> : IQueryBatchGenerator<RT>
        where RT: new()
        where AT : struct, IComparable<AT>
    {
        /// <summary>
        /// Selector for the one attribute the simulated cache reasons about; handed to the
        /// simulator at construction.
        /// </summary>
        private Expression<Func<RT, AT>> _attributeExpression;
        
        public ICachedQueryBatchExperiment<RT> Experiment { get; private set; }
        /// <summary>
        /// Created once per generator, so regions seeded in the constructor stay available to every
        /// batch this instance generates.
        /// </summary>
        private SimulatedSimpleSingleAttributeCache<RT, AT> _cacheSimulator;

        public SingleAttributeCachedQueryBatchGenerator(ICachedQueryBatchExperiment<RT> experiment, 
            Expression<Func<RT, AT>> attributeExpression,
            IEnumerable<ISemanticCacheRegion<RT, RT>> intitialCachedRegions = null)
        {
            Experiment = experiment;
            _attributeExpression = attributeExpression;
            _cacheSimulator = new SimulatedSimpleSingleAttributeCache<RT, AT>(_attributeExpression, Experiment);

            // When null, no regions are seeded by this constructor.
            if (intitialCachedRegions != null)
                foreach (var r in intitialCachedRegions)
                    _cacheSimulator.AddToCache<RT>(r);
        }

        public IList<IQuery<RT>> GenerateQueryBatch(int size)
        {
            var batch = default(IList<IQuery<RT>>);
            // Any experimental variable other than the three handled ones throws
            // InvalidOperationException instead of returning a batch.
            switch (Experiment.ExperimentalVariable)
            {
                case SemanticQueryType.HIT:
                    batch = GenerateForCacheHitExperiment(size);
                    break;
                case SemanticQueryType.PARTIAL:
                    batch = GeneratForPartialHitExperiment(size);
                    break;
                case SemanticQueryType.EXTENDED:
                    batch = GeneratForExtendedHitExperiment(size);
                    break;
                    default:
                    throw new InvalidOperationException("Unsupported Experimental Variable");
            }
            return batch;
        }

        /// <summary>
        /// Each pass of the loop adds exactly one query, so it ends after size passes; a size of
        /// zero or less yields an empty list.
        /// </summary>
        private IList<IQuery<RT>> GenerateForCacheHitExperiment(int size)
        {
            var batch = new List<IQuery<RT>>();
            var experimentalCount = 0;
            while (batch.Count < size)
            {
                // The ratio is taken before the new query is added, so the first query is
                // experimental whenever the target is above zero. With PercentExperimental 0.3 the
                // ratios run 0, 1, 0.5, 0.33, 0.25, giving hit, miss, miss, miss, hit.
                var experimentalPercent = batch.Count == 0 ? 0 : (double)experimentalCount / (double)(batch.Count);
                // If the simulator reports no cached regions, every query becomes a miss, so the
                // batch is still filled but its experimental share can fall below the target.
                if ((experimentalPercent < Experiment.PercentExperimental) && (_cacheSimulator.RegionsInCache > 0))
                {
                    var query = _cacheSimulator.GetCacheHit(Experiment.QueryPercentOfTotalRelation);
                    batch.Add(query);
                    Console.WriteLine(string.Format("Cache Hit:\n\tQuery:{0}", query.Predicate.ToString()));
                    experimentalCount++;
                }
                else
                {
                    var percentOfRelation = Experiment.QueryPercentOfTotalRelation.Sample();
                    // The whole query-size distribution is passed, leaving the simulator to choose
                    // the miss query's extent.
                    var query = _cacheSimulator.GetCacheMiss(Experiment.QueryPercentOfTotalRelation);
                    batch.Add(query);
                    Console.WriteLine(string.Format("Cache Miss:\n\tQuery:{0}", query.Predicate.ToString()));
                }
            }
            return batch;
        }

        /// <summary>
        /// Same quota logic as the cache-hit loop; only the experimental query differs.
        /// </summary>
        private IList<IQuery<RT>> GeneratForPartialHitExperiment(int size)
        {
            var batch = new List<IQuery<RT>>();
            var experimentalCount = 0;
            while (batch.Count < size)
            {
                var experimentalPercent = batch.Count == 0 ? 0 : (double)experimentalCount / (double)(batch.Count);
                if ((experimentalPercent < Experiment.PercentExperimental) && (_cacheSimulator.RegionsInCache > 0))
                {
                    // PercentSemanticHit is wrapped in a ConstantVariable, so every partial hit in
                    // the batch asks for the same overlap fraction while query size still comes
                    // from the distribution.
                    var query = _cacheSimulator.GetCachePartialHit(Experiment.QueryPercentOfTotalRelation, new ConstantVariable(Experiment.PercentSemanticHit));
                    batch.Add(query);
                    Console.WriteLine(string.Format("Cache Hit:\n\tQuery:{0}", query.Predicate.ToString()));
                    experimentalCount++;
                }
                else
                {
                    var percentOfRelation = Experiment.QueryPercentOfTotalRelation.Sample();
                    var query = _cacheSimulator.GetCacheMiss(Experiment.QueryPercentOfTotalRelation);
                    batch.Add(query);
                    Console.WriteLine(string.Format("Cache Miss:\n\tQuery:{0}", query.Predicate.ToString()));
                }
            }
            return batch;
        }

        /// <summary>
        /// Same quota logic again, with extended hits taken from the simulator as the experimental
        /// queries.
        /// </summary>
        private IList<IQuery<RT>> GeneratForExtendedHitExperiment(int size)
        {
            var batch = new List<IQuery<RT>>();
            var experimentalCount = 0;
            while (batch.Count < size)
            {
                var experimentalPercent = batch.Count == 0 ? 0 : (double)experimentalCount / (double)(batch.Count);
                if ((experimentalPercent < Experiment.PercentExperimental) && (_cacheSimulator.RegionsInCache > 0))
                {
                    var query = _cacheSimulator.GetCacheExtendedHit(Experiment.QueryPercentOfTotalRelation);
                    batch.Add(query);
                    Console.WriteLine(string.Format("Cache Hit:\n\tQuery:{0}", query.Predicate.ToString()));
                    experimentalCount++;
                }
                else
                {
                    var percentOfRelation = Experiment.QueryPercentOfTotalRelation.Sample();
                    var query = _cacheSimulator.GetCacheMiss(Experiment.QueryPercentOfTotalRelation);
                    batch.Add(query);
                    Console.WriteLine(string.Format("Cache Miss:\n\tQuery:{0}", query.Predicate.ToString()));
                }
            }
            return batch;
        }
    }
}
