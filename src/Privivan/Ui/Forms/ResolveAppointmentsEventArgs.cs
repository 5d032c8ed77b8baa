using System;
using System.Collections.Generic;

namespace Privivan.Ui.Forms
{
    public class ResolveAppointmentsEventArgs : EventArgs
    {
        private bool
            m_bIsReLoading;

        /// <summary>
        /// Stays null until Appointments is first read.
        /// </summary>
        private List<Appointment>
            m_objAppointments;
        /// <summary>
        /// Both defaults are always replaced in the constructor.
        /// </summary>
        private DateTime
            m_dtStartDate = DateTime.Now,
            m_dtEndDate = DateTime.Now;

        public ResolveAppointmentsEventArgs(DateTime dtStartDate, DateTime dtEndDate, bool bIsReloading)
        {
            m_dtStartDate = dtStartDate;
            m_dtEndDate = dtEndDate;
            m_bIsReLoading = bIsReloading;
        }

        /// <summary>
        /// Gets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public DateTime StartDate
        {
            get { return m_dtStartDate; }

        }

        /// <summary>
        /// Gets the end date.
        /// </summary>
        /// <value>The end date.</value>
        public DateTime EndDate
        {
            get { return m_dtEndDate; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is reloading.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is reloading; otherwise, <c>false</c>.
        /// </value>
        public bool IsReloading
        {
            get { return m_bIsReLoading; }
        }


        /// <summary>
        /// Gets the appointments.
        /// </summary>
        /// <value>The appointments.</value>
        public List<Appointment> Appointments
        {
            get
            {
                // Created on first read, so handlers always get a list, never null. Each read
                // returns this same list, so appointments added through the property stay on the
                // event object for the raiser to read back.
                if(m_objAppointments == null)
                {
                    m_objAppointments = new List<Appointment>();
                }
                return m_objAppointments;
            }
        }
    }
}
