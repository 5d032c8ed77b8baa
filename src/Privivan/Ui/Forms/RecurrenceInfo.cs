/*
 * Holds a recurrence pattern with its start date-time and optional end date, and checks that they
 * fit together. GetValidRecurrenceEndDate rounds both its argument and the stored end up with
 * TimeUtility.RoundUpEndOfDay and keeps the later one. A static helper asks the user to confirm
 * deleting exceptions.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Privivan.Calendar.Recurrence;
using Privivan.Globalization;
using Privivan.Resource;

namespace Privivan.Ui.Forms
{
    public class RecurrenceInfo
    {
        public RecurrenceInfo(IRecurrencePattern objPattern, DateTime dtStartDateTime, DateTime? dtEndDate)
        {
            Pattern = objPattern;
            StartDateTime = dtStartDateTime;
            EndDate = dtEndDate;
        }

        public IRecurrencePattern Pattern { get; private set; }

        public DateTime StartDateTime { get; private set; }

        public DateTime? EndDate { get; private set; }

        public void Validate()
        {
            if (Pattern == null)
            {
                throw new ApplicationException("The pattern is missing!");
            }

            if (EndDate != null)
            {
                // Compares against the start's date part, so an end date on the start's own day
                // passes even when the start has a later time of day.
                if (EndDate.Value < StartDateTime.Date)
                {
                    throw new ApplicationException("The end date is less than the start date!");
                }
            }
        }

        public DateTime? GetValidRecurrenceEndDate(DateTime dtEndDateTime)
        {
            DateTime? result;
            // A null EndDate means the recurrence is open-ended, so the result stays null and
            // dtEndDateTime is ignored.
            if (EndDate != null)
            {
                DateTime dtRoundedEndDateTime =
                    TimeUtility.RoundUpEndOfDay(dtEndDateTime, ETimeEndOfDay.Today235959);

                // Taking the later value keeps the recurrence from ending before either the given
                // end date-time's day or the stored end date.
                result =
                    DateTimeUtility.Max(
                        dtRoundedEndDateTime,
                        TimeUtility.RoundUpEndOfDay(EndDate.Value, ETimeEndOfDay.Today235959));
            }
            else
            {
                result = null;
            }

            return result;
        }

        public static DialogResult DeleteExceptionsPrompt(IWin32Window objOwner)
        {
            string strText = UIResourceManager.GetString<RecurrenceInfo>("messagebox_delete_exceptions_text");
            string strCaption = UIResourceManager.GetString<RecurrenceInfo>("messagebox_delete_exceptions_caption");

            // OK is the default button, so pressing Enter confirms the deletion.
            return
                MessageBox.Show(
                    objOwner,
                    strText,
                    strCaption,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
        }
    }
}
