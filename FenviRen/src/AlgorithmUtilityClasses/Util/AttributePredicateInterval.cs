namespace FenviRen.Util
{
    using System;
    using System.Linq;

    using FenviRen.ExtensionMethods;
    using FenviRen.Interfaces;

    /// <summary>
    /// The attribute predicate interval, which can be used to denote an interval for an atributes predicate
    /// </summary>
    /// <typeparam name="RT">
    /// The relation this attribute belongs to
    /// </typeparam>
    /// <typeparam name="AT">
    /// The typed the attribute has, must be comparable
    /// </typeparam>
    public class AttributePredicateInterval<RT, AT>
        where AT : struct, IComparable<AT>
    {
        /// <summary>
        /// The name of the attribute, this presdicate validates
        /// </summary>
        private string attributeName;

        /// <summary>
        /// The predicate of the attribute interval
        /// </summary>
        private IPredicate<RT> attributePredicate;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributePredicateInterval{RT, AT}"/> class.
        /// </summary>
        /// <param name="attrName">
        /// The name of the attribute
        /// </param>
        /// <param name="predicate">
        /// The predicate of the attribute
        /// </param>
        public AttributePredicateInterval(string attrName, IPredicate<RT> predicate)
        {
            // Neither argument is checked; both are stored as given and cannot change later, since
            // the setters are private.
            this.AttributeName = attrName;
            this.AttributePredicate = predicate;
        }

        /// <summary>
        /// Gets or sets the name of the attribute, this interval/predicate describes
        /// </summary>
        public string AttributeName { get => this.attributeName; private set => this.attributeName = value; }

        /// <summary>
        /// Gets or sets the predicate, this predicate validates the interval of the specified attribite
        /// </summary>
        public IPredicate<RT> AttributePredicate { get => this.attributePredicate; private set => this.attributePredicate = value; }

        /// <summary>
        /// Determines whether is interval predicate of the specified relation and attribute name
        /// </summary>
        /// <returns>
        /// True/False if the predicate was valid
        /// </returns>
        public bool IsPredicateValid()
        {
            var tupleAttributes = this.AttributePredicate.GetPredicateAttributes<RT>();

            // A null attribute list counts as invalid.
            if (tupleAttributes == null)
            {
                return false;
            }

            // Valid only if every referenced attribute has exactly this name (ordinal,
            // case-sensitive) and belongs to RT; one foreign attribute fails it. An empty list
            // passes, since Exists then finds nothing.
            if (tupleAttributes.ToList().Exists(x => x.Name != this.AttributeName || x.RelationType != typeof(RT)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether is the specified value is within the interval
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The is within interval.
        /// </returns>
        public bool IsInInterval(AT value)
        {
            // This does not check IsPredicateValid first.
            return this.AttributePredicate.IsInInterval(value);
        }
    }
}
