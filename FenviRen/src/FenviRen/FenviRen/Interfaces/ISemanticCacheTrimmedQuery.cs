using System;

namespace FenviRen.Interfaces
{
    /// <summary>
    /// Untyped version of ISemanticCacheTrimmedQuery with a Type property
    /// </summary>
    public interface ISemanticCacheTrimmedQuery<RT>
    {
        /// <summary>
        /// Gets the input query on which this instance was based.
        /// Specifically what would have been answered with a database query
        /// if semantic caching was not in use
        /// </summary>
        IQuery<RT> UnTypedInputQuery { get; }

        /// <summary>
        /// Gets the query used to probe the cache.
        /// </summary>
        IQuery<RT> UnTypedProbeQuery { get; }

        /// <summary>
        /// Gets the query that retrieve tuples not contained
        /// within the cache.
        /// </summary>
        IQuery<RT> UnTypedRemainderQuery { get; }

        /// <summary>
        /// Get the type of this trim operation
        /// </summary>
        SemanticQueryType Type { get; }
    }

    /// <summary>
    /// Defines an object that describes the result of a cache probe and contains
    /// a reference to the original query, the probe query and the reduced query
    /// </summary>
    public interface ISemanticCacheTrimmedQuery<RT, PT> : ISemanticCacheTrimmedQuery<RT>
                                                          where PT : new()
    {
        /// <summary>
        /// Gets the input query on which this instance was based.
        /// Specifically what would have been answered with a database query
        /// if semantic caching was not in use
        /// </summary>
        IQuery<RT, PT> InputQuery { get; }

        /// <summary>
        /// Gets the query used to probe the cache.
        /// </summary>
        IQuery<RT, PT> ProbeQuery { get; }

        /// <summary>
        /// Gets the query that retrieve tuples not contained
        /// within the cache.
        /// </summary>
        IQuery<RT, PT> RemainderQuery { get; }
    }
}
