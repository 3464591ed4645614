using System;
using System.Collections.Generic;
using System.Linq;
using FenviRen.Interfaces;

namespace IXLALIOCache.Cache.SemanticCache
{
    /// <summary>
    /// Base class for semantic cache.
    /// </summary>
    public abstract class SemanticCacheBase<RT> : ISemanticCache<RT>
    {
        /// <summary>
        /// Number of cached tuples
        /// </summary>
        private Int32 mMaxCachedTuples;
        /// <summary>
        /// Number of cached regions.
        /// </summary>
        private Int32 mMaxCacheRegions;

        /// <summary>
        /// List of semantic regions in the cache.
        /// </summary>
        private IList<ISemanticCacheRegion<RT>> mSemanticCacheRegions;
        
        #region Constructor(s)

        /// <summary>
        /// Constructor for <see cref="SemanticCacheBase{RT}"/>.
        /// </summary>
        /// <param name="maxTuples">The maximum number of tuples to cache.</param>
        public SemanticCacheBase(Int32 maxTuples, Int32 maxRegions)
        {
            // The limits are not checked here. With maxRegions at 0, every AddToCache empties the
            // whole cache.
            this.MaxCachedTuples = maxTuples;
            this.MaxCacheRegions = maxRegions;
            this.SemanticRegions = new List<ISemanticCacheRegion<RT>>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Maximum number of cached tuples.
        /// </summary>
        public Int32 MaxCachedTuples
        {
            get { return mMaxCachedTuples; }
            // Only derived types can change the limits. Lowering one evicts nothing by itself;
            // RenEtAlSemanticCache enforces the limits only inside AddToCache.
            protected set { mMaxCachedTuples = value; }
        }

        /// <summary>
        /// Maximum number of cached regions.
        /// </summary>
        public Int32 MaxCacheRegions
        {
            get { return mMaxCacheRegions; }
            protected set { mMaxCacheRegions = value; }
        }

        /// <summary>
        /// Current number of cached tuples.
        /// </summary>
        public Int32 NumCachedTuples
        {
            // This is recomputed on every read, and UnTypedCachedTuples builds a new list for each
            // region, so the cost grows with all cached tuples. For example, regions holding 3 and
            // 5 tuples give 8.
            get { return this.SemanticRegions.Sum(scr => scr.UnTypedCachedTuples.Count); }
        }

        /// <summary>
        /// Current number of cached queries.
        /// </summary>
        public Int32 NumCachedRegions
        {
            // This is the same value as RegionsInCache.
            get { return this.SemanticRegions.Count; }
        }

        /// <summary>
        /// List of semantic regions in the cache.
        /// </summary>
        protected virtual IList<ISemanticCacheRegion<RT>> SemanticRegions
        {
            // Every count and eviction goes through this property, so an override changes what
            // they all see.
            get { return mSemanticCacheRegions; }
            set { mSemanticCacheRegions = value; }
        }

        #region ISemanticCache<RT> members

        /// <summary>
        /// The regions in the cache.
        /// </summary>
        public Int32 RegionsInCache
        {
            get { return this.SemanticRegions.Count; }
        }

        #endregion
        
        #endregion

        /**
         * Methods
         * 
         */

        #region Abstract members

        /// <summary>
        /// TrimQuery takes an Query and returns a trimmed version.
        /// </summary>
        /// <typeparam name="PT">The query projection type.</typeparam>
        /// <param name="query">The query to trim.</param>
        /// <returns>A trimmed version of the query to be used upon execution.</returns>
        public abstract ISemanticCacheTrimmedQuery<RT, PT> TrimQuery<PT>(IQuery<RT, PT> query) where PT : new();

        /// <summary>
        /// AddToCache adds the result of the query to the cache.
        /// </summary>
        /// <typeparam name="PT">The query project type.</typeparam>
        /// <param name="region">The query region to add.</param>
        public abstract void AddToCache<PT>(ISemanticCacheRegion<RT, PT> region) where PT : new();
        #endregion
    }
}
