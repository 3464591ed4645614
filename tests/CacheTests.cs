/*
 * These tests drive cache experiments through batches of queries over test.Weight and recognise
 * hits by the "Cache Hit:" lines printed while a batch is generated. They then check the Weight
 * intervals those queries cover. Other tests check eviction in the simulated and RenEtAl caches,
 * the type given to a trimmed query, the range validity of an attribute node, and the file written
 * by a relation wrapper. Batch, Covered and Region are helpers shared across the tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenviRen.ExtensionMethods;
using FenviRen.Interfaces;
using FenviRen.IntervalTree;
using FenviRen.Predicates;
using FenviRen.Query;
using FenviRen.Relation;
using FenviRen.Variables;
using IXLALIOCache.Cache.SemanticCache;
using IXLALIOExperiments.Implementaions;
using IXLALIOQueryGeneration;
using IXLALIOQueryGeneration.QueryBatchGenerator;
using IXLALIOQueryGenerationConsole;
using Xunit;

namespace Tests
{
    public class CacheTests
    {
        /// <summary>Generates a batch as 002 Main does; each query comes with whether it was printed as a hit.</summary>
        static List<(IQuery<test> Query, bool Hit)> Batch(SemanticQueryType kind, RandomNumericVariableWithMeanBase percent, int size)
        {
            var experiment = new CachedQueryBatchExperiment<test>(10, 100000, 50000, percent, .5, kind, .3);
            IList<IQuery<test>> batch = null;
            string[] printed = ProgramTests.Printed(() =>
                batch = new SingleAttributeCachedQueryBatchGenerator<test, double>(experiment, t => t.Weight).GenerateQueryBatch(size));
            Assert.Equal(size, batch.Count);
            // Only every second printed line is read, at index 2 * i, so the generator must print
            // two lines per query, the first of them marking a hit.
            return batch.Select((q, i) => (q, printed[2 * i] == "Cache Hit:")).ToList();
        }

        static IList<Interval<double>> Covered(IEnumerable<(IQuery<test> Query, bool Hit)> queries)
        {
            IList<Interval<double>> covered = new List<Interval<double>>();
            // Starting from an empty list, each query's Weight intervals are merged into the
            // running result, giving what the earlier queries have covered.
            foreach (var q in queries)
                covered = covered.CombineIntervals(q.Query.Predicate.ComputeIntervals<test, double>());
            return covered;
        }

        [Fact]
        public void HitExperimentRepeatsQueriesOfTheBatch()
        {
            var batch = Batch(SemanticQueryType.HIT, new UniformVariable(.025, .075), 30);

            // Exactly half of the 30 queries are hits.
            Assert.Equal(15, batch.Count(q => q.Hit));
            // A query is a hit exactly when the same instance was issued earlier as a non-hit, so
            // hits repeat earlier queries by reference rather than by an equal predicate.
            for (int i = 0; i < batch.Count; i++)
                Assert.Equal(batch[i].Hit, batch.Take(i).Any(q => !q.Hit && ReferenceEquals(q.Query, batch[i].Query)));
            var experiment = new CachedQueryBatchExperiment<test>(10, 100000, 50000, new ConstantVariable(.05), .5, SemanticQueryType.HIT, .3);
            // A generator handed one prebuilt region, empty and used just now, prints a hit for
            // its very first query.
            var cached = new SingleAttributeCachedQueryBatchGenerator<test, double>(experiment, t => t.Weight, new[] { Region(0, 0) });
            Assert.Equal("Cache Hit:", ProgramTests.Printed(() => cached.GenerateQueryBatch(1))[0]);
        }

        [Fact]
        public void PartialHitsLieInTheCacheByTheSemanticHitPercent()
        {
            var batch = Batch(SemanticQueryType.PARTIAL, new ConstantVariable(.05), 10);

            Assert.Equal(5, batch.Count(q => q.Hit));
            for (int i = 0; i < batch.Count; i++)
            {
                if (!batch[i].Hit)
                    continue;
                IList<Interval<double>> intervals = batch[i].Query.Predicate.ComputeIntervals<test, double>();
                // Overlap is measured as length / 100 of Weight, so the expected .3 * .05 = .015
                // corresponds to 1.5 units of Weight lying in intervals that earlier queries
                // covered, while the whole query still covers .05 of the relation.
                double cached = intervals.Sum(a => Covered(batch.Take(i)).Where(b => a.IsOverlaped(b))
                    .Sum(b => { var c = a.ComputeIntervalsIntersect(b); return (c.End - c.Start) / 100; }));
                Assert.Equal(.05, batch[i].Query.Predicate.PercentOfRelation(), 9);
                Assert.Equal(.3 * .05, cached, 9);
            }
        }

        [Fact]
        public void ExtendedHitsLieInsideTheCachedIntervals()
        {
            var batch = Batch(SemanticQueryType.EXTENDED, new UniformVariable(.025, .075), 10);

            Assert.Equal(5, batch.Count(q => q.Hit));
            for (int i = 0; i < batch.Count; i++)
            {
                if (!batch[i].Hit)
                    continue;
                Interval<double> interval = Assert.Single(batch[i].Query.Predicate.ComputeIntervals<test, double>());
                // The 1e-9 slack absorbs floating-point rounding in the interval bounds.
                Assert.Contains(Covered(batch.Take(i)), c => c.Start <= interval.Start + 1e-9 && interval.End <= c.End + 1e-9);
            }
        }

        [Fact]
        public void ExperimentRefusesMissAndDerivesItsFigures()
        {
            var experiment = new CachedQueryBatchExperiment<test>(10, 100000, 50000, new UniformVariable(.025, .075), .4, SemanticQueryType.HIT, .3);

            // 5000 equals 100000 times .05, the mean of UniformVariable(.025, .075).
            Assert.Equal(5000, experiment.MeanTuplesPerQuery);
            Assert.Equal(10, experiment.MaxCacheableRegions);
            // MISS is rejected by the constructor itself, before any batch is generated.
            Assert.Throws<InvalidOperationException>(() =>
                new CachedQueryBatchExperiment<test>(10, 100000, 50000, new UniformVariable(.025, .075), .4, SemanticQueryType.MISS, .3));
        }

        [Fact]
        public void SimulatedCacheEvictsTheLeastRecentlyUsedRegion()
        {
            var experiment = new CachedQueryBatchExperiment<test>(10, 100000, 10000, new ConstantVariable(.1), .5, SemanticQueryType.HIT, .3);
            var cache = new SimulatedSimpleSingleAttributeCache<test, double>(t => t.Weight, experiment);
            // Two misses are added in a row. Only one region is left afterwards and the hit
            // returns the second query's instance, so the first region must be the one evicted.
            cache.GetCacheMiss(experiment.QueryPercentOfTotalRelation);
            IQuery<test> newest = cache.GetCacheMiss(experiment.QueryPercentOfTotalRelation);

            Assert.Equal(1, cache.RegionsInCache);
            Assert.Same(newest, cache.GetCacheHit(experiment.QueryPercentOfTotalRelation));
        }

        static SemanticCacheRegion<test, test> Region(int tuples, int minutesAgo)
        {
            var query = new SimpleQuery<test>(new ComparableAttributePredicate<test, double>(t => t.Weight, ComparisonType.GREATER_THAN, 130));
            // Every region built here has the same Weight > 130 query and the given number of
            // default-constructed tuples; LastUsed sets its age in minutes.
            var region = new SemanticCacheRegion<test, test>(query, Enumerable.Range(0, tuples).Select(i => new test()).ToList());
            region.LastUsed = DateTime.Now.AddMinutes(-minutesAgo);
            return region;
        }

        [Theory]
        [InlineData(6, 10)]
        [InlineData(100, 2)]
        public void RenEtAlEvictsTheLeastRecentlyUsedRegion(int maxTuples, int maxRegions)
        {
            // Both cases end the same way. With 6 tuples allowed, adding 4 after 1 + 2 makes 7, so
            // the oldest region (1 tuple, two minutes ago) goes, leaving 2 + 4 = 6. With 2 regions
            // allowed, the third add drops that same region.
            var cache = new RenEtAlSemanticCache<test>(maxTuples, maxRegions);
            cache.AddToCache(Region(1, 2));
            cache.AddToCache(Region(2, 1));
            cache.AddToCache(Region(4, 0));

            Assert.Equal(2, cache.NumCachedRegions);
            Assert.Equal(6, cache.NumCachedTuples);
        }

        [Fact]
        public void TrimmedQueryTypeFollowsProbeAndRemainder()
        {
            // The two queries come from separate Region calls, so their predicates are equal but
            // they are different instances.
            IQuery<test, test> input = Region(0, 0).Query, other = Region(0, 0).Query;

            Assert.Equal(SemanticQueryType.MISS, new RenEtAlSemanticCache<test>(10, 10).TrimQuery(input).Type);
            // The arguments are the input, the probe and the remainder. The type follows from
            // whether the probe is the input itself and whether a remainder exists, and a null
            // probe with a null remainder throws.
            Assert.Equal(SemanticQueryType.HIT, new SemanticCacheTrimmedQuery<test, test>(input, input, null).Type);
            Assert.Equal(SemanticQueryType.PARTIAL, new SemanticCacheTrimmedQuery<test, test>(input, other, input).Type);
            Assert.Equal(SemanticQueryType.EXTENDED, new SemanticCacheTrimmedQuery<test, test>(input, other, null).Type);
            Assert.Throws<InvalidOperationException>(() => new SemanticCacheTrimmedQuery<test, test>(input, null, null).Type);
        }

        [Fact]
        public void AttributeNodeRangeValidity()
        {
            var node = new AttributeNode<double>("Weight");
            // Equal bounds of 5 with false flags pass for reals. Setting the upper flag to true
            // fails in both domains, and raising the lower bound to 6, above the upper 5, still
            // fails for integers.
            node.LowGlobalRange = new AttributeNode<double>.Range(5, false);
            node.UpGlobalRange = new AttributeNode<double>.Range(5, false);
            Assert.True(node.IsValidInRealDomain());
            node.UpGlobalRange = new AttributeNode<double>.Range(5, true);
            Assert.False(node.IsValidInRealDomain());
            Assert.False(node.IsValidInIntegerDomain());
            node.LowGlobalRange = new AttributeNode<double>.Range(6, false);
            Assert.False(node.IsValidInIntegerDomain());
        }

        [Fact]
        public void RelationWrapperSavesOneLineATuple()
        {
            string current = Environment.CurrentDirectory;
            string folder = Directory.CreateTempSubdirectory().FullName;
            var wrapper = new RelationWrapper<test>(new RelationGenerator<test>().Generate(3));
            // SaveToFile writes under the current directory, so the test switches to a temporary
            // folder and restores the old directory in finally, even if printing throws.
            Environment.CurrentDirectory = folder;
            string[] printed;
            try
            {
                printed = ProgramTests.Printed(() => { wrapper.SaveToFile(); wrapper.Display(); });
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }

            string[] lines = File.ReadAllLines(Path.Combine(folder, RelationWrapper<test>.SVG_FILE_DIR + "svgRelation.tbl"));
            // Each tuple is one line whose first '|' field is its position 0, 1 or 2, and every
            // line splits into six fields.
            Assert.Equal(new[] { "0", "1", "2" }, lines.Select(l => l.Split('|')[0]));
            Assert.All(lines, l => Assert.Equal(6, l.Split('|').Length));
            // The combined printed output of SaveToFile and Display is checked only by its count
            // of five lines and by its second line being "tests".
            Assert.Equal("tests", printed[1]);
            Assert.Equal(5, printed.Length);
            Directory.Delete(folder, true);
        }
    }
}
