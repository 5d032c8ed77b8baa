/*
 * Wraps one ITimeItem, set once in the constructor, together with three freely settable integer
 * column values: FromColumn, ToColumn and TotalColumns.
 */
using System;

namespace Privivan.Calendar
{
    public class ArrangedTimeItem
    {
        public ArrangedTimeItem(ITimeItem objCalendarItem)
        {
            Item = objCalendarItem;
        }

        public ITimeItem Item { get; private set; }

        public Int32 FromColumn { get; set; }

        public Int32 ToColumn { get; set; }

        public Int32 TotalColumns { get; set; }
    }
}
