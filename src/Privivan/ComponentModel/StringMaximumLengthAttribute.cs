/*
 * Validation attribute that rejects strings longer than Maximum. Plain strings are checked
 * directly. A GlobalizedString is checked through recursive calls on its value for the culture
 * manager found through the context, its neutral-culture value and the text of each stored value.
 * Null passes, and any other type raises ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Privivan.Globalization;

namespace Privivan.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class StringMaximumLengthAttribute : ValidationAttribute
    {
        /// <summary>
        /// Built by the parameterless constructor, so its Maximum is 0; IsDefaultAttribute compares
        /// against this instance by reference.
        /// </summary>
        public static readonly StringMaximumLengthAttribute Default = new StringMaximumLengthAttribute();

        private const string DEFAULT_ERROR_MESSAGE = "The value of the property '{0}' can not be longer than {1} characters!";

        public StringMaximumLengthAttribute()
            : base(DEFAULT_ERROR_MESSAGE)
        {

        }

        public StringMaximumLengthAttribute(Int32 intMaximum)
            : this(intMaximum, DEFAULT_ERROR_MESSAGE)
        {
        }

        /// <summary>
        /// A maximum of -1 means unlimited and becomes Int32.MaxValue. Values below -1 are
        /// rejected, and 0 allows only empty strings.
        /// </summary>
        protected StringMaximumLengthAttribute(Int32 intMaximum, String strErrorMessage)
            : base(strErrorMessage)
        {
            if (intMaximum == -1)
            {
                intMaximum = Int32.MaxValue;
            }
            else if (intMaximum < -1)
            {
                throw new ArgumentException("Invalid max length: '" + intMaximum.ToString() + "'!", "intMaximum");
            }
            Maximum = intMaximum;
        }

        public override bool IsDefaultAttribute()
        {
            return (this == Default);
        }

        public Int32 Maximum
        {
            get;
            private set;
        }

        protected override void ValidateCore(ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue)
        {
            if (objValue != null)
            {
                if (objValue is string)
                {
                    string strValue = (string)objValue;
                    if (strValue == null || strValue.Length > Maximum)
                    {
                        throw new ValidationException(FormatErrorMessage(objContext, objCulture));
                    }
                }
                else if (objValue is GlobalizedString)
                {
                    GlobalizedString objGlobalizedString = objValue as GlobalizedString;
                    if (objGlobalizedString != null)
                    {
                        ICultureManager objCultureManager = CultureManagerUtility.GetRequiredCultureManager(objContext);
                        // Each text is passed back through ValidateCore, so the first one over the
                        // limit throws.
                        ValidateCore(objContext, objCulture, objGlobalizedString.GetValue(objCultureManager));
                        ValidateCore(objContext, objCulture, objGlobalizedString.GetValue(objCultureManager.NeutralCulture, objCultureManager.NeutralCulture));
                        foreach (GlobalizedStringValue objValueItem in objGlobalizedString.Values)
                        {
                            ValidateCore(objContext, objCulture, objValueItem.Text);
                        }
                    }
                }
                else
                {
                    throw new ArgumentException("The value type is not a string! (max length)", "PropertyType");
                }
            }
        }

        protected override object[] GetErrorMessageParameters(ITypeDescriptorContext objContext, CultureInfo objCulture)
        {
            // Fills {0} with the property's display name and {1} with Maximum, which requires a
            // context that has a property descriptor.
            return new object[] { objContext.PropertyDescriptor.DisplayName, Maximum };
        }
    }
}
