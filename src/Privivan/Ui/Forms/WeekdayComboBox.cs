/*
 * Drop-down list of weekday items, read and set by DayOfWeek value.
 */
using System;
using Privivan.Calendar.Recurrence;

namespace Privivan.Ui.Forms
{
    public sealed class WeekdayComboBox : DateInfoComboBox<DayOfWeek>
    {
        public WeekdayComboBox() {}
    }
}
