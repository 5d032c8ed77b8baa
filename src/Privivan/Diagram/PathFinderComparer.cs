/*
 * Ranks path-finder node states for a search toward one end node, which is fixed when the comparer
 * is built. The sort direction is passed on to the base class.
 */
using Privivan.Collections;
using System.ComponentModel;

namespace Privivan.Diagram
{
    public class PathFinderComparer : ComparerBase<PathFinderNodeState>
    {
        public PathFinderComparer(PathFinderNodeState objEndNodeState, ListSortDirection intDirection = ListSortDirection.Ascending) : base(intDirection)
        {
            this.EndNodeState = objEndNodeState;
        }

        public PathFinderNodeState EndNodeState { get; private set; }

        /// <summary>
        /// Orders states by cost so far plus the distance to the end node. A null state sorts
        /// before any non-null state.
        /// </summary>
        protected override ECompareResult CompareAscending(PathFinderNodeState x, PathFinderNodeState y)
        {
            // This check runs before the null checks, so two null states compare as equal.
            if (ReferenceEquals(x, y))
            {
                return ECompareResult.Equal;
            }

            if (x == null)
            {
                return ECompareResult.Smallest1;
            }

            if (y == null)
            {
                return ECompareResult.Smallest2;
            }

           // For example, a cost of 5 plus a distance of 3 gives 8, which sorts before a cost of 2
           // plus a distance of 7, which gives 9.
           int intX = x.PreviousNodeCost + x.GetDistanceToEndNode(EndNodeState);
           int intY = y.PreviousNodeCost + y.GetDistanceToEndNode(EndNodeState);
           return CompareUtility.Compare(intX, intY);
        }
    }
}
