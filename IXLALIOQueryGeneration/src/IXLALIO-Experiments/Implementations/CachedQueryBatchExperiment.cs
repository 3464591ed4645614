/*
 * Holds the settings of one cached query batch experiment and derives cache sizing figures from
 * them. The constructor stores the raw values, and the computed properties reread them on every
 * access. A change to RelationSize, MaxCachedTuples or the query size variable therefore changes
 * every derived figure at once. The derived values form a chain: region counts depend on the
 * per-query share of the cache, which depends on the mean tuples per query.
 */
using FenviRen.Interfaces;
using FenviRen.Variables;
using System;

namespace IXLALIOExperiments.Implementaions
{
    public class CachedQueryBatchExperiment<T> : ICachedQueryBatchExperiment<T>
    {
        public int MaxCacheRegions
        {
            get;
            set;
        }
        public int RelationSize
        {
            get;
            set;
        }
        public int MaxCachedTuples
        {
            get;
            set;
        }
        public double PercentExperimental
        {
            get;
            set;
        }
        /// <summary>
        /// Complement of PercentExperimental, so an experimental share of .4 gives a miss share of
        /// .6; this is also why MISS cannot be the experimental variable.
        /// </summary>
        public double PercentMiss
        {
            get
            {
                return 1.0 - PercentExperimental;
            }
        }
        public SemanticQueryType ExperimentalVariable
        {
            get;
            set;
        }
        public double PercentSemanticHit
        {
            get;
            set;
        }
        public RandomNumericVariableWithMeanBase QueryPercentOfTotalRelation
        {
            get;
            set;
        }
        /// <summary>
        /// Rounds down; with RelationSize 100000 and a query-size mean of .05, this gives 5000
        /// tuples.
        /// </summary>
        public int MeanTuplesPerQuery
        {
            get
            {
                return (int)Math.Floor(RelationSize * QueryPercentOfTotalRelation.Mean);
            }
        }
        /// <summary>
        /// The double cast forces real division, so 50000 cached of 100000 gives .5; a RelationSize
        /// of 0 yields infinity or NaN rather than an exception.
        /// </summary>
        public double CacheablePercent
        {
            get
            {
                return MaxCachedTuples / (double) RelationSize;
            }
        }
        public double AverageQueryPercentOfCache
        {
            get
            {
                return MeanTuplesPerQuery / (double) MaxCachedTuples;
            }
        }
        /// <summary>
        /// Counts how many average-size queries fit in the cache: 5000 tuples over 50000 cached is
        /// .1, and floor(1/.1) is 10.
        /// </summary>
        public int MaxCacheableRegions
        {
            get
            {
                return (int) Math.Floor((1.0 / AverageQueryPercentOfCache));
            }
        }
        /// <summary>
        /// Ignores the cache and counts average-size queries across the whole relation, so a mean
        /// of .05 gives 20.
        /// </summary>
        public int MaxNumUniqueRegions
        {
            get
            {
                return (int)Math.Floor((1.0 / QueryPercentOfTotalRelation.Mean));
            }
        }
        public CachedQueryBatchExperiment(int maxCacheRegions, int relationSize, int maxCachedTuples, 
            RandomNumericVariableWithMeanBase queryPercentOfTotalRelation, double experimentalPercent, SemanticQueryType experimentalVariable, double sematincHitPercent)
        {
            // Checked before any assignment, so a rejected call leaves no partly filled object.
            if (experimentalVariable == SemanticQueryType.MISS)
                throw new InvalidOperationException($"Does not support experimenting on Cache Miss Percent");
            MaxCacheRegions = maxCacheRegions;
            RelationSize = relationSize;
            MaxCachedTuples = maxCachedTuples;
            PercentExperimental = experimentalPercent;
            ExperimentalVariable = experimentalVariable;
            PercentSemanticHit = sematincHitPercent;
            QueryPercentOfTotalRelation = queryPercentOfTotalRelation;
        }

        
    }
}
