/*
 * Wraps the MathNet.Numerics continuous uniform distribution as a numeric variable with a mean and
 * quantile lookup, defaulting to the range 0 to 1. Sampling, both quantile directions and the mean
 * all delegate to the distribution built once in the constructor.
 */
using FenviRen.Interfaces;
using MathNet.Numerics.Distributions;

namespace FenviRen.Variables
{
    public class UniformVariable : RandomNumericVariableWithMeanBase
                                 , IQuantile<double>
    {
        public UniformVariable(double min = 0, double max = 1)
        {
            // Only a reversed pair is rejected; equal bounds pass this check.
            if (min > max)
                throw new System.InvalidOperationException(
                    string.Format("Invalid Min({0}) and Max({1}) combination for a UniformRandomVaribale", min, max
                    ));


            this.Min = min;
            this.Max = max;
            this._variable = new MathNet.Numerics.Distributions.ContinuousUniform(this.Min, this.Max);
        }

        public override double Sample()
        {
            return this._variable.Sample();
        }

        public double Min { get; private set; }
        public double Max { get; private set; }

        public double CalculateValue(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new System.InvalidOperationException(string.Format(
                    "Invalid probability value ({0}), must be between 0 and 1",
                    probability
                    ));
            
            
            // The result is linear in probability: min 2, max 6 and probability 0.25 give 2 + 0.25
            // * 4 = 3.
            return this._variable.InverseCumulativeDistribution(probability);
        }

        public double CalculateProbability(double value)
        {
            // This is the inverse of CalculateValue: value 5 in the range 2 to 6 gives 0.75.
            return this._variable.CumulativeDistribution(value);
        }

        private MathNet.Numerics.Distributions.ContinuousUniform _variable;

        public override double Mean
        {
            get
            {
                // The mean is the midpoint of the range, so 2 and 6 give 4.
                return this._variable.Mean;
            }

            // The mean is derived from Min and Max, so assigning it throws.
            protected set { throw new System.NotSupportedException(); }
        }
    }
}
