/*
 * Validates a date or time edit against a range supplied by the component being edited.
 * ValidateCore merges the incoming value with the current DateTime held in the target property: a
 * DateTime contributes its date and a Time contributes its time of day. The merged value is
 * checked against the range returned by an IDateTimeRangeProvider on the instance, and
 * GetErrorMessageParameters reports that same range. Without a provider, or when the merged value
 * stays null, only the null check applies.
 */
using System;
using System.ComponentModel;

using Privivan.ComponentModel;


namespace Privivan.Globalization {
    /// <remarks>
    /// <see cref="DateTimeRangeAttribute"/>'s are currently not considering the <see cref="IValidator.AdjustValue"/> method.
    /// </remarks>
    [System.Serializable]
    [System.AttributeUsage(
        AttributeTargets.Property, // valid on properties
        AllowMultiple = true, // multiple attributes allowed
        Inherited = true // inherited
    )]
    public sealed class DateTimeRangeAttribute : ValidationAttribute {

        #region Default Attribute -------------------------------------------

        /// <summary>
        /// Gets the default attribute.
        /// </summary>
        public static readonly DateTimeRangeAttribute Default = new DateTimeRangeAttribute();

        #endregion

        #region Fields ------------------------------------------------------

        /// <summary>
        /// The three placeholders receive the display name, minimum and maximum from
        /// GetErrorMessageParameters.
        /// </summary>
        private const string DEFAULT_ERROR_MESSAGE = "The value of the property '{0}' must be between '{1}' and '{2}'!";

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeRangeAttribute"/> class.
        /// </summary>
        public DateTimeRangeAttribute() : base(DEFAULT_ERROR_MESSAGE) {
        }

        /// <summary>
        /// Gets/Sets the DateTimePropertyName.
        /// </summary>
        /// <value>The DateTimePropertyName.</value>
        public string DateTimePropertyName {
            get;
            set;
        }

        protected override void ValidateCore(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object objValue) {
            // A null incoming value always fails.
            if (objValue == null) {
                throw new ValidationException(FormatErrorMessage(objContext, objCulture));
            }

            PropertyDescriptor datepickerProperty = null;
            // DateTimePropertyName redirects the stored DateTime to another property of the same
            // instance; without it, the validated property itself is read.
            if (!String.IsNullOrEmpty(DateTimePropertyName)) {
                datepickerProperty = System.ComponentModel.TypeDescriptor.GetProperties(objContext.Instance)[DateTimePropertyName];
            }
            else {
                datepickerProperty = objContext.PropertyDescriptor;
            }

            // The stored value must be a DateTime or a nullable DateTime, or the cast throws
            // InvalidCastException.
            DateTime? objInstInitialValue = (DateTime?)datepickerProperty.GetValue(objContext.Instance);
            DateTime? objInstValue = objInstInitialValue;


            //Context.Instance contains the DateTime property (wrapper around converted DateTime control)

            if (objValue is DateTime || objValue is DateTime?) {
                DateTime? objTimepickerDateTime = (DateTime?)objValue;
                if (objTimepickerDateTime != null) {
                    if (objInstValue != null) {
                        // A different day takes the incoming date and keeps the stored time of
                        // day, so a stored day D at 14:30 plus an incoming day E gives day E at
                        // 14:30. The same day leaves the stored value, with its time, unchanged.
                        if (objInstValue.Value.Date != objTimepickerDateTime.Value.Date) {
                            objInstValue = new DateTime(objTimepickerDateTime.Value.Year, objTimepickerDateTime.Value.Month, objTimepickerDateTime.Value.Day,
                              objInstValue.Value.Hour, objInstValue.Value.Minute, objInstValue.Value.Second, objInstValue.Value.Millisecond);
                        }
                    }
                    else {
                        // With nothing stored, the incoming date at midnight is used.
                        objInstValue = objTimepickerDateTime.Value.Date;
                    }
                }
            }
            else if (objValue is Time || objValue is Time?) {
                Time? objTimepickerTime = (Time?)objValue;
                // A Time is combined only when a date is already stored; otherwise the value stays
                // null and no range check runs.
                if (objInstValue != null && objTimepickerTime!=null) {
                    objInstValue = new DateTime(objInstValue.Value.Year, objInstValue.Value.Month, objInstValue.Value.Day,
                        objTimepickerTime.Value.Hour, objTimepickerTime.Value.Minute, objTimepickerTime.Value.Second, objTimepickerTime.Value.Millisecond);
                }
            }
            else {
                // Any value other than a DateTime or Time raises ApplicationException, not
                // ValidationException, so ValidationUtility does not catch it as a validation
                // failure.
                throw new ApplicationException(String.Format("Unsupported DateTime/Time type: '{0}'!", objValue.GetType().Name));
            }

            if (objInstValue != null) {
                // The range is fetched afresh for each validation.
                DateTimeRange objInstRange = GetDateTimeRange(objContext, objCulture);
                if (objInstRange != null) {
                    // Both bounds are inclusive: a value equal to Minimum or Maximum passes.
                    if (objInstValue < objInstRange.Minimum) {
                        throw new ValidationException(FormatErrorMessage(objContext, objCulture));
                    }
                    if (objInstValue > objInstRange.Maximum) {
                        throw new ValidationException(FormatErrorMessage(objContext, objCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Gets a range specific dependent on the component.
        /// </summary>
        /// <param name="objContext">The context.</param>
        /// <param name="objCulture">The culture.</param>
        private DateTimeRange GetDateTimeRange(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture) {
            IDateTimeRangeProvider objProvider = objContext.Instance as IDateTimeRangeProvider;
            if (objProvider != null) {
                DateTimeRange objRange = objProvider.GetDateTimeRange(objContext, objCulture);
                if (objRange != null) {
                    // The provider's range is validated before use; a null range from the provider
                    // means no range check.
                    objRange.Validate();
                    return objRange;
                }
            }
            return null;
        }

        protected override object[] GetErrorMessageParameters(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture) {
            // Without a provider, the message shows DateTime.MinValue and DateTime.MaxValue as the
            // bounds.
            DateTime objMin = DateTime.MinValue;
            DateTime objMax = DateTime.MaxValue;
            DateTimeRange objValueRange = GetDateTimeRange(objContext, objCulture);
            if (objValueRange != null) {
                objMin = objValueRange.Minimum;
                objMax = objValueRange.Maximum;
            }
            // Minimum and maximum are passed as DateTime values and are not converted to text
            // here.
            return new object[] { objContext.PropertyDescriptor.DisplayName, objMin, objMax };
        }
    }

}
