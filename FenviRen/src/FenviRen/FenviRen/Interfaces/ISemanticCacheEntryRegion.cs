using System;
using System.Collections.Generic;

namespace FenviRen.Interfaces
{
    /// <summary>
    /// This untyped view lets one cache hold regions of different projected types; ProjectedType
    /// names the PT. LastUsed starting at DateTime.MinValue makes a never-used region older than
    /// any used one.
    /// </summary>
    public interface ISemanticCacheRegion<RT>
    {
        /// <summary>
        /// Get the non-typed query against which the cached tuples match
        /// </summary>
        IQuery<RT> UnTypedQuery { get; }

        /// <summary>
        /// Gets the type of tuple stored in this cache region
        /// </summary>
        Type ProjectedType { get; }

        /// <summary>
        /// Gets an untyped collection cached tuples
        /// </summary>
        IList<object> UnTypedCachedTuples { get; }

        /// <summary>
        /// Gets the last time this region was used by a query
        /// </summary>
        /// <remarks>
        /// Initialized to DateTime.MinValue on construction of
        /// the region
        /// </remarks>
        DateTime LastUsed { get; set; }
    }

    /// <summary>
    /// Typed view of the same region, exposing the query and tuples as PT.
    /// </summary>
    public interface ISemanticCacheRegion<RT, PT> : ISemanticCacheRegion<RT> where PT : new()
    {
        /// <summary>
        /// Get the query against which the cached tuples match
        /// </summary>
        IQuery<RT, PT> Query { get; }
        
        /// <summary>
        /// Gets the collection of cached tuples
        /// </summary>
        IList<PT> CachedTuples { get; }
    }
}
