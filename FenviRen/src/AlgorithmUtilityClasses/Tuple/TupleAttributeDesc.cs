namespace FenviRen.Tuple
{
    using System;

    using FenviRen.ExtensionMethods;
    using FenviRen.Interfaces;

    /// <summary>
    /// The tuple attribute desc.
    /// </summary>
    public class TupleAttributeDesc : ITupleAttributeDesc
    {
        /// <summary>
        /// The attribure name
        /// </summary>
        private string name;

        /// <summary>
        /// The Relation type that holds this attribure
        /// </summary>
        private Type relationType;

        /// <summary>
        /// The attribute type
        /// </summary>
        private Type attributeType;

        /// <summary>
        /// Initializes a new instance of the <see cref="TupleAttributeDesc"/> class.
        /// </summary>
        /// <param name="name">
        /// The name of the attribute
        /// </param>
        /// <param name="relationType">
        /// The relation this attribute belongs to
        /// </param>
        /// <param name="attributeType">
        /// The type of the attribute
        /// </param>
        public TupleAttributeDesc(string name, Type relationType, Type attributeType)
        {
            // Values are fixed here; the setters are private, so a descriptor never changes after
            // construction. No argument is checked, so a null name or type is stored as given.
            this.Name = name;
            // AttributePredicateInterval.IsPredicateValid compares Name and RelationType of these
            // descriptors against its own attribute name and RT.
            this.RelationType = relationType;
            this.AttributeType = attributeType;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get => this.name; private set => this.name = value; }

        /// <summary>
        /// Gets the type of relation.
        /// </summary>
        public Type RelationType { get => this.relationType; private set => this.relationType = value; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public Type AttributeType { get => this.attributeType; private set => this.attributeType = value; }
    }
}
