using System.ComponentModel;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Data of the day view event raised before an appointment's title editor opens or closes;
	/// setting Cancel keeps the current mode.
	/// </summary>
	public class AppointmentEditModeChangingEventArgs : CancelEventArgs
	{
		private readonly Appointment m_objAppointment;
		private readonly bool m_bIsEditing;

		public AppointmentEditModeChangingEventArgs(Appointment objAppointment, bool bIsEditing)
		{
			m_objAppointment = objAppointment;
			m_bIsEditing = bIsEditing;
		}

		public Appointment Appointment
		{
			get
			{
				return m_objAppointment;
			}
		}

		/// <summary>Gets the new mode: true when the editor opens, false when it closes.</summary>
		public bool IsEditing
		{
			get
			{
				return m_bIsEditing;
			}
		}
	}
}
