namespace FenviRen.Predicates
{
    using System.Collections.Generic;

    using FenviRen.Interfaces;

    /// <summary>
    /// The NOT of a predicate
    /// </summary>
    /// <typeparam name="RT">
    /// The relation type
    /// </typeparam>
    public class NegatePredicate<RT> : IUnaryPredicate<RT>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NegatePredicate{RT}"/> class.
        /// </summary>
        /// <param name="predicate">
        /// The predicate to negate
        /// </param>
        public NegatePredicate(IPredicate<RT> predicate)
        {
            this.Predicate = predicate;
        }

        /// <summary>
        /// Gets the negated predicate
        /// </summary>
        public IPredicate<RT> Predicate { get; private set; }

        /// <summary>
        /// Determines whether the tuple does not match the negated predicate
        /// </summary>
        /// <param name="tuple">
        /// The tuple.
        /// </param>
        /// <returns>
        /// True if the tuple matches
        /// </returns>
        public bool Match(RT tuple)
        {
            // The result is the inverse of the inner predicate, with no test of its own.
            return !this.Predicate.Match(tuple);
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
        /// Determines whether the predicate negates an equal predicate
        /// </summary>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        /// <returns>
        /// True if the predicates are equal
        /// </returns>
        public bool Equals(IPredicate<RT> predicate)
        {
            var other = predicate as NegatePredicate<RT>;
            // Only another NegatePredicate can be equal, so NOT (NOT p) does not equal p even
            // though both match the same tuples.
            return other != null && this.Predicate.Equals(other.Predicate);
        }

        /// <summary>
        /// Gets the attributes of the negated predicate
        /// </summary>
        /// <typeparam name="T">
        /// The relation type
        /// </typeparam>
        /// <returns>
        /// The descriptions of the attributes
        /// </returns>
        public IList<ITupleAttributeDesc> GetPredicateAttributes<T>()
        {
            // Negation does not change which attributes are read, so the inner list is passed
            // through as is.
            return this.Predicate.GetPredicateAttributes<T>();
        }

        /// <summary>
        /// SQL-like condition of the predicate
        /// </summary>
        /// <returns>
        /// The condition, e.g. NOT (Weight &lt; 110)
        /// </returns>
        public override string ToString()
        {
            // The parentheses keep the inner condition grouped, e.g. NOT ((Weight > 130 AND Weight
            // < 180)).
            return string.Format("NOT ({0})", this.Predicate);
        }
    }
}
