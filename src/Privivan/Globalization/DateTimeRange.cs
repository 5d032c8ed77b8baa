/*
 * Holds a fixed pair of DateTime bounds that default to the full DateTime range. Their order is
 * not checked until Validate is called.
 */
using System;

namespace Privivan.Globalization
{
    public class DateTimeRange
    {
        public DateTimeRange()
        {
            this.Minimum = DateTime.MinValue;
            this.Maximum = DateTime.MaxValue;
        }
        public DateTimeRange(DateTime dtMinimum, DateTime dtMaximum)
        {
            this.Minimum = dtMinimum;
            this.Maximum = dtMaximum;
        }
        public DateTime Minimum
        {
            get;
            private set;
        }
        public DateTime Maximum
        {
            get;
            private set;
        }
        /// <summary>
        /// Equal bounds pass, so a range of a single instant is allowed. It throws only when the
        /// minimum is strictly later than the maximum.
        /// </summary>
        public void Validate()
        {
            if (this.Minimum > this.Maximum)
            {
                throw new ApplicationException("The minimum value is larger than the maximum value!");
            }
        }
    }

}
