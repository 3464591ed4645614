namespace FenviRen.Predicates
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using FenviRen.ExtensionMethods;
    using FenviRen.Interfaces;

    /// <summary>
    /// A predicate that compares an attribute of the tuple with a value (e.g. Weight > 130)
    /// </summary>
    /// <typeparam name="RT">
    /// The relation type
    /// </typeparam>
    /// <typeparam name="AT">
    /// The attribute type
    /// </typeparam>
    public class ComparableAttributePredicate<RT, AT> : IComparableAttributePredicate<RT, AT>
        where AT : IComparable<AT>
    {
        /// <summary>
        /// The compiled attribute expression, reading the attribute of a tuple
        /// </summary>
        private Func<RT, AT> attributeFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComparableAttributePredicate{RT, AT}"/> class.
        /// </summary>
        /// <param name="attributeExpression">
        /// The attribute to compare
        /// </param>
        /// <param name="type">
        /// How the attribute compares with the value
        /// </param>
        /// <param name="compareValue">
        /// The value to compare with
        /// </param>
        public ComparableAttributePredicate(Expression<Func<RT, AT>> attributeExpression, ComparisonType type, AT compareValue)
        {
            this.AttributeExpression = attributeExpression;
            this.Type = type;
            this.CompareValue = compareValue;
            // Compiled once here so Match does not compile the expression for every tuple.
            this.attributeFunc = attributeExpression.Compile();
        }

        /// <summary>
        /// Gets the attribute to compare
        /// </summary>
        public Expression<Func<RT, AT>> AttributeExpression { get; private set; }

        /// <summary>
        /// Gets how the attribute compares with the value
        /// </summary>
        public ComparisonType Type { get; private set; }

        /// <summary>
        /// Gets the value to compare with
        /// </summary>
        public AT CompareValue { get; private set; }

        /// <summary>
        /// Determines whether the attribute of the tuple compares with the value as the type says
        /// </summary>
        /// <param name="tuple">
        /// The tuple.
        /// </param>
        /// <returns>
        /// True if the tuple matches
        /// </returns>
        public bool Match(RT tuple)
        {
            // cmp is negative, zero or positive as the attribute is below, equal to or above the
            // compare value.
            int cmp = this.attributeFunc(tuple).CompareTo(this.CompareValue);
            switch (this.Type)
            {
                case ComparisonType.LESS_THAN: return cmp < 0;
                case ComparisonType.GREATER_THAN: return cmp > 0;
                case ComparisonType.LESS_THAN_OR_EQUAL: return cmp <= 0;
                case ComparisonType.GREATER_THAN_OR_EQUAL: return cmp >= 0;
                // EQUAL and any type not listed above both test for equality.
                case ComparisonType.EQUAL:
                default: return cmp == 0;
            }
        }

        /// <summary>
        /// Determines whether the untyped tuple matches
        /// </summary>
        /// <param name="tuple">
        /// The tuple, of type RT
        /// </param>
        /// <returns>
        /// True if the tuple matches
        /// </returns>
        public bool Match(object tuple)
        {
            // The cast throws when the tuple is not an RT.
            return this.Match((RT)tuple);
        }

        /// <summary>
        /// Determines whether the predicate compares the same attribute the same way with an equal value
        /// </summary>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        /// <returns>
        /// True if the predicates are equal
        /// </returns>
        public bool Equals(IPredicate<RT> predicate)
        {
            var other = predicate as ComparableAttributePredicate<RT, AT>;
            // Attributes are matched by resolved name, not by expression identity, so two
            // separately written lambdas reading the same property count as equal; values are
            // matched with CompareTo rather than Equals.
            return other != null && other.Type == this.Type && other.CompareValue.CompareTo(this.CompareValue) == 0
                && other.AttributeExpression.ResolveAttributeName() == this.AttributeExpression.ResolveAttributeName();
        }

        /// <summary>
        /// Gets the attribute of the predicate
        /// </summary>
        /// <typeparam name="T">
        /// The relation type
        /// </typeparam>
        /// <returns>
        /// The description of the compared attribute
        /// </returns>
        public IList<ITupleAttributeDesc> GetPredicateAttributes<T>()
        {
            // Always a single-element list, since exactly one attribute is compared.
            return new List<ITupleAttributeDesc> { this.AttributeExpression.ResolveAttributeDesc() };
        }

        /// <summary>
        /// SQL-like condition of the predicate
        /// </summary>
        /// <returns>
        /// The condition, e.g. Weight > 130
        /// </returns>
        public override string ToString()
        {
            // Indexed by the numeric value of Type, so the entries must stay in the same order as
            // the ComparisonType values they stand for; a value outside the array's range throws.
            string[] operators = { "=", "<", ">", "<=", ">=" };
            return string.Format("{0} {1} {2}", this.AttributeExpression.ResolveAttributeName(), operators[(int)this.Type], this.CompareValue);
        }
    }
}
