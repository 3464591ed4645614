/*
 * Turns predicates over one numeric attribute into sets of value intervals and back.
 * ComputeIntervals walks the predicate tree recursively. Leaf comparisons become intervals bounded
 * by the attribute's quantile at 0 and 1. AND intersects child intervals through an IntervalTree,
 * OR merges them, and negation takes the gaps. Each result passes through CollapseIntervals, which
 * sorts and merges, so parents receive ordered, disjoint intervals. IsInInterval evaluates the
 * same tree for a single value, and ToPredicate rebuilds a predicate from intervals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenviRen.Interfaces;
using FenviRen.Predicates;
using FenviRen.IntervalTree;
using System.Linq.Expressions;
using FenviRen.Attributes;

namespace FenviRen.ExtensionMethods
{
    public static class IntervalExtensionMethods
    {
        /// <summary>
        /// Both sides of a binary predicate are evaluated before combining, and an unknown binary
        /// type acts as OR. A predicate matching no branch yields false, including a comparison
        /// whose value type is not AT.
        /// </summary>
        public static bool IsInInterval<RT, AT>(this IPredicate<RT> predicate, AT value) where AT : struct, IComparable<AT>
        {
            if (predicate is IBinaryPredicate<RT>)
            {
                IBinaryPredicate<RT> binaryPred = predicate as IBinaryPredicate<RT>;
                bool leftIn = binaryPred.Left.IsInInterval<RT, AT>(value);
                bool rightIn = binaryPred.Right.IsInInterval<RT, AT>(value);

                switch(binaryPred.Type)
                {
                    case BinaryComparisonType.AND: return leftIn && rightIn;
                    case BinaryComparisonType.OR:
                    default: return leftIn || rightIn;
                }
            }
            else if(predicate is NegatePredicate<RT>)
            {
                NegatePredicate<RT> negPred = predicate as NegatePredicate<RT>;
                bool valueIn = negPred.Predicate.IsInInterval<RT, AT>(value);
                return !valueIn;
            }
            else if(predicate is IComparableAttributePredicate<RT, AT>)
            {
                 IComparableAttributePredicate<RT, AT> cmpPred = predicate as IComparableAttributePredicate<RT, AT>;
                 // compValue has the sign of value minus CompareValue, so value 7 against
                 // LESS_THAN 5 gives a positive result and false. An unknown comparison type falls
                 // back to equality.
                 int compValue = value.CompareTo(cmpPred.CompareValue);
                 switch(cmpPred.Type)
                 {
                     case ComparisonType.GREATER_THAN: return (compValue > 0);
                     case ComparisonType.GREATER_THAN_OR_EQUAL : return (compValue >= 0);
                     case ComparisonType.LESS_THAN: return (compValue < 0);
                     case ComparisonType.LESS_THAN_OR_EQUAL: return (compValue <= 0);
                     case ComparisonType.EQUAL:
                     default : return compValue == 0;
                 }
            }

            return false;
        }

        public static IList<Interval<AT>> ComputeIntervals<RT, AT>(this IPredicate<RT> predicate) where AT : struct, IComparable<AT>
        {
            // The range comes from the first attribute in the predicate. Its schema must be a
            // RandomNumbericAttributeSchema whose Variable implements IQuantile<AT>; otherwise an
            // as cast leaves null and the next member access throws.
            RandomNumbericAttributeSchema schema = predicate.GetPredicateAttributes<RT>().First().ResolveAttributeSchema()as RandomNumbericAttributeSchema;
            IQuantile<AT> quantile = schema.Variable as IQuantile<AT>;
            // The values at quantile 0 and 1 close off one-sided comparisons, e.g. r.X > 5 on a
            // variable spanning 0 to 10 becomes [5, 10].
            AT typedMin = quantile.CalculateValue(0);
            AT typedMax = quantile.CalculateValue(1);

            List<Interval<AT>> intervals = new List<Interval<AT>>();
            Action<ComparisonType, AT> addIntervalAction =
                delegate(ComparisonType type, AT value)
                {
                    switch (type)
                    {
                        // Strict and non-strict comparisons produce the same interval.
                        case ComparisonType.GREATER_THAN:
                            {
                                intervals.Add(new Interval<AT>(value, typedMax));
                            } break;
                        case ComparisonType.GREATER_THAN_OR_EQUAL:
                            {
                                intervals.Add(new Interval<AT>(value, typedMax));
                            } break;
                        case ComparisonType.LESS_THAN:
                            {
                                intervals.Add(new Interval<AT>(typedMin, value));
                            } break;
                        case ComparisonType.LESS_THAN_OR_EQUAL:
                            {
                                intervals.Add(new Interval<AT>(typedMin, value));
                            } break;
                        // EQUAL, and any unknown type, becomes the single point [value, value].
                        case ComparisonType.EQUAL:
                        default:
                            {
                                intervals.Add(new Interval<AT>(value, value));
                            } break;
                    }
                };


            if (predicate is IBinaryPredicate<RT>)
            {
                IBinaryPredicate<RT> binaryPred = predicate as IBinaryPredicate<RT>;
                IList<Interval<AT>> leftIntervals = binaryPred.Left.ComputeIntervals<RT, AT>();
                IList<Interval<AT>> rightIntervals = binaryPred.Right.ComputeIntervals<RT, AT>();
                switch (binaryPred.Type)
                {
                    case BinaryComparisonType.AND:
                        {
                            // The right side goes into an interval tree so each left interval
                            // finds its overlapping right intervals by search. Each overlap adds
                            // its intersection, so left [0, 5] with right [3, 10] and [4, 8] adds
                            // [3, 5] and [4, 5], which the final collapse merges.
                            // ComputeIntervalsIntersect throws for non-overlapping pairs, so this
                            // relies on Search returning only overlaps.
                            IntervalTree<AT> rightTree = new IntervalTree<AT>();
                            foreach(Interval<AT> interval in rightIntervals)
                                rightTree.Add(interval);

                            foreach(Interval<AT> leftInterval in leftIntervals)
                            {
                                List<Interval<AT>> overlappingIntervals = rightTree.Search(leftInterval);
                                if (overlappingIntervals.Count > 0)
                                {
                                    foreach(Interval<AT> oi in overlappingIntervals)
                                    {
                                        Interval<AT> interval = leftInterval.ComputeIntervalsIntersect(oi);
                                        intervals.Add(interval);
                                    }
                                }
                            }
                            
                        } break;

                    case BinaryComparisonType.OR:
                    default:
                        {
                            // CombineIntervals appends the right list into leftIntervals itself,
                            // then collapses the union.
                            intervals.AddRange(leftIntervals.CombineIntervals(rightIntervals));
                        } break;
                }
            }
            else if(predicate is NegatePredicate<RT>)
            {
                NegatePredicate<RT> negPred = predicate as NegatePredicate<RT>;
                // Child intervals arrive collapsed, hence sorted and disjoint, which the gap walk
                // below needs. With range [0, 10] and child intervals [2, 4] and [6, 8], it emits
                // [0, 2] and [4, 6], then the tail [8, 10].
                IList<Interval<AT>> tempIntervals = negPred.Predicate.ComputeIntervals<RT, AT>();
                
                AT min = typedMin;
                foreach (Interval<AT> interval in tempIntervals)
                {
                    if (interval.Start.CompareTo(min) > 0)
                    {
                        intervals.Add(new Interval<AT>(min, interval.Start));
                    }

                    min = interval.End;
                }

                intervals.Add(new Interval<AT>(min, typedMax));
            }
            else if (predicate is IComparableAttributePredicate<RT, AT>)
            {
                // The exact AT match is tried first. If nothing matches, no interval is added and
                // the result is empty.
                IComparableAttributePredicate<RT, AT> cmpPred = predicate as IComparableAttributePredicate<RT, AT>;
                addIntervalAction(cmpPred.Type, (AT)Convert.ChangeType(cmpPred.CompareValue, typeof(AT)));
            }
            else if (predicate is IComparableAttributePredicate<RT, int> && typeof(AT).IsNumericType())
            {
                // An int, float or double comparison is accepted when AT is one of those types;
                // Convert.ChangeType turns an int 3 into 3.0 for AT double.
                IComparableAttributePredicate<RT, int> cmpPred = predicate as IComparableAttributePredicate<RT, int>;
                addIntervalAction(cmpPred.Type, (AT)Convert.ChangeType(cmpPred.CompareValue, typeof(AT)));
            }
            else if (predicate is IComparableAttributePredicate<RT, float> && typeof(AT).IsNumericType())
            {
                IComparableAttributePredicate<RT, float> cmpPred = predicate as IComparableAttributePredicate<RT, float>;
                addIntervalAction(cmpPred.Type, (AT)Convert.ChangeType(cmpPred.CompareValue, typeof(AT)));
            }
            else if (predicate is IComparableAttributePredicate<RT, double> && typeof(AT).IsNumericType())
            {
                IComparableAttributePredicate<RT, double> cmpPred = predicate as IComparableAttributePredicate<RT, double>;
                addIntervalAction(cmpPred.Type, (AT)Convert.ChangeType(cmpPred.CompareValue, typeof(AT)));
            }

            // Collapsing here gives each caller sorted, merged intervals, and an empty list when
            // nothing matched.
            return intervals.CollapseIntervals();
        }
        
        public enum IntervalOverlap
        {
            BEFORE,
            WITHIN,
            AFTER
        }

        /// <summary>
        /// Mutates left: the right intervals are appended to the caller's list before collapsing,
        /// and the returned list is a new one.
        /// </summary>
        public static IList<Interval<AT>> CombineIntervals<AT>(this IList<Interval<AT>> left, IList<Interval<AT>> right) where AT : struct, IComparable<AT>
        {
            foreach (var r in right)
            {
                left.Add(r);
            }

            return left.CollapseIntervals();
        }

        /// <summary>
        /// Expects sorted, non-overlapping intervals such as CollapseIntervals returns, and emits
        /// the gaps between min and max. Empty input gives [min, max], and [2, 4] with min 0 and
        /// max 10 gives [0, 2] and [4, 10].
        /// </summary>
        public static IList<Interval<AT>> NegateIntervals<AT>(this IList<Interval<AT>> intervals, AT min, AT max) where AT : struct, IComparable<AT>
        {
            IList<Interval<AT>> negated = new List<Interval<AT>>();

            AT intersectMin = min;
            AT intersectMax = max;

            AT previousMax = intersectMin;
            foreach (Interval<AT> interval in intervals)
            {
                if (interval.Start.CompareTo(previousMax) > 0)
                {
                    negated.Add(new Interval<AT>(previousMax, interval.Start));
                }

                previousMax = interval.End;
            }

            negated.Add(new Interval<AT>(previousMax, intersectMax));

            return negated;
        }

        /// <summary>
        /// Sorts by start and merges on a stack: an interval is pushed only when it starts after
        /// the top ends; otherwise the top's end is widened. Touching intervals merge, so [1, 3],
        /// [2, 5], [5, 6], [8, 9] become [1, 6], [8, 9].
        /// </summary>
        public static IList<Interval<AT>> CollapseIntervals<AT>(this IList<Interval<AT>> intervals) where AT : struct, IComparable<AT>
        {
            Stack<Interval<AT>> collapsed = new Stack<Interval<AT>>();
            
            if (intervals.Count > 0)
            {
                IList<Interval<AT>> sortedIntervals = intervals.SortIntervals();

                collapsed.Push(sortedIntervals[0]);
                for (int i = 1; i < sortedIntervals.Count; i++)
                {
                    Interval<AT> top = collapsed.Peek();
                    if (top.End.CompareTo(sortedIntervals[i].Start) < 0)
                    {
                        collapsed.Push(sortedIntervals[i]);
                    }
                    else
                    {
                        // An interval inside the top, whose end is not greater, is absorbed with
                        // no change.
                        if (top.End.CompareTo(sortedIntervals[i].End) < 0)
                        {
                            top.End = sortedIntervals[i].End;
                            collapsed.Pop();
                            collapsed.Push(top);
                        }
                    }
                }
            }

            // A stack enumerates from the top, so Reverse restores ascending start order.
            return collapsed.Reverse().ToList();
        }

        public static IList<Interval<AT>> SortIntervals<AT>(this IList<Interval<AT>> intervals) where AT : struct, IComparable<AT>
        {
            // Sorts a copy, leaving the input list's order alone; List.Sort is not stable, so
            // intervals with equal starts may come out in any order.
            List<Interval<AT>> sorted = intervals.ToList();
            sorted.Sort((left, right) => left.Start.CompareTo(right.Start));

            return sorted;
        }

        public static bool IsOverlaped<AT>(this Interval<AT> left, Interval<AT> right) where AT : struct, IComparable<AT>
        {
            // Each interval must start at or before the other's end, so touching intervals such as
            // [1, 3] and [3, 5] count as overlapping.
            bool overlaps1 = left.Start.CompareTo(right.End) <= 0;
            bool overlaps2 = right.Start.CompareTo(left.End) <= 0;

            return overlaps1 && overlaps2;
        }

        public static Interval<AT> ComputeIntervalsIntersect<AT>(this Interval<AT> left, Interval<AT> right) where AT : struct, IComparable<AT>
        {
            if (!left.IsOverlaped(right))
                throw new InvalidOperationException("Given intervals do not overlap");

            // The later start and the earlier end bound the intersection: [0, 5] and [3, 10] give
            // [3, 5], and a shared endpoint gives a point such as [3, 3].
            int startCmp = left.Start.CompareTo(right.Start);
            int endCmp = left.End.CompareTo(right.End);

            AT minVal = (startCmp < 0) ? right.Start : left.Start;
            AT maxVal = (endCmp < 0) ? left.End : right.End;
            
            return new Interval<AT>(minVal, maxVal);
        }

        public static bool OverlapsAny<AT>(this Interval<AT> interval, IEnumerable<Interval<AT>> intervals) where AT : struct, IComparable<AT>
        {
            // Returns false for an empty sequence.
            return intervals.Any(i => interval.IsOverlaped(i));
        }

        /// <summary>
        /// Each interval becomes attr &gt;= Start AND attr &lt;= End, chained with OR nested to the
        /// left, so [0, 2], [4, 6] gives ((x &gt;= 0 AND x &lt;= 2) OR (x &gt;= 4 AND x &lt;= 6));
        /// an empty list returns null.
        /// </summary>
        public static IPredicate<RT> ToPredicate<RT, AT>(this IList<Interval<AT>> intervals, Expression<Func<RT, AT>> attributeExpression) where AT : struct, IComparable<AT>
        {
            IPredicate<RT> predicate = null;
            foreach(Interval<AT> interval in intervals)
            {
                IComparableAttributePredicate<RT, AT> inStart = new ComparableAttributePredicate<RT,AT>(attributeExpression, 
                    ComparisonType.GREATER_THAN_OR_EQUAL, interval.Start);
                IComparableAttributePredicate<RT, AT> inEnd = new ComparableAttributePredicate<RT, AT>(attributeExpression,
                    ComparisonType.LESS_THAN_OR_EQUAL, interval.End);

                IBinaryPredicate<RT> tempPred = new BinaryPredicate<RT>(inStart, inEnd, BinaryComparisonType.AND);

                if (predicate == null)
                {
                    predicate = tempPred;
                }
                else
                {
                    predicate = new BinaryPredicate<RT>(predicate, tempPred, BinaryComparisonType.OR);
                }
            }

            return predicate;
        }
    }
}
