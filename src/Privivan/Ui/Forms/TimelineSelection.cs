/*
 * Holds a date range and a brush for the timeline. IsSelected asks DateTimeUtility whether a date
 * falls in the range. FillRectangle is an explicit implementation, so only ITimelineSelection
 * calls reach it, as Draw's do, and it paints with BackgroundBrush.
 */
using System;
using System.Drawing;

using Privivan.Globalization;

namespace Privivan.Ui.Forms
{
	public class TimelineSelection : ITimelineSelection
	{
		/// <summary>
		/// Leaves BackgroundBrush null until it is set.
		/// </summary>
		public TimelineSelection()
		{
		}

		public TimelineSelection(DateTime dtStartDateTime, DateTime dtEndDateTime, Brush objBackgroundBrush)
		{
			this.StartDateTime = dtStartDateTime;
			this.EndDateTime = dtEndDateTime;
			this.BackgroundBrush = objBackgroundBrush;
		}

		#region ITimelineSelection implementation.

		public DateTime StartDateTime { get; set; }
		public DateTime EndDateTime { get; set; }
		public Brush BackgroundBrush { get; set; }

		public bool IsSelected(DateTime dtDateTime)
		{
			return DateTimeUtility.IntersectsWith(this.StartDateTime, this.EndDateTime, dtDateTime);
		}

		void ITimelineSelection.FillRectangle(Graphics objGraphics, RectangleF rcRectangle)
		{
			objGraphics.FillRectangle(this.BackgroundBrush, rcRectangle);
		}

		#endregion
	}
}
