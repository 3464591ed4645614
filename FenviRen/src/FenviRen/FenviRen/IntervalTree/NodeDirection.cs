/*
 * Marks which side a node is on: left, right, or neither.
 */
namespace FenviRen.IntervalTree
{
    enum NodeDirection
    {
        LEFT, RIGHT, NONE

    }
}
