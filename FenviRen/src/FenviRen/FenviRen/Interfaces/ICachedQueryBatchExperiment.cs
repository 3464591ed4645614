using System.Linq;
using FenviRen.Variables;

namespace FenviRen.Interfaces
{
    /// <summary>
    /// Parameters of one cache experiment run. The percent properties are fractions between 0 and
    /// 1, not 0 to 100. PercentExperimental splits the whole workload, while PercentMiss and
    /// PercentSemanticHit split only the experimental part. For example, 1000 queries with
    /// PercentExperimental 0.25 give 250 experimental queries, and PercentMiss 0.2 of those gives
    /// 50 misses. QueryPercentOfTotalRelation sets result size relative to RelationSize, separately
    /// from how much of each query comes from cache (AverageQueryPercentOfCache).
    /// </summary>
    public interface ICachedQueryBatchExperiment<T> : IExperiment<T>
    {
        /// <summary>
        /// Gets the max number of regions this cache can contain before evicting
        /// a cached region
        /// </summary>
        int MaxCacheRegions { get; }

        /// <summary>
        /// Gets the number of tuples contained in the test relation
        /// </summary>
        int RelationSize { get; }

        /// <summary>
        /// Gets the max number of tuples that can be stored in this cache at
        /// a single time
        /// </summary>
        /// <remarks>
        /// This number should generally be limited by the memory capacity of
        /// the server upon which the cache is running.
        /// </remarks>
        int MaxCachedTuples { get; }

        /// <summary>
        /// Gets a random variable of the percent of the total test relation that
        /// will be returned by each query in the test
        /// </summary>
        /// <remarks>
        /// NOTE: this only controls the percent of the total relation that will
        /// be returned by the query, the percent of cache that will be used in
        /// each query is controlled by another variable.
        /// </remarks>
        RandomNumericVariableWithMeanBase QueryPercentOfTotalRelation { get; }

        /// <summary>
        /// Gets a value between 0 and 1 inclusive that determines the portion
        /// of the total test infrastructure will be dedicated to running
        /// the interested queries
        /// </summary>
        double PercentExperimental { get; }

        /// <summary>
        /// Gets a value between 0 and 1 inclusive that specifying the portion
        /// of all experimental queries that should result in a cache miss.
        /// </summary>
        double PercentMiss { get; }

        /// <summary>
        /// Gets the query type that is used as the experimental variable in 
        /// the test.
        /// </summary>
        SemanticQueryType ExperimentalVariable { get; }

        /// <summary>
        /// Gets a value between 0 and 1 inclusive that specifies the portion
        /// of all experimental queries that should result in a fully semantic
        /// cache hit.
        /// </summary>
        double PercentSemanticHit { get; }

        /// <summary>
        /// Gets the mean number of tuples that will be returned by each query
        /// </summary>
        int MeanTuplesPerQuery { get; }

        /// <summary>
        /// Gets the percentage of each cacheable tuple that a query should
        /// read.
        /// </summary>
        double CacheablePercent { get; }

        /// <summary>
        /// Gets the average percent of each query that should come from cache
        /// </summary>
        double AverageQueryPercentOfCache { get; }

        /// <summary>
        /// Gets the max number of cacheable regions that will be used for this test
        /// </summary>
        int MaxCacheableRegions { get; }

        /// <summary>
        /// Gets the number of queries that will be used to for this test
        /// </summary>
        int MaxNumUniqueRegions { get; }
    }
}
