/*
 * Builds predicates over one comparable attribute, with the bounds driven by double-valued
 * variables. The AT constraint lets bounds on that attribute be ordered.
 */
using System;
using System.Linq.Expressions;
using FenviRen.Variables;

namespace FenviRen.Interfaces
{
    public interface IComparableAttributeQueryPredicateGenerator<T>
    {
        /// <summary>
        /// Takes a single percent variable. Callers that omit useLowerPortion get true.
        /// </summary>
        IPredicate<T> GenerateAttributePredicate<AT>(
            Expression<Func<T, AT>> attributeExpression,
            IVariable<double> percentVariable,
            bool useLowerPortion = true) where AT : IComparable<AT>;

        /// <summary>
        /// Takes a percent variable paired with a start-percent variable.
        /// </summary>
        IPredicate<T> GenerateAttributeConjunctionRangePredicate<AT>(
            Expression<Func<T, AT>> attributeExpression,
            IVariable<double> percentVariable,
            IVariable<double> startPercentVariable) where AT : IComparable<AT>;

        /// <summary>
        /// Takes separate low and high percent variables instead of a start offset.
        /// </summary>
        IPredicate<T> GenerateAttributeDisjunctionRangePredicate<AT>(
           Expression<Func<T, AT>> attributeExpression,
           IVariable<double> lowPercentVariable,
           IVariable<double> highPercentVariable) where AT : IComparable<AT>;

        /// <summary>
        /// Combines both shapes: a low pair and a high pair, each with its own percent and
        /// start-percent variable.
        /// </summary>
        IPredicate<T> GenerateAttributeConjunctionDisjunctionRangePredicate<AT>(
           Expression<Func<T, AT>> attributeExpression,
           IVariable<double> lowPercentVariable,
           IVariable<double> lowStartPercentVariable,
           IVariable<double> highPercentVariable,
           IVariable<double> highStartPercentVariable) where AT : IComparable<AT>;
    }
}
