using System;
using System.Linq;
using System.Collections.Generic;
using FenviRen.Interfaces;
using FenviRen.Query;

namespace IXLALIOCache.Cache.SemanticCache
{
    public class SemanticCacheRegion<RT, PT> : ISemanticCacheRegion<RT,PT>
        where PT : new()
    {
        #region Constructor(s)

        /// <summary>
        /// The tuple list is stored as given rather than copied.
        /// </summary>
        public SemanticCacheRegion(IQuery<RT,PT> query, IList<PT> tuples)
        {
          
            this.Query = query;
            this.CachedTuples = tuples;
            this.ProjectedType = typeof(PT);
            // A new region starts with the current local time. This ranks it as the most recently
            // used region, so it is the last to be evicted.
            this.LastUsed = DateTime.Now;
        }

        #endregion

        /**
         * Properties
         */

        #region Properties

        /// <summary>
        /// The query that generated the cached result.
        /// </summary>
        public IQuery<RT,PT> Query { get; private set; }
        
        /// <summary>
        /// The tuples in the cached result.
        /// </summary>
        public IList<PT> CachedTuples { get; private set; }

        /// <summary>
        /// The type of the projection for the cached tuples.
        /// </summary>
        public Type ProjectedType { get; private set; }

        /// <summary>
        /// The last time this region was used (match or probe).
        /// </summary>
        public DateTime LastUsed { get; set; }
        #endregion

        #region ISemanticCacheRegion<RT> Properties

        public IQuery<RT> UnTypedQuery
        {
            get { return this.Query; }
        }

        public IList<Object> UnTypedCachedTuples
        {
            // This returns a new boxed copy on every read. Changes made to it do not reach
            // CachedTuples.
            get { return this.CachedTuples.Select(x => (Object)x).ToList(); }
        }

        #endregion
    }
}
