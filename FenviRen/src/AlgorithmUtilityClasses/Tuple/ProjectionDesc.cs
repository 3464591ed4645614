namespace FenviRen.Tuple
{
    using System;

    using FenviRen.Interfaces;

    /// <summary>
    /// The projection help class
    /// </summary>
    /// <typeparam name="RT">
    /// The relatino type to project on
    /// </typeparam>
    /// <typeparam name="PT">
    /// The projected tuple type
    /// </typeparam>
    public class ProjectionDesc<RT, PT> : IProjectionDesc<RT, PT>
        where PT : new()
    {
        /// <summary>
        /// The relation attribute descriptor
        /// </summary>
        private ITupleAttributeDesc relationAttribute;

        /// <summary>
        /// The projection attribute descriptor
        /// </summary>
        private ITupleAttributeDesc projectionAttribute;

        /// <summary>
        /// The projected attribute
        /// </summary>
        private Action<RT, object> projectAttrFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectionDesc{RT, PT}"/> class.
        /// </summary>
        /// <param name="relationAttrDesc">
        /// The relation Attribute descriptor
        /// </param>
        /// <param name="projectionAttrDesc">
        /// The projection attribute descriptor
        /// </param>
        /// <param name="projectAttrFunc">
        /// The projection function
        /// </param>
        public ProjectionDesc(ITupleAttributeDesc relationAttrDesc, ITupleAttributeDesc projectionAttrDesc, Action<RT, object> projectAttrFunc)
        {
            // Holds both attribute descriptions and the copy action; the action takes the target
            // as object so a boxed value-type tuple can be changed in place.
            this.RelationAttribute = relationAttrDesc;
            this.ProjectionAttribute = projectionAttrDesc;
            this.ProjectAttributeFunc = projectAttrFunc;
        }

        /// <summary>
        /// Gets the relation attribute.
        /// </summary>
        public ITupleAttributeDesc RelationAttribute { get => this.relationAttribute; private set => this.relationAttribute = value; }

        /// <summary>
        /// Gets the projected attribute.
        /// </summary>
        public ITupleAttributeDesc ProjectionAttribute { get => this.projectionAttribute; private set => this.projectionAttribute = value; }

        /// <summary>
        /// Gets the projection that is perfomed
        /// </summary>
        public Action<RT, object> ProjectAttributeFunc { get => this.projectAttrFunc; private set => this.projectAttrFunc = value; }

        /// <summary>
        /// Projection string
        /// </summary>
        /// <returns>
        /// The name of the attribute string
        /// </returns>
        public override string ToString()
        {
            // Only the projected name is shown, so Projection.ToString lists the target
            // attributes, not their sources.
            return this.ProjectionAttribute.Name;
        }
    }
}
