/*
 * Wraps the MathNet.Numerics triangular distribution as a numeric variable with a mean and
 * quantile lookup. The constructor checks the bounds and mode before building the distribution.
 * Sampling, value-for-probability, probability-for-value and the mean all delegate to that
 * distribution.
 */
using FenviRen.Interfaces;
using MathNet.Numerics.Distributions;

namespace FenviRen.Variables
{
    public class TriangularVariable : RandomNumericVariableWithMeanBase
                                    , IQuantile<double>
    {
        public TriangularVariable(double min, double max, double mode)
        {
            // Only a reversed pair is rejected here; equal min and max pass this check.
            if (min > max)
                throw new System.InvalidOperationException(
                    string.Format("Invalid Min({0}) and Max({1}) combination for a TriangularVariable", min, max
                    ));

            // The mode must lie inside the closed range from min to max, with both ends allowed.
            if (mode < min || mode > max)
                throw new System.InvalidOperationException(
                    string.Format("Invalid Mode{2} for Min({0}) and Max({1}) combination for a TriangularVariable", min, max, mode
                    ));

            this.Min = min;
            this.Max = max;
            this.Mode = mode;

            // The distribution is built from the stored properties after both checks. Those
            // properties are only set here, so it always matches Min, Max and Mode.
            this._variable = new MathNet.Numerics.Distributions.Triangular(this.Min, this.Max, this.Mode);
        }

        public override double Sample()
        {
            return this._variable.Sample();
        }

        public double Min { get; private set; }
        public double Max { get; private set; }
        public double Mode { get; private set; }

        public double CalculateValue(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new System.InvalidOperationException(string.Format(
                    "Invalid probability value ({0}), must be between 0 and 1",
                    probability
                    ));


            // Example: min 0, max 10, mode 5 is symmetric, so probability 0.5 gives 5.
            return this._variable.InverseCumulativeDistribution(probability);
        }

        public double CalculateProbability(double value)
        {
            // There is no range check here; values below Min give 0 and values above Max give 1.
            return this._variable.CumulativeDistribution(value);
        }
        private MathNet.Numerics.Distributions.Triangular _variable;

        public override double Mean
        {
            get
            {
                // The mean comes from the distribution as (min + max + mode) / 3, so 0, 10 and 5
                // give 5.
                return this._variable.Mean;
            }

            // The mean follows from the parameters, so assigning it throws.
            protected set { throw new System.NotSupportedException(); }
        }
    }
}
