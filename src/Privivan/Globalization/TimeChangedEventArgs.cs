using System;

namespace Privivan.Globalization
{
    /// <summary>
    /// The event args containing old and new times.
    /// </summary>
    public class TimeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the time before and after a change so handlers can compare the two without reading
        /// the source again.
        /// </summary>
        public TimeChangedEventArgs(Time dtOldTime, Time dtNewTime)
        {
            this.OldTime = dtOldTime;
            this.NewTime = dtNewTime;
        }

        public Time OldTime { get; private set; }
        public Time NewTime { get; private set; }
    }
}
