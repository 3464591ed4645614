/*
 * Schema for numeric attributes that wraps one random numeric variable and builds a
 * RandomNumericalGenerator over it. The quantile helpers read Variable back as an IQuantile to get
 * value bounds and probabilities.
 */
using FenviRen.Interfaces;
using FenviRen.Variables;
using FenviRen.Generators;

namespace FenviRen.Attributes
{
    public class RandomNumbericAttributeSchema : RandomAttributeSchemaBase
    {
        RandomNumericVariableBase m_variable = null;

        public RandomNumbericAttributeSchema(RandomNumericVariableBase variable)
        {
            Variable = variable;
        }

        public RandomNumericVariableBase Variable
        {
            get
            {
                return this.m_variable;
            }
            // Subclasses may replace the variable, and later GetGenerator calls use the new one.
            protected set
            {
                this.m_variable = value;
            }
        }

        public override FenviRen.Interfaces.IGenerator GetGenerator()
        {
            return new RandomNumericalGenerator(this.Variable);
        }
    } 
}
