/*
 * Produces a list of queries over relation type RT for a given batch size.
 */
using System.Collections.Generic;

namespace FenviRen.Interfaces
{
    public interface IQueryBatchGenerator<RT>
    {
        IList<IQuery<RT>> GenerateQueryBatch(int size);
    }
}
