using System;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Data of the day view event raised after an appointment's title editor closed.
	/// </summary>
	public class AppointmentEditCompletedEventArgs : EventArgs
	{
		private readonly Appointment m_objAppointment;
		private readonly bool m_bIsCancelled;

		public AppointmentEditCompletedEventArgs(Appointment objAppointment, bool bIsCancelled)
		{
			m_objAppointment = objAppointment;
			m_bIsCancelled = bIsCancelled;
		}

		public Appointment Appointment
		{
			get
			{
				return m_objAppointment;
			}
		}

		/// <summary>Gets whether the edit was cancelled, leaving the title as it was.</summary>
		public bool IsCancelled
		{
			get
			{
				return m_bIsCancelled;
			}
		}
	}
}
