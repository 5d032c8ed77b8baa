using System;
using System.Drawing;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// An appointment shown by a <see cref="DayViewControl"/>: a title over a time span. The day
	/// view's tools move and resize it and report that through <see cref="Moved"/> and
	/// <see cref="Resized"/>.
	/// </summary>
	public class Appointment
	{
		private string m_strTitle = string.Empty;
		private DateTime m_dtStartDateTime;
		private DateTime m_dtEndDateTime;
		private bool m_bIsRecurring;

		/// <summary>Raised after the day view moved the appointment.</summary>
		public event EventHandler Moved;

		/// <summary>Raised after the day view changed the start or the end of the appointment.</summary>
		public event EventHandler Resized;

		public Appointment()
		{
		}

		public Appointment(string strTitle, DateTime dtStartDateTime, DateTime dtEndDateTime)
		{
			Title = strTitle;
			m_dtStartDateTime = dtStartDateTime;
			m_dtEndDateTime = dtEndDateTime;
		}

		/// <summary>Gets or sets the title; null is kept as an empty title.</summary>
		public string Title
		{
			get
			{
				return m_strTitle;
			}
			set
			{
				m_strTitle = value ?? string.Empty;
			}
		}

		public DateTime StartDateTime
		{
			get
			{
				return m_dtStartDateTime;
			}
			set
			{
				m_dtStartDateTime = value;
			}
		}

		public DateTime EndDateTime
		{
			get
			{
				return m_dtEndDateTime;
			}
			set
			{
				m_dtEndDateTime = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the appointment is an occurrence of a series; the day view moves
		/// such an appointment only within its day.
		/// </summary>
		public bool IsRecurring
		{
			get
			{
				return m_bIsRecurring;
			}
			set
			{
				m_bIsRecurring = value;
			}
		}

		/// <summary>Raises <see cref="Moved"/>.</summary>
		public void FireOnMoved(EventArgs e)
		{
			OnMoved(e);
		}

		/// <summary>Raises <see cref="Resized"/>.</summary>
		public void FireOnResized(EventArgs e)
		{
			OnResized(e);
		}

		protected virtual void OnMoved(EventArgs e)
		{
			if (Moved != null)
			{
				Moved(this, e);
			}
		}

		protected virtual void OnResized(EventArgs e)
		{
			if (Resized != null)
			{
				Resized(this, e);
			}
		}

		public override string ToString()
		{
			return m_strTitle + " (" + m_dtStartDateTime + " - " + m_dtEndDateTime + ")";
		}

		/// <summary>
		/// Where a day view shows an appointment. The bounds are in the view's unscrolled
		/// coordinates.
		/// </summary>
		public class View
		{
			private readonly Appointment m_objAppointment;
			private readonly Rectangle m_rcBounds;

			public View(Appointment objAppointment, Rectangle rcBounds)
			{
				if (objAppointment == null)
				{
					throw new ArgumentNullException("objAppointment");
				}
				m_objAppointment = objAppointment;
				m_rcBounds = rcBounds;
			}

			public Appointment Appointment
			{
				get
				{
					return m_objAppointment;
				}
			}

			public Rectangle Bounds
			{
				get
				{
					return m_rcBounds;
				}
			}
		}
	}
}
