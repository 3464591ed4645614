using FenviRen.Interfaces;
using MathNet.Numerics.Distributions;
using MathNet.Numerics;

namespace FenviRen.Variables
{
    /// <summary>
    /// Weibull distribution parameterized by its mean rather than its scale, with samples capped at
    /// Bound by redrawing.
    /// </summary>
    public class WeibullVariable : RandomNumericVariableWithMeanBase
                                 , IQuantile<double>
    {
        public WeibullVariable(double mean = 1, double shape = 1, double bound = double.PositiveInfinity)
        {
            // Mean and Shape must be assigned before the distribution is built, because Scale is
            // computed from them.
            this.Mean = mean;
            this.Shape = shape;
            this.Bound = bound;

            this._variable = new MathNet.Numerics.Distributions.Weibull(this.Shape, this.Scale);
        }

        public override double Sample()
        {
            // if the sample form the weibull is greater than the specified bound
            // re sample the weibull until it smaller than the bound
            double toRet = this._variable.Sample();
            // Values above Bound are discarded and redrawn, so a returned sample never exceeds
            // Bound.
            while (toRet > this.Bound)
            {
                toRet = this._variable.Sample();
            }

            return toRet;
        }

        /// <summary>
        /// Gets the mean of the weibull in the units sampled by this variable
        /// </summary>
        public override double Mean { get; protected set; }

        /// <summary>
        /// Gets the shape parameter of the Weibull distribution in its original unit
        /// </summary>
        public double Shape { get; private set; }

        /// <summary>
        /// Gets the upper bound permissible when sampling from this Weibull
        /// </summary>
        /// <remarks>
        /// If the upper bound is not needed specify double.PositiveInfinity
        /// </remarks>
        public double Bound { get; private set; }

        /// <summary>
        /// Gets the scale parameter of the Weibull distribution in
        /// its original units
        /// </summary>
        public double Scale
        {
            get
            {
                // Scale = Mean / Gamma(1 + 1/Shape). With Shape 1, Gamma(2) = 1, so Scale equals
                // Mean; with Mean 1 and Shape 2, Scale ≈ 1 / 0.886 ≈ 1.128.
                return this.Mean / SpecialFunctions.Gamma(1 + 1 / this.Shape);
            }
        }

        /// <summary>
        /// Calculate a value in the Weibull according the probability specified
        /// </summary>
        /// <param name="probability">
        /// A value between 0 and 1 specifying the probability to calculate
        /// </param>
        public double CalculateValue(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new System.InvalidOperationException(string.Format(
                    "Invalid probability value ({0}), must be between 0 and 1",
                    probability
                    ));

            // source for this: http://wiki.stat.ucla.edu/socr/index.php?title=SOCR_Distributions_Weibull
            double pow = 1 / this.Shape;
            // Inverse CDF Scale * (-ln(1 - p))^(1/Shape). With Shape 1 and Scale 1, p = 0.5 gives
            // ln 2 ≈ 0.693, and p = 1 gives infinity. Bound is not applied here.
            return this.Scale * System.Math.Pow(-1 * System.Math.Log(1 - probability), pow);
        }

        /// <summary>
        /// Calculate the probability of sampling the value passed or less
        /// from the weibull
        /// </summary>
        /// <param name="value">
        /// The value whose cumulative probability is calculated
        /// </param>
        public double CalculateProbability(double value)
        {
            // This is the CDF of the Weibull without Bound applied.
            return this._variable.CumulativeDistribution(value);
        }

        private Weibull _variable;
    }
}
