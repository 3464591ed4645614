/*
 * Describes an attribute whose random values are lowercase letter strings. It holds two random
 * numeric variables: one picks letters and one picks the length. Each request for a generator
 * passes both, unchanged, to a RandomLowerCaseAlphaStringGenerator.
 */
using FenviRen.Variables;
using FenviRen.Generators;
using FenviRen.Interfaces;

namespace FenviRen.Attributes
{
    public class RandomLowerAlphaStringAttributeSchema : RandomAttributeSchemaBase
    {
        RandomNumericVariableBase m_alphabetSelector = null;
        RandomNumericVariableBase m_lengthSelector = null;

        public RandomLowerAlphaStringAttributeSchema(RandomNumericVariableBase randomAlphabetSelector, RandomNumericVariableBase randomLengthSelector)
        {
            this.AlphabetSelector = randomAlphabetSelector;
            this.LengthSelector = randomLengthSelector;
        }

        /// <summary>
        /// Defaults the letter selector to a new UniformVariable(0, 26), so callers only supply the
        /// length distribution.
        /// </summary>
        public RandomLowerAlphaStringAttributeSchema(RandomNumericVariableBase randomLengthSelector) : this(new UniformVariable(0, 26), randomLengthSelector) { }

        public RandomNumericVariableBase AlphabetSelector
        {
            get
            {
                return this.m_alphabetSelector;
            }
            private set
            {
                this.m_alphabetSelector = value;
            }
        }

        public RandomNumericVariableBase LengthSelector
        {
            get
            {
                return this.m_lengthSelector;
            }
            private set
            {
                this.m_lengthSelector = value;
            }
        }
        

        /// <summary>
        /// Builds a fresh generator on each call, and every generator made here shares the same two
        /// selector objects.
        /// </summary>
        public override FenviRen.Interfaces.IGenerator GetGenerator()
        {
            return new RandomLowerCaseAlphaStringGenerator(this.AlphabetSelector, this.LengthSelector);
        }
    }
}
