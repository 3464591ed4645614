namespace FenviRen.Variables
{
    using System;

    using FenviRen.Interfaces;

    /// <summary>
    /// The random variable base.
    /// </summary>
    /// <typeparam name="T">
    /// The type of variable
    /// </typeparam>
    public abstract class RandomVariableBase<T> : IRandomVariable<T>
    {
        /// <summary>
        /// The random source for random value generation
        /// </summary>
        private Random random;

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomVariableBase{T}"/> class.
        /// </summary>
        public RandomVariableBase()
            : this(new Random())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RandomVariableBase{T}"/> class.
        /// </summary>
        /// <param name="random">
        /// The random backbone, which function independs of
        /// </param>
        public RandomVariableBase(Random random)
        {
            // Stored as given, with no null check. The parameterless constructor gives each
            // instance its own unseeded Random; pass a seeded one to repeat a sequence.
            // ExponentialVariable, NormalVariable and ParetoVariable draw through MathNet and do
            // not read this property.
            this.Random = random;
        }

        /// <summary>
        /// Gets underlying uniform distribution
        /// </summary>
        public Random Random { get => this.random; private set => this.random = value; }

        /// <summary>
        /// Sample an distributed variable real number
        /// </summary>
        /// <returns>
        /// The sampled variable
        /// </returns>
        public abstract T Sample();
    }
}
