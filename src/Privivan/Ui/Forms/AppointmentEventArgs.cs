using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Data of a day view event about one appointment.</summary>
	public class AppointmentEventArgs : EventArgs
	{
		private readonly Appointment m_objAppointment;

		public AppointmentEventArgs(Appointment objAppointment)
		{
			m_objAppointment = objAppointment;
		}

		public Appointment Appointment
		{
			get
			{
				return m_objAppointment;
			}
		}
	}
}
