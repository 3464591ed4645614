namespace FenviRen.Query
{
    using System;

    using FenviRen.ExtensionMethods;
    using FenviRen.Interfaces;

    /// <summary>
    /// The projection query. Holds the predicate (WHERE part) and the projection (SELECT part) of a SQL-like query
    /// </summary>
    /// <typeparam name="RT">
    /// The relation of the input data, on which the predicate will be executed upon
    /// </typeparam>
    /// <typeparam name="PT">
    ///  Projection of the input/result relation
    /// </typeparam>
    public class ProjectionQuery<RT, PT> : IQuery<RT, PT>
        where PT : new()
    {
        /// <summary>
        /// The predicate of the query (WHERE part)
        /// </summary>
        private IPredicate<RT> predicate;

        /// <summary>
        /// The projection of the query (SELECT part)
        /// </summary>
        private IProjection<RT, PT> proj;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectionQuery{RT,PT}"/> class.
        /// </summary>
        public ProjectionQuery()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectionQuery{RT,PT}"/> class.
        /// </summary>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        /// <param name="projection">
        /// The projection.
        /// </param>
        public ProjectionQuery(IPredicate<RT> predicate, IProjection<RT, PT> projection)
            : this()
        {
            // The setters are protected, so outside a subclass this constructor is the only way to
            // set both parts; the parameterless constructor leaves them null.
            this.Predicate = predicate;
            this.Projection = projection;
        }

        /// <summary>
        /// Gets or sets the predicate.
        /// </summary>
        public IPredicate<RT> Predicate { get => this.predicate; protected set => this.predicate = value; }

        /// <summary>
        /// Gets or sets the projection.
        /// </summary>
        public IProjection<RT, PT> Projection { get => this.proj; protected set => this.proj = value; }

        /// <summary>
        /// SQL-like output of the specified Query
        /// </summary>
        /// <returns>
        /// The SQL-like text of the query
        /// </returns>
        public override string ToString()
        {
            // Needs both Projection and Predicate to be set; on an instance from the parameterless
            // constructor this throws a NullReferenceException.
            var selectStr = this.Projection.ToString();
            // The FROM name comes from the type RT, not from a relation instance, so it is the
            // same for every query over RT.
            var fromStr = typeof(RT).ResolveRelationName();
            var whereStr = this.Predicate.ToString();
            return string.Format("SELECT {0} FROM {1} WHERE {2}", selectStr, fromStr, whereStr);
        }

        /// <summary>
        /// Gets the untyped predicate.
        /// </summary>
        public IPredicate UnTypedPredicate => this.Predicate;
    }
}
