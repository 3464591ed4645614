namespace FenviRen.Relation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Newtonsoft.Json;

    using FenviRen.ExtensionMethods;
    using FenviRen.Interfaces;
    using FenviRen.Query;

    /// <summary>
    /// The relation.
    /// </summary>
    /// <typeparam name="T">
    /// The relation ether type
    /// </typeparam>
    public class Relation<T> : IRelation<T>, ISizeable
    {
        /// <summary>
        /// The relation tuples
        /// </summary>
        private IList<T> tuples;

        /// <summary>
        /// Initializes a new instance of the <see cref="Relation{T}"/> class.
        /// </summary>
        public Relation()
        {
            // Starts empty, so Add, Execute and GetSizeInBytes need no null check.
            this.Tuples = new List<T>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Relation{T}"/> class.
        /// </summary>
        /// <param name="tuples">
        /// The tuples to be the content of the relation
        /// </param>
        public Relation(params T[] tuples)
            : this()
        {
            foreach (var tuple in tuples)
            {
                this.Add(tuple);
            }
        }

        /// <summary>
        /// Gets the Tuples in relation.
        /// </summary>
        public IList<T> Tuples { get => this.tuples; private set => this.tuples = value; }

        /// <summary>
        /// The add tuples to the end relation T.
        /// </summary>
        /// <param name="tuple">
        /// The tuple to add at the end
        /// </param>
        /// <returns>
        /// The tuple added
        /// </returns>
        public T Add(T tuple)
        {
            this.Tuples.Add(tuple);
            return tuple;
        }

        /// <summary>
        /// Removes the specified tuple.
        /// </summary>
        /// <param name="tuple">
        /// The tuple.
        /// </param>
        public void Remove(T tuple)
        {
            // List.Remove drops only the first tuple equal by T's Equals, and does nothing when
            // none matches.
            this.Tuples.Remove(tuple);
        }

        /// <summary>
        /// Executes the specified query.
        /// </summary>
        /// <typeparam name="PT">
        /// The projection ether type
        /// </typeparam>
        /// <param name="query">
        /// The query to execute.
        /// </param>
        /// <returns>
        /// The result of the query relation
        /// </returns>
        public IQueryResult<T, PT> Execute<PT>(IQuery<T, PT> query)
            where PT : new()
        {
            // The result keeps the relation's tuple order, and an empty relation gives an empty
            // result. A null Predicate throws once a tuple is tested; a null Projection throws
            // once one matches.
            var proj = query.Projection;
            IQueryResult<T, PT> result = new QueryResult<T, PT>(query);
            foreach (var t in this.Tuples)
            {
                // Only matching tuples reach Project, so the projection never sees rejected
                // tuples.
                if (query.Predicate.Match(t))
                {
                    result.Tuples.Add(proj.Project(t));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the size in bytes.
        /// </summary>
        /// <returns>
        /// The size in bytes a relation needs
        /// </returns>
        public int GetSizeInBytes()
        {
            // Enumerable.Sum over int is checked, so a total above int.MaxValue throws
            // OverflowException. An empty relation gives 0.
            return this.Tuples.Sum(t =>
                {
                    if (t is ISizeable)
                    {
                        return (t as ISizeable).GetSizeInBytes();
                    }

                    // Tuples that are not ISizeable are measured as the UTF-8 byte count of their
                    // JSON text; e.g. an object with A = 1 serializes to {"A":1}, which is 7
                    // bytes.
                    var serializedObj = JsonConvert.SerializeObject(t);
                    var bytes = Encoding.UTF8.GetBytes(serializedObj);
                    return bytes.Length;
                });
        }

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The string representation of a relation
        /// </returns>
        public override string ToString()
        {
            var builder = new StringBuilder();
            // The first line is the relation name, then there is one tab-indented line per tuple.
            builder.AppendLine(this.ResolveRelationName());
            foreach (var tuple in this.Tuples)
            {
                builder.Append("\t");
                builder.AppendLine(tuple.TupleToString());
            }

            return builder.ToString();
        }
    }
}
