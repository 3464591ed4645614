namespace FenviRen.Generators
{
    using System;
    using System.Linq.Expressions;

    using FenviRen.ExtensionMethods;
    using FenviRen.Interfaces;
    using FenviRen.Predicates;

    /// <summary>
    /// Generates predicates on an attribute that select a given percent of the relation,
    /// through the quantile of the attribute's distribution
    /// </summary>
    /// <typeparam name="T">
    /// The relation type
    /// </typeparam>
    public class ComparableAttributePredicateGenerator<T> : IComparableAttributeQueryPredicateGenerator<T>
    {
        /// <summary>
        /// Generates attr &lt; q(p) for the lower portion, else attr > q(1 - p)
        /// </summary>
        /// <param name="attributeExpression">
        /// The attribute
        /// </param>
        /// <param name="percentVariable">
        /// The percent p of the relation to select
        /// </param>
        /// <param name="useLowerPortion">
        /// Whether to select the lower or the upper portion of the relation
        /// </param>
        /// <returns>
        /// The predicate
        /// </returns>
        public IPredicate<T> GenerateAttributePredicate<AT>(
            Expression<Func<T, AT>> attributeExpression,
            IVariable<double> percentVariable,
            bool useLowerPortion = true) where AT : IComparable<AT>
        {
            // A fresh sample is drawn on every call, so repeated calls with the same variable give
            // different cut points.
            var percent = percentVariable.Sample();
            if (useLowerPortion)
            {
                // Lower portion is attr < q(p); with p = 0.2 this keeps the bottom fifth, below
                // the 20th percentile.
                return Compare(attributeExpression, ComparisonType.LESS_THAN, percent);
            }

            // The upper cut is q(1 - p); with p = 0.2 the cut is q(0.8), so attr > q(0.8) keeps
            // the top fifth.
            return Compare(attributeExpression, ComparisonType.GREATER_THAN, 1 - percent);
        }

        /// <summary>
        /// Generates attr > q(s) AND attr &lt; q(s + p)
        /// </summary>
        /// <param name="attributeExpression">
        /// The attribute
        /// </param>
        /// <param name="percentVariable">
        /// The percent p of the relation to select
        /// </param>
        /// <param name="startPercentVariable">
        /// The percent s of the relation below the range
        /// </param>
        /// <returns>
        /// The predicate
        /// </returns>
        public IPredicate<T> GenerateAttributeConjunctionRangePredicate<AT>(
            Expression<Func<T, AT>> attributeExpression,
            IVariable<double> percentVariable,
            IVariable<double> startPercentVariable) where AT : IComparable<AT>
        {
            // Start and width are sampled once each, and the one start feeds both bounds; sampling
            // it per bound would let the two bounds disagree. With s = 0.3 and p = 0.2 the range
            // is q(0.3) < attr < q(0.5).
            var start = startPercentVariable.Sample();
            var percent = percentVariable.Sample();
            return new BinaryPredicate<T>(
                Compare(attributeExpression, ComparisonType.GREATER_THAN, start),
                Compare(attributeExpression, ComparisonType.LESS_THAN, start + percent),
                BinaryComparisonType.AND);
        }

        /// <summary>
        /// Generates attr &lt; q(low) OR attr > q(1 - high)
        /// </summary>
        /// <param name="attributeExpression">
        /// The attribute
        /// </param>
        /// <param name="lowPercentVariable">
        /// The percent of the relation to select at its lower end
        /// </param>
        /// <param name="highPercentVariable">
        /// The percent of the relation to select at its upper end
        /// </param>
        /// <returns>
        /// The predicate
        /// </returns>
        public IPredicate<T> GenerateAttributeDisjunctionRangePredicate<AT>(
            Expression<Func<T, AT>> attributeExpression,
            IVariable<double> lowPercentVariable,
            IVariable<double> highPercentVariable) where AT : IComparable<AT>
        {
            // The low end is sampled before the high end. With low = 0.1 and high = 0.05 this
            // gives attr < q(0.1) OR attr > q(0.95).
            return new BinaryPredicate<T>(
                Compare(attributeExpression, ComparisonType.LESS_THAN, lowPercentVariable.Sample()),
                Compare(attributeExpression, ComparisonType.GREATER_THAN, 1 - highPercentVariable.Sample()),
                BinaryComparisonType.OR);
        }

        /// <summary>
        /// Generates the OR of two conjunction ranges
        /// </summary>
        /// <param name="attributeExpression">
        /// The attribute
        /// </param>
        /// <param name="lowPercentVariable">
        /// The percent of the relation the first range selects
        /// </param>
        /// <param name="lowStartPercentVariable">
        /// The percent of the relation below the first range
        /// </param>
        /// <param name="highPercentVariable">
        /// The percent of the relation the second range selects
        /// </param>
        /// <param name="highStartPercentVariable">
        /// The percent of the relation below the second range
        /// </param>
        /// <returns>
        /// The predicate
        /// </returns>
        public IPredicate<T> GenerateAttributeConjunctionDisjunctionRangePredicate<AT>(
            Expression<Func<T, AT>> attributeExpression,
            IVariable<double> lowPercentVariable,
            IVariable<double> lowStartPercentVariable,
            IVariable<double> highPercentVariable,
            IVariable<double> highStartPercentVariable) where AT : IComparable<AT>
        {
            // Each range samples its own start and width, so the two ranges may overlap or touch.
            return new BinaryPredicate<T>(
                this.GenerateAttributeConjunctionRangePredicate(attributeExpression, lowPercentVariable, lowStartPercentVariable),
                this.GenerateAttributeConjunctionRangePredicate(attributeExpression, highPercentVariable, highStartPercentVariable),
                BinaryComparisonType.OR);
        }

        /// <summary>
        /// Compares the attribute with its value at the given percent of its distribution
        /// </summary>
        /// <param name="attributeExpression">
        /// The attribute
        /// </param>
        /// <param name="type">
        /// How the attribute compares with the value
        /// </param>
        /// <param name="percent">
        /// The probability whose quantile is the compare value
        /// </param>
        /// <returns>
        /// The predicate
        /// </returns>
        private static IPredicate<T> Compare<AT>(Expression<Func<T, AT>> attributeExpression, ComparisonType type, double percent)
            where AT : IComparable<AT>
        {
            // The quantile function is resolved again on every compare, from the attribute's
            // description.
            var quantile = attributeExpression.ResolveAttributeDesc().ResolveQuantileForSingleAttributeNumeric();
            // The quantile is a double; Convert.ChangeType turns it into AT, rounding when AT is
            // an integer type, and throws when AT cannot be converted from a double.
            var value = (AT)Convert.ChangeType(quantile.CalculateValue(percent), typeof(AT));
            return new ComparableAttributePredicate<T, AT>(attributeExpression, type, value);
        }
    }
}
