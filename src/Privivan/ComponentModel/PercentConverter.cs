/*
 * Converts between percentage text and float values for a property whose type is passed in and may
 * be nullable. Parsing goes through PercentUtility with the culture's number format, then through
 * ValidationUtility.AdjustValueToRange against the context. Blank or unparsable text falls back to
 * null for nullable types, or to the type's zero, itself range-adjusted. Formatting uses fixed
 * decimals only for non-nullable types, and four suggested values are offered while free input
 * stays allowed.
 */
using System;
using System.ComponentModel;
using Privivan.Collections;
using Privivan.Reflection;
using Privivan.Resource;
using Privivan.Drawing;

namespace Privivan.ComponentModel
{
    public class PercentConverter : TypeConverter
    {
        public PercentConverter(Type objPropertyType)
        {
            this.PropertyType = objPropertyType;
        }

        /// <summary>
        /// Only used to tell nullable from non-nullable property types.
        /// </summary>
        protected Type PropertyType
        {
            get;
            private set;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType;
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value)
        {
            // A missing culture means the current culture, here and in ConvertTo.
            if (objCulture == null)
            {
                objCulture = System.Globalization.CultureInfo.CurrentCulture;
            }

            // Non-string values are treated like blank text and reach the fallback below.
            string strValue = value as string;
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                float objResult = 0f;
                if (PercentUtility.TryParse(strValue, objCulture.NumberFormat, out objResult))
                {
                    ValidationUtility.AdjustValueToRange<float>(objContext, ref objResult);
                    return objResult;
                }
            }

            // Example: for float? the text "abc" gives null; for float it gives the zero from
            // NullableUtility.GetZero after range adjustment.
            if (NullableUtility.IsNullable(PropertyType))
            {
                return null;
            }
            else
            {
                object objValue = NullableUtility.GetZero(PropertyType);

                ValidationUtility.AdjustValueToRange(objContext, ref objValue);
                return objValue;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string).Equals(destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value, Type objDestinationType)
        {
            if (objCulture == null)
            {
                objCulture = System.Globalization.CultureInfo.CurrentCulture;
            }

            if (objDestinationType != null && typeof(string) == objDestinationType)
            {
                if (value != null)
                {
                    // Only boxed floats are formatted. A non-null float? boxes as float, and any
                    // other value, including null, gives null.
                    if (value is float)
                    {
                        float objValue = (float)value;

                        // Nullable types are formatted without fixed decimals, and non-nullable
                        // ones with them.
                        if (NullableUtility.IsNullable(PropertyType))
                        {
                            return PercentUtility.ToString(objValue, objCulture, PercentFormatOptions.None);
                        }
                        return PercentUtility.ToString(objValue, objCulture, PercentFormatOptions.FixedDecimals);
                    }
                }
                return null;
            }

            return base.ConvertTo(objContext, objCulture, value, objDestinationType);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Not exclusive, so values other than the four suggestions can be typed.
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            float[] objValues = new float[] { 0.25F, 0.50F, 0.75F, 1F };
            return new StandardValuesCollection(objValues);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            throw new NotSupportedException();
        }
    }
}
