/*
 * Builds a relation of tuples of type T from a size argument.
 */
namespace FenviRen.Interfaces
{
    public interface IRelationGenerator<T>
    {
        IRelation<T> Generate(int size);
    }
}
