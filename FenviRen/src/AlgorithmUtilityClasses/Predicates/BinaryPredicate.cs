namespace FenviRen.Predicates
{
    using System.Collections.Generic;
    using System.Linq;

    using FenviRen.Interfaces;

    /// <summary>
    /// The AND or the OR of two predicates
    /// </summary>
    /// <typeparam name="RT">
    /// The relation type
    /// </typeparam>
    public class BinaryPredicate<RT> : IBinaryPredicate<RT>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryPredicate{RT}"/> class.
        /// </summary>
        /// <param name="left">
        /// The left predicate
        /// </param>
        /// <param name="right">
        /// The right predicate
        /// </param>
        /// <param name="type">
        /// How the two are joined
        /// </param>
        public BinaryPredicate(IPredicate<RT> left, IPredicate<RT> right, BinaryComparisonType type)
        {
            this.Left = left;
            this.Right = right;
            this.Type = type;
        }

        /// <summary>
        /// Gets the left predicate
        /// </summary>
        public IPredicate<RT> Left { get; private set; }

        /// <summary>
        /// Gets the right predicate
        /// </summary>
        public IPredicate<RT> Right { get; private set; }

        /// <summary>
        /// Gets how the two are joined
        /// </summary>
        public BinaryComparisonType Type { get; private set; }

        /// <summary>
        /// Determines whether the tuple matches both sides (AND) or either side (OR)
        /// </summary>
        /// <param name="tuple">
        /// The tuple.
        /// </param>
        /// <returns>
        /// True if the tuple matches
        /// </returns>
        public bool Match(RT tuple)
        {
            if (this.Type == BinaryComparisonType.AND)
            {
                // The right side is not evaluated when the left side already decides the result.
                return this.Left.Match(tuple) && this.Right.Match(tuple);
            }

            // Any join type other than AND is treated as OR.
            return this.Left.Match(tuple) || this.Right.Match(tuple);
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
        /// Determines whether the predicate joins equal sides the same way
        /// </summary>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        /// <returns>
        /// True if the predicates are equal
        /// </returns>
        public bool Equals(IPredicate<RT> predicate)
        {
            var other = predicate as BinaryPredicate<RT>;
            // Sides are compared by position, so (a AND b) does not equal (b AND a).
            return other != null && other.Type == this.Type && this.Left.Equals(other.Left) && this.Right.Equals(other.Right);
        }

        /// <summary>
        /// Gets the attributes of both sides
        /// </summary>
        /// <typeparam name="T">
        /// The relation type
        /// </typeparam>
        /// <returns>
        /// The descriptions of the attributes
        /// </returns>
        public IList<ITupleAttributeDesc> GetPredicateAttributes<T>()
        {
            // Both lists are joined without removing duplicates, so Weight > 130 AND Weight < 180
            // lists Weight twice.
            return this.Left.GetPredicateAttributes<T>().Concat(this.Right.GetPredicateAttributes<T>()).ToList();
        }

        /// <summary>
        /// SQL-like condition of the predicate
        /// </summary>
        /// <returns>
        /// The condition, e.g. (Weight > 130 AND Weight &lt; 180)
        /// </returns>
        public override string ToString()
        {
            // The join type prints by its enum name, e.g. AND or OR; each side supplies its own
            // text.
            return string.Format("({0} {1} {2})", this.Left, this.Type, this.Right);
        }
    }
}
