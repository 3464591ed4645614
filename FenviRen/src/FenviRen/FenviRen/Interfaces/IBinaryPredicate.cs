/*
 * Describes a predicate that joins two sub-predicates of the same tuple type with AND or OR.
 */
using System;

namespace FenviRen.Interfaces
{
    public enum BinaryComparisonType
    {
        AND,
        OR
    }

    public interface IBinaryPredicate<T> : IPredicate<T>, IPredicate
    {
        IPredicate<T> Left { get; }
        IPredicate<T> Right { get; }
        BinaryComparisonType Type { get;}
    }
}
