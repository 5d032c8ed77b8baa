/*
 * Check box that carries the DayOfWeek it stands for.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public sealed class WeekdayCheckBox : CheckBox
    {
        public WeekdayCheckBox() {}

        public DayOfWeek DayOfWeek { get;set; }
    }
}
