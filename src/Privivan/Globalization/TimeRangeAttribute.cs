using System;
using System.ComponentModel;
using Privivan.ComponentModel;

namespace Privivan.Globalization {
    /// <remarks>
    /// <see cref="TimeRangeAttribute"/>'s are currently not considering the <see cref="IValidator.AdjustValue"/> method.
    /// </remarks>
    [System.Serializable]
    [System.AttributeUsage(
        AttributeTargets.Property, // valid on properties
        AllowMultiple = true, // multiple attributes allowed
        Inherited = true // inherited
    )]
    public class TimeRangeAttribute : ValidationAttribute {

        #region Fields ------------------------------------------------------

        private const string DEFAULT_ERROR_MESSAGE = "The value of the property '{0}' is not a valid time!";

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeRangeAttribute" /> class.
        /// </summary>
        public TimeRangeAttribute() : base(DEFAULT_ERROR_MESSAGE) {

        }


        #region Default Attribute -------------------------------------------

        /// <summary>
        /// Gets the default attribute.
        /// </summary>
        public static readonly TimeRangeAttribute Default = new TimeRangeAttribute();

        #endregion

        /// <summary>
        /// Only checks for presence: any non-null value passes, whatever its time.
        /// </summary>
        protected override void ValidateCore(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object objValue) {

            if (objValue == null) {
                throw new ValidationException(FormatErrorMessage(objContext, objCulture));
            }

        }


        /// <summary>
        /// The message has a single placeholder, so only the display name is passed.
        /// </summary>
        protected override object[] GetErrorMessageParameters(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture) {
            return new object[] { objContext.PropertyDescriptor.DisplayName };
        }

    }
}
