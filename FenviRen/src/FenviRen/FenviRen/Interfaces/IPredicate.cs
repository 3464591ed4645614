using System.Collections.Generic;
namespace FenviRen.Interfaces
{
    /// <summary>
    /// Marker interface for untyped predicate
    /// </summary>
    public interface IPredicate
    {
        /// <summary>
        /// Untyped Match and Equals let callers test tuples and predicates without knowing the
        /// relation type.
        /// </summary>
        bool Match(object tuple);
        bool Equals(object predicate);
    }

    /// <summary>
    /// Defines an object as serving as a single relational or boolean predicate
    /// </summary>
    public interface IPredicate<T> : IPredicate
    {
        bool Match(T tuple);
        bool Equals(IPredicate<T> predicate);
        /// <summary>
        /// This T is the method's own type parameter, separate from the interface's T.
        /// </summary>
        IList<ITupleAttributeDesc> GetPredicateAttributes<T>();
    }
}
