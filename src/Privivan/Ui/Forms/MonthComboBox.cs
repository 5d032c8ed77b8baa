/*
 * Drop-down list of month items, read and set by ECalendarMonth value.
 */
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
    public sealed class MonthComboBox : DateInfoComboBox<ECalendarMonth>
    {
        public MonthComboBox() {}
    }
}
