using System;

namespace Privivan.Ui.Forms
{
    public class NewAppointmentEventArgs:EventArgs
    {
        private string
            m_strTitle;

       /// <summary>
       /// These defaults never survive: the only constructor overwrites both dates.
       /// </summary>
       private DateTime
            m_dtStartDate = DateTime.Now,
            m_dtEndDate = DateTime.Now;
        
        /// <summary>
        /// Values are stored as given. A null title, or an end earlier than the start, passes
        /// through unchanged.
        /// </summary>
        public NewAppointmentEventArgs(string strTitle, DateTime dtStartDate, DateTime dtEndDate)
        {
            m_strTitle = strTitle;
            m_dtStartDate = dtStartDate;
            m_dtEndDate = dtEndDate;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return m_strTitle; }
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
    }
}
