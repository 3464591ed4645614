/*
 * Add descends by interval start, raising the MaxEnd of every node it passes so the new end is
 * already counted. It then attaches a red leaf, and Rebalance recolors nodes and calls Rotate to
 * restore the red-black shape, with Rotate repairing MaxEnd for the two nodes it moves. Search
 * uses MaxEnd and start order to skip subtrees that cannot overlap the searched interval. Each
 * node links to its parent, and every structural change goes through SetChild so child and parent
 * links stay in step.
 */
using System;
using System.Collections.Generic;
using FenviRen.ExtensionMethods;

namespace FenviRen.IntervalTree
{
    /// <summary>
    /// A red-black tree of intervals ordered by their start, each node holding
    /// the greatest end of its subtree, to find the intervals overlapping a given one
    /// </summary>
    public class IntervalTree<T> where T : struct, IComparable<T>
    {
        private class Node
        {
            public Interval<T> Interval;
            public T MaxEnd;
            /// <summary>
            /// Every new node starts red, so inserting it never changes the number of black nodes
            /// on any path; Rebalance only has to repair a red node under a red parent.
            /// </summary>
            public NodeColor Color = NodeColor.RED;
            public Node Parent, Left, Right;

            /// <summary>
            /// NONE marks the root, which Rotate uses to decide whether the pivot must become the
            /// new root.
            /// </summary>
            public NodeDirection Direction
            {
                get
                {
                    if (this.Parent == null)
                        return NodeDirection.NONE;
                    return this.Parent.Left == this ? NodeDirection.LEFT : NodeDirection.RIGHT;
                }
            }

            public Node Child(NodeDirection direction)
            {
                return direction == NodeDirection.LEFT ? this.Left : this.Right;
            }

            /// <summary>
            /// Setting the child's Parent here keeps both links consistent in one call; a null
            /// child is stored without touching any parent link.
            /// </summary>
            public void SetChild(NodeDirection direction, Node child)
            {
                if (direction == NodeDirection.LEFT)
                    this.Left = child;
                else
                    this.Right = child;

                if (child != null)
                    child.Parent = this;
            }

            /// <summary>
            /// The result is the largest of the node's own end and its children's MaxEnd values, so
            /// the children must already be correct; an end of 7 with children holding 9 and 4
            /// gives 9.
            /// </summary>
            public void UpdateMaxEnd()
            {
                this.MaxEnd = this.Interval.End;
                foreach (Node child in new[] { this.Left, this.Right })
                {
                    if (child != null && child.MaxEnd.CompareTo(this.MaxEnd) > 0)
                        this.MaxEnd = child.MaxEnd;
                }
            }
        }

        private Node root;

        /// <summary>
        /// Adds the interval to the tree
        /// </summary>
        public void Add(Interval<T> interval)
        {
            Node node = new Node { Interval = interval, MaxEnd = interval.End };
            Node parent = null;
            NodeDirection side = NodeDirection.NONE;
            // Equal starts go right, so a duplicate interval is kept as a separate node.
            for (Node current = this.root; current != null; current = current.Child(side))
            {
                parent = current;
                // Raising MaxEnd on the way down means no pass back up is needed: adding [3, 9]
                // under a root [5, 7] with MaxEnd 7 lifts the root to 9 and then goes left, since
                // 3 < 5.
                if (current.MaxEnd.CompareTo(interval.End) < 0)
                    current.MaxEnd = interval.End;
                side = interval.Start.CompareTo(current.Interval.Start) < 0 ? NodeDirection.LEFT : NodeDirection.RIGHT;
            }

            if (parent == null)
                this.root = node;
            else
                parent.SetChild(side, node);

            this.Rebalance(node);
        }

        /// <summary>
        /// Finds every interval in the tree that overlaps the given interval, ends included
        /// </summary>
        public List<Interval<T>> Search(Interval<T> interval)
        {
            List<Interval<T>> found = new List<Interval<T>>();
            Search(this.root, interval, found);
            return found;
        }

        private static void Search(Node node, Interval<T> interval, List<Interval<T>> found)
        {
            //---- no interval of this subtree ends at or after the start of the searched one
            if (node == null || node.MaxEnd.CompareTo(interval.Start) < 0)
                return;

            // The recursion visits left, node, right, so found is filled in order of start.
            Search(node.Left, interval, found);
            if (node.Interval.IsOverlaped(interval))
                found.Add(node.Interval);
            //---- the right subtree only holds intervals starting at or after this one
            if (node.Interval.Start.CompareTo(interval.End) <= 0)
                Search(node.Right, interval, found);
        }

        private void Rebalance(Node node)
        {
            // The loop runs only while a red node sits under a red parent; that parent is never
            // the root, which is blackened at the end of every Rebalance, so grandParent is not
            // null.
            while (node.Parent != null && node.Parent.Color == NodeColor.RED)
            {
                Node parent = node.Parent;
                Node grandParent = parent.Parent;
                NodeDirection side = parent.Direction;
                NodeDirection otherSide = side == NodeDirection.LEFT ? NodeDirection.RIGHT : NodeDirection.LEFT;
                Node uncle = grandParent.Child(otherSide);

                // A red uncle is fixed by recoloring alone, which moves the red-red conflict two
                // levels up to be checked again at grandParent.
                if (uncle != null && uncle.Color == NodeColor.RED)
                {
                    parent.Color = NodeColor.BLACK;
                    uncle.Color = NodeColor.BLACK;
                    grandParent.Color = NodeColor.RED;
                    node = grandParent;
                    continue;
                }

                // When node is on the inner side, rotating parent outward turns this into the
                // outer case, and node and parent swap roles.
                if (node.Direction == otherSide)
                {
                    this.Rotate(parent, side);
                    node = parent;
                    parent = node.Parent;
                }

                // In the outer case, parent takes grandParent's place as a black node with two red
                // children, so the loop ends.
                parent.Color = NodeColor.BLACK;
                grandParent.Color = NodeColor.RED;
                this.Rotate(grandParent, otherSide);
            }

            // The recoloring case can leave the root red; this keeps it black.
            this.root.Color = NodeColor.BLACK;
        }

        /// <summary>
        /// Moves the node down to the given side, its child on the other side taking its place
        /// </summary>
        private void Rotate(Node node, NodeDirection direction)
        {
            NodeDirection otherSide = direction == NodeDirection.LEFT ? NodeDirection.RIGHT : NodeDirection.LEFT;
            Node pivot = node.Child(otherSide);
            NodeDirection nodeSide = node.Direction;
            Node nodeParent = node.Parent;

            // node adopts the pivot's inner child before pivot takes node as its child, so that
            // subtree is not lost.
            node.SetChild(otherSide, pivot.Child(direction));
            pivot.SetChild(direction, node);
            if (nodeSide == NodeDirection.NONE)
            {
                this.root = pivot;
                // After SetChild, pivot.Parent still points to node, so it has to be cleared when
                // pivot becomes the root.
                pivot.Parent = null;
            }
            else
            {
                nodeParent.SetChild(nodeSide, pivot);
            }

            // pivot now holds the same intervals node held, so it takes node's old MaxEnd. This
            // must happen before node.UpdateMaxEnd overwrites that value, and node's new children
            // are untouched subtrees whose MaxEnd is already right.
            pivot.MaxEnd = node.MaxEnd;
            node.UpdateMaxEnd();
        }
    }
}
