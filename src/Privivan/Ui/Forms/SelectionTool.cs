/*
 * Forms the base for mouse tools on a DayViewControl. Derived tools override the mouse hooks, call
 * the base versions, and work through DayView. While the left button is held, MouseMove starts a
 * 50 ms timer when the pointer is within 20 pixels of the top edge or below the bottom edge. Every
 * other mouse hook, Reset and End stop that timer. Each tick moves the vertical scroll bar by one
 * SmallChange and replays the last MouseMove through the virtual override, so a derived tool keeps
 * updating its drag while the view scrolls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public abstract class SelectionTool : DisposableObject
	{
		private enum EScrollDirection : byte
		{
			None = 0,
			Up = 1,
			Down = 2
		}

		private DayViewControl				m_objDayView = null;
		private SafeTimer					m_objTimer = null;
		private EScrollDirection			m_intScrollDirection = EScrollDirection.None;
		/// <summary>
		/// Holds the args of the last MouseMove that started scrolling; Timer_Tick replays it on
		/// each tick.
		/// </summary>
		private MouseEventArgs				m_objMouseEventArgs = null;

		[field: NonSerialized]
		public event EventHandler Complete;

		protected SelectionTool(DayViewControl objDayView)
		{
			if (objDayView == null)
			{
				throw new ArgumentNullException("objDayView");
			}
			m_objDayView = objDayView;
		}

		public DayViewControl DayView
		{
			get
			{
				return m_objDayView;
			}
		}

		protected virtual void OnComplete(EventArgs e)
		{
			if (Complete != null)
			{
				// Subscribers receive EventArgs.Empty, not the argument e.
				Complete(this, EventArgs.Empty);
			}
		}

		public virtual void Reset()
		{
			StopScrolling();
		}

		public virtual void End()
		{
			StopScrolling();
		}

		public virtual void MouseMove(MouseEventArgs e)
		{
			Rectangle objRect = DayView.ClientRectangle;
			if (e.Button == MouseButtons.Left)
			{
				// Upward scrolling begins inside a 20-pixel band at the top, while downward
				// scrolling needs the pointer past the client rectangle's bottom.
				if (e.Y < (objRect.Y + 20))
				{
					m_intScrollDirection = EScrollDirection.Up;
					StartScrollingInternal(e);
				}
				else if (e.Y > objRect.Bottom)
				{
					m_intScrollDirection = EScrollDirection.Down;
					StartScrollingInternal(e);
				}
				else
				{
					StopScrolling();
				}
			}
			else
			{
				StopScrolling();
			}
		}

		public virtual void MouseUp(MouseEventArgs e)
		{
			StopScrolling();
		}

		public virtual void MouseDown(MouseEventArgs e)
		{
			StopScrolling();
		}

		public virtual void MouseCaptureChanged(EventArgs e)
		{
			StopScrolling();
		}

		private void StartScrollingInternal(MouseEventArgs e)
		{
			// The timer is created once and reused; StopScrolling only stops it, and it is freed
			// in Dispose.
			if (m_objTimer == null)
			{
				// 20 fps is a good speed for scrolling through the control, there is
				// small amounts of latency but not a huge amount, so its quite responsive.
				m_objTimer = new Privivan.SafeTimer();
				m_objTimer.IntervalInMilliseconds = 50;
				m_objTimer.SynchronizingObject = DayView;
				m_objTimer.Tick += new SafeTimerTickEventHandler(Timer_Tick);
			}
			// Each call replaces the stored args, so ticks replay the most recent pointer
			// position.
			m_objMouseEventArgs = e;
			m_objTimer.Start();
		}

		private void StopScrolling()
		{
			m_intScrollDirection = EScrollDirection.None;
			if (m_objTimer != null)
			{
				m_objTimer.Stop();
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			// A tick does nothing once InvokeManager reports cancellation; otherwise the scroll
			// step is queued through BeginInvoke.
			if (!DayView.InvokeManager.IsCancelled)
			{
				DayView.InvokeManager.BeginInvoke(new MethodInvoker(delegate
				{
					switch (m_intScrollDirection)
					{
						case EScrollDirection.Up:
							int intUpValue = DayView.VScrollBar.Value;
							intUpValue -= DayView.VScrollBar.SmallChange;
							if (intUpValue < 0)
							{
								intUpValue = 0;
							}
							DayView.VScrollBar.Value = intUpValue;
							// Replaying the move runs the derived override again, which recomputes
							// its drag for the newly scrolled view.
							MouseMove(m_objMouseEventArgs);
							break;
						case EScrollDirection.Down:
							int intDownValue = DayView.VScrollBar.Value;
							intDownValue += DayView.VScrollBar.SmallChange;
							// For example, with Minimum 0, Maximum 100, LargeChange 10, Value 88
							// and SmallChange 5, the step gives 93, which is capped at 90.
							// Math.Max keeps the cap from dropping below Minimum when LargeChange
							// exceeds the range.
							int intMaxValue = Math.Max(DayView.VScrollBar.Minimum,
								DayView.VScrollBar.Maximum - DayView.VScrollBar.LargeChange);
							if (intDownValue > intMaxValue)
							{
								intDownValue = intMaxValue;
							}
							DayView.VScrollBar.Value = intDownValue;
							MouseMove(m_objMouseEventArgs);
							break;
					}
				}));
			}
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
					// End runs first so the timer is stopped through StopScrolling before it is
					// disposed and cleared.
					End();
					if (m_objTimer != null)
					{
						m_objTimer.Dispose();
						m_objTimer = null;
					}

					m_objDayView = null;
					m_objMouseEventArgs = null;

				}
			}
			base.Dispose(bIsDisposing);
		}

	}
}
