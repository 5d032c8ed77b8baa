/*
 * Converts between strings and values of the enum type given at construction, using culture-aware
 * resource text. ConvertFrom resolves a culture from the context and parses the text, falling back
 * to the enum's default value, then lets derived classes accept, reject or replace the result
 * through TryGetEnumValue. ConvertTo produces localized text, or an InstanceDescriptor that
 * rebuilds the value through Enum.ToObject from its underlying number. Standard values come from
 * PopulateStandardValues, are sorted by their resource text and are cached for later calls on the
 * same instance.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

using Privivan.Collections;
using Privivan.Reflection;
using Privivan.Resource;

namespace Privivan.Globalization
{
    /// <summary>
    /// Converts strings to and from enum values.
    /// 
    /// In the classes that inherit from this, you will probably want to override PopulateStandardValues.
    /// </summary>
    [Obfuscation (Feature="renaming", Exclude=true)]
    public class EnumResourceConverter : TypeConverter
    {
        public EnumResourceConverter(System.Type objEnumType)
        {
            this.EnumType = objEnumType;
        }

        public System.Type EnumType { get; private set; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            return typeof (string) == sourceType;
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            if (value != null) {
                string strValue = value as string;
                if (strValue != null) {
                    // The culture comes from GetRequiredUIServiceProvider together with the passed
                    // culture, whereas ConvertTo uses the Try form and keeps the passed culture
                    // when no provider is found.
                    CultureInfo objRequiredCulture = CultureManagerUtility.GetRequiredCulture(TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext), objCulture);

                    object objEnumValue;
                    // If parsing fails, the enum's default value is used instead, so a
                    // FormatException is thrown only when neither the parser nor the default
                    // yields a value.
                    if (EnumValueResourceUtility.GetParser(this.EnumType).TryParse(objRequiredCulture, strValue, out objEnumValue) ||
                        EnumUtility.TryGetDefaultValue(this.EnumType, out objEnumValue)) {
                        object objOutResultValue;
                        // Derived classes can reject or replace a value through TryGetEnumValue; the value
                        // returned is the out result.
                        if (TryGetEnumValue(objEnumValue, out objOutResultValue)) {
                            return objOutResultValue;
                        }
                    } else {
                        throw new System.FormatException("Unable to convert to enum from string!");
                    }
                }
            }

            // Reached for null or non-string input and also when TryGetEnumValue rejects the
            // value, so a rejected value becomes the enum's default rather than an error.
            return EnumUtility.GetDefaultValue(this.EnumType);
        }

        /// <summary>
        /// Hook for derived classes; the base accepts every value unchanged, and returning false
        /// makes ConvertFrom return the default value instead.
        /// </summary>
        protected virtual bool TryGetEnumValue(object objEnumValue, out object objOutResultEnumValue)
        {
            objOutResultEnumValue = objEnumValue;
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type objDestinationType)
        {
            return typeof (string) == objDestinationType ||
                   typeof (InstanceDescriptor) == objDestinationType;
        }

        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture,
                                         object value, System.Type objDestinationType)
        {
            if (objDestinationType == typeof (string)) {
                if (value != null) {
                    System.IServiceProvider objProvider;
                    // Without a context or a UI service provider, the culture passed by the caller
                    // is used as it is.
                    if (objContext != null && TypeDescriptorContextUtility.TryGetUIServiceProvider(objContext, out objProvider)) {
                        objCulture = CultureManagerUtility.GetRequiredCulture(objProvider, objCulture);
                    }

                    return EnumValueResourceManagerUtility.GetString(value, objCulture, EStringResourceOptions.Default);
                }
            } else if (objDestinationType == typeof (InstanceDescriptor)) {
                // The value is reduced to its underlying integral type and the matching
                // Enum.ToObject overload is looked up, e.g. for an int-based enum
                // Enum.ToObject(Type, Int32), so the descriptor recreates the value from its
                // number.
                System.Type objEnumTypeUnderlyingType = System.Enum.GetUnderlyingType(this.EnumType);
                object objValueUnderlyingTypeValue = EnumUtility.ConvertToBase(value);

                var objGetParser = typeof (System.Enum).GetMethod("ToObject", new System.Type[] { typeof(System.Type), objEnumTypeUnderlyingType });
                if (objGetParser != null) {
                    return new InstanceDescriptor(objGetParser, new object[] { this.EnumType, objValueUnderlyingTypeValue });
                }
            }

            // Reached for a null value with a string destination, for any other destination, or
            // when no matching ToObject overload is found.
            return base.ConvertTo(objContext, objCulture, value, objDestinationType);
        }

        #region Standard Values
        /// <summary>
        /// True makes the list exclusive: only the standard values are offered, not free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Filled on the first GetStandardValues call; the context and culture of that first call
        /// fix the list and its sort order for the life of this converter instance.
        /// </summary>
        TypeConverter.StandardValuesCollection m_objStandardValues = null;
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext objContext)
        {
            if (m_objStandardValues == null) {
                ObjectList lstStandardValues = new ObjectList();
                PopulateStandardValues(objContext, lstStandardValues);

                CultureInfo objRequiredCulture = CultureManagerUtility.GetRequiredCulture(TypeDescriptorContextUtility.GetRequiredUIServiceProvider(objContext));
                // Sorting uses the localized resource text in the context's culture, so the order
                // follows the displayed names rather than the numeric values.
                lstStandardValues.Sort(new EnumValueResourceComparer(objRequiredCulture, ListSortDirection.Ascending, EStringResourceOptions.Default));

                m_objStandardValues = new TypeConverter.StandardValuesCollection(lstStandardValues);
            }

            return m_objStandardValues;
        }

        /// <summary>
        /// The default list holds the enum's browsable values; overrides may add or drop entries,
        /// and GetStandardValues sorts whatever is added.
        /// </summary>
        protected virtual void PopulateStandardValues(ITypeDescriptorContext objContext, ObjectList objValues)
        {
            foreach (var item in EnumUtility.GetBrowsableValues(this.EnumType)) {
                objValues.Add(item);
            }
        }
        #endregion
    }
}
