using System;
using System.Runtime.Serialization;

namespace Privivan.Calendar.Recurrence
{
    /// <summary>
    /// Index indicating which week a specified day is.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum ECalendarWeekIndex : byte
    {
        /// <summary>
        /// First week.
        /// </summary>
        First,
        /// <summary>
        /// Second week.
        /// </summary>
        Second,
        /// <summary>
        /// Third week.
        /// </summary>
        Third,
        /// <summary>
        /// Fourth week.
        /// </summary>
        Fourth,
        /// <summary>
        /// Fifth week.
        /// </summary>
        Fifth,
        /// <summary>
        /// Last week.
        /// </summary>
        Last = Fifth,
    }
}
