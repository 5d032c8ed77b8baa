/*
 * Drop-down list of week-index items, read and set by ECalendarWeekIndex value.
 */
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
    public class WeekIndexComboBox : DateInfoComboBox<ECalendarWeekIndex>
    {
        public WeekIndexComboBox() {}
    }
}
