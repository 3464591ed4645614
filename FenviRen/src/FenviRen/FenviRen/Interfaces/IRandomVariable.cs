/*
 * Random variables extend IVariable with their Random source. The mean-carrying form adds Mean,
 * which is a double whatever T is.
 */
using System;
namespace FenviRen.Interfaces
{
    public interface IRandomVariableWithMean<T>
                                    : IRandomVariable<T>
                                    , IVariable<T>
        
    {
        double Mean { get; }
    }
    public interface IRandomVariable<T>
                                    : IVariable<T>
    {
        System.Random Random { get; }
    }
}
