/*
 * Validation results for component properties are carried by these types. A
 * PropertyValidationValidatorResult records one validator's outcome on one property: it holds the
 * component, the property descriptor, the validator and any ValidationException, and it succeeds
 * exactly when no exception is stored. Its AppendExceptions turns it into an
 * ExceptionValidationResult keyed by a path string, which adds display helpers for the message and
 * the current value. PropertyValidationValidatorResultCollection groups per-validator results and
 * summarises them. ExceptionValidationResultCollection is the flat list that AppendExceptions
 * fills.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


namespace Privivan.ComponentModel {

	#region Result types -------------------------------------------

	/// <summary>
	/// Represents the exception detail of a validation error on a single object.
	/// </summary>
	public sealed class ExceptionValidationResult : ValidationResult {

		/// <summary>
		/// The path is stored as given; it is the one built by
		/// PropertyValidationValidatorResult.AppendExceptions from the caller's prefix and the
		/// validator type name.
		/// </summary>
		public ExceptionValidationResult(string strPath, PropertyValidationValidatorResult objValidatorResult) {
			Path = strPath;
			ValidatorResult = objValidatorResult;
		}

		/// <summary>
		/// Success is delegated entirely to the wrapped validator result, so this entry succeeds
		/// exactly when that result holds no exception.
		/// </summary>
		public override bool Succeeded {
			get { 
                return ValidatorResult.Succeeded; 
            }
		}

		public string Message {
			get {
                // Both checks guard the chain, so a missing result, or one without an exception,
                // yields an empty string instead of a NullReferenceException.
                if (ValidatorResult != null && ValidatorResult.Exception != null) {
					return ValidatorResult.Exception.Message;
                }
				return string.Empty;
			}
		}

		/// <summary>
		/// Reads through to the validator result, which fetches the property value live, so this
		/// shows the value at read time rather than at validation time.
		/// </summary>
		public object Value {
			get {
				var objValidatorResult = ValidatorResult;
			    if (objValidatorResult != null) {
					return objValidatorResult.Value;
				}
				return null;
			}
		}


        public string GetValueString(CultureInfo objCulture) {
        	var objValidatorResult = ValidatorResult;
            if (objValidatorResult != null) {
				return objValidatorResult.GetValueString(objCulture);
            }
            // This is the same literal as PropertyValidationValidatorResult.NullString, so a
            // missing result and a null converted value print alike.
            return "(null)";
        }

        #region Public Instance Properties -----------------------------------

        public string Path {
			get;
			private set;
		}

        public PropertyValidationValidatorResult ValidatorResult {
			get;
			private set;
		}

		#endregion

		/// <summary>
		/// This type is a leaf of the flattening: AppendExceptions always throws
		/// NotSupportedException here, so these entries must not be passed back into
		/// GetExceptionValidationResults.
		/// </summary>
		public override bool AppendExceptions(ExceptionValidationResultCollection objResult, string strPath) {
			throw new NotSupportedException();
		}

        #region Public Overrides --------------------------------------------

        /// <summary>
        /// Builds a multi-line report with CRLF breaks: the path, the quoted value text in the
        /// given culture, a blank line, then the message. For example, path "RangeAttribute" with
        /// value 12 gives "Path: 'RangeAttribute'" and "Value: '12'" before the error.
        /// </summary>
        public sealed override string ToString(CultureInfo objCulture) {
			return string.Format("Validation failed on\r\nPath: '{0}'\r\nValue: '{1}'\r\n\r\nError:\r\n{2}", Path, GetValueString(objCulture), Message);
		}

		#endregion

	}


	/// <summary>
	/// This is the flat output list filled by AppendExceptions; its order follows the order of the
	/// Add calls.
	/// </summary>
	public class ExceptionValidationResultCollection : List<ExceptionValidationResult> {

		public ExceptionValidationResultCollection() {
		}

	}

    public sealed class PropertyValidationValidatorResult : ValidationResult
    {
        public const string NullString = "(null)";

        #region Public Instance Constructors --------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValidationValidatorResult" /> class.
        /// </summary>
        /// <param name="objComponent">Value of the component.</param>
        /// <param name="objProperty">The property.</param>
        /// <param name="objValidator">The validator.</param>
        public PropertyValidationValidatorResult(
            object objComponent,
            System.ComponentModel.PropertyDescriptor objProperty,
            ValidationAttribute objValidator,
            ValidationException objException
            ) {
            Component = objComponent;
            Property = objProperty;
            Validator = objValidator;
            Exception = objException;
        }

        #endregion


        #region Public Instance Properties -----------------------------------

        /// <summary>
        /// Success means only that no exception was stored; the constructor accepts a null
        /// exception for a validator that passed.
        /// </summary>
        public override bool Succeeded {
            get {
                return this.Exception==null;
            }
        }


        /// <summary>
        /// Component.
        /// </summary>
        public object Component {
            get;
            private set;
        }

        /// <summary>
        /// Property being validated.
        /// </summary>
        public System.ComponentModel.PropertyDescriptor Property {
            get;
            private set;
        }


        /// <summary>
        /// Validator that is reporting invalid.
        /// </summary>
        public ValidationAttribute Validator {
            get;
            private set;
        }

        public ValidationException Exception {
            get;
            private set;
        }

        #endregion


        /// <summary>
        /// Gets the value.
        /// </summary>
        public object Value {
            get {
                // Evaluated on every read by calling the descriptor on the component, so later
                // changes to the component are reflected, and a throwing getter throws here.
                return Property.GetValue(Component);
            }
        }

		/// <summary>
		/// Gets the value string.
		/// </summary>
		/// <param name="objCulture">The culture.</param>
        public string GetValueString(CultureInfo objCulture) {
			var objValue = this.Property.GetValue(Component);
			// The value is converted through a context built from the same component and property,
			// so converters that inspect the instance or descriptor can see them. A null
			// conversion result falls back to NullString.
			return TypeConverterUtility.ConvertToString(new Privivan.Reflection.DynamicTypeDescriptorContext(Component, Property), objCulture, objValue) ?? NullString;
        }

		/// <summary>
		/// The path is strPath followed directly by the validator's type name, with no separator
		/// inserted, so any separator must already end strPath. With an empty path and a
		/// RangeAttribute validator, the path is "RangeAttribute". One entry is always added and
		/// true is returned.
		/// </summary>
		public override bool AppendExceptions(ExceptionValidationResultCollection objResult, string strPath) {
			var objBuilder = new System.Text.StringBuilder();
			if(string.IsNullOrEmpty(strPath)==false) {
				objBuilder.Append(strPath);
			}
			objBuilder.Append(Validator.GetType().Name);
			objResult.Add(new ExceptionValidationResult(objBuilder.ToString(), this));
			return true;
		}
    }

    /// <summary>
    /// Exception Validation Result Collection
    /// </summary>
    public class PropertyValidationValidatorResultCollection : List<PropertyValidationValidatorResult> {
        public PropertyValidationValidatorResultCollection() {
        }

        /// <summary>
        /// Gets the exception strings.
        /// </summary>
        public string GetExceptionStrings() {
            // Messages of failed items that carry an exception are joined by CRLF, with the
            // separator added only before the second and later messages. Items failing with "A",
            // passing, then failing with "B" give "A\r\nB"; an empty or all-passing collection
            // gives an empty string.
            var objBuilder = new System.Text.StringBuilder();
            for (int i = 0; i < this.Count; i++) {
                PropertyValidationValidatorResult objResultItem = this[i];
                if (objResultItem.Failed) {
                    System.Exception objException = objResultItem.Exception;
                    if (objException != null) {
                        if (objBuilder.Length > 0) {
                            objBuilder.Append("\r\n");
                        }
                        objBuilder.Append(objException.Message);
                    }
                }
            }
            return objBuilder.ToString();
        }

        /// <summary>
        /// Returns first exception details retrieved.
        /// </summary>
        public ValidationException GetFirstException() {
            // Scans in list order and returns the exception of the first failed item.
            for (int i = 0; i < this.Count; i++) {
                PropertyValidationValidatorResult objResultItem = this[i];
                if (objResultItem.Failed) {
                    return objResultItem.Exception;
                }
            }
            // Reaching this line means no item failed, so callers should check Failed before
            // asking for the first exception.
            throw new ApplicationException("Weird, no exceptions returned!");
        }

        /// <summary>
        /// Gets a value indicating whether this instance is success.
        /// </summary>
        /// <value><c>true</c> if this instance is success; otherwise, <c>false</c>.</value>
        public bool Succeeded {
            get {
                // An empty collection counts as succeeded, because the loop finds no failed item.
                for (int i = 0; i < Count; i++) {
                    if (this[i].Failed) {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fail.
        /// </summary>
        /// <value><c>true</c> if this instance is fail; otherwise, <c>false</c>.</value>
        public bool Failed {
            get {
                return !Succeeded;
            }
        }
    }


	#endregion

}
