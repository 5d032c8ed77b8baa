using System;

namespace Privivan.Collections
{
    /// <summary>
    /// Result of comparing a first value with a second one. The values are the signs of
    /// <see cref="System.Collections.IComparer.Compare"/>, so a result can be negated to invert it
    /// and ordered (a result &lt;= Smallest1 means the first value sorts first).
    /// </summary>
    [Serializable]
    public enum ECompareResult : int
    {
        /// <summary>
        /// The first value is the smallest one.
        /// </summary>
        Smallest1 = -1,
        /// <summary>
        /// Both values are equal.
        /// </summary>
        Equal = 0,
        /// <summary>
        /// The second value is the smallest one.
        /// </summary>
        Smallest2 = 1,
    }
}
