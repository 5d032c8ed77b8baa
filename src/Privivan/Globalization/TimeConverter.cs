/*
 * Converts between Time values and culture-formatted strings, and describes a Time as a
 * constructor call taking its tick count for designer serialization. The property type given at
 * construction decides what an empty or unparsable string becomes: null for a nullable type,
 * otherwise Time.Zero. Standard values are suggestions rather than a fixed list: the times of one
 * day at 30-minute steps, built on the first request and cached per instance.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

using Privivan.Reflection;

namespace Privivan.Globalization
{
    /// <summary>
    /// Converts the Time type to strings and formats and back again.
    /// </summary>
    [System.Serializable, Obfuscation (Feature="renaming", Exclude=true)]
    public class TimeConverter : TypeConverter
    {
        /// <summary>
        /// The parameterless form targets the non-nullable Time type, so failed conversions give
        /// Time.Zero.
        /// </summary>
        public TimeConverter() : this(typeof(Time))
        {
        }

        public TimeConverter(System.Type objPropertyType)
        {
            this.PropertyType = objPropertyType;
        }

        protected System.Type PropertyType { get; private set; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            return typeof (string).Equals(sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            if (value != null && (value is string)) {
                string strValue = (string) value;
                // Strings that NullableUtility counts as null skip parsing and go to the fallback
                // below, as do strings that fail to parse.
                if (!NullableUtility.IsNullString(strValue)) {
                    Time tmValue = Time.Zero;
                    if (Time.TryParse(strValue, objCulture, out tmValue)) {
                        return tmValue;
                    }
                }
            }

            if (NullableUtility.IsNullable(this.PropertyType)) {
                return null;
            } else {
                return Time.Zero;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            return typeof (string) == destinationType ||
                   typeof (InstanceDescriptor) == destinationType;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo objCulture, object value, System.Type destinationType)
        {
            if (value != null) {
                if (typeof (string) == destinationType) {
                    // A nullable Time boxes as a plain Time, so a Time value matches here and is
                    // formatted with the given culture.
                    if (value is Time?) {
                        Time? tmValue = (Time?) value;
                        return (tmValue != null) ? ((Time) tmValue).ToString(objCulture) : null;
                    }
                    if (value is Time) {
                        return ((Time) value).ToString(objCulture);
                    }
                } else if (typeof (InstanceDescriptor) == destinationType) {
                    if (value is Time) {
                        Time tmValue = (Time) value;
                        // Looks up Time's constructor taking a long and feeds it the value's
                        // ticks, so the designer recreates the exact value; if no such constructor
                        // is found, the base conversion is used.
                        ConstructorInfo objGetParser = typeof(Time).GetConstructor(new[] { typeof(long) });
                        if (objGetParser != null) {
                            return new InstanceDescriptor(objGetParser, new object[] { tmValue.Ticks });
                        }
                    }
                } else {
                    // For destinations other than string and InstanceDescriptor, a string value is
                    // returned unchanged.
                    if (value is string) {
                        return value;
                    }
                }
            }

            return base.ConvertTo(context, objCulture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext objContext)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext objContext)
        {
            // False lets the user type times not in the list.
            return false;
        }

        TypeConverter.StandardValuesCollection m_objStandardValues = null;
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext objContext)
        {
            if (m_objStandardValues == null) {
                // Steps of 30 minutes give 48 entries, from 00:00 to 23:30.
                System.Collections.ICollection objValues = GetStandardValues(30);
                m_objStandardValues = new TypeConverter.StandardValuesCollection(objValues);
            }

            return m_objStandardValues;
        }

        /// <summary>
        /// Counts up from midnight in steps of intMinuteTimeScale, producing 1440 divided by the
        /// step with any remainder truncated, e.g. 50 gives 28 entries with the last at 22:30; a
        /// step of zero throws DivideByZeroException.
        /// </summary>
        public static System.Collections.ICollection GetStandardValues(int intMinuteTimeScale)
        {
            System.DateTime dtTime = new System.DateTime(2000, 1, 1, 0, 00, 0);
            int intCountOfValues = 1440 / intMinuteTimeScale;
            Time[] arrBounds = new Time[intCountOfValues];

            for (int intCount = 0; intCount < intCountOfValues; intCount++) {
                Privivan.Globalization.Time tmBounds = new Privivan.Globalization.Time(dtTime);
                arrBounds[intCount] = tmBounds;
                dtTime = dtTime.AddMinutes(intMinuteTimeScale);
            }

            return arrBounds;
        }
    }
}
