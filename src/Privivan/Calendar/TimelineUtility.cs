using System;
using System.Collections;
using System.Collections.Generic;

namespace Privivan.Calendar
{
	/// <summary>
	/// Utility class for Timeline-specific functions
	/// 
	/// This class contains algorithms for laying out calendar items 
	/// on the screen in a "Timeline" view.
	/// </summary>
	public static class TimelineUtility
	{


		/// <summary>
		/// Utility functions for laying out Timeline Views.
		/// 
		/// All calculations are left-to-right horizontal based (feel free to invert as desired for vertical).
		/// </summary>
		public static class Layout
		{
			/// <summary>
			/// Calculates the default row/column placement of calendar items.  The default
			/// row/column placement is as follows:
			/// 
			/// 1. All calendar events are sorted containing the CalendarItemComparer.
			/// 2. All overlaps are calculated, yeilding an ideal starting column, and a rough ending column.
			/// 3. Events are scanned on overlapping columns and the column span is adjusted to the final col. position.
			/// </summary>
			public static ArrangedTimelineInfo Arrange<T>( IList<T> objCalendarItems )
					where T : class, ICalendarItem
			{
				// Sorts with CalendarItemComparer<T>.Default. Use the other overload to supply a
				// different order.
				return Arrange( objCalendarItems, CalendarItemComparer<T>.Default );
			}

			/// <summary>
			/// Reads a list of timeitems and calculates fromcolumn and totalcolumns values to represent
			/// an ideal timeline layout.
			/// </summary>
			public static ArrangedTimelineInfo Arrange<T>( IList<T> objItems, IComparer<T> objComparer ) where T : ITimeItem
			{
				// List to sort events
				var objSortedItems = new List<T>( objItems );

				// The list of events that we will eventually return
				var objDict = new Dictionary<T, ArrangedTimeItem>( objItems.Count );

				// Fill the list with calendar icons
				for ( int i = 0; i < objItems.Count; i++ )
				{
					// Items become dictionary keys, so the same item twice in the list makes Add
					// throw ArgumentException. T's equality decides what counts as the same item.
					T objItem = objItems[i];

					var objListItem = new ArrangedTimeItem( objItem );
					objDict.Add( objItem, objListItem );
				}

				// Sort events by their start / date, then length of event.. 
				// (most occurring event first!) 
				objSortedItems.Sort( objComparer );

				// phase I: distribute from columns
				for ( int i = 0; i < objSortedItems.Count; i++ )
				{
					T objItem = objSortedItems[i];
					ArrangedTimeItem objArrangedItem = objDict[objItem];

					// Only items earlier in sorted order have a FromColumn yet, so only they are
					// compared.
					var objOverlapColumns = new List<int>( i );

					for ( int j = 0; j < i; j++ )
					{
						T objOtherItem = objSortedItems[j];

						if ( objItem.TimeIntersectsWith( objOtherItem ) )
						{
							ArrangedTimeItem objOtherArranedItem = objDict[objOtherItem];

							objOverlapColumns.Add( objOtherArranedItem.FromColumn );
						}
					}

					// Sort overlap list -> lowest colmn is first!				
					objOverlapColumns.Sort();

					// Find Empty column
					objArrangedItem.FromColumn = 0;
					objArrangedItem.TotalColumns = 1;

					// Walk the sorted columns of overlapping earlier items and take the first free
					// one. Example: overlaps at 0, 1, 3 give FromColumn 2, and overlaps at 1, 2
					// give 0. A repeated column changes nothing, since intColumn + 1 equals the current
					// value.
					for ( int j = 0; j < objOverlapColumns.Count; j++ )
					{
						int intColumn = objOverlapColumns[j];

						if ( objArrangedItem.FromColumn < intColumn )
						{
							break;
						}

						objArrangedItem.FromColumn = intColumn + 1;
						objArrangedItem.ToColumn = objArrangedItem.FromColumn;
					}
				}// phase I

				// phase II: expand to right
				for ( int i = 0; i < objSortedItems.Count; i++ )
				{
					// Each item's TotalColumns is raised to cover every overlapping item's column
					// and total, so items sharing time tend toward one width. Every pass calls
					// TimeIntersectsWith for all pairs, so the cost grows with the square of the
					// count.
					T objItem = objSortedItems[i];
					ArrangedTimeItem objArrangedItem = objDict[objItem];

					//
					// First, we find all events that occur simultaneously with this one, and
					// set the total column count to the highest total column count
					//
					// Remember that all columns before this event have already been 
					// placed.  Therefore, the maximum total number of columns 
					// will be at least highest(ColumnStart)+1
					//
					for ( int j = 0; j < objSortedItems.Count; j++ )
					{
						// An item always intersects itself, so it is skipped.
						if ( j == i )
							continue;

						T objOtherItem = objSortedItems[j];

						if ( objItem.TimeIntersectsWith( objOtherItem ) )
						{
							ArrangedTimeItem objOtherArrangedItem = objDict[objOtherItem];

							if ( objOtherArrangedItem.FromColumn + 1 > objArrangedItem.TotalColumns )
							{
								objArrangedItem.TotalColumns = objOtherArrangedItem.FromColumn + 1;
							}

							if ( objOtherArrangedItem.TotalColumns > objArrangedItem.TotalColumns )
							{
								objArrangedItem.TotalColumns = objOtherArrangedItem.TotalColumns;
							}
						}
					}
				}// phase II

				// phase II-B: expand left
				for ( int i = objSortedItems.Count - 1; i >= 0; i-- )
				{
					// Same widening in reverse order. A total raised late in the forward pass is
					// copied back to items earlier in the order, one overlap at a time.
					T objItem = objSortedItems[i];
					ArrangedTimeItem objArrangedItem = objDict[objItem];

					//
					// This piece is EXACTLY like phase II (see above) except it
					// then tries to speed up a smaller event, like the 
					// 10:00am event in this scenario:
					//
					// 9:30  +-------------------------+
					// 10:00	+------------------------+
					// 10:30		+-------------------+
					// 11:00		+-------------------+
					//
					// Here we see 4 events: two large events filling 9am through 11am,
					// and two small events filling 10:3ma through 11am.  The problem
					// is in placing the columns for the 10am event.
					//
					// The default (of phase II) will set the 10am event's width to 1/4th
					// the width of the timeline frame, because the 9:30-10am event 
					// already was placed on the 1st column and the 11am events were placed
					// on the 2nd column.  
					//
					// However, the 10am event will then be expanded (in this phase)
					// to occupy the empty 3rd column:
					//
					// [  1   ]          9:30  +-----------+
					// [  2   ]          10:00	           +?+
					// [ 3  4 ]          10:30		       +?+
					// [  5   ]          11:00		3      +?+
					//
					// Here we see that the 10am column starts at the 4th column and
					// ends at the 4th column.  At this point the value will be 
					// from col=4 to col=4, with a total cols.=5.
					//
					// However, when this phase goes to place the 10am event, 
					// it will recognize the 10:30 event from the events after and
					// expand the 10am event to be 1/3rd the width of the timeline
					// frame.
					// 
					// This looks a little odd, but it is used to solve a common
					// issue seen in cramped calendar events.
					//

					//
					// First, we find all events that occur simultaneously with this one, and
					// set the total column count to the highest total column count
					//
					// Remember that all columns before this event have already been 
					// placed.  Therefore, the maximum total number of columns 
					// will be at least highest(ColumnStart)+1
					//
					for ( int j = 0; j < objSortedItems.Count; j++ )
					{
						if ( j == i )
							continue;

						T objOtherItem = objSortedItems[j];

						if ( objItem.TimeIntersectsWith( objOtherItem ) )
						{
							ArrangedTimeItem objOtherArrangedItem = objDict[objOtherItem];

							if ( objOtherArrangedItem.FromColumn + 1 > objArrangedItem.TotalColumns )
							{
								objArrangedItem.TotalColumns = objOtherArrangedItem.FromColumn + 1;
							}

							if ( objOtherArrangedItem.TotalColumns > objArrangedItem.TotalColumns )
							{
								objArrangedItem.TotalColumns = objOtherArrangedItem.TotalColumns;
							}
						}
					}
				}// phase II-b




				// phase III: distribute to columns
				for ( int i = 0; i < objSortedItems.Count; i++ )
				{
					T objItem = objSortedItems[i];
					ArrangedTimeItem objArrangedItem = objDict[objItem];

					// Unlike phase I, overlaps on both sides count here, because every FromColumn
					// is final by now.
					var objOverlapColumns = new List<int>( 3 );

					for ( int j = 0; j < objSortedItems.Count; j++ )
					{
						if ( j == i )
							continue;

						T objOtherItem = objSortedItems[j];

						if ( objItem.TimeIntersectsWith( objOtherItem ) )
						{
							ArrangedTimeItem objOtherArrangedItem = objDict[objOtherItem];

							objOverlapColumns.Add( objOtherArrangedItem.FromColumn );
						}
					}

					// Sort overlap list -> lowest column is first!				
					objOverlapColumns.Sort();

					// Find empty column, no events are bigger than this total anyway
					objArrangedItem.ToColumn = objArrangedItem.TotalColumns - 1;

					// ToColumn starts at the last column and is pulled left to just before the
					// nearest overlapping item at or right of FromColumn. Example: TotalColumns 4,
					// FromColumn 1, overlaps at 0 and 3 give ToColumn 2.
					for ( int j = objOverlapColumns.Count - 1; j >= 0; j-- )
					{
						int intColumn = objOverlapColumns[j];

						// The list is sorted, so once one column lies left of FromColumn, all
						// remaining ones do too, and none of them limits the span.
						if ( intColumn < objArrangedItem.FromColumn )
						{
							break;
						}

						if ( intColumn <= objArrangedItem.ToColumn )
						{
							objArrangedItem.ToColumn = intColumn - 1;
						}
					}
				}// phase III



				var objInfo = new ArrangedTimelineInfo();
				objInfo.Items.Clear();

				// The overall count is the largest TotalColumns. It stays 0 for an empty list.
				int intMaxCol = 0;
				// Items are added in dictionary order, not in the sorted order.
				foreach ( ArrangedTimeItem objArrangedItem in objDict.Values )
				{
					if ( objArrangedItem.TotalColumns > intMaxCol )
						intMaxCol = objArrangedItem.TotalColumns;

					objInfo.Items.Add( objArrangedItem );
				}

				objInfo.TotalColumns = intMaxCol;
				return objInfo;
			}
		}
	}
}
