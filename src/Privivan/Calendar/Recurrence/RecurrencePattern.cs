/*
 * Root of all recurrence patterns. Each concrete pattern reports its type through
 * RecurrencePatternType.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public abstract class RecurrencePattern : IRecurrencePattern
    {
        protected RecurrencePattern()
        {
        }

        /// <summary>
        /// Hidden from designer property grids.
        /// </summary>
        [Browsable(false)]
        public abstract ERecurrencePatternType RecurrencePatternType { get; }
    }
}
