/*
 * Plain list of recurrence patterns, marked Serializable.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public class RecurrencePatternCollection : List<RecurrencePattern>
    {
        public RecurrencePatternCollection()
        {
        }
    }
}
