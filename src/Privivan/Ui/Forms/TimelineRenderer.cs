/*
 * Paints a horizontal calendar strip in which each day is fltDayWidth pixels wide. Draw paints in
 * three passes: selection backgrounds, then labelled cells of the size Unit chooses, then vertical
 * marker lines on top. Selections and lines are placed by their day offset from the start date at
 * rcBounds.Left. Cells begin near the left edge of the visible rcView, so days scrolled out of
 * view are skipped. DrawItemInternal paints each cell, and GetViewEndDate sets the last date that
 * selections and lines are tested against.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

using Privivan.Globalization;
using Privivan.Calendar;

namespace Privivan.Ui.Forms
{
	public class TimelineRenderer
	{
		/// <summary>
		/// Unit picks the cell size in Draw. DateTimeFormat is a DateTime format string for None,
		/// Months and Years, but for Weeks and Quarters it is a composite format string that takes
		/// an int as {0}.
		/// </summary>
		public TimelineRenderer(ETimelineUnit intUnit, string strDateTimeFormat)
		{
			this.Unit = intUnit;
			this.DateTimeFormat = strDateTimeFormat;
		}

		/// <summary>
		/// Fixed after construction; a value with no case in Draw makes it throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public ETimelineUnit Unit { get; private set; }
		public string DateTimeFormat { get; private set; }

		/// <summary>
		/// Created on first access to Selections. Draw reads the field directly, so drawing never
		/// allocates an unused collection.
		/// </summary>
		private TimelineSelectionCollection m_objSelections;

		public TimelineSelectionCollection Selections
		{
			get
			{
				if (m_objSelections == null)
				{
					m_objSelections = new TimelineSelectionCollection();
				}

				return m_objSelections;
			}
		}

		/// <summary>
		/// Created lazily like the selections. Draw skips the lines pass while the field is still
		/// null.
		/// </summary>
		private TimelineLineCollection m_objLines;

		public TimelineLineCollection Lines
		{
			get
			{
				if (m_objLines == null)
				{
					m_objLines = new TimelineLineCollection();
				}

				return m_objLines;
			}
		}

		/// <summary>
		/// rcBounds is the whole strip and rcView is its visible part, with dtStartDateTime at
		/// rcBounds.Left. objPen draws the cell separators and objFormat aligns the labels.
		/// objCulture supplies the first weekday, week numbers and period lengths.
		/// </summary>
		public void Draw(Graphics objGraphics,
						RectangleF rcBounds,
						RectangleF rcView,
						DateTime dtStartDateTime,
						Font objFont,
						StringFormat objFormat,
						Brush objForegroundBrush,
						Pen objPen,
						CultureInfo objCulture,
						float fltDayWidth)
		{
			if (rcBounds.Width <= 0 || rcBounds.Height <= 0)
			{
				return;
			}

			DateTime objCurStartDateTime = dtStartDateTime;
			// Date part only: selections and lines are measured from midnight of the start day,
			// while the cells keep the time of day of dtStartDateTime.
			DateTime objStartDate = dtStartDateTime.Date;
			// The end date decides which selections and lines are considered at all.
			DateTime objEndDate = GetViewEndDate(rcBounds, objStartDate, fltDayWidth);

			// Cells stop at whichever right edge comes first, the strip's or the view's.
			float fltRight = Math.Min(rcBounds.Right, rcView.Right);
			float fltX = rcBounds.Left;

			// When scrolled, skip the whole days left of the view, minus one. For example, a view
			// 250 px right of the bounds at 20 px a day gives (int)12.5 - 1 = 11, so cells start
			// at x + 220 on the date 11 days later. A shift of 0 or less leaves the start
			// unchanged.
			if (rcView.Left > rcBounds.Left)
			{
				int intShift = (int)((rcView.Left - rcBounds.Left) / fltDayWidth) - 1;

				if (intShift > 0)
				{
					fltX += intShift * fltDayWidth;
					objCurStartDateTime = objCurStartDateTime.AddDays(intShift);
				}
			}

			// Selections.
			if (m_objSelections != null)
			{
				// Each overlapping selection is clamped to the date range and turned into x by its
				// day offset. For example, with a start of Jan 1, a selection from Jan 3 12:00 to
				// Jan 5 and 20 px a day, left = 2.5 × 20 = 50 and width = 1.5 × 20 = 30. Only
				// non-empty rectangles that touch the view are filled.
				foreach (ITimelineSelection objSelection in m_objSelections)
				{
					if (DateTimeUtility.IntersectsWith(objStartDate, objEndDate, objSelection.StartDateTime, objSelection.EndDateTime))
					{
						DateTime dtSelBegin = DateTimeUtility.Max(objStartDate, objSelection.StartDateTime);
						DateTime dtSelEnd = DateTimeUtility.Min(objEndDate, objSelection.EndDateTime);

						if (dtSelBegin <= dtSelEnd)
						{
							TimeSpan objDiff = dtSelBegin - objStartDate;
							float fltLeft = (float)objDiff.TotalDays;
							objDiff = dtSelEnd - objStartDate;
							float fltRight2 = (float)objDiff.TotalDays;
							RectangleF rcSelection = new RectangleF(rcBounds.Left + fltLeft*fltDayWidth, rcBounds.Top, (fltRight2-fltLeft) * fltDayWidth, rcBounds.Height);

							if (rcSelection.Width > 0 && rcSelection.Height > 0 && rcSelection.IntersectsWith(rcView))
							{
								objSelection.FillRectangle(objGraphics, rcSelection);
							}
						}
					}
				}
			}

			// Items.

			float fltCurX = fltX;
			// Set once a cell is cut at rcBounds.Right. That cell gets no right separator, and its
			// loop ends.
			bool bLastIndex = false;

			// Every unit except None first draws a partial cell for the days left in the current
			// period, so later cells start on period boundaries and can use full period lengths.
			switch (Unit)
			{
				case ETimelineUnit.None:
					// One cell per day, labelled with the date in DateTimeFormat.
					while (fltCurX < fltRight && !bLastIndex)
					{
						RectangleF rcItem = new RectangleF(fltCurX, rcBounds.Y, fltDayWidth, rcBounds.Height);

						if (rcItem.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItem.Width = rcBounds.Right - rcItem.Left;
						}

						string strText = objCurStartDateTime.ToString(DateTimeFormat);
						DrawItemInternal(objGraphics, rcItem, rcView, strText, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);

						objCurStartDateTime = objCurStartDateTime.AddDays(1);
						fltCurX += rcItem.Width;
					}
					break;

				case ETimelineUnit.Weeks:

					// Adjust.
					DayOfWeek eFirstDayOfWeek = CalendarUtility.GetFirstDayOfWeek(objCulture);
					// The first cell spans 7 minus the offset from the culture's first weekday.
					// For example, an offset of 2 gives a 5-day cell and moves the date 5 days on.
					int intFirstDayShift = 7 - CalendarUtility.DayOfWeekOffset(objCurStartDateTime.DayOfWeek, eFirstDayOfWeek);

					if (intFirstDayShift > 0)
					{
						RectangleF rcItemPartial = new RectangleF(fltCurX, rcBounds.Y, intFirstDayShift * fltDayWidth, rcBounds.Height);

						if (rcItemPartial.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItemPartial.Width = rcBounds.Right - rcItemPartial.Left;
						}

						int intWeek = CalendarUtility.GetWeekOfYearIso8601(objCulture, objCurStartDateTime);
						// Here DateTimeFormat is a composite format that receives the week number.
						string strTextPartial = string.Format(DateTimeFormat, intWeek);
						DrawItemInternal(objGraphics, rcItemPartial, rcView, strTextPartial, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);
						fltCurX += rcItemPartial.Width;

						objCurStartDateTime = objCurStartDateTime.AddDays(intFirstDayShift);
					}

					float fltWeekWidth = 7 * fltDayWidth;

					// After the partial cell every week is 7 days wide. Each label is the week
					// number of the cell's first day.
					while (fltCurX < fltRight && !bLastIndex)
					{
						RectangleF rcItem = new RectangleF(fltCurX, rcBounds.Y, fltWeekWidth, rcBounds.Height);

						if (rcItem.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItem.Width = rcBounds.Right - rcItem.Left;
						}

						int intWeek = CalendarUtility.GetWeekOfYearIso8601(objCulture, objCurStartDateTime);
						string strText = string.Format(DateTimeFormat, intWeek);
						DrawItemInternal(objGraphics, rcItem, rcView, strText, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);

						objCurStartDateTime = objCurStartDateTime.AddDays(7);
						fltCurX += rcItem.Width;
					}

					break;

				case ETimelineUnit.Months:

					// Adjust.
					int intDaysInMonth = objCulture.Calendar.GetDaysInMonth(objCurStartDateTime.Year, objCurStartDateTime.Month);
					// Days left in the month, counting today. For example, the 20th of a 31-day
					// month gives 12, so the next cell starts on the 1st.
					int intMonthFirstDayShift = (intDaysInMonth - objCurStartDateTime.Day) + 1;

					if (intMonthFirstDayShift > 0)
					{
						RectangleF rcItemPartial = new RectangleF(fltCurX, rcBounds.Y, intMonthFirstDayShift * fltDayWidth, rcBounds.Height);

						if (rcItemPartial.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItemPartial.Width = rcBounds.Right - rcItemPartial.Left;
						}

						string strTextPartial = objCurStartDateTime.ToString(DateTimeFormat);
						DrawItemInternal(objGraphics, rcItemPartial, rcView, strTextPartial, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);
						fltCurX += rcItemPartial.Width;

						objCurStartDateTime = objCurStartDateTime.AddDays(intMonthFirstDayShift);
					}

					while (fltCurX < fltRight && !bLastIndex)
					{
						// The width is recomputed for each month because lengths differ. Adding
						// that month's day count from the 1st lands on the next month's 1st.
						intDaysInMonth = objCulture.Calendar.GetDaysInMonth(objCurStartDateTime.Year, objCurStartDateTime.Month);
						float fltMonthWidth = intDaysInMonth * fltDayWidth;

						RectangleF rcItem = new RectangleF(fltCurX, rcBounds.Y, fltMonthWidth, rcBounds.Height);

						if (rcItem.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItem.Width = rcBounds.Right - rcItem.Left;
						}

						string strText = objCurStartDateTime.ToString(DateTimeFormat);
						DrawItemInternal(objGraphics, rcItem, rcView, strText, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);

						objCurStartDateTime = objCurStartDateTime.AddDays(intDaysInMonth);
						fltCurX += rcItem.Width;
					}

					break;

				case ETimelineUnit.Quarters:

					// Adjust.
					int intQuarter = CalendarUtility.GetQuarter(objCurStartDateTime);
					int intDaysInQuarter = CalendarUtility.GetDaysInQuarter(objCulture, objCurStartDateTime.Year, intQuarter);
					int intDayOfQuarter = CalendarUtility.GetDayOfQuarter(objCulture, objCurStartDateTime);
					// Same pattern with quarter lengths. For example, a 90-day quarter on day 31
					// of it gives a 60-day first cell.
					int intQuarterFirstDayShift = (intDaysInQuarter - intDayOfQuarter) + 1;

					if (intQuarterFirstDayShift > 0)
					{
						RectangleF rcItemPartial = new RectangleF(fltCurX, rcBounds.Y, intQuarterFirstDayShift * fltDayWidth, rcBounds.Height);

						if (rcItemPartial.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItemPartial.Width = rcBounds.Right - rcItemPartial.Left;
						}

						// The label is the quarter number passed to the composite format.
						string strTextPartial = string.Format(DateTimeFormat, intQuarter);
						DrawItemInternal(objGraphics, rcItemPartial, rcView, strTextPartial, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);
						fltCurX += rcItemPartial.Width;

						objCurStartDateTime = objCurStartDateTime.AddDays(intQuarterFirstDayShift);
					}

					while (fltCurX < fltRight && !bLastIndex)
					{
						// The quarter and its length are looked up again for each cell, since
						// quarters differ in length.
						intQuarter = CalendarUtility.GetQuarter(objCurStartDateTime);
						intDaysInQuarter = CalendarUtility.GetDaysInQuarter(objCulture, objCurStartDateTime.Year, intQuarter);
						float fltQuarterWidth = intDaysInQuarter * fltDayWidth;

						RectangleF rcItem = new RectangleF(fltCurX, rcBounds.Y, fltQuarterWidth, rcBounds.Height);

						if (rcItem.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItem.Width = rcBounds.Right - rcItem.Left;
						}

						string strText = string.Format(DateTimeFormat, intQuarter);
						DrawItemInternal(objGraphics, rcItem, rcView, strText, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);

						objCurStartDateTime = objCurStartDateTime.AddDays(intDaysInQuarter);
						fltCurX += rcItem.Width;
					}

					break;

				case ETimelineUnit.Years:

					// Adjust.
					int intDaysInYear = CalendarUtility.GetDaysInYear(objCulture, objCurStartDateTime.Year);
					int intDayOfYear = CalendarUtility.GetDayOfYear(objCulture, objCurStartDateTime);
					// For example, a 365-day year on day 100 gives a 266-day first cell.
					int intYearFirstDayShift = (intDaysInYear - intDayOfYear) + 1;

					if (intYearFirstDayShift > 0)
					{
						RectangleF rcItemPartial = new RectangleF(fltCurX, rcBounds.Y, intYearFirstDayShift * fltDayWidth, rcBounds.Height);

						if (rcItemPartial.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItemPartial.Width = rcBounds.Right - rcItemPartial.Left;
						}

						string strTextPartial = objCurStartDateTime.ToString(DateTimeFormat);
						DrawItemInternal(objGraphics, rcItemPartial, rcView, strTextPartial, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);
						fltCurX += rcItemPartial.Width;

						objCurStartDateTime = objCurStartDateTime.AddDays(intYearFirstDayShift);
					}

					while (fltCurX < fltRight && !bLastIndex)
					{
						// Leap years change the width, so the year length is looked up for each
						// cell.
						intDaysInYear = CalendarUtility.GetDaysInYear(objCulture, objCurStartDateTime.Year);
						float fltYearWidth = intDaysInYear * fltDayWidth;

						RectangleF rcItem = new RectangleF(fltCurX, rcBounds.Y, fltYearWidth, rcBounds.Height);

						if (rcItem.Right > rcBounds.Right)
						{
							bLastIndex = true;
							rcItem.Width = rcBounds.Right - rcItem.Left;
						}

						string strText = objCurStartDateTime.ToString(DateTimeFormat);
						DrawItemInternal(objGraphics, rcItem, rcView, strText, objFont, objFormat, objForegroundBrush, objPen, bLastIndex);

						objCurStartDateTime = objCurStartDateTime.AddDays(intDaysInYear);
						fltCurX += rcItem.Width;
					}

					break;

				default:
					throw new ArgumentOutOfRangeException("Unit");
			}

			// Lines.
			if (m_objLines != null)
			{
				// Drawn last so markers sit on top. A line needs a pen and a date in range. Its x
				// is the fractional day offset times the day width; for example, 3.25 days at 20
				// px puts it 65 px right of rcBounds.Left.
				foreach (TimelineLine objLine in m_objLines)
				{
					if (objLine.Pen != null && DateTimeUtility.IntersectsWith(objStartDate, objEndDate, objLine.DateTime))
					{
						TimeSpan objDiff = objLine.DateTime - objStartDate;
						float fltX2 = rcBounds.Left + ((float)objDiff.TotalDays) * fltDayWidth;
						objGraphics.DrawLine(objLine.Pen, new PointF(fltX2, rcBounds.Top), new PointF(fltX2, rcBounds.Bottom));
					}
				}
			}
		}

		/// <summary>
		/// Paints one cell: a separator on its right edge unless it is the final clipped cell, then
		/// the label. The label is fitted into the part of the cell that overlaps rcView, so a
		/// partly scrolled cell keeps its text in view.
		/// </summary>
		private static void DrawItemInternal(Graphics objGraphics,
											 RectangleF rcItem,
											 RectangleF rcView,
											 string strText,
											 Font objFont,
											 StringFormat objFormat,
											 Brush objForegroundBrush,
											 Pen objPen,
											 bool bIsLastItem)
		{
			if (rcItem.Width <= 0 || rcItem.Height <= 0)
			{
				return;
			}

			if(!bIsLastItem)
			{
				objGraphics.DrawLine(objPen, new PointF(rcItem.Right, rcItem.Top), new PointF(rcItem.Right, rcItem.Bottom));
			}

			if (!string.IsNullOrEmpty(strText))
			{
				// Horizontal overlap of the cell and the view; for example, a cell from 220 to 360
				// with the view starting at 250 gives a text box from 250 to 360.
				float fltBegin = Math.Max(rcItem.Left, rcView.Left);
				float fltEnd = Math.Min(rcItem.Right, rcView.Right);

				RectangleF rcText = new RectangleF(fltBegin,
													rcItem.Top,
													fltEnd - fltBegin,
													rcItem.Height);

				if (rcText.Width > 0 && rcText.Height > 0)
				{
					// ExternalException from GDI+ text drawing is swallowed, so that cell just has
					// no label and drawing goes on.
					try
					{
						objGraphics.DrawString(strText, objFont, objForegroundBrush, rcText, objFormat);
					}
					catch (ExternalException)
					{
					}
				}
			}
		}

		/// <summary>
		/// Counts the whole days that fit and adds one for a trailing partial day. For example, 300
		/// px at 20 px a day gives 16, so the result is midnight of the start date plus 16 days.
		/// </summary>
		public static DateTime GetViewEndDate(RectangleF rcBounds, DateTime dtViewStartDate, float fltDayWidth)
		{
			int intCount = (int)(rcBounds.Width / fltDayWidth) + 1;
			dtViewStartDate = dtViewStartDate.Date;
			return dtViewStartDate.AddDays(intCount);
		}
	}
}
