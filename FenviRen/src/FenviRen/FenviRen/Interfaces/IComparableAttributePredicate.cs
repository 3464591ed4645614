/*
 * Describes a predicate that compares one attribute of a tuple, picked by an expression, against a
 * fixed value using one of five comparison kinds.
 */
using System;
using System.Linq.Expressions;

namespace FenviRen.Interfaces
{
    public enum ComparisonType
    {
        EQUAL,
        LESS_THAN,
        GREATER_THAN,
        LESS_THAN_OR_EQUAL,
        GREATER_THAN_OR_EQUAL
    }

    public interface IComparableAttributePredicate<RT, AT> : Interfaces.IPredicate<RT>, Interfaces.IPredicate where AT : IComparable<AT>
    {
        /// <summary>
        /// This is an expression tree rather than a delegate, so implementations can inspect the
        /// member it selects as well as compile and run it.
        /// </summary>
        Expression<Func<RT, AT>> AttributeExpression { get; }
        ComparisonType Type { get; }

        AT CompareValue { get; }
    }
}
