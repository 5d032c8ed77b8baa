/*
 * Extends the framework enum converter so that enum members carrying an EnumDisplayNameAttribute
 * are shown and parsed by that display name. ParseSpecial is the shared lookup: it tries display
 * names first and falls back to the member name or number through Enum.Parse. ConvertFrom also
 * accepts comma-separated lists and combines the parsed parts into one flags value.
 * GetStandardValues builds a sorted, cached list of display strings that leaves out members marked
 * not browsable.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Privivan.Reflection;
using Privivan.Resource;
using Privivan.Collections;
using Privivan.Text;

namespace Privivan.ComponentModel
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class EnumConverter : System.ComponentModel.EnumConverter
    {
        private Type m_objEnumType;
        /// <summary>
        /// Built once, on the first GetStandardValues call, and never rebuilt.
        /// </summary>
        private StandardValuesCollection m_objStandardValues;

        public EnumConverter(Type objEnumType)
            : base(objEnumType)
        {
            m_objEnumType = objEnumType;
        }

        /// <summary>
        /// Input is trimmed first. Display names are compared ordinally ignoring case, whatever
        /// ignoreCase says, and only the first EnumDisplayNameAttribute of a field counts.
        /// Enum.Parse then handles plain member names and numbers, and throws ArgumentException
        /// when nothing matches.
        /// </summary>
        private static object ParseSpecial(Type objEnumType, string value, bool ignoreCase)
        {
            value = StringUtility.Trim(value);
            FieldInfo[] fields = EnumUtility.GetFields(objEnumType);
            foreach (FieldInfo field in fields)
            {
                EnumDisplayNameAttribute[] objEnumDisplayNames = (EnumDisplayNameAttribute[])field.GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);
                if (objEnumDisplayNames != null && objEnumDisplayNames.Length > 0)
                {
                    if (string.Compare(objEnumDisplayNames[0].DisplayName, value, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return field.GetValue(objEnumType);
                    }
                }
            }
            return Enum.Parse(objEnumType, value, ignoreCase);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value != null && value is string)
            {
                try
                {
                    string strValue = (string)value;
                    // Example: with Read = 1 and Write = 2, "Read, Write" splits into "Read" and "
                    // Write", ParseSpecial trims each part, and the OR gives 3, which
                    // Enum.ToObject turns into the combined value.
                    if (strValue.IndexOf(',') != -1)
                    {
                        long intFlags = 0;
                        string[] strValues = strValue.Split(',');
                        foreach (string strCurrentValue in strValues)
                        {
                            intFlags |= Convert.ToInt64(((Enum)ParseSpecial(m_objEnumType, strCurrentValue, true)), culture);
                        }
                        return Enum.ToObject(m_objEnumType, intFlags);
                    }
                    else
                    {
                        return ParseSpecial(m_objEnumType, strValue, true);
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including an unknown name in one part of a list, surfaces as a
                    // FormatException wrapping the original error.
                    throw new FormatException("Unable to convert to enum frm string!", e);
                }
            }
            else
            {
                // Non-string values, and null, are left to the framework converter.
                return base.ConvertFrom(context, culture, value);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            // Non-null values become their display name; null values and other destination types
            // go to the framework converter.
            if ((destinationType == typeof(string)) && (value != null))
            {
                return EnumDisplayNameAttribute.GetDisplayName(m_objEnumType, value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (m_objStandardValues == null)
            {
                // Uses the reflection type that TypeDescriptor reports, falling back to the enum
                // type itself when none is returned.
                Type objReflectionType = TypeDescriptor.GetReflectionType(m_objEnumType);
                if (objReflectionType == null)
                {
                    objReflectionType = m_objEnumType;
                }

                FieldInfo[] objFields = EnumUtility.GetFields(objReflectionType);
                ArrayList objValues = null;

                if (objFields != null && objFields.Length > 0)
                {
                    objValues = new ArrayList(objFields.Length);
                }

                if (objValues != null)
                {
                    for (int intIndex = 0; intIndex < objFields.Length; intIndex++)
                    {
                        FieldInfo field = objFields[intIndex];

                        BrowsableAttribute objBrowsable = ListUtility.GetFirst<BrowsableAttribute>((BrowsableAttribute[])field.GetCustomAttributes(typeof(BrowsableAttribute), false));
                        // Members whose first BrowsableAttribute is false are left out of the
                        // list.
                        if (objBrowsable != null && !objBrowsable.Browsable)
                        {
                            continue;
                        }

                        // Entries are display names where present and member names otherwise, so
                        // the list holds strings rather than enum values.
                        string strValue = field.Name;
                        EnumDisplayNameAttribute[] objEnumDisplayNames = (EnumDisplayNameAttribute[])field.GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);
                        if (objEnumDisplayNames != null && objEnumDisplayNames.Length > 0)
                        {
                            strValue = objEnumDisplayNames[0].DisplayName;
                        }

                        try
                        {
                            object objValue = null;
                            if (field.Name != null)
                            {
                                // Each entry is kept only if ParseSpecial can map it back; entries
                                // that fail with ArgumentException are dropped silently.
                                objValue = ParseSpecial(m_objEnumType, strValue, true);
                            }

                            if (objValue != null)
                            {
                                objValues.Add(strValue);
                            }
                        }
                        catch (ArgumentException) { }
                    }
                    // Sorted with the Comparer of the framework converter when one is set.
                    IComparer objComparer = Comparer;
                    if (objComparer != null)
                    {
                        objValues.Sort(objComparer);
                    }
                }
                // With no fields, the collection is built from null.
                object[] enumValues = (objValues != null) ? objValues.ToArray() : null;
                m_objStandardValues = new StandardValuesCollection(enumValues);
            }
            return m_objStandardValues;
        }
    }
}
