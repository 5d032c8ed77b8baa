/*
 * Validation attribute that rejects strings shorter than Minimum and, through RequiredAttribute,
 * marks the property as required when Minimum is above 0. ValidateCore runs the base check first.
 * It then handles null, plain strings and GlobalizedString values, checking the culture manager's
 * value, the neutral-culture value and each stored text recursively. Other types raise
 * ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Privivan.Reflection;
using Privivan.Globalization;

namespace Privivan.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public sealed class StringMinimumLengthAttribute : RequiredAttribute
    {
        /// <summary>
        /// Minimum is 0 here, so this instance accepts any string and is not required.
        /// </summary>
        public static readonly StringMinimumLengthAttribute Default = new StringMinimumLengthAttribute();

        private Int32 m_intMinimum;
        private const string DEFAULT_ERROR_MESSAGE = "The value of the property '{0}' must be longer than {1}!";

        public StringMinimumLengthAttribute()
            : base(DEFAULT_ERROR_MESSAGE)
        {

        }

        public StringMinimumLengthAttribute(Int32 intMinimum)
            : base(DEFAULT_ERROR_MESSAGE)
        {
            // Negative minimums are rejected, and 0 places no limit.
            if (intMinimum < 0)
            {
                throw new ArgumentOutOfRangeException("intMinimum", "Minimum can not be less than 0!");
            }
            m_intMinimum = intMinimum;
        }

        public Int32 Minimum
        {
            get { return m_intMinimum; }
        }

        public override Boolean IsRequired
        {
            // Example: Minimum 0 gives false and Minimum 1 gives true.
            get { return (Minimum > 0); }
        }

        public override bool IsDefaultAttribute()
        {
            return (this == Default);
        }

        protected override void ValidateCore(ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue)
        {
            base.ValidateCore(objContext, objCulture, objValue);
            // Null fails only when a minimum above 0 is set.
            if (objValue == null)
            {
                if (Minimum > 0)
                {
                    throw new ValidationException(FormatErrorMessage(objContext, objCulture));
                }
            }
            else if (objValue is string)
            {
                string strValue = (string)objValue;
                // Equal length passes: with Minimum 3, "ab" fails and "abc" passes.
                if (strValue == null || strValue.Length < Minimum)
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
                    // Each nested call runs the base check again on that text before the length
                    // check.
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
                throw new ArgumentException("The value type is not a string! (min length)", "PropertyType");
            }
        }

        protected override object[] GetErrorMessageParameters(ITypeDescriptorContext objContext, CultureInfo objCulture)
        {
            // Fills {0} with the property's display name and {1} with Minimum, which requires a
            // context that has a property descriptor.
            return new object[] { objContext.PropertyDescriptor.DisplayName, Minimum };
        }
    }
}
