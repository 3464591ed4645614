using System.Collections.Generic;
using System.Linq;

namespace FenviRen.Interfaces
{
    /// <summary>
    /// Describes an object that represents the result of a query execution
    /// </summary>
    public interface IQueryResult<RT, PT> where PT:new()
    {
        /// <summary>
        /// The query that was executed
        /// </summary>
        IQuery<RT, PT> Query { get; }

        /// <summary>
        /// The resulting tuples from the query execution
        /// </summary>
        IList<PT> Tuples { get; }
    }
}
