namespace FenviRen.Variables
{
    using FenviRen.Interfaces;

    /// <summary>
    /// The random numeric variable with mean base.
    /// </summary>
    public abstract class RandomNumericVariableWithMeanBase : RandomNumericVariableBase, IRandomVariableWithMean<double>
    {
        /// <summary>
        /// Gets or sets the mean of the variable
        /// </summary>
        public abstract double Mean { get; protected set;  }
    }
}
