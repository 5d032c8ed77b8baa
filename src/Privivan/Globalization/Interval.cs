using System;

namespace Privivan.Globalization
{
    /// <summary>
    /// Represents an interval between a start and a finish value.
    /// </summary>
    /// <typeparam name="T">The type of the bounds.</typeparam>
    [Serializable]
    public class Interval<T>
    {
        #region Constructors

        /// <summary>
        /// Create a new empty interval; both bounds hold the default value.
        /// </summary>
        public Interval()
        { }

        /// <summary>
        /// Create a new interval.
        /// </summary>
        /// <param name="objStart">Start value.</param>
        /// <param name="objFinish">Finish value.</param>
        public Interval(T objStart, T objFinish)
        {
            // Stored as given; a finish before the start is not swapped.
            Start = objStart;
            Finish = objFinish;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the interval start.
        /// </summary>
        public T Start { get; set; }

        /// <summary>
        /// Get or set the interval finish.
        /// </summary>
        public T Finish { get; set; }

        #endregion
    }
}
