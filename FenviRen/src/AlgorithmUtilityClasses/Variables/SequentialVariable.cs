namespace FenviRen.Variables
{
    using System;

    using MathNet.Numerics.Distributions;

    using FenviRen.Interfaces;

    /// <summary>
    /// The sequential variable.
    /// </summary>
    public class SequentialVariable : RandomNumericVariableBase, IQuantile<double>
    {
        /// <summary>
        /// Tracking the current consequtive count
        /// </summary>
        private int _currentConsequtiveCount;

        /// <summary>
        /// Tracking the current value
        /// </summary>
        private double _currentValue;

        /// <summary>
        /// Gets the first value returned by the sequential value
        /// </summary>
        private double firstValue;

        /// <summary>
        /// Gets the last value exclusive the sequential variable
        /// </summary>
        private double lastValueExclusive;

        /// <summary>
        /// Gets the value used to inrement the variable
        /// </summary>
        private RandomNumericVariableBase incremenetVariable;

        /// <summary>
        /// Gets the count of same current value
        /// </summary>
        private int consecutiveCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="SequentialVariable"/> class.
        /// </summary>
        /// <param name="firstValue">
        /// The first value
        /// </param>
        /// <param name="lastValueExclusive">
        /// The last value exclusive
        /// </param>
        /// <param name="increment">
        /// The increment to use on the value when a consequtive count has reached
        /// </param>
        /// <param name="consecutiveCount">
        /// The count of same current value
        /// </param>
        public SequentialVariable(double firstValue, double lastValueExclusive, double increment = 1d, int consecutiveCount = 1)
        {
            // Equal first and last values pass this check; only a reversed range is rejected.
            if (firstValue > lastValueExclusive)
            {
                throw new InvalidOperationException($"Invalid First({firstValue}) and Last({lastValueExclusive}) combination for a SequentialVariable");
            }

            this.FirstValue = firstValue;
            this.LastValueExclusive = lastValueExclusive;
            // The fixed increment is wrapped as a variable so Sample draws it through the common
            // variable base.
            this.IncrementVariable = new ConstantVariable(increment);
            this.ConsecutiveCount = consecutiveCount;
            // Starting the counter at zero makes the first value repeat ConsecutiveCount times,
            // like every later one.
            this._currentConsequtiveCount = 0;
            this._currentValue = firstValue;
        }

        /// <summary>
        /// The sample function
        /// </summary>
        /// <returns>
        /// The sampled value.
        /// </returns>
        public override double Sample()
        {
            // The value is captured before advancing, so the first call returns FirstValue and
            // each advance shows on the following call.
            var returnValue = this._currentValue;

            /*
                Check whether next part is within range or we should return to the stating position
                This is done by a modulo-mechanism
            */
            if (++this._currentConsequtiveCount == this.ConsecutiveCount)
            { 
                // Resetting here lets the counter cycle through 1 to ConsecutiveCount for each
                // value.
                this._currentConsequtiveCount = 0;
                this._currentValue += this.IncrementVariable.Sample();

                if (this._currentValue >= this.LastValueExclusive)
                {   
                    // Wraps back into [FirstValue, LastValueExclusive) and keeps the overshoot
                    // instead of restarting at FirstValue. With first 0, last 10 and increment 3
                    // the sequence is 0, 3, 6, 9, then 12 wraps to 2, then 5, 8, 1.
                    this._currentValue = this.FirstValue + (this._currentValue - this.FirstValue) % (this.LastValueExclusive - this.FirstValue);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets or sets the first value returned by the sequential value
        /// </summary>
        public double FirstValue { get => this.firstValue; private set => this.firstValue = value; }

        /// <summary>
        /// Gets or sets the last value exclusive the sequential variable
        /// </summary>
        public double LastValueExclusive { get => this.lastValueExclusive; private set => this.lastValueExclusive = value; }

        /// <summary>
        /// Gets or sets the value used to inrement the variable
        /// </summary>
        public RandomNumericVariableBase IncrementVariable { get => this.incremenetVariable; private set => this.incremenetVariable = value; }

        /// <summary>
        /// Gets or sets the count of same current value
        /// </summary>
        public int ConsecutiveCount { get => this.consecutiveCount; private set => this.consecutiveCount = value; }

        /// <summary>
        /// The value at a given probability, the sequence spreading evenly over [FirstValue, LastValueExclusive)
        /// </summary>
        /// <param name="probability">
        /// The probability of the value
        /// </param>
        /// <returns>
        /// The quantile function, which calculates the value of a probablity
        /// </returns>
        public double CalculateValue(double probability)
        {
            // Increment and ConsecutiveCount play no part here; the quantile is that of a uniform
            // spread over the range.
            return ContinuousUniform.InvCDF(this.FirstValue, this.LastValueExclusive, probability);
        }

        /// <summary>
        /// The probability that the sequence gives a value below the given one
        /// </summary>
        /// <param name="value">
        /// The value
        /// </param>
        /// <returns>
        /// The probablity of the variable below the value
        /// </returns>
        public double CalculateProbability(double value)
        {
            return ContinuousUniform.CDF(this.FirstValue, this.LastValueExclusive, value);
        }
    }
}
