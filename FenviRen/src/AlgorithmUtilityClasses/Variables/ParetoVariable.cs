namespace FenviRen.Variables
{
    using System;

    using MathNet.Numerics.Distributions;

    using FenviRen.Interfaces;

    /// <summary>
    /// The pareto variable.
    /// </summary>
    public class ParetoVariable : RandomNumericVariableWithMeanBase, IQuantile<double>
    {
        /// <summary>
        /// The MathNET Pareto family to do the work
        /// </summary>
        private Pareto _variable;

        /// <summary>
        /// The mean of the pareto variable
        /// </summary>
        private double mean;

        /// <summary>
        /// The Shape of the pareto variable
        /// </summary>
        private double shape;

        /// <summary>
        /// The bound of generatened variables
        /// </summary>
        private double bound;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParetoVariable"/> class.
        /// </summary>
        /// <param name="mean">
        /// The mean of the pareto variable
        /// </param>
        /// <param name="shape">
        /// The shape of the pareto variable
        /// </param>
        /// <param name="bound">
        /// The bound of variables
        /// </param>
        public ParetoVariable(double mean = 1.0, double shape = 1.5, double bound = double.PositiveInfinity)
        {
            // Mean and Shape must be set before the distribution is built, since Scale is derived
            // from both.
            this.Mean = mean;
            this.Shape = shape;
            this.Bound = bound;

            // MathNet Pareto takes the scale first, then the shape.
            this._variable = new Pareto(Scale, Shape);
        }

        /// <summary>
        /// Sample pareto distributed numeric variable
        /// </summary>
        /// <returns>
        /// The sample value
        /// </returns>
        public override double Sample()
        {
            // Rejection sampling keeps draws that are at most Bound. Draws are never below Scale,
            // so a Bound below Scale never ends. Cutting the tail makes the sample mean fall below
            // Mean.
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
        /// Gets or sets the mean of the pareto variable
        /// </summary>
        public override double Mean { get => this.mean; protected set => this.mean = value; }

        /// <summary>
        /// Gets or sets the Shape of the pareto variable
        /// </summary>
        public double Shape { get => this.shape; private set => this.shape = value; }

        /// <summary>
        /// Gets or sets the bound of generatened variables
        /// </summary>
        public double Bound { get => this.bound; private set => this.bound = value; }

        /// <summary>
        /// Gets the scale derived from the mean and shape
        /// </summary>
        public double Scale
        {
            get
            {
                // Chosen so that the Pareto mean Shape * Scale / (Shape - 1) equals Mean, which
                // holds only for Shape > 1. With the defaults this is 1 * 0.5 / 1.5 ≈ 0.333. A
                // Shape of 1 gives a scale of 0.
                return this.Mean * (this.Shape - 1.0) / this.Shape;
            }
        }

        /// <summary>
        /// The Calculate value of the variable at a given probability
        /// </summary>
        /// <param name="probability">
        /// The probability
        /// </param>
        /// <returns>
        /// The value at the probability
        /// </returns>
        public double CalculateValue(double probability)
        {
            // Probabilities 0 and 1 are accepted. Bound is ignored, so quantiles can exceed it.
            if (probability < 0d || probability > 1d)
            {
                throw new InvalidOperationException($"Invalid probability value ({probability}), must be between 0 and 1");
            }

            return this._variable.InverseCumulativeDistribution(probability);
        }

        /// <summary>
        /// The Calculate probability
        /// </summary>
        /// <param name="value">
        /// The value
        /// </param>
        /// <returns>
        /// The probability
        /// </returns>
        public double CalculateProbability(double value)
        {
            return this._variable.CumulativeDistribution(value);
        }
    }
}
