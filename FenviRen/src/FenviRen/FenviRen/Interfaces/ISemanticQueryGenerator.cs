/*
 * Produces queries classed as cache hit, miss, partial hit or extended hit, each sized by a random
 * variable. Partial hits also take an overlap variable.
 */
using FenviRen.Variables;

namespace FenviRen.Interfaces
{
    public interface ISemanticQueryGenerator<RT>
    {
        IQuery<RT> GetCacheHit(RandomNumericVariableBase percentOfRelation);
        IQuery<RT> GetCacheMiss(RandomNumericVariableBase percentOfRelation);
        IQuery<RT> GetCachePartialHit(
            RandomNumericVariableBase percentOfRelation,
            RandomNumericVariableBase percentOfCacheOverlap);
        IQuery<RT> GetCacheExtendedHit(RandomNumericVariableBase percentOfRelation);
    }
}
