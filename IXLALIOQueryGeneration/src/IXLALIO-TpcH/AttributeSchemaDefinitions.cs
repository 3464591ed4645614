/*
 * Each class ties one test attribute to a random variable by passing it to the base schema
 * constructor. The classes add no members, so the variable alone defines how values are drawn.
 */
using FenviRen.Attributes;
using FenviRen.Variables;

namespace IXLALIOQueryGeneration
{
    public class IdSchema : RandomNumbericAttributeSchema
    {
        public IdSchema() : base(new SequentialVariable(0, double.MaxValue, 1, 1))
        { }
    }
    public class NameSchema : RandomLowerAlphaStringAttributeSchema
    {
        public NameSchema() : base(new NormalVariable(8, 3, double.PositiveInfinity))
        { }
    }

    public class AgeSchema : RandomNumbericAttributeSchema
    {
        public AgeSchema() : base(new NormalVariable(30, 30, double.PositiveInfinity))
        { }
    }

    public class WeightSchema : RandomNumbericAttributeSchema
    {
        /// <summary>
        /// Draws Weight between 100 and 200, the range that holds Main's thresholds of 130, 150 and
        /// 180.
        /// </summary>
        public WeightSchema() : base(new UniformVariable(100, 200))
        { }
    }

    public class HeightSchema : RandomNumbericAttributeSchema
    {
        public HeightSchema() : base(new TriangularVariable(60, 84, 68))
        { }
    }
}
