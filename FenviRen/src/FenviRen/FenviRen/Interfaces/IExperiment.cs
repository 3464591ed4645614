namespace FenviRen.Interfaces
{
    /// <summary>
    /// Marker interface for an experiment over a relation of type T
    /// </summary>
    public interface IExperiment<T>
    {
    }
}
