/*
 * Describes a predicate that wraps one inner predicate of the same tuple type.
 */
using System;

namespace FenviRen.Interfaces
{
    public interface IUnaryPredicate<T> : IPredicate<T>, IPredicate
    {
        IPredicate<T> Predicate { get; }
    }
}
