/*
 * Sorts Connector objects by their ConnectorShape.Index: after the null and same-reference checks,
 * only the two indexes decide the order, through CompareUtility.Compare.
 */
using System.ComponentModel;
using Privivan.Collections;

namespace Privivan.Diagram.Shapes.Design
{
	/// <summary>
	/// Orders connectors by their connector shape's index; nulls sort first. A connector whose
	/// shape is null throws.
	/// </summary>
	public sealed class ConnectorComparer : ComparerBase<Connector>
	{
		#region Static

		public readonly static ConnectorComparer DefaultAscending = new ConnectorComparer(ListSortDirection.Ascending);
		public readonly static ConnectorComparer DefaultDescending = new ConnectorComparer(ListSortDirection.Descending);

		#endregion
		#region Constructors

		/// <summary>
		/// The direction goes to ComparerBase; this class defines only the ascending order.
		/// </summary>
		public ConnectorComparer(ListSortDirection intDirection = ListSortDirection.Ascending)
			: base(intDirection)
		{
		}

		#endregion
		#region Methods

		protected override ECompareResult CompareAscending(Connector x, Connector y)
		{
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

			IConnectorShape objSource = x.ConnectorShape;
			IConnectorShape objTarget = y.ConnectorShape;

			int intSourceIndex = objSource.Index;
			int intTargetIndex = objTarget.Index;
			// Two different connectors whose shapes share an index get the same result as two
			// equal ints, so they are not told apart.
			return CompareUtility.Compare(intSourceIndex, intTargetIndex);
		}

		#endregion
	}
}
