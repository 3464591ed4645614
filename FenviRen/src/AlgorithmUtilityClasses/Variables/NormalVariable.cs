namespace FenviRen.Variables
{
    using System;

    using MathNet.Numerics.Distributions;

    using FenviRen.Interfaces;

    /// <summary>
    /// The normal variable. Can be used as randomize a number
    /// </summary>
    public class NormalVariable : RandomNumericVariableWithMeanBase, IQuantile<double>
    {
        /// <summary>
        /// The MathNET variable to do the work
        /// </summary>
        private Normal _variable;

        /// <summary>
        /// The mean
        /// </summary>
        private double mean;

        /// <summary>
        /// The variance
        /// </summary>
        private double variance;

        /// <summary>
        /// The bound on the distance of sampled values from the mean
        /// </summary>
        private double bound;

        /// <summary>
        /// Initializes a new instance of the <see cref="NormalVariable"/> class.
        /// </summary>
        /// <param name="mean">
        /// The mean
        /// </param>
        /// <param name="variance">
        /// The variance
        /// </param>
        /// <param name="bound">
        /// The bound on the distance of sampled values from the mean
        /// </param>
        public NormalVariable(double mean = 0.0, double variance = 1.0, double bound = double.PositiveInfinity)
        {
            // Variance must be set before the distribution is built, since StdDev is derived from
            // it.
            this.Mean = mean;
            this.Variance = variance;
            this.Bound = bound;

            // MathNet Normal takes the standard deviation, not the variance; e.g. a variance of 4
            // gives 2. A negative variance gives a NaN standard deviation.
            this._variable = new Normal(Mean, StdDev);
        }

        /// <summary>
        /// Sample normal distributed numeric variable
        /// </summary>
        /// <returns>
        /// The sample value
        /// </returns>
        public override double Sample()
        {
            // Rejection sampling keeps only draws within Mean ± Bound. With variance 1 and bound 1
            // about 68% of draws are kept; a negative bound never ends, and a bound of 0 almost
            // never does.
            while (true)
            {
                var tmp = this._variable.Sample();

                if (Math.Abs(tmp - this.Mean) <= this.Bound)
                {
                    return tmp;
                }
            }
        }

        /// <summary>
        /// Gets or sets the mean
        /// </summary>
        public override double Mean { get => this.mean; protected set => this.mean = value; }

        /// <summary>
        /// Gets or sets the Variance
        /// </summary>
        public double Variance { get => this.variance; private set => this.variance = value; }

        /// <summary>
        /// The Standard Deviation of the variable
        /// </summary>
        public double StdDev
        {
            // sqrt(variance)
            get
            {
                return Math.Sqrt(this.Variance);
            }
        }

        /// <summary>
        /// Gets or sets the bound on the distance of sampled values from the mean
        /// </summary>
        public double Bound { get => this.bound; private set => this.bound = value; }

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
            // Probabilities 0 and 1 are accepted and give -Infinity and +Infinity. Bound is
            // ignored, so quantiles can lie outside Mean ± Bound.
            if (probability < 0d || probability > 1d)
            {
                throw new InvalidOperationException($"Invalid probability value ({probability}), must be between 0 and 1");
            }

            return this._variable.InverseCumulativeDistribution(probability);
        }

        /// <summary>
        /// The Calculate probability of the variable at the value
        /// </summary>
        /// <param name="value">
        /// The value
        /// </param>
        /// <returns>
        /// The probablity of the variable below the value
        /// </returns>
        public double CalculateProbability(double value)
        {
            // This is the cumulative probability of the untruncated distribution, not of the
            // bounded one Sample draws from.
            return this._variable.CumulativeDistribution(value);
        }
    }
}
