namespace FenviRen.Generators
{
    using System.Text;

    using FenviRen.Interfaces;
    using FenviRen.Variables;

    /// <summary>
    /// Generates strings of random lower case letters
    /// </summary>
    public class RandomLowerCaseAlphaStringGenerator : IGenerator<string>
    {
        /// <summary>
        /// Selects each letter, as its offset from 'a'
        /// </summary>
        private RandomNumericVariableBase alphabetSelector;

        /// <summary>
        /// Selects the length of the string
        /// </summary>
        private RandomNumericVariableBase lengthSelector;

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomLowerCaseAlphaStringGenerator"/> class.
        /// </summary>
        /// <param name="alphabetSelector">
        /// Selects each letter, as its offset from 'a'
        /// </param>
        /// <param name="lengthSelector">
        /// Selects the length of the string
        /// </param>
        public RandomLowerCaseAlphaStringGenerator(RandomNumericVariableBase alphabetSelector, RandomNumericVariableBase lengthSelector)
        {
            this.alphabetSelector = alphabetSelector;
            this.lengthSelector = lengthSelector;
        }

        /// <summary>
        /// Generates a string
        /// </summary>
        /// <returns>
        /// A string of sampled length and letters
        /// </returns>
        public string GenerateValue()
        {
            var builder = new StringBuilder();
            // The sampled length is truncated toward zero, so 4.7 gives four letters; a length of
            // zero or below gives the empty string.
            var length = (int)this.lengthSelector.Sample();
            for (var i = 0; i < length; i++)
            {
                // The offset is truncated too, so 2.9 gives 'c'. Only offsets in [0, 26) give
                // lower-case letters; the cast does not clamp.
                builder.Append((char)('a' + (int)this.alphabetSelector.Sample()));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Generates a string as an object
        /// </summary>
        /// <returns>
        /// A string of sampled length and letters
        /// </returns>
        public object GenerateObjectValue()
        {
            return this.GenerateValue();
        }
    }
}
