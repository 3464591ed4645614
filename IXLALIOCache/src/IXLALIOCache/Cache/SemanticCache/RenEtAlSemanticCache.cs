using System;
using System.Collections.Generic;
using System.Linq;
using IXLALIOCache.Cache.Interfaces;
using FenviRen.Interfaces;
using FenviRen.Query;

namespace IXLALIOCache.Cache.SemanticCache
{
    /// <summary>
    /// Semantic cache that evicts regions by their LastUsed value once the tuple limit or the
    /// region limit is exceeded.
    /// </summary>
    public class RenEtAlSemanticCache<RT> : SemanticCacheBase<RT>
        where RT : new()
    {
        #region Constructor(s)

        public RenEtAlSemanticCache(Int32 maxTuples, Int32 maxRegions)
            : base(maxTuples, maxRegions)
        {

        }

        #endregion

        #region ISemanticCache<RT,PT> Methods

        public override ISemanticCacheTrimmedQuery<RT, PT> TrimQuery<PT>(IQuery<RT, PT> query)
        {
            IPredicate<RT> predicate = query.Predicate;
            IQuery<RT> untypedInputQuery = new SimpleQuery<RT>(predicate);

            //---- Return a "no overlap" result to use for test.
            return new SemanticCacheTrimmedQuery<RT, PT>(query, null, query);

        }

        /// <summary>
        /// This is the implementation for the semantic trimming AddToCache operation
        /// using replacement policy strategy described in Ren et al.
        /// 
        /// AddToCache adds the region and, if the max number of cached tuples
        /// or regions has been violated, evicts cached regions.  This eviction
        /// mechanism uses the LastUsed value of each cached region.  The cached
        /// region whose LastUsed value is furthest in the past is the first
        /// region to evict.
        /// 
        /// This code is somewhat sub-optimal because it runs in O(n log n) time
        /// when an element is added to the cache and at least one replacement
        /// region needs to be evicted.
        /// </summary>
        /// <typeparam name="PT">The query projection type.</typeparam>
        /// <param name="region">The query region to add.</param>
        public override void AddToCache<PT>(ISemanticCacheRegion<RT, PT> region)
        {
            //-- first add the region to the mSemanticRegions list.
            this.SemanticRegions.Add(region);

            // Both counts are recomputed on every check, and each pass sorts all regions to remove
            // one. The region just added can be evicted too. For example, with a limit of 10
            // tuples and one new region of 15, older regions go first, then the new one, and the
            // Count guard ends the loop once the list is empty.
            while(((this.NumCachedTuples > this.MaxCachedTuples)
                   || (this.NumCachedRegions > this.MaxCacheRegions))
                  && this.SemanticRegions.Count > 0)
            {
                //-- evict the least recently used region.
                ISemanticCacheRegion<RT> victim = this.SemanticRegions.OrderBy(r => r.LastUsed).First();
                // Removes the oldest region. If several share the same LastUsed, OrderBy keeps
                // their list order, so the one added earliest goes first.
                this.SemanticRegions.Remove(victim);
            }
        }

        #endregion
    }
}
