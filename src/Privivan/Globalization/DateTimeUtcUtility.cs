using System;
using System.Data.SqlTypes;

namespace Privivan.Globalization
{
    /// <summary>
    /// Utility for <see cref="IDateTimeUtc"/> interface.
    /// </summary>
    public static class DateTimeUtcUtility
    {
        /// <summary>
        /// Minimum date value.
        /// </summary>
        public static readonly DateTime MinValue = SqlDateTime.MinValue.Value;

        /// <summary>
        /// Maximum date value.
        /// </summary>
        public static readonly DateTime MaxValue = SqlDateTime.MaxValue.Value;

        /// <summary>
        /// Get is null <see cref="System.Nullable{DateTime}"/>.
        /// </summary>
        /// <returns>True when null or equals to <see cref="MinValue"/>.</returns>
        public static bool IsNull(DateTime? dtValue)
        {
            // The SQL minimum date is treated as null as well, so a value stored as that sentinel
            // reads back as missing.
            return dtValue.HasValue == false || dtValue.Value == MinValue;
        }

        /// <summary>
        /// Get is null <see cref="DateTime"/>.
        /// </summary>
        /// <returns>True when equals to <see cref="MinValue"/>.</returns>
        public static bool IsNull(DateTime dtValue)
        {
            // Only the exact SQL minimum counts; DateTime.MinValue is not null here.
            return dtValue == MinValue;
        }

        /// <summary>
        /// Validate specific hour.
        /// </summary>
        /// <param name="intHour">Hour.</param>
        /// <exception cref="ArgumentOutOfRangeException">Hour not valid.</exception>
        public static void ValidateHour(int intHour)
        {
            // Hour 24 is accepted, which lets callers express the end of a day.
            if (intHour < 0 || intHour > 24)
            {
                throw new ArgumentOutOfRangeException(nameof(intHour));
            }
        }

        // ValidateMinute -----------------------------------------------------
        /// <summary>
        /// Validate specific minute.
        /// </summary>
        /// <param name="intMinute">Minute.</param>
        /// <exception cref="ArgumentOutOfRangeException">Minute not valid.</exception>
        public static void ValidateMinute(int intMinute)
        {
            if (intMinute < 0 || intMinute > 59)
            {
                throw new ArgumentOutOfRangeException(nameof(intMinute));
            }
        }

        // ValidateSecond -----------------------------------------------------
        /// <summary>
        /// Validate specific second.
        /// </summary>
        /// <param name="intSecond">Second.</param>
        /// <exception cref="ArgumentOutOfRangeException">Second not valid.</exception>
        public static void ValidateSecond(int intSecond)
        {
            if (intSecond < 0 || intSecond > 59)
            {
                throw new ArgumentOutOfRangeException(nameof(intSecond));
            }
        }

        // ValidateMillisecond ------------------------------------------------
        /// <summary>
        /// Validate specific millisecond.
        /// </summary>
        /// <param name="intMillisecond">Millisecond.</param>
        /// <exception cref="ArgumentOutOfRangeException">Millisecond not valid.</exception>
        public static void ValidateMillisecond(int intMillisecond)
        {
            if (intMillisecond < 0 || intMillisecond > 999)
            {
                throw new ArgumentOutOfRangeException(nameof(intMillisecond));
            }
        }

        // Validations --------------------------------------------------------
        /// <summary>
        /// Validate start and end datetime.
        /// </summary>
        /// <param name="objStartDateTimeUtc">Start datetime.</param>
        /// <param name="objEndDateTimeUtc">End datetime.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="objStartDateTimeUtc"/> is null.
        /// -or-
        /// <paramref name="objEndDateTimeUtc"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="objStartDateTimeUtc"/> is not valid.</exception>
        public static void ValidateStartAndEndDateTimeUtc(IDateTimeUtc objStartDateTimeUtc, IDateTimeUtc objEndDateTimeUtc)
        {
            // Nulls are rejected before either value is read.
            if (objStartDateTimeUtc == null)
            {
                throw new ArgumentNullException(nameof(objStartDateTimeUtc));
            }

            if (objEndDateTimeUtc == null)
            {
                throw new ArgumentNullException(nameof(objEndDateTimeUtc));
            }

            // get start and end datetime
            DateTime dtStartDateTimeUtc = ((IDateBase)objStartDateTimeUtc).Value;
            // The raw Value of each is compared, without any conversion to UTC.
            DateTime dtEndDateTimeUtc = ((IDateBase)objEndDateTimeUtc).Value;
            DateTimeUtility.ValidateStartAndEndDateTime(dtStartDateTimeUtc, dtEndDateTimeUtc);
        }

        // Compare ------------------------------------------------------------
        /// <summary>
        /// Compare <see cref="IDateTimeUtc"/>.
        /// </summary>
        /// <param name="objDateTimeUtc1">Compare object 1</param>
        /// <param name="objDateTimeUtc2">Compare object 2</param>
        /// <returns>Compare result integer.</returns>
        public static int Compare(IDateTimeUtc objDateTimeUtc1, IDateTimeUtc objDateTimeUtc2)
        {
            // The same reference, or both null, compares as equal.
            if (objDateTimeUtc1 == objDateTimeUtc2)
            {
                return 0;
            }

            if (objDateTimeUtc1 == null)
            {
                // A null sorts before any value.
                return -1;
            }

            if (objDateTimeUtc2 == null)
            {
                return 1;
            }

            // Both values are brought to UTC first, so values given in different zones compare by
            // their actual instant.
            DateTime dtValue1 = objDateTimeUtc1.ToUniversalTime();
            DateTime dtValue2 = objDateTimeUtc2.ToUniversalTime();
            return DateTime.Compare(dtValue1, dtValue2);
        }
    }
}
