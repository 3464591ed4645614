using System.Linq;

namespace FenviRen.Interfaces
{
    /// <summary>
    /// Describes the list of query types that are possible when using
    /// semantic caching
    /// </summary>
    public enum SemanticQueryType
    {
        /// <summary>
        /// The query was fully satisfied by the cache
        /// </summary>
        HIT,

        /// <summary>
        /// The query resulted in no hits from the cache
        /// </summary>
        /// <remarks>
        /// The cache will generally be forced to evict a region
        /// to make room fro the results of the query
        /// </remarks>
        MISS,

        /// <summary>
        /// The query was partially answered by the cache but
        /// the remainder query WAS NOT a subset of any of
        /// the partial hits
        /// </summary>
        /// <remarks>
        /// The cache will generally be forced to evict a region
        /// to make room fro the results of the query
        /// </remarks>
        PARTIAL,

        /// <summary>
        /// The query resulted in no hits from the cache
        /// </summary>
        /// <remarks>
        /// The remainder query (Rq) WAS a subset of a region (RR) in the
        /// cache, and thus could be used to extend RR in the cache
        /// </remarks>
        EXTENDED
    }
}
