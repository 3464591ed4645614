namespace FenviRen.Variables
{
    /// <summary>
    /// The constant value.
    /// </summary>
    public class ConstantVariable : RandomNumericVariableWithMeanBase
    {
        /// <summary>
        /// The constant value
        /// </summary>
        private double constant;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantVariable"/> class with the constant value of zero
        /// </summary>
        public ConstantVariable()
            : this(0.0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantVariable"/> class.
        /// </summary>
        /// <param name="constant">
        /// The constant value
        /// </param>
        public ConstantVariable(double constant)
        {
            // Sample always returns this value and never draws from the base Random. Mean reads
            // Constant, and setting Mean throws NotSupportedException, so Constant is the only
            // place the value lives.
            this.Constant = constant;
        }

        /// <summary>
        /// The Contant value
        /// </summary>
        /// <returns>
        /// The Constant Value
        /// </returns>
        public override double Sample()
        {
            return this.Constant;
        }

        /// <summary>
        /// Gets or sets the contant value
        /// </summary>
        public double Constant { get => this.constant; private set => this.constant = value; }

        /// <summary>
        /// Gets the mean of the variable
        /// </summary>
        public override double Mean { get => this.Constant; protected set => throw new System.NotSupportedException(); }
    }
}
