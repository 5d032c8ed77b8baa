/*
 * Lets a property be edited by picking from a list of objects that a subclass supplies, showing
 * each object as text and mapping typed text back to an object. Subclasses fill the list through
 * FillStandardValues and report through GetStandardValuesChanged when the cached list must be
 * rebuilt. GetStandardValues and string parsing both read that same cache. Display text comes from
 * the property named by GetDisplayPropertyName, or from ToString when no name is given. A parsed
 * match yields either the property named by GetValuePropertyName or the object itself.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Privivan.Resource;
using System.Collections;
using System.Text;
using System.Reflection;
using Privivan.Collections;
using Privivan.Text;
using Privivan.Ui;

namespace Privivan.ComponentModel
{
    /// <summary>
    /// Constructed with the type of the bound property, which decides which source and destination
    /// types pass through unconverted.
    /// </summary>
    public abstract class DataBindingConverter : TypeConverter
    {
        /// <summary>
        /// Text used for a null value in both directions: ConvertTo returns it for null, and Parse
        /// maps it back to null.
        /// </summary>
        private readonly static string NONE_STRING = "";

        private Type m_objPropertyType;
        /// <summary>
        /// Cached list built by GetStandardValuesInternal; it is null until first use and is
        /// replaced whenever the subclass reports a change.
        /// </summary>
        private StandardValuesCollection m_objStandardValues = null;

        #region Protected Methods

        /// <summary>
        /// Subclasses add the selectable objects to the given list, which is empty on each call
        /// because a fresh list is created for every rebuild.
        /// </summary>
        protected abstract void FillStandardValues(ITypeDescriptorContext objContext, IList objStandardValues);
        /// <summary>
        /// Returning true forces a rebuild on the next lookup, even when a list is already cached.
        /// </summary>
        protected abstract bool GetStandardValuesChanged(ITypeDescriptorContext objContext);

        #endregion

        #region Constructors & Destructors
        protected DataBindingConverter(Type objPropertyType)
        {
            m_objPropertyType = objPropertyType;
        }
        #endregion

        #region Properties

        protected virtual Type PropertyType
        {
            get { return m_objPropertyType; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Null or empty means there is no display property, so items are shown through ToString.
        /// </summary>
        protected virtual string GetDisplayPropertyName(ITypeDescriptorContext objContext)
        {
            return null;
        }

        /// <summary>
        /// Null or empty means a matched item is returned itself rather than one of its property
        /// values.
        /// </summary>
        protected virtual string GetValuePropertyName(ITypeDescriptorContext objContext)
        {
            return null;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext objContext, Type sourceType)
        {
            if (typeof(string).Equals(sourceType) || PropertyType.Equals(sourceType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            // A string goes through Parse, and a value already of PropertyType passes through
            // unchanged. Null and every other type yield null rather than an exception.
            if (value != null)
            {
                if (value is string)
                {
                    return Parse(objContext, objCulture, (string)value);
                }
                else if (PropertyType.IsInstanceOfType(value))
                {
                    return value;
                }
            }
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext objContext, Type destinationType)
        {
            if (typeof(string).Equals(destinationType) || PropertyType.Equals(destinationType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type destinationType)
        {
            if (typeof(string).Equals(destinationType))
            {
                if (value == null)
                {
                    return NONE_STRING;
                }
                else if (value is UIMultiEditManager)
                {
                    // A multi-edit manager is shown like null, so the result is the empty string.
                    return ConvertTo(objContext, objCulture, null, destinationType);
                }
                else
                {
                    return GetDisplayString(objContext, objCulture, value);
                }
            }
            else if (PropertyType.Equals(destinationType))
            {
                // Returned as is, with no check that the value is actually of PropertyType.
                return value;
            }
            else
            {
                throw new ArgumentException("Unsupported destination type!");
            }
        }
        #endregion

        #region Private & Protected Methods
        /// <summary>
        /// Looks the name up in the collection; the indexer yields null when no property has that
        /// name.
        /// </summary>
        protected PropertyDescriptor GetProperty(ITypeDescriptorContext objContext, PropertyDescriptorCollection objProperties, string strPropertyName)
        {
            return objProperties[strPropertyName];
        }

        protected virtual PropertyDescriptor GetDisplayProperty(ITypeDescriptorContext objContext, PropertyDescriptorCollection objProperties)
        {
            string strDisplayPropertyName = GetDisplayPropertyName(objContext);
            if (!string.IsNullOrEmpty(strDisplayPropertyName))
            {
                return GetProperty(objContext, objProperties, strDisplayPropertyName);
            }
            return null;
        }

        protected virtual PropertyDescriptor GetValueProperty(ITypeDescriptorContext objContext, PropertyDescriptorCollection objProperties)
        {
            string strValueProperty = GetValuePropertyName(objContext);
            if (!string.IsNullOrEmpty(strValueProperty))
            {
                return GetProperty(objContext, objProperties, strValueProperty);
            }
            return null;
        }

        private object Parse(ITypeDescriptorContext objContext, CultureInfo objCulture, string strValue)
        {
            // The empty string parses to null without touching the list.
            if (string.Equals(strValue, NONE_STRING) == false)
            {
                StandardValuesCollection standardValues = GetStandardValuesInternal(objContext);
                // Properties come from PropertyType, not from each item, so the display and value
                // properties are looked up on the bound type.
                PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties(PropertyType);

                PropertyDescriptor displayProperty = GetDisplayProperty(objContext, objProperties);
                PropertyDescriptor valueProperty = GetValueProperty(objContext, objProperties);

                // The first item whose display text equals the input, ignoring case under the
                // current culture, wins, and null items are skipped. For example, input "north"
                // matches an item displayed as "North".
                foreach (object objComponent in standardValues)
                {
                    if (objComponent != null)
                    {
                        string strDisplayString = GetDisplayString(objContext, objCulture, displayProperty, objComponent);
                        if (string.Compare(strValue, strDisplayString, true) == 0)
                        {
                            if (valueProperty != null)
                            {
                                return valueProperty.GetValue(objComponent);
                            }
                            else
                            {
                                return objComponent;
                            }
                        }
                    }
                }

                // No item matched, so an ArgumentException carries the localized message together
                // with the input text.
                throw new ArgumentException(string.Format(UIResourceManager.GetString<DataBindingConverter>("Item_Not_Found"), strValue), "strValue");
            }
            return null;
        }

        private string GetDisplayString(ITypeDescriptorContext objContext, CultureInfo objCulture, object objComponent)
        {
            // Here properties come from the instance itself, unlike in Parse.
            PropertyDescriptorCollection objProperties = TypeDescriptor.GetProperties(objComponent);
            PropertyDescriptor objDisplayProperty = GetDisplayProperty(objContext, objProperties);
            return GetDisplayString(objContext, objCulture, objDisplayProperty, objComponent);
        }

        private string GetDisplayString(ITypeDescriptorContext objContext, CultureInfo objCulture, PropertyDescriptor objDisplayProperty, object objComponent)
        {
            // With a display property, the value is read and turned to text by that property
            // type's converter; otherwise the item's ToString is used.
            if (objDisplayProperty != null)
            {
                TypeConverter objDisplayConverter = TypeDescriptor.GetConverter(objDisplayProperty.PropertyType);
                return TypeConverterUtility.ConvertToString(objComponent, objDisplayProperty, objDisplayConverter);
            }
            else
            {
                return objComponent.ToString();
            }
        }
        #endregion

        #region StandardValues
        private StandardValuesCollection GetStandardValuesInternal(ITypeDescriptorContext objContext)
        {
            // The list is built on first use and rebuilt whenever GetStandardValuesChanged returns
            // true; otherwise the cached collection is returned.
            if (m_objStandardValues == null || GetStandardValuesChanged(objContext))
            {
                ObjectList objStandardValues = new ObjectList();
                FillStandardValues(objContext, objStandardValues);
                m_objStandardValues = new StandardValuesCollection(objStandardValues);
            }
            return m_objStandardValues;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext objContext)
        {
            return GetStandardValuesInternal(objContext);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext objContext)
        {
            return true;
        }

        /// <summary>
        /// True means only the listed items are valid, which matches Parse rejecting any text not
        /// found in the list.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext objContext)
        {
            return true;
        }
        #endregion
    }
}
