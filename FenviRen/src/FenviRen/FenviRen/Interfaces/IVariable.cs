/*
 * The simplest variable contract: each Sample call yields one value of type T.
 */
namespace FenviRen.Interfaces
{
    public interface IVariable<T>
    {
        T Sample();
    }
}
