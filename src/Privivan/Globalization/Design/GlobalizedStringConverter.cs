/*
 * Lets a property grid edit a GlobalizedString property as a plain string in the current culture
 * of a culture manager obtained from the descriptor context. ConvertFrom reads the property's
 * current value from the context instance, clones it (or creates a fresh one through
 * CreateStringInstance) and writes the text into the copy, so the stored object is replaced rather
 * than changed. When the instance is a UIMultiEditManager, ConvertFrom calls itself once per
 * edited component and collects the results in a MultiEditArray. ConvertTo renders the text
 * through GetStringValue; both protected methods are hooks for subclasses.
 */
using System;
using System.ComponentModel;
using Privivan.Reflection;
using Privivan.Ui;

namespace Privivan.Globalization.Design
{
    [Serializable]
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    public class GlobalizedStringConverter : TypeConverter
    {
        public GlobalizedStringConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Conversion from string is offered only when there is an instance, because
            // ConvertFrom reads the existing value from that instance's property.
            if (context == null || context.Instance == null)
                return false;
            return typeof(string).Equals(sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string).Equals(destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value)
        {
            ICultureManager objCultureManager;
            // Without a culture manager there is no culture to write the text into, so the
            // conversion yields null.
            if (!CultureManagerUtility.TryGetCultureManager( objContext, out objCultureManager))
                return null;

            object instance = objContext.Instance;

            UIMultiEditManager objManager = (instance as UIMultiEditManager);
            if (objManager != null)
            {
                UIMultiEditManager.UIMultiEditManagerPropertyDescriptor objDescriptor = 
                    (UIMultiEditManager.UIMultiEditManagerPropertyDescriptor)objContext.PropertyDescriptor;
                // One slot per edited component, typed by the descriptor's internal property type.
                UIMultiEditManager.MultiEditArray objArray = new UIMultiEditManager.MultiEditArray(objDescriptor.InternalPropertyType, objManager.Components.Count);

                for (int n = 0; n < objManager.Components.Count; ++n)
                {
                    object objComponent = objManager.Components[n];
                    // Components and Properties are paired by index, so both lists must hold the
                    // same order and count.
                    PropertyDescriptor objComponentDescriptor = objDescriptor.Properties[n];

                    GlobalizedString objOldValue = (GlobalizedString)objComponentDescriptor.GetValue(objComponent);
                    DynamicTypeDescriptorContext objMultiContext =
                        new DynamicTypeDescriptorContext(objComponent, objComponentDescriptor, objContext.Container);

                    // The per-component context carries the single component, so the recursive
                    // call takes the single-value path below; with three components the array ends
                    // up with three new strings.
                    GlobalizedString objNewValue =
                        (GlobalizedString)ConvertFrom(objMultiContext, objCulture, value);

                    objArray[n] = objNewValue;
                }
                return objArray;
            }

            GlobalizedString objString = (GlobalizedString)objContext.PropertyDescriptor.GetValue(instance);
            GlobalizedString objCopy = null;

            // Cloning keeps the current value untouched, so the old object can still be restored.
            if ( objString != null )
                objCopy = objString.Clone();
            else
                objCopy = CreateStringInstance();

            // The value is cast to string; any other type throws InvalidCastException.
            objCopy.SetValue(objCultureManager, (string)value);

            return objCopy;
        }

        protected virtual GlobalizedString CreateStringInstance()
        {
            return new GlobalizedString();
        }

        public override object ConvertTo(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object value, Type destinationType)
        {
            ICultureManager objCultureManager;
            if (!CultureManagerUtility.TryGetCultureManager( (object)objContext, out objCultureManager))
                return System.String.Empty;

            GlobalizedString objString = (value as GlobalizedString);
            // A single value is shown as its text in the culture manager's culture.
            if (objString != null)
                return GetStringValue(objString, objCultureManager);

            if (objContext != null)
            {
                UIMultiEditManager objManager = (objContext.Instance as UIMultiEditManager);
                if (objManager != null)
                {
                    UIMultiEditManager.UIMultiEditManagerPropertyDescriptor objDescriptor = (objContext.PropertyDescriptor
                            as UIMultiEditManager.UIMultiEditManagerPropertyDescriptor);

                    // For multi-edit, the descriptor builds the displayed text from all edited
                    // components.
                    return objDescriptor.GetStringValue(objManager, objCulture);
                }
            }

            // Any other value, including null, is shown as an empty string.
            return System.String.Empty;
        }

        protected virtual string GetStringValue(GlobalizedString objString, ICultureManager objCultureManager)
        {
            return objString.GetValue(objCultureManager);
        }
    }
}
