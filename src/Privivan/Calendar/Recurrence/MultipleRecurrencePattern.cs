/*
 * Adds a count of occurrences, and a flag saying whether that count limits the series, to every
 * pattern that can repeat.
 */
using System;
using System.Xml.Serialization;

namespace Privivan.Calendar.Recurrence
{
    [Serializable]
    public abstract class MultipleRecurrencePattern : RecurrencePattern, IMultipleRecurrencePattern
    {
        protected MultipleRecurrencePattern()
        {
        }

        public int NumberOfOccurrences { get; set; }
        public bool HasMaxOccurences { get; set; }
    }
}
