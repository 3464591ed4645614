/*
 * Maps a probability to a value and a value back to a probability.
 */
namespace FenviRen.Interfaces
{
    public interface IQuantile<T>
    {
        T CalculateValue(double probability);
        double CalculateProbability(T value);
    }
}
