using System;

namespace FenviRen.IntervalTree
{
    /// <summary>
    /// A closed interval [Start, End] of comparable values
    /// </summary>
    public struct Interval<T> where T : struct, IComparable<T>
    {
        /// <summary>
        /// Start and End are stored as given; nothing checks their order.
        /// </summary>
        public Interval(T start, T end)
        {
            this.Start = start;
            this.End = end;
        }

        public T Start { get; set; }

        public T End { get; set; }
    }
}
