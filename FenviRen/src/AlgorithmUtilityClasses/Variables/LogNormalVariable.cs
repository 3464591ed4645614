namespace FenviRen.Variables
{
    using System;

    using MathNet.Numerics.Distributions;

    using FenviRen.Interfaces;

    /// <summary>
    /// The log normal variable.
    /// </summary>
    public class LogNormalVariable : RandomNumericVariableWithMeanBase, IQuantile<double>
    {
        /// <summary>
        /// The MathNET variable for the dirty work
        /// </summary>
        private LogNormal _variable;

        /// <summary>
        /// The mean of the log normal variable
        /// </summary>
        private double mean;

        /// <summary>
        /// The variance of the log normal
        /// </summary>
        private double variance;

        /// <summary>
        /// The bound of sampled variables
        /// </summary>
        private double bound;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogNormalVariable"/> class.
        /// </summary>
        /// <param name="mean">
        /// The mean of the log normal variance
        /// </param>
        /// <param name="variance">
        /// The variance of the log normal variable
        /// </param>
        /// <param name="bound">
        /// The bound of sampled variables
        /// </param>
        public LogNormalVariable(double mean = 1.0, double variance = 1.0, double bound = double.PositiveInfinity)
        {
            this.Mean = mean;
            this.Variance = variance;
            this.Bound = bound;

            // LogScale and Shape read Mean and Variance, so both must be assigned before this
            // line. Mean must be nonzero. With mean 1 and variance 1, Shape = sqrt(ln 2) ≈ 0.833
            // and LogScale = ln(1 / sqrt 2) ≈ -0.347.
            this._variable = new LogNormal(LogScale, Shape);
        }
        
        /// <summary>
        /// Sample log normal distributed numeric variable
        /// </summary>
        /// <returns>
        /// The log normal variable
        /// </returns>
        public override double Sample()
        {
            // Draws repeat until one is at or below Bound, so results follow the distribution cut
            // off at Bound. With the default infinite Bound the first draw is returned. The lower
            // the Bound, the more draws are discarded.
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
        /// Gets or sets the mean of the log normal variance
        /// </summary>
        public override double Mean { get => this.mean; protected set => this.mean = value; }

        /// <summary>
        /// Gets or sets the variance of the log normal variance
        /// </summary>
        public double Variance { get => this.variance; private set => this.variance = value; }

        /// <summary>
        /// Gets or sets the bound of sampled variables
        /// </summary>
        public double Bound { get => this.bound; private set => this.bound = value; }

        /// <summary>
        /// Gets the log scale deived from the variance and mean
        /// </summary>
        public double LogScale
            => Math.Log(this.Mean / Math.Sqrt(1.0 + (this.Variance / Math.Pow(this.Mean, 2.0))));

        /// <summary>
        /// Gets the shape
        /// </summary>
        public double Shape
            => Math.Sqrt(Math.Log(1.0 + (this.Variance / Math.Pow(this.Mean, 2.0))));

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
            // Both 0 and 1 are accepted; only values outside that range are rejected.
            if (probability < 0d || probability > 1d)
            {
                throw new InvalidOperationException($"Invalid probability value ({probability}), must be between 0 and 1");
            }

            // Uses the underlying distribution as is; Bound is not applied here or in
            // CalculateProbability.
            return this._variable.InverseCumulativeDistribution(probability);
        }

        /// <summary>
        /// The Calculate probability of the value
        /// </summary>
        /// <param name="value">
        /// The value to evalutate
        /// </param>
        /// <returns>
        /// The probablity of that the variable is below the value
        /// </returns>
        public double CalculateProbability(double value)
        {
            return this._variable.CumulativeDistribution(value);
        }
    }
}
