using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;
using System.Drawing.Design;
using Privivan.Collections;

namespace Privivan.Globalization
{

    /// <summary>
    /// A time structure that stores the time as ticks and provides methods 
    /// and operators to manipulate the ticks and convert them to user 
    /// readable formats.
    /// </summary>
    [Serializable]
    [System.Reflection.Obfuscation(Exclude=true)]
    [ComVisible(false)]
    [TypeConverter(typeof(Privivan.Globalization.TimeConverter))]
    [Editor("Privivan.ComponentModel.Design.TimeEditor, Privivan.Design", typeof(UITypeEditor))]
    [XmlRoot(Namespace="http://www.w3.org/2001/XMLSchema",DataType="time")]
    [SoapType(Namespace="http://www.w3.org/2001/XMLSchema",TypeName="time")]
    public struct Time : IComparable, IComparable<Time>, IEquatable<Time>, IXmlSerializable
    {
        /// <summary>
        /// Ticks are 100 ns units, the same unit DateTime and TimeSpan use. Because of this, Ticks
        /// can be handed straight to new TimeSpan and AddTicks without scaling.
        /// </summary>
        private const long TicksPerMillisecond = 10000;
        private const long TicksPerSecond = TicksPerMillisecond * 1000;
        private const long TicksPerMinute = TicksPerSecond * 60;
        private const long TicksPerHour = TicksPerMinute * 60;
        private const long MinTicks = 0;
        /// <summary>
        /// This is 24 × 36,000,000,000 − 1 = 863,999,999,999, which is one tick before midnight.
        /// </summary>
        private const long MaxTicks = TicksPerHour * TimeUtility.HoursPrDay - 1;
        /// <summary>
        /// These flags are passed to the parser on every TryParse and Parse call.
        /// </summary>
        private const ETimeFormatOptions DefaultFormatOptions = ETimeFormatOptions.Hours | ETimeFormatOptions.Minutes | ETimeFormatOptions.Seconds | ETimeFormatOptions.Milliseconds;

        /// <summary>
        /// This matches the namespace in the XmlRoot and SoapType attributes.
        /// </summary>
        public const string XmlNamespace = "http://www.w3.org/2001/XMLSchema";

        /// <summary>
        /// Stores the ticks for the current time.
        /// </summary>
        private long m_lngTicks;

        /// <summary>
        /// Creates a new time structure based on the specified ticks.
        /// </summary>
        /// <param name="lngTicks">
        /// The ticks to set the time to, they cannot be negative or more 
        /// than 24 hours worth of ticks (but they can contain more than 24 
        /// hours worth of ticks and they will be converted to be within 24 
        /// hours)
        /// </param>
        public Time(long lngTicks)
        {
            // Only values above MaxTicks are rebuilt from their hour, minute, second and
            // millisecond parts. The hour part is taken modulo 24, so the time wraps into one day.
            // For example, 918,000,000,000 ticks (25 h 30 min) becomes 01:30. On this path any
            // ticks finer than a millisecond are dropped.
            if (lngTicks > MaxTicks)
            {
                //Convert to valid ticks
                int h = HourFromTicks(lngTicks);
                int m = MinuteFromTicks(lngTicks);
                int s = SecondFromTicks(lngTicks);
                int ms = MillisecondFromTicks(lngTicks);
                lngTicks = TicksFromTime(h, m, s, ms);
            }
            m_lngTicks = lngTicks;
        }

        /// <summary>
        /// Creates a new time structure that stores time from the passed in 
        /// DateTime structure.
        /// </summary>
        /// <param name="dtDateTime">
        /// The DateTime to store time for.
        /// </param>
        public Time(DateTime dtDateTime)
        {
            // Only millisecond precision is kept, so any sub-millisecond ticks of the DateTime are
            // lost. The date and the Kind are discarded.
            m_lngTicks = TicksFromTime(dtDateTime.Hour, dtDateTime.Minute, dtDateTime.Second, dtDateTime.Millisecond);
        }

        /// <summary>
        /// Creates a new time structure based on the specified time span.
        /// </summary>
        /// <param name="dtTimeSpan">
        /// The time interval to create a time for.
        /// </param>
        public Time(TimeSpan dtTimeSpan)
            : this(dtTimeSpan.Ticks)
        { }

        /// <summary>
        /// Creates a new time structure based on the specified hours and 
        /// minutes.
        /// </summary>
        /// <param name="intHour">The hour of the time.</param>
        /// <param name="intMinute">The minute of the time.</param>
        public Time(int intHour, int intMinute)
            : this(intHour, intMinute, 0, 0)
        { }

        /// <summary>
        /// Creates a new time structure based on the specified hours, minutes,
        /// and seconds.
        /// </summary>
        /// <param name="intHour">The hour of the time.</param>
        /// <param name="intMinute">The minute of the time.</param>
        /// <param name="intSecond">The second of the time.</param>
        /// <param name="intMilliSecond">The millisecond of the time.</param>
        public Time(int intHour, int intMinute, int intSecond, int intMilliSecond)
        {
            //Convert the hour and minute to ticks
            m_lngTicks = TicksFromTime(intHour, intMinute, intSecond, intMilliSecond);
        }

        /// <summary>
        /// Makes sure the given ticks are valid ticks for a time (i.e. they
        /// are positive and not more than the maximum ticks for a time).
        /// </summary>
        /// <param name="lngTicks">The ticks to validate.</param>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void ValidateTicks(long lngTicks)
        {
            if (lngTicks < 0)
            {
                throw new ArgumentOutOfRangeException("lngTicks", "Less than zero!");
            }
            else if (lngTicks > MaxTicks)
            {
                throw new ArgumentOutOfRangeException("lngTicks", "Larger than MAX!");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this time is a zero time (i.e. 
        /// midnight).
        /// </summary>
        public bool IsZero { get { return (Ticks == 0); } }

        /// <summary>
        /// Creates a new time structure based on the specified ticks.
        /// </summary>
        /// <param name="lngTicks">
        /// The ticks to set the time to, must be a valid positive number.
        /// </param>
        public static Time FromTicks(long lngTicks)
        {
            // The same wrapping applies as in the long constructor.
            return new Time(lngTicks);
        }

        /// <summary>
        /// Creates a new time structure that contains the time (hour, minute, 
        /// second, and millisecond) of the passed in DateTime.
        /// </summary>
        /// <param name="value">
        /// The DateTime time value to be converted.
        /// </param>
        /// <returns>
        /// A Time object containing the time portion of the passed in
        /// DateTime object.
        /// </returns>
        public static Time FromDateTime(DateTime value)
        {
            // Sub-millisecond ticks are dropped, the same as in the DateTime constructor.
            return new Time(value.Hour, value.Minute, value.Second, value.Millisecond);
        }

        /// <summary>
        /// Converts the specified date to a TimeOnly.
        /// </summary>
        /// <param name="value">The date to convert.</param>
        /// <returns>The date converted to a TimeOnly.</returns>
        public static explicit operator Time(DateTime value)
        {
            return FromDateTime(value);
        }

        /// <summary>
        /// Converts this time to a DateTime that contains the specified base 
        /// date and this time.
        /// </summary>
        /// <param name="dtBaseDate">
        /// The date to use as the base date (i.e. the date for the resulting
        /// DateTime).
        /// </param>
        /// <returns>A DateTime that contains this time.</returns>
        public DateTime ToDateTime(DateTime dtBaseDate)
        {
            // Date strips the time of day from the base value, so the result is the base's day
            // plus this time. The Kind of the base is kept.
            return dtBaseDate.Date.AddTicks(Ticks);
        }

        /// <summary>
        /// Converts the specified TimeOnly to a DateTime.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The TimeOnly represented as a DateTime object.</returns>
        public static explicit operator DateTime(Time value)
        {
            // The result falls on the day of DateTime.MinValue.
            return value.ToDateTime(DateTime.MinValue);
        }

        /// <summary>
        /// Gets the hours portion of the specified ticks.
        /// </summary>
        /// <param name="lngTicks">
        /// The ticks to get the hours portion for.
        /// </param>
        private static int HourFromTicks(long lngTicks)
        {
            // Modulo 24 keeps the hour in the range 0 to 23 even for ticks past a day.
            return (int)((lngTicks / TicksPerHour) % TimeUtility.HoursPrDay);
        }

        /// <summary>
        /// Gets the minutes portion of the specified ticks.
        /// </summary>
        /// <param name="lngTicks">
        /// The ticks to get the minutes portion for.
        /// </param>
        private static int MinuteFromTicks(long lngTicks)
        {
            // The result is always in the range 0 to 59.
            return (int)((lngTicks / TicksPerMinute) % 60);
        }

        /// <summary>
        /// Gets the seconds portion of the specified ticks.
        /// </summary>
        /// <param name="lngTicks">
        /// The ticks to get the seconds portion for.
        /// </param>
        private static int SecondFromTicks(long lngTicks)
        {
            return (int)((lngTicks / TicksPerSecond) % 60);
        }

        /// <summary>
        /// Gets the milliseconds portion of the specified ticks.
        /// </summary>
        /// <param name="lngTicks">
        /// The ticks to get the milliseconds portion for.
        /// </param>
        /// <returns>int</returns>
        private static int MillisecondFromTicks(long lngTicks)
        {
            // The result is always in the range 0 to 999. Any remaining sub-millisecond ticks are
            // discarded.
            return (int)((lngTicks / TicksPerMillisecond) % 1000);
        }

        /// <summary>
        /// Converts the specified Hours, Minutes, Seconds to ticks.
        /// </summary>
        /// <param name="intHour">The hours.</param>
        /// <param name="intMinute">The minutes.</param>
        /// <param name="intSecond">The seconds.</param>
        /// <param name="intMillisecond">The milliseconds.</param>
        /// <returns>long</returns>
        private static long TicksFromTime(int intHour, int intMinute, int intSecond, int intMillisecond)
        {
            // Each part is widened to long before it is multiplied. For example, 13:45 gives 13 ×
            // 36,000,000,000 + 45 × 600,000,000 = 495,000,000,000 ticks.
            return (long)intHour * TicksPerHour + (long)intMinute * TicksPerMinute + (long)intSecond * TicksPerSecond + (long)intMillisecond * TicksPerMillisecond;
        }


        /// <summary>
        /// The zero time value (i.e. midnight).
        /// </summary>
        public static readonly Time Zero = new Time(0);

        /// <summary>
        /// The maximum valid time value (i.e. 23:59:59.9999999).
        /// </summary>
        public static readonly Time MaxValue = new Time(MaxTicks);

        /// <summary>
        /// The minimum valid time value (i.e. midnight).
        /// </summary>
        public static readonly Time MinValue = new Time(MinTicks);

        /// <summary>
        /// Gets the ticks representing the contained time.
        /// </summary>
        public long Ticks { get { return m_lngTicks; } private set { m_lngTicks = value; } }

        /// <summary>
        /// Gets the hour portion of this time
        /// </summary>
        public int Hour { get { return HourFromTicks(Ticks); } }

        /// <summary>
        /// Gets the minutes portion of this time.
        /// </summary>
        public int Minute { get { return MinuteFromTicks(Ticks); } }

        /// <summary>
        /// Gets the seconds portion of this time
        /// </summary>
        public int Second { get { return SecondFromTicks(Ticks); } }

        /// <summary>
        /// Gets the milliseconds portion of this time.
        /// </summary>
        public int Millisecond { get { return MillisecondFromTicks(Ticks); } }

        /// <summary>
        /// Compares the two time values.
        /// </summary>
        /// <param name="t1">The first time.</param>
        /// <param name="t2">The second time.</param>
        /// <returns>The result of comparing the first time to the second.</returns>
        public static ECompareResult Compare(Time t1, Time t2)
        {
            if (t1.Ticks < t2.Ticks) return ECompareResult.Smallest1;
            if (t1.Ticks > t2.Ticks) return ECompareResult.Smallest2;
            return ECompareResult.Equal;
        }

        /// <summary>
        /// Compares this TimeOnly to the other one.
        /// </summary>
        /// <param name="value">The value to compare to.</param>
        /// <returns>An ECompareResult.</returns>
        public int CompareTo(Time value)
        {
            // The int returned is the numeric value of the ECompareResult member.
            return (int)Compare(this, value);
        }

        /// <summary>
        /// Compares this time to the other object.
        /// </summary>
        /// <param name="value">The value to compare to.</param>
        /// <returns>An ECompareResult value.</returns>
        public int CompareTo(object value)
        {
            // Any time compares greater than null.
            if (value == null) return 1;
            // Unboxing throws InvalidCastException when value is not a Time.
            return (int)Compare(this, (Time)value);
        }

        /// <summary>
        /// Compares if the two time objects are the same.
        /// </summary>
        /// <param name="t1">The first time object.</param>
        /// <param name="t2">The second time object.</param>
        /// <returns>True if the two TimeOnly objects are the same, false otherwise.</returns>
        public static bool Equals(TimeSpan t1, TimeSpan t2)
        {
            return t1.Ticks == t2.Ticks;
        }

        /// <summary>
        /// Compares if this time object is equal.
        /// </summary>
        /// <param name="value">The value to compare to.</param>
        /// <returns>True if this TimeOnly is equal to the other one, false otherwise.</returns>
        public bool Equals(Time value)
        {
            return (Ticks == value.Ticks);
        }

        /// <summary>
        /// Compares if this time object equals the other one.
        /// </summary>
        /// <param name="value">The time value to compare to.</param>
        /// <returns>True if the other time value equals this time value, false otherwise.</returns>
        public override bool Equals(object value)
        {
            // A null value, or a boxed value of any other type, is never equal.
            if (value is Time) 
            {
                Time tmTime = (Time)value;
                return (Ticks == tmTime.Ticks);
            }
            else return false;
        }

        /// <summary>
        /// Checks if the two time values are the same.
        /// </summary>
        /// <param name="t1">The first time value.</param>
        /// <param name="t2">The second time value.</param>
        /// <returns>true if the two values are equal, false otherwise.</returns>
        public static bool operator ==(Time t1, Time t2)
        {
            return t1.Ticks == t2.Ticks;
        }

        /// <summary>
        /// Checks if the two time values are not equal.
        /// </summary>
        /// <param name="t1">The first time.</param>
        /// <param name="t2">The second time.</param>
        /// <returns>true if the times are not equal, false otherwise.</returns>
        public static bool operator !=(Time t1, Time t2)
        {
            return t1.Ticks != t2.Ticks;
        }

        /// <summary>
        /// Compares if the first time is greater than the second one.
        /// </summary>
        /// <param name="t1">The first time.</param>
        /// <param name="t2">The second time.</param>
        /// <returns>true if the first time is greater, false otherwise.</returns>
        public static bool operator >(Time t1, Time t2)
        {
            return t1.Ticks > t2.Ticks;
        }


        /// <summary>
        /// Compares if the first time is greater than or equals to the second.
        /// </summary>
        /// <param name="t1">The first time.</param>
        /// <param name="t2">The second time.</param>
        /// <returns>true if the first time is greater or equal, false otherwise.</returns>
        public static bool operator >=(Time t1, Time t2)
        {
            return t1.Ticks >= t2.Ticks;
        }

        /// <summary>
        /// Compares if the first time is less than the second one.
        /// </summary>
        /// <param name="t1">The first time.</param>
        /// <param name="t2">The second time.</param>
        /// <returns>true if the first time is less, false otherwise.</returns>
        public static bool operator <(Time t1, Time t2)
        {
            return t1.Ticks < t2.Ticks;
        }


        /// <summary>
        /// Compares if the first time is less than or equals to the second.
        /// </summary>
        /// <param name="t1">The first time.</param>
        /// <param name="t2">The second time.</param>
        /// <returns>true if the first time is less or equal, false otherwise.</returns>
        public static bool operator <=(Time t1, Time t2)
        {
            return t1.Ticks <= t2.Ticks;
        }

        /// <summary>
        /// Subtracts two time values.
        /// </summary>
        /// <param name="t1">The first time value.</param>
        /// <param name="t2">The second time value.</param>
        /// <returns>Returns the time span between the time values.</returns>
        public static TimeSpan operator -(Time t1, Time t2)
        {
            // The result can be negative. For example, 08:00 − 17:00 gives −9 hours.
            return new TimeSpan(t1.Ticks - t2.Ticks);
        }


        /// <summary>
        /// Subtracts a time interval from a time value.
        /// </summary>
        /// <param name="t1">The time value to subtract from.</param>
        /// <param name="t2">The time interval to subtract.</param>
        /// <returns>The time object representing the difference.</returns>
        public static Time operator -(Time t1, TimeSpan t2)
        {
            // A result before midnight wraps back into the previous day.
            long lngTicks = t1.Ticks - t2.Ticks;
            if (lngTicks < 0) lngTicks = (lngTicks % (MaxTicks + 1)) + MaxTicks + 1;
            return new Time(lngTicks);
        }


        /// <summary>
        /// Adds two time values.
        /// </summary>
        /// <param name="t1">The first time value.</param>
        /// <param name="t2">The second time value</param>
        /// <returns>Returns the time span containing the added time intervals.</returns>
        public static TimeSpan operator +(Time t1, Time t2)
        {
            // The sum is a TimeSpan and is not wrapped. For example, 20:00 + 06:00 gives
            // 1.02:00:00.
            return new TimeSpan(t1.Ticks + t2.Ticks);
        }


        /// <summary>
        /// Adds a time value to a time interval.
        /// </summary>
        /// <param name="t1">The base time value.</param>
        /// <param name="t2">The time to add to the time value.</param>
        /// <returns>The time object representing the added values.</returns>
        public static Time operator +(Time t1, TimeSpan t2)
        {
            // The constructor wraps any result past MaxTicks. For example, 23:00 plus 2 hours
            // gives 01:00.
            return new Time(t1.Ticks + t2.Ticks);
        }

        /// <summary>
        /// Gets a hash code appropriate for this time value.
        /// </summary>
        /// <returns>
        /// An integer hash code appropriate for this time value.
        /// </returns>
        public override int GetHashCode()
        {
            // This folds the high 32 bits into the low ones. Equal ticks always give equal hashes,
            // which keeps the hash consistent with Equals.
            return (int)Ticks ^ (int)(Ticks >> 32);
        }

        /// <summary>
        /// Gets the time in the form of a TimeSpan.
        /// </summary>
        public TimeSpan TimeSpan { get { return new TimeSpan(Ticks); } }

        private static string ToString(long lngTicks, CultureInfo objCulture)
        {
            System.Text.StringBuilder objBuilder = new System.Text.StringBuilder();
            objBuilder.Append(IntegerToString(HourFromTicks(lngTicks), "00", objCulture));
            objBuilder.Append(":");
            objBuilder.Append(IntegerToString(MinuteFromTicks(lngTicks), "00", objCulture));
            int sec = SecondFromTicks(lngTicks);
            int ms = MillisecondFromTicks(lngTicks);
            // The seconds field is written whenever milliseconds are present, so the milliseconds
            // always follow a seconds field. The resulting forms are "09:05", "09:05:07" and
            // "09:05:00.250". Ticks finer than a millisecond are never printed. The ":" and "."
            // separators stay the same whatever the culture.
            if (sec > 0 || ms > 0)
            {
                objBuilder.Append(":");
                objBuilder.Append(IntegerToString(sec, "00", objCulture));
                if (ms > 0)
                {
                    objBuilder.Append(".");
                    objBuilder.Append(IntegerToString(ms, "000", objCulture));
                }
            }
            return objBuilder.ToString();
        }

        /// <summary>
        /// Converts this TimeOnly to a string.
        /// </summary>
        /// <remarks>
        /// String format is culture specific.
        /// </remarks>
        /// <returns>A string representation of this TimeOnly.</returns>
        public override string ToString()
        {
            // The output depends on CultureManagerUtility.DefaultCulture at the time of the call.
            return this.ToString(CultureManagerUtility.DefaultCulture);
        }

        /// <summary>
        /// Converts the time contained by this time object to a string based 
        /// on the specified options.
        /// </summary>
        /// <param name="objCulture">
        /// The culture to use for string formatting.
        /// </param>
        /// <returns>
        /// A string containing the formatted time.
        /// </returns>
        public string ToString(CultureInfo objCulture)
        {
            return ToString(Ticks, objCulture);
        }

        /// <summary>
        /// Converts the specified integer to a string of the specified digits
        /// size.
        /// </summary>
        /// <param name="intValue">
        /// The integer to represent as a string.
        /// </param>
        /// <param name="intDigits">
        /// The number of digits to output (i.e. intValue of 1 with intDigits 
        /// 2 will output "01").
        /// </param>
        /// <param name="objCulture">
        /// The culture to use for the string output.
        /// </param>
        /// <returns>
        /// The string that represents the specified integer.
        /// </returns>
        private static string IntegerToString(int intValue, int intDigits, CultureInfo objCulture)
        {
            // Builds a format of intDigits zeros. For example, 3 gives "000", so 7 becomes "007".
            System.Text.StringBuilder objDigitFormat = new System.Text.StringBuilder(intDigits);
            for (int i = 0; i < intDigits; i++)
            {
                objDigitFormat.Append("0");
            }
            return intValue.ToString(objDigitFormat.ToString(), objCulture);
        }

        /// <summary>
        /// Converts the specified integer to a string of the specified digits
        /// size.
        /// </summary>
        /// <param name="intValue">
        /// The integer to represent as a string.
        /// </param>
        /// <param name="strFormat">
        /// The format to use for the string output.
        /// </param>
        /// <param name="objCulture">
        /// The culture to use for the string output.
        /// </param>
        /// <returns>
        /// The string that represents the specified integer.
        /// </returns>
        private static string IntegerToString(int intValue, string strFormat, CultureInfo objCulture)
        {
            return intValue.ToString(strFormat, objCulture);
        }

        #region IXmlSerializable Members
        XmlSchema IXmlSerializable.GetSchema()
        {
            // No schema is supplied here. The xs:time mapping is declared by the XmlRoot and
            // SoapType attributes on this struct.
            return null;
        }

        void IXmlSerializable.WriteXml(XmlWriter objWriter)
        {
            // Hours, minutes and seconds are always written, with the invariant culture.
            // Milliseconds appear only when they are nonzero.
            CultureInfo objInvariant = CultureInfo.InvariantCulture;
            string strTime = IntegerToString(Hour, "00", objInvariant) + ":" + IntegerToString(Minute, "00", objInvariant) + ":" + IntegerToString(Second, "00", objInvariant);
            if (Millisecond > 0) strTime += "." + IntegerToString(Millisecond, "000", objInvariant);
            objWriter.WriteString(strTime);
        }

        void IXmlSerializable.ReadXml(XmlReader objReader)
        {
            long lngTicks = 0;
            // IsEmptyElement has to be read before ReadStartElement moves the reader past the
            // start tag. An empty element such as <t/> has no end tag, so calling ReadEndElement
            // for it would throw.
            bool isEmpty = objReader.IsEmptyElement;
            objReader.ReadStartElement();
            if (!isEmpty)
            {
                // This runs only for non-empty elements, because only they have text and an end
                // tag to consume.
                string strTime = objReader.ReadString();
                if (!string.IsNullOrWhiteSpace(strTime))
                {
                    // A failed parse is not reported. TryParse sets the ticks to 0 before it
                    // tries, so bad text reads back as midnight.
                    TryParse(strTime, CultureInfo.InvariantCulture, out lngTicks);
                }
                objReader.ReadEndElement();
            }
            // The parsed ticks are assigned directly, not through the constructor, so the
            // constructor's wrapping step is not applied here. Empty, whitespace-only or
            // unparseable text leaves 0, which is midnight, and no exception is raised.
            Ticks = lngTicks;
        }
        #endregion


        /// <summary>
        /// Parses the specified string and converts it to a time value object.
        /// </summary>
        /// <param name="strTime">The string to convert.</param>
        /// <param name="objCulture">The culture to use for parsing the string.</param>
        /// <returns>The TimeOnly parsed form the string.</returns>
        /// <exception cref="System.ArgumentException">The TimeOnly string does not represent a valid time.</exception>
        public static Time Parse(string strTime, CultureInfo objCulture)
        {
            Time tmOutTime;
            if (TryParse(strTime, objCulture, out tmOutTime))
            {
                return tmOutTime;
            }
            else
            {
                // The message does not repeat the rejected text.
                throw new ArgumentException("Invalid time!");
            }
        }

        /// <summary>
        /// Parses the specified string and converts it to a Time object as
        /// ticks.
        /// </summary>
        /// <param name="strTime">The string to convert.</param>
        /// <param name="objCulture">The culture to use for parsing the string.</param>
        /// <param name="lngOutTicks">Receives the ticks representing the time.</param>
        /// <returns>True if the TimeOnly string is valid, false otherwise.</returns>
        public static bool TryParse(string strTime, CultureInfo objCulture, out long lngOutTicks)
        {
            // The out value is 0 on every failed path.
            lngOutTicks = 0;
            TimeSpan dtTime;
            if (TimeUtility.TryParseTimeSpan(strTime, objCulture, DefaultFormatOptions, out dtTime))
            {
                lngOutTicks = dtTime.Ticks;
                return true;
            }
            else return false;
        }


        /// <summary>
        /// Converts the specified string to a time value object.
        /// </summary>
        /// <param name="strTime">The string to convert.</param>
        /// <param name="objCulture">The culture to use for parsing the string.</param>
        /// <param name="tmOutTime">Receives the time object.</param>
        /// <returns>True if the time string is valid, false otherwise.</returns>
        public static bool TryParse(string strTime, CultureInfo objCulture, out Time tmOutTime)
        {
            // On failure the caller receives Zero, which is midnight.
            tmOutTime = Zero;
            long l;
            if (TryParse(strTime, objCulture, out l))
            {
                // This goes through the constructor, so parsed values past a day are wrapped,
                // unlike in ReadXml.
                tmOutTime = new Time(l);
                return true;
            }
            else return false;
        }
    }
}
