using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Provides basic Appointment manipulation through generic selection.
	/// </summary>
	public class AppointmentSelectionTool : SelectionTool
	{
		/// <summary>
		/// Drag modes picked at mouse down from where the pointer hits a selected appointment; None
		/// means no selected appointment is under the pointer.
		/// </summary>
		private enum ESelectionMode : byte
		{
			None = 0,
			ResizeTop = 1,
			ResizeBottom = 2,
			Move = 3,
		}

		/// <summary>
		/// Undo transaction for one drag; open from MouseDown until End, and at most one may be
		/// open at a time.
		/// </summary>
		private IDisposable						m_objTransaction = null;
		private ESelectionMode					m_intMode = ESelectionMode.None;
		private bool							m_bHasChanges = false;
		private DateTime						m_dtMouseDownDate = DateTime.Now;
		private DateTime						m_dtOldDate = DateTime.Now;

		/// <summary>
		/// Initializes a new instance of the <see cref="AppointmentSelectionTool"/> class.
		/// </summary>
		/// <param name="objDayView">The object day view.</param>
		public AppointmentSelectionTool(DayViewControl objDayView)
			: base(objDayView)
		{
		}

		#region Public methods

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
		}

		#endregion

		/// <summary>
		/// Throws if a transaction is still open, so every path that begins one must first pass
		/// through End.
		/// </summary>
		private void BeginTransaction()
		{
			if (m_objTransaction != null)
			{
				throw new ApplicationException("Transaction is already set!");
			}
			m_objTransaction = DayView.CreateUiTransaction
			(
				"Change calendar item(s)"
			);
		}

		/// <summary>
		/// Commits the open transaction and clears the field so the next BeginTransaction does not
		/// throw; does nothing when none is open.
		/// </summary>
		private void EndTransaction()
		{
			if (m_objTransaction != null)
			{
				DayView.EndUiTransaction(m_objTransaction, true);
				m_objTransaction = null;
			}
		}

		/// <summary>
		/// Ends this instance.
		/// </summary>
		public override void End()
		{
			EndTransaction();
			base.End();
		}

		/// <summary>
		/// Processes the <see cref="P:System.Windows.Forms.Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="P:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		public override void MouseDown(MouseEventArgs e)
		{
			// Close any open editor
			DayView.EndEdit();

			// Ends any earlier drag first, committing its transaction, so BeginTransaction below
			// does not throw.
			End();

			m_intMode = GetMode(e);

			// The drag works in deltas from this time; MouseMove moves m_dtOldDate forward on each
			// step.
			m_dtMouseDownDate = DayView.GetTimeAt(e.Location);
			m_dtOldDate = m_dtMouseDownDate;
			m_bHasChanges = false;

			// A transaction opens even in None mode, so every mouse down groups its changes into
			// one undo step.
			BeginTransaction();

			ShowCursor(GetMode(e), e.Button);

			base.MouseDown (e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		public override void MouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				OnComplete(EventArgs.Empty);
			}

			DayView.FireOnSelectionChanged(EventArgs.Empty);

			// Moved or resized events fire only if at least one appointment really changed during
			// the drag.
			if (m_bHasChanges)
			{
				switch (m_intMode)
				{
					case ESelectionMode.ResizeBottom:
					case ESelectionMode.ResizeTop:
						foreach (Appointment objAppoint in DayView.SelectedItems)
						{
							objAppoint.FireOnResized(EventArgs.Empty);
						}
						break;
					case ESelectionMode.Move:
						foreach (Appointment objAppoint in DayView.SelectedItems)
						{
							objAppoint.FireOnMoved(EventArgs.Empty);
						}
						break;
				}
			}
			// Commits the transaction before the mode is cleared, so every change of this drag
			// lands in one undo step.
			End();

			m_intMode = ESelectionMode.None;
			m_bHasChanges = false;
			ShowCursor(GetMode(e), e.Button);

			base.MouseUp (e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.UserControl.MouseCaptureChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		public override void MouseCaptureChanged(EventArgs e)
		{
			// Losing capture ends the drag and commits what was already changed; later moves have
			// no transaction.
			End();
			base.MouseCaptureChanged (e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.UserControl.MouseMove"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		public override void MouseMove(MouseEventArgs e)
		{
			// Invoke the base handler
			base.MouseMove(e);

			if (e.Button == MouseButtons.Left)
			{
				DateTime dtCurDate = DayView.GetTimeAt(e.Location);

				// Delta since the last move, not since mouse down. Example: times of 10:00 then
				// 10:30 give a 30 minute step for every selected appointment.
				TimeSpan tsTimeMove = dtCurDate - m_dtOldDate;
				m_dtOldDate = dtCurDate;
				switch (m_intMode)
				{
					case ESelectionMode.Move:
					{
						bool bChanged = false;
						// Shown range runs from the first shown day to midnight after the last;
						// with 5 days from Monday it ends at Saturday 00:00.
						DateTime dtStartDate = DayView.StartDate.Date;
						DateTime dtEndDate = dtStartDate.AddDays(DayView.DaysToShow);
						// Layout and resolving are suspended so changing many appointments
						// rebuilds the view once, not once per item.
						DayView.SuspendLayout();
						DayView.SuspendResolveAppointments();
						try
						{
							foreach (Appointment objAppoint in DayView.SelectedItems)
							{
								DateTime dtStart = objAppoint.StartDateTime.Add(tsTimeMove);
								DateTime dtEnd = objAppoint.EndDateTime.Add(tsTimeMove);

								DateTime dtOldStart = objAppoint.StartDateTime;
								DateTime dtOldEnd = objAppoint.EndDateTime;

								if (dtStart != dtOldStart
									|| dtEnd != dtOldEnd)
								{
									// check that the dates are not outside the DayView.StartDate
									// and DayView.DaysToShow-1 dates
									if (dtStart >= DayView.StartDate.Date
										&& dtEnd >= DayView.StartDate.Date)
									{
										// Check that the appointment does not extend past midnight.
										DateTime dtDateEnd = dtStart.Date.AddDays(1);
										// Start and end must share one day, except that an end
										// exactly at the next midnight is allowed.
										if (dtStart.Date == dtEnd.Date
											|| dtEnd == dtDateEnd)
										{
											if (dtStart <= dtEndDate
												&& dtEnd <= dtEndDate)
											{
												// check if the appointment will change day and time.
												bool bChangeDayAndTime = dtOldStart.Date != dtStart.Date
													|| (dtOldEnd.Date != dtEnd.Date && dtEnd.Date != dtStart.Date && dtEnd != dtOldStart.Date.AddDays(1));
												// Recurring appointments may move within their day
												// only; a move that crosses days is skipped for
												// them.
												if (!(objAppoint.IsRecurring && bChangeDayAndTime))
												{
													objAppoint.StartDateTime = dtStart;
													objAppoint.EndDateTime = dtEnd;
													
													// check if the appointment will change day.
													// in this case we need to clear the view cache.
													bool bChangeDayOnly = dtOldStart.Date != dtCurDate.Date
														|| (dtOldEnd.Date != dtCurDate.Date && dtOldEnd.Date != dtCurDate.Date.AddDays(1));
													// clear the view cache.
													bChanged |= bChangeDayAndTime | bChangeDayOnly;
													m_bHasChanges = true;
												}
											}
										}
									}
								}
							}
						}
						finally
						{
							DayView.ResumeResolveAppointments();
							DayView.ResumeLayout();
						}
						if (bChanged == true)
						{
							DayView.PerformResolveAppointments(EDayViewQueryMode.Cache);
						}
						else
						{
							DayView.PerformLayout();
						}
						break;
					}
					case ESelectionMode.ResizeBottom:
					{
						bool bChanged = false;
						DayView.SuspendLayout();
						DayView.SuspendResolveAppointments();
						try
						{
							foreach (Appointment objAppoint in DayView.SelectedItems)
							{
								DateTime dt = objAppoint.EndDateTime;
								DateTime dtCur = objAppoint.EndDateTime.Add(tsTimeMove);
								if (dtCur != dt)
								{
									DateTime dateEnd = objAppoint.StartDateTime.Date.AddDays(1);
									// The new end must stay on the start day or fall exactly on
									// the next midnight, and must stay after the start.
									if (dtCur.Date == objAppoint.StartDateTime.Date || dtCur == dateEnd)
									{
										if (dtCur > objAppoint.StartDateTime)
										{
											objAppoint.EndDateTime = dtCur;
											bChanged = true;
											m_bHasChanges = true;
										}
									}
								}
							}
						}
						finally
						{
							DayView.ResumeResolveAppointments();
							DayView.ResumeLayout();
						}
						if (bChanged == true)
						{
							DayView.PerformLayout();
						}
						break;
					}
					case ESelectionMode.ResizeTop:
					{
						bool bChanged = false;
						DayView.SuspendLayout();
						DayView.SuspendResolveAppointments();
						try
						{
							foreach (Appointment objAppoint in DayView.SelectedItems)
							{
								DateTime dt = objAppoint.StartDateTime;
								
								DateTime dtCur = objAppoint.StartDateTime.Add(tsTimeMove);

								if (dtCur != dt)
								{
									// The new start must stay on the same day and before the end,
									// so the length never becomes zero or negative.
									if (dtCur.Date == objAppoint.StartDateTime.Date
										&& dtCur < objAppoint.EndDateTime)
									{
										objAppoint.StartDateTime = dtCur;
										bChanged = true;
										m_bHasChanges = true;
									}
								}
							}
						}
						finally
						{
							DayView.ResumeResolveAppointments();
							DayView.ResumeLayout();
						}
						if (bChanged == true)
						{
							DayView.PerformLayout();
						}
						break;
					}
				}
				// Keeps the cursor of the active mode while dragging, even if the pointer leaves
				// the edge band.
				ShowCursor(m_intMode, e.Button);
			}
			else
			{
				ShowCursor(GetMode(e), e.Button);
			}
		}

		private void ShowCursor(ESelectionMode intMode, MouseButtons intButton)
		{
			switch (intMode)
			{
				case ESelectionMode.ResizeBottom:
				case ESelectionMode.ResizeTop:
					DayView.Cursor = Cursors.SizeNS;
					break;
				case ESelectionMode.Move:
					if (intButton == MouseButtons.Left)
					{
						DayView.Cursor = CursorUtility.Move;
					}
					else
					{
						DayView.Cursor = Cursors.Default;
					}
					break;
				default:
					DayView.Cursor = Cursors.Default;
					break;
			}
		}

		/// <summary>
		/// The first selected appointment whose top or bottom 5 pixel band holds the pointer wins;
		/// otherwise Move if some selected item has a view.
		/// </summary>
		private ESelectionMode GetMode(MouseEventArgs e)
		{
			ESelectionMode intReturn = ESelectionMode.None;
			// Check each selected item:
			foreach (Appointment objAppointment in DayView.SelectedItems)
			{
                Appointment.View objView;
                if (DayView.AppointmentViews.TryGetValue(objAppointment, out objView))
                {
                    // View bounds are in scrolled coordinates, so the raw mouse point is converted
                    // before hit testing.
                    Point location = DayView.GetActualMouseLocation(e.Location);
                    Rectangle rectTop = new Rectangle(objView.Bounds.X, objView.Bounds.Y, objView.Bounds.Width, 5);
                    if (rectTop.Contains(location))
                    {
                        return ESelectionMode.ResizeTop;
                    }
                    Rectangle rectBottom = new Rectangle(objView.Bounds.X, objView.Bounds.Bottom - 5, objView.Bounds.Width, 5);
                    if (rectBottom.Contains(location))
                    {
                        return ESelectionMode.ResizeBottom;
                    }
                    else
                    {
                        intReturn = ESelectionMode.Move;
                    }
                }
			}
			return intReturn;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="bIsDisposing"><c>True</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				if (bIsDisposing == true)
				{
					// An open transaction at dispose means End was never called; it is reported
					// rather than committed silently.
					if (m_objTransaction != null)
					{
						throw new ApplicationException("The UI Transaction is not null!");
					}
				}
			}
			
			// notify base class.
			base.Dispose (bIsDisposing);
		}
	}
}
