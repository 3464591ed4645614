namespace FenviRen.Query
{
    using System.Collections.Generic;

    using FenviRen.Interfaces;

    /// <summary>
    /// The result of a Query applied to a relation
    /// </summary>
    /// <remarks>
    /// NOTE THIS CLASS IS NOT IMMUTABLE, Tuples can be added by direct call to Tuples.Add
    /// </remarks>
    /// <typeparam name="RT">
    /// Type of Relation
    /// </typeparam>
    /// <typeparam name="PT">
    /// Projected tuple type
    /// </typeparam>
    public class QueryResult<RT, PT> : IQueryResult<RT, PT>
        where PT : new()
    {
        /// <summary>
        /// The tuples that is result of the query
        /// </summary>
        private IList<PT> tuples;

        /// <summary>
        /// The query that was executed
        /// </summary>
        private IQuery<RT, PT> query;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryResult{RT,PT}"/> class.
        /// </summary>
        /// <param name="query">
        /// The query that was applied
        /// </param>
        public QueryResult(IQuery<RT, PT> query)
        {
            // Tuples starts as an empty list and is never null, so Relation.Execute and other
            // callers can add to it directly.
            this.Query = query;
            this.Tuples = new List<PT>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryResult{RT,PT}"/> class.
        /// </summary>
        /// <param name="query">
        /// The query that was applied
        /// </param>
        /// <param name="tuples">
        /// The result tuples
        /// </param>
        public QueryResult(IQuery<RT, PT> query, params PT[] tuples)
            : this(query)
        {
            // Tuples keep argument order, and duplicates are kept. With no extra arguments the
            // array is empty and nothing is added; an explicit null array throws here.
            foreach (var tuple in tuples)
            {
                this.Tuples.Add(tuple);
            }
        }

        /// <summary>
        /// Gets the Tuples in this Query Result.
        /// </summary>
        public IList<PT> Tuples { get => this.tuples; private set => this.tuples = value; }

        /// <summary>
        /// Gets the Query
        /// </summary>
        public IQuery<RT, PT> Query { get => this.query; private set => this.query = value; }
    }
}
