using System;
using System.ComponentModel;

using Privivan.Collections;

namespace Privivan.Calendar
{
	/// <summary>
	/// Orders calendar items for a timeline: by start, and among items with the same start the
	/// longer one first, then by <see cref="ITimeItem.UniqueId"/> so that the order is stable.
	/// </summary>
	public class CalendarItemComparer<T> : ComparerBase<T>
		where T : class, ICalendarItem
	{
		private static readonly CalendarItemComparer<T> s_objDefault = new CalendarItemComparer<T>( ListSortDirection.Ascending );

		public CalendarItemComparer( ListSortDirection intDirection )
			: base( intDirection )
		{
		}

		/// <summary>
		/// Gets the ascending comparer.
		/// </summary>
		public static CalendarItemComparer<T> Default
		{
			get { return s_objDefault; }
		}

		protected override ECompareResult CompareAscending( T x, T y )
		{
			// Reference equality comes first, so two nulls compare as Equal; a null item comes first.
			if (x == y) return ECompareResult.Equal;
			if (x == null) return ECompareResult.Smallest1;
			if (y == null) return ECompareResult.Smallest2;

			int intResult = x.StartDateTime.CompareTo( y.StartDateTime );
			if (intResult == 0)
			{
				// The later end first: the longer item takes the left column.
				intResult = y.EndDateTime.CompareTo( x.EndDateTime );
			}
			if (intResult == 0)
			{
				intResult = x.UniqueId.CompareTo( y.UniqueId );
			}

			if (intResult < 0) return ECompareResult.Smallest1;
			if (intResult > 0) return ECompareResult.Smallest2;
			return ECompareResult.Equal;
		}
	}
}
