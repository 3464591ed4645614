namespace FenviRen.Generators
{
    using FenviRen.Interfaces;
    using FenviRen.Variables;

    /// <summary>
    /// Generates numbers by sampling a random variable
    /// </summary>
    public class RandomNumericalGenerator : IGenerator<double>
    {
        /// <summary>
        /// The variable to sample
        /// </summary>
        private RandomNumericVariableBase variable;

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomNumericalGenerator"/> class.
        /// </summary>
        /// <param name="variable">
        /// The variable to sample
        /// </param>
        public RandomNumericalGenerator(RandomNumericVariableBase variable)
        {
            this.variable = variable;
        }

        /// <summary>
        /// Generates a number
        /// </summary>
        /// <returns>
        /// A sample of the variable
        /// </returns>
        public double GenerateValue()
        {
            // Each call draws a new sample; nothing is kept between calls.
            return this.variable.Sample();
        }

        /// <summary>
        /// Generates a number as an object
        /// </summary>
        /// <returns>
        /// A sample of the variable
        /// </returns>
        public object GenerateObjectValue()
        {
            // The double is boxed, so callers working through object still get a new sample each
            // time.
            return this.GenerateValue();
        }
    }
}
