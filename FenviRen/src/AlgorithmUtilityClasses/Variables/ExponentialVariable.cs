namespace FenviRen.Variables
{
    using System;

    using MathNet.Numerics.Distributions;

    using FenviRen.Interfaces;

    /// <summary>
    /// The exponential variable.
    /// </summary>
    public class ExponentialVariable : RandomNumericVariableWithMeanBase, IQuantile<double>
    {
        /// <summary>
        /// The mathnet variable used to do the work
        /// </summary>
        private Exponential _variable;

        /// <summary>
        /// The mean of the exponential variable to sample
        /// </summary>
        private double mean;

        /// <summary>
        /// The bound of the variable, every sample will be smaller than this
        /// </summary>
        private double bound;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExponentialVariable"/> class.
        /// </summary>
        /// <param name="mean">
        /// The mean of the exponential variable to sample
        /// </param>
        /// <param name="bound">
        /// The bound of the variable, every sample will be smaller than this
        /// </param>
        public ExponentialVariable(double mean = 0.0, double bound = double.PositiveInfinity)
        {
            // Mean must be set before the distribution is built, since Rate is 1 / Mean; e.g. a
            // mean of 2 gives a rate of 0.5. The default mean of 0.0 gives a rate of +Infinity.
            this.Mean = mean;
            this.Bound = bound;

            // Built once; Mean and Bound are only set in the constructor. The base Random is not
            // passed to the MathNet distribution.
            this._variable = new Exponential(Rate);
        }

        /// <summary>
        /// The Sample function, Sample a value between 0-bound
        /// </summary>
        /// <returns>
        /// The sampled value
        /// </returns>
        public override double Sample()
        {
            // Rejection sampling: draws repeat until one is at most Bound. With mean 1 and bound 1
            // about 63% of draws are kept; a negative bound never ends.
            while (true)
            {
                var tmp = this._variable.Sample();

                if (tmp <= this.Bound)
                {
                    return tmp;
                }
            }
        }

        /// <summary>
        /// Gets or sets the mean of the exponential variable
        /// </summary>
        public override double Mean { get => this.mean; protected set => this.mean = value; }

        /// <summary>
        /// Gets or sets the bound on the sampled value of the variable
        /// </summary>
        public double Bound { get => this.bound; private set => this.bound = value; }

        /// <summary>
        /// Gets the rate the variable should be distributed
        /// </summary>
        public double Rate
        {
            get
            {
                return 1.0 / this.Mean;
            }
        }

        /// <summary>
        /// The Calculate value of the variable at a given probability
        /// </summary>
        /// <param name="probability">
        /// The probability of the value
        /// </param>
        /// <returns>
        /// The quantile function, which calculates the value of a probablity
        /// </returns>
        public double CalculateValue(double probability)
        {
            // Probabilities 0 and 1 are accepted. Bound is ignored here, so quantiles can exceed
            // it; e.g. mean 1 at probability 0.5 gives ln 2 ≈ 0.693.
            if (probability < 0d || probability > 1d)
            {
                throw new InvalidOperationException($"Invalid probability value ({probability}), must be between 0 and 1");
            }

            return this._variable.InverseCumulativeDistribution(probability);
        }

        /// <summary>
        /// The Calculate calc probability. The probability of the specified value
        /// </summary>
        /// <param name="value">
        /// The value
        /// </param>
        /// <returns>
        /// The calculated probability of the variable
        /// </returns>
        public double CalculateProbability(double value)
        {
            // This is the cumulative probability of the untruncated distribution, not of the
            // bounded one Sample draws from.
            return this._variable.CumulativeDistribution(value);
        }
    }
}
