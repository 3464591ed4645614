using System;

namespace FenviRen.Interfaces
{
    /// <summary>
    /// Marker interface for Untyped Query
    /// </summary>
    public interface IQuery
    {
        /// <summary>
        /// Lets cache code read a query's predicate without knowing the relation type.
        /// </summary>
        IPredicate UnTypedPredicate { get; }
    }

    /// <summary>
    /// Marker interface for Query that should be usable in any instance where an IQery is expected
    /// </summary>
    /// <typeparam name="RT">Relation Type for the Query Predicate</typeparam>
    public interface IQuery<RT> : IQuery
    {
        /// <summary>
        /// Describes how a to determine a if a tuple should be returned by the query
        /// </summary>
        IPredicate<RT> Predicate { get; }
    }

    /// <summary>
    /// Describes the property of a templated projection query
    /// </summary>
    /// <typeparam name="RT">The type of relation over which this query can be executed</typeparam>
    /// <typeparam name="PT">The result type of the query, this T must exposed to Getters and Setters and have a default constructor</typeparam>
    public interface IQuery<RT, PT> : IQuery<RT> where PT : new()
    {
        /// <summary>
        /// PT must have a parameterless constructor; every interface carrying PT repeats this
        /// constraint.
        /// </summary>
        IProjection<RT, PT> Projection { get; }
    }
}
