using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Provides basic time selection through generic selection.
	/// </summary>
	public class TimeSelectionTool : SelectionTool
	{
		private DateTime m_dtMouseDownDate = DateTime.Now;
		private DateTime m_dtSelectionStartDate = DateTime.Now;
		private DateTime m_dtSelectionEndDate = DateTime.Now;
		private bool m_bIsSelectionStarted = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="TimeSelectionTool"/> class.
		/// </summary>
		/// <param name="objDayView">The object day view.</param>
		public TimeSelectionTool(DayViewControl objDayView)
			: base(objDayView)
		{
		}

		#region Public methods

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public override void Reset()
		{
			m_bIsSelectionStarted = false;
			base.Reset();
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.UserControl.MouseMove"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		public override void MouseMove(MouseEventArgs e)
		{
			// Invoke the base handler
			base.MouseMove(e);

			if (e.Button == MouseButtons.Left
				&& m_bIsSelectionStarted)
			{
				DateTime dt = DayView.GetTimeAt(e.Location);
				// A selection is kept to the day where it started; its end may reach that day's
				// next midnight.
				DateTime dtEnd = m_dtMouseDownDate.Date.AddDays(1);
				if (dt.Date == m_dtMouseDownDate.Date
					|| dt == dtEnd)
				{
					// Dragging above the anchor keeps the whole anchor slot in the span, so the
					// range never collapses to zero length.
					if (dt < m_dtMouseDownDate)
					{
						m_dtSelectionStartDate = dt;
						m_dtSelectionEndDate = MouseDownDateMax;
						DayView.SelectionStart = m_dtSelectionStartDate;
						DayView.SelectionEnd = m_dtSelectionEndDate;
					}
					else
					{
						m_dtSelectionStartDate = MouseDownDateMin;
						// The slot under the pointer is included. Example: a 30 minute scale and
						// pointer at 14:00 give an end of 14:30.
						DateTime dtMax = dt.AddMinutes(DayView.MinuteTimescale);
						if (dtMax > dtEnd)
						{
							dtMax = dtEnd;
						}
						m_dtSelectionEndDate = dtMax;
						DayView.SelectionStart = m_dtSelectionStartDate;
						DayView.SelectionEnd = m_dtSelectionEndDate;
					}
					DayView.Invalidate();
				}
			}
		}
		public override void MouseUp(MouseEventArgs e)
		{
			// Releases the capture taken at MouseDown, so moves outside the control stop reaching
			// this tool.
			DayView.Capture = false;
			m_bIsSelectionStarted = false;

			if (e.Button == MouseButtons.Left)
			{
				DayView.FireOnSelectionChanged(EventArgs.Empty);
				OnComplete(EventArgs.Empty);
			}

			base.MouseUp(e);
		}



		private DateTime MouseDownDateMin
		{
			get
			{
				return m_dtMouseDownDate;
			}
		}

		private DateTime MouseDownDateMax
		{
			get
			{
				return MouseDownDateMin.AddMinutes(DayView.MinuteTimescale);
			}
		}

		public override void MouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Anchor of the selection; MouseMove widens from it in either direction.
				m_dtMouseDownDate = DayView.GetTimeAt(e.Location);
				m_dtSelectionStartDate = MouseDownDateMin;
				m_dtSelectionEndDate = MouseDownDateMax;
				DayView.SelectionStart = m_dtSelectionStartDate;
				DayView.SelectionEnd = m_dtSelectionEndDate;
				m_bIsSelectionStarted = true;
				// Capture keeps move events coming while the pointer is outside the control, which
				// edge scrolling relies on.
				DayView.Capture = true;
				DayView.Invalidate();
			}
			base.MouseDown(e);
		}

		#endregion

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="bIsDisposing"><c>True</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// notify base class.
			base.Dispose (bIsDisposing);
		}
	}
}
