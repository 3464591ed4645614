namespace FenviRen.Interfaces
{
    /// <summary>
    /// Marker interface for Generators
    /// </summary>
    public interface IGenerator
    {
        /// <summary>
        /// Generate a value of the generic type specified
        /// </summary>
        object GenerateObjectValue();
    }

    /// <summary>
    /// Describes an object that can generate
    /// an instance of a specificed data type
    /// </summary>
    public interface IGenerator<AT> : IGenerator
    {
        /// <summary>
        /// Generate a value of the generic type specified
        /// </summary>
        AT GenerateValue();
    }
}
