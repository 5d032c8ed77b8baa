/*
 * Base class for property validation attributes. Validate either hands off to a
 * UIMergablePropertyDescriptor or runs the checks itself. Those checks are that the value is an
 * instance of the property type and that DateTime values fit the SqlDateTime range, followed by
 * the subclass's ValidateCore, which rejects a value by throwing. Error messages treat
 * ErrorMessage as a composite format string, with arguments from GetErrorMessageParameters
 * converted to strings through the context.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

using Privivan.Ui;

namespace Privivan.ComponentModel
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
	public abstract class ValidationAttribute : Attribute
	{
		protected ValidationAttribute(string strErrorMessage)
		{
			this.ErrorMessage = strErrorMessage;
		}

		public string ErrorMessage
		{
			get;
			set;
		}
		
		/// <summary>
		/// Calls to this are compiled only where DEBUG is defined, so an override must not hold
		/// checks that other builds rely on.
		/// </summary>
		[Conditional("DEBUG")]
		protected virtual void ValidateContext(ITypeDescriptorContext objContext)
		{
		}

		/// <summary>
		/// The parameters are turned into strings with the context and culture first. For example,
		/// the template "{0} is required." with "Name" gives "Name is required."; a template with
		/// more placeholders than parameters makes string.Format throw FormatException.
		/// </summary>
		protected string FormatErrorMessage(ITypeDescriptorContext objContext, CultureInfo objCulture, string strErrorMessage)
		{
			object[] objParameters = GetErrorMessageParameters(objContext, objCulture);

			string[] strFormatParameters = new string[objParameters.Length];
			int iParameter;
			
			for (iParameter = 0; iParameter < objParameters.Length; iParameter++)
			{
                strFormatParameters[iParameter] = TypeConverterUtility.ConvertToString(objContext, objCulture, objParameters[iParameter]);
			}
			
			return string.Format(strErrorMessage, strFormatParameters);
		}

		protected virtual string FormatErrorMessage(ITypeDescriptorContext objContext, CultureInfo objCulture)
		{
			return this.FormatErrorMessage(objContext, objCulture, this.ErrorMessage);
		}

		protected abstract object[] GetErrorMessageParameters(ITypeDescriptorContext objContext, CultureInfo objCulture);

		public void Validate(ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue)
		{
			// Hands off entirely to the merged descriptor; nothing in the else branch runs on this
			// path.
			var objPropertyDescriptor = objContext.PropertyDescriptor as UIMergablePropertyDescriptor;

			if (objPropertyDescriptor != null)
			{
				objPropertyDescriptor.Validate(this, objContext, objCulture, objValue);
			}
			else
			{
                //Check type
                var objPropertyType = objContext.PropertyDescriptor.PropertyType;
                // A null value skips the type and date checks and goes straight to ValidateCore.
                if (objValue != null)
                {
                    var objType = objValue.GetType();
                    // IsInstanceOfType also accepts derived types and, for interface property
                    // types, any implementer.
                    if (!objPropertyType.IsInstanceOfType(objValue))
                        throw new ApplicationException("The value is not an instance of the belonging property type!\r\nExpected type: '" + objPropertyType.FullName + "'\r\nActual value type: '" + objType.FullName + "'\r\nValue: '" + objValue.ToString() + "'");

                    ValidateDateTime(objValue);
                }
				ValidateCore(objContext, objCulture, objValue);
			}
		}

        private void ValidateDateTime(object objValue)
        {
            if (objValue != null)
            {
                if (objValue is DateTime || objValue is DateTime?)
                {
                    DateTime? dtValue = (DateTime?)objValue;
                    // MinValue is skipped as unset. Any other value must fit SqlDateTime's range,
                    // so a date earlier than SqlDateTime can store throws ValidationException.
                    if (dtValue != null && dtValue != DateTime.MinValue)
                    {
                        this.ValidateDateTimeValue(dtValue.Value, DateTime.MinValue, DateTime.MaxValue);
                        this.ValidateDateTimeValue(dtValue.Value, System.Data.SqlTypes.SqlDateTime.MinValue.Value, System.Data.SqlTypes.SqlDateTime.MaxValue.Value);
                    }
                }
            }
        }

        private void ValidateDateTimeValue(DateTime dtValue, DateTime dtMin, DateTime dtMax)
        {
            if (dtValue < dtMin || dtValue > dtMax)
                throw new ValidationException(string.Format("The value must be between '{0}' and '{1}'.", dtMin, dtMax));
        }

        /// <summary>
        /// Reads the value from the context's instance and validates it; a merged descriptor
        /// supplies its own current value instead.
        /// </summary>
        public void ValidateCurrentValue(ITypeDescriptorContext objContext, CultureInfo objCulture)
        {
            if (objContext.PropertyDescriptor is UIMergablePropertyDescriptor)
                ((UIMergablePropertyDescriptor)objContext.PropertyDescriptor).ValidateCurrentValue(this, objContext, objCulture);
            else
            {
                object value = objContext.PropertyDescriptor.GetValue(objContext.Instance);
                Validate(objContext, objCulture, value);
            }
        }

		/// <summary>
		/// Implementations throw ValidationException to reject a value; returning normally means it
		/// is valid.
		/// </summary>
		protected abstract void ValidateCore(ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue);
	}
}
