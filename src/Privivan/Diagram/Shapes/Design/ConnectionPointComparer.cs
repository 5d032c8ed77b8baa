/*
 * Sorts connection points for the diagram designer: CompareAscending settles nulls and same
 * references first, then calls ConnectionPointUtility.TryGetMinimumZOrder on each point and, when
 * both calls succeed, compares the two values with CompareUtility.Compare.
 */
using System.ComponentModel;
using Privivan.Collections;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Orders connection points by the lowest connector index attached to them.
	/// </summary>
	public sealed class ConnectionPointComparer : ComparerBase<IConnectionPoint>
	{
		#region Static

		/// <summary>
		/// Ready-made shared instances, one for each sort direction.
		/// </summary>
		public readonly static ConnectionPointComparer DefaultAscending = new ConnectionPointComparer(ListSortDirection.Ascending);
		public readonly static ConnectionPointComparer DefaultDescending = new ConnectionPointComparer(ListSortDirection.Descending);

		#endregion
		#region Constructors

		public ConnectionPointComparer(ListSortDirection intDirection = ListSortDirection.Ascending)
			: base(intDirection)
		{
		}

		#endregion
		#region Methods

		protected override ECompareResult CompareAscending(IConnectionPoint x, IConnectionPoint y)
		{
			// Null sorts before any point; reference-equal points are equal.
			if (object.ReferenceEquals(x, y))
			{
				return ECompareResult.Equal;
			}
			else if (x == null)
			{
				return ECompareResult.Smallest1;
			}
			else if (y == null)
			{
				return ECompareResult.Smallest2;
			}

			int intSourceIndex;
			// A point for which TryGetMinimumZOrder returns false is treated as unconnected; with
			// values 3 and 7 the comparison of 3 against 7 decides, while with 3 and no value x
			// comes first.
			if (ConnectionPointUtility.TryGetMinimumZOrder(x, out intSourceIndex))
			{
				int intTargetIndex;

				if (ConnectionPointUtility.TryGetMinimumZOrder(y, out intTargetIndex))
				{
					return CompareUtility.Compare(intSourceIndex, intTargetIndex);
				}
				else
				{
					// Connected points sort before unconnected ones; two unconnected points
					// compare equal.
					return ECompareResult.Smallest1;
				}
			}
			else
			{
				int intTargetIndex;

				// Here only the success flag matters; intTargetIndex is never read.
				if (ConnectionPointUtility.TryGetMinimumZOrder(y, out intTargetIndex))
				{
					return ECompareResult.Smallest2;
				}
				else
				{
					return ECompareResult.Equal;
				}
			}
		}

		#endregion
	}
}
