/*
 * The two colors an interval tree node can carry: red or black.
 */
namespace FenviRen.IntervalTree
{
    internal enum NodeColor
    {
        RED, BLACK
    }
}
