/*
 * Range validation for a single property is declared here. Each bound is either a literal
 * comparable value or the name of a static method or property on a referenced type, resolved on
 * each use against the current ITypeDescriptorContext. IsValid and AdjustValue both resolve the
 * two bounds, turn the Undefined marker into null plus an unset option flag, and hand the
 * comparison or clamping to RangeUtility. ValidateCore throws a ValidationException whose message
 * depends on which bounds are present. ValidationUtility calls AdjustValue for properties that
 * carry a non-default instance.
 */
using System;
using System.ComponentModel;

namespace Privivan.ComponentModel
{
    /// <summary>
    /// Several instances may sit on one property. The Default instance, with both bounds Undefined,
    /// is the only one IsDefaultAttribute reports as default.
    /// </summary>
    [System.AttributeUsage(
        AttributeTargets.Property, // valid on properties
        AllowMultiple = true, // multiple attributes allowed
        Inherited = true // inherited
    )]
    public sealed class RangeAttribute : ValidationAttribute
    {
        #region Default Attribute -------------------------------------------
        
        /// <summary>
        /// Undefined value mark.
        /// </summary>
        public static readonly IComparable Undefined = new UndefinedValue();

        /// <summary>
        /// Gets the default attribute.
        /// </summary>
        public static readonly RangeAttribute Default = new RangeAttribute(Undefined, Undefined);

        #endregion

        #region Fields ------------------------------------------------------

        /// <summary>
        /// Kept alongside the Type so the type can be resolved again by name when m_objType is
        /// null, as after serialization skips the non-serialized field.
        /// </summary>
        private string m_strTypeAssemblyQualifiedName;

        [NonSerialized]
        private System.Type m_objType = null;
        
        /// <summary>
        /// The placeholders receive the display name, minimum and maximum from
        /// GetErrorMessageParameters; the two one-sided messages below are formatted directly in
        /// FormatErrorMessage instead.
        /// </summary>
        private const string DEFAULT_ERROR_MESSAGE = "The value of the property '{0}' must be between {1} and {2}!";
        private const string DEFAULT_ERROR_MESSAGE_MINIMUM = "The value of the property '{0}' must be larger than or equal to {1}!";
        private const string DEFAULT_ERROR_MESSAGE_MAXIMUM = "The value of the property '{0}' must be less than or equal to {1}!";

        #endregion

        /// <summary>
        /// Gets the min.
        /// </summary>
        public object Minimum { get; set; } = Undefined;
		
		/// <summary>
        /// Gets the max.
        /// </summary>
		public object Maximum { get; set; } = Undefined;



        /// <summary>
        /// Passes the two-sided message to the base; both bounds start as Undefined from the
        /// property initialisers.
        /// </summary>
        public RangeAttribute() : base(DEFAULT_ERROR_MESSAGE) {
		}

        /// <summary>
        /// The type matters only when a bound's source is Method or Property, because those names
        /// are looked up on it.
        /// </summary>
        public RangeAttribute(Type objType) : this() { // make sure the base constructor gets called
            m_objType = objType;
            m_strTypeAssemblyQualifiedName = objType.AssemblyQualifiedName; // only used in case of a reference type cannot be resolved!
        }

        public RangeAttribute(Type objType, IComparable objMinimum, IComparable objMaximum) : this(objType) { // make sure the constructor gets called
            Minimum = objMinimum;
            Maximum = objMaximum;
        }

        /// <summary>
        /// This overload records no type, so only a Value source resolves its bounds without one.
        /// </summary>
        public RangeAttribute(IComparable objMinimum, IComparable objMaximum) : base(DEFAULT_ERROR_MESSAGE) {
            Minimum = objMinimum;
            Maximum = objMaximum;
		}

        /// <summary>
        /// This is a reference comparison, so a fresh RangeAttribute(Undefined, Undefined) is not
        /// treated as default.
        /// </summary>
        public override bool IsDefaultAttribute() {
            return this == Default;
		}

        private System.Type GetResourceTypeInternal() {
            if (m_objType == null) { // rip from string
                // Throw-on-error is off, so a name that cannot be resolved leaves the type null.
                m_objType = Type.GetType(m_strTypeAssemblyQualifiedName, false);
            }
            return m_objType;
        }

        /// <summary>
        /// Resolves one bound according to its source. Value casts the stored object; Method and
        /// Property treat it as a member name on the referenced type and read the static result.
        /// Any other source value throws ArgumentOutOfRangeException.
        /// </summary>
        private IComparable GetValueInternal(ITypeDescriptorContext objContext, object objValue, ERangeValueSourceType intType) {
			switch(intType) {
				case ERangeValueSourceType.Value:
					return (IComparable)objValue;
				case ERangeValueSourceType.Method: {
					Type objResourceType = GetResourceTypeInternal();
					string strMethodName = objValue as string;

					// A static method taking one ITypeDescriptorContext is preferred, so a bound
					// can depend on the instance being validated. Failing that, a static method
					// found by name alone is invoked with no arguments.
					var objMethod = objResourceType.GetMethod(
						strMethodName,
						System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, // flags
						null, // binder
						new Type[] { typeof(ITypeDescriptorContext) }, // types 
                        null // modifiers
					);

					object objValueResult = null;
					if (objMethod != null) {
                        // with context
						objValueResult = objMethod.Invoke(null, new ITypeDescriptorContext[]{objContext});
					}
					else {
                        // without context
						objMethod = objResourceType.GetMethod(
							strMethodName,
							System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic // flags
						);
						objValueResult = objMethod.Invoke(null, null);
					}
					
					// The result must implement IComparable or the cast throws
					// InvalidCastException; returning Undefined means no bound.
					return (IComparable)objValueResult;
				}
				case ERangeValueSourceType.Property: {
					Type objResourceType = GetResourceTypeInternal();
					string strPropertyName = objValue as string;

					var objProperty = objResourceType.GetProperty(strPropertyName,
						System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic // flags
					);
					// Reads a static property with no index; both public and non-public properties
					// are accepted.
					return (IComparable)objProperty.GetValue(null);
				}
				default:
				    throw new ArgumentOutOfRangeException("intType");
			}
		}

        /// <summary>
        /// Bounds are re-resolved on every call, so method or property sources can yield different
        /// bounds over time.
        /// </summary>
        private IComparable GetMinimumValueInternal(ITypeDescriptorContext objContext) {
            return GetValueInternal(objContext, Minimum, MinimumType);
        }

        /// <summary>
		/// Type of the minimum field.
        /// </summary>
		public ERangeValueSourceType MinimumType {
			get;
			set;
		}

        private IComparable GetMaximumValueInternal(ITypeDescriptorContext objContext) {
            return GetValueInternal(objContext, Maximum, MaximumType);
        }

		/// <summary>
		/// Type of the maximum field.
		/// </summary>
		public ERangeValueSourceType MaximumType {
			get;
			set;
		}

		/// <summary>
		/// Determines if objValue is within the range.
		/// </summary>
		public bool IsValid (ITypeDescriptorContext objContext, object objValue) {
			// The value must implement IComparable for the cast; a null passes the cast and is
			// then accepted by RangeUtility.IsValid.
			return IsValid(objContext, (IComparable)objValue);
		}

		/// <summary>
		/// Determines if objValue is within the range.
		/// </summary>
		public bool IsValid (ITypeDescriptorContext objContext, IComparable objValue) {
			IComparable objMin = GetMinimumValueInternal(objContext);
			IComparable objMax = GetMaximumValueInternal(objContext);
            // Requires a context that has a property descriptor; the property type is passed on to
            // RangeUtility.
            Type objValueType = objContext.PropertyDescriptor.PropertyType;
			ECompareClampOptions intOptions = ECompareClampOptions.None;
			// Undefined is compared by reference and must never reach a comparison, because its
			// CompareTo throws, so it is replaced by null and its flag is left unset. With Minimum
			// 0 and Maximum Undefined, only MinimumSpecified is set, so 1000 is valid and -1 is
			// not.
			if (objMin != Undefined) {
				intOptions |= ECompareClampOptions.MinimumSpecified;
			}
			else {
                objMin = null;
			}
			if (objMax != Undefined) {
				intOptions |= ECompareClampOptions.MaximumSpecified;
			}
			else {
                objMax = null;
            }

			return RangeUtility.IsValid(objValue, objMin, objMax, objValueType, intOptions);
		}

        /// <summary>
        /// Adjusts a given value to minimum or maximum.
        /// </summary>
        /// <param name="objContext">The object context.</param>
        /// <param name="objInOutValue">The obj in out value.</param>
		public bool AdjustValue (ITypeDescriptorContext objContext, ref object objInOutValue) {
            // Returns true only when the value changed; otherwise the caller's object is left
            // untouched.
            IComparable objValue = (IComparable)objInOutValue;
            var bValueHasChanged = this.AdjustValue(objContext, ref objValue);
	        if(bValueHasChanged) {
                // assign back if changed
                objInOutValue = objValue;
                return true;
            }
            return false;
        }

		/// <summary>
		/// Adjusts a given value to minimum or maximum.
		/// </summary>
        /// <param name="objContext">The object context.</param>
        /// <param name="objInOutValue">The obj in out value.</param>
		public bool AdjustValue (ITypeDescriptorContext objContext, ref IComparable objInOutValue) {
			IComparable objMin = GetMinimumValueInternal(objContext);
			IComparable objMax = GetMaximumValueInternal(objContext);
            Type objValueType = objContext.PropertyDescriptor.PropertyType;
			ECompareClampOptions intOptions = ECompareClampOptions.None;
			if (objMin != RangeAttribute.Undefined) {
				intOptions |= ECompareClampOptions.MinimumSpecified;
			}
			else {
                objMin = null;
			}
			if (objMax != RangeAttribute.Undefined) {
				intOptions |= ECompareClampOptions.MaximumSpecified;
			}
			else {
                objMax = null;
            }
            // Bounds are prepared as in IsValid, then the value is clamped. With both sources
            // Value, Minimum 0 and Maximum 10, a value of 12 becomes 10 and -3 becomes 0, each
            // returning true, while 5 is kept and the call returns false.
            return RangeUtility.Clamp(ref objInOutValue, objMin, objMax, objValueType, intOptions);
		}

        /// <summary>
        /// Failure is reported by throwing, which ValidationUtility catches separately for each
        /// validator.
        /// </summary>
        protected override void ValidateCore(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture, object objValue) {
            if (!IsValid(objContext, objValue)) {
                throw new ValidationException(FormatErrorMessage(objContext, objCulture));
            }
        }

        protected override string FormatErrorMessage(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture) {
            IComparable objMinimum = GetMinimumValueInternal(objContext);
            IComparable objMaximum = GetMaximumValueInternal(objContext);
            // Null and Undefined both count as absent here, so the one-sided wording is used when
            // only one bound is real; for example, Minimum 1 alone gives "must be larger than or
            // equal to 1".
            var bHasMinimum = (objMinimum != null) && (objMinimum != Undefined);
            var bHasMaximum = (objMaximum != null) && (objMaximum != Undefined);
            if (bHasMinimum && bHasMaximum) {
                return base.FormatErrorMessage(objContext, objCulture);
            }
            if (bHasMinimum) {
                return String.Format(DEFAULT_ERROR_MESSAGE_MINIMUM, objContext.PropertyDescriptor.DisplayName, TypeConverterUtility.ConvertToString(objContext, objCulture, objMinimum));
            }
            if (bHasMaximum) {
                return String.Format(DEFAULT_ERROR_MESSAGE_MAXIMUM, objContext.PropertyDescriptor.DisplayName, TypeConverterUtility.ConvertToString(objContext, objCulture, objMaximum));
            }
            // With neither bound present, this falls back to the base formatting, the same path as
            // when both bounds are present.
            return base.FormatErrorMessage(objContext, objCulture);
        }

        /// <summary>
        /// The bounds are resolved again and returned unconverted, including Undefined, in the
        /// order display name, minimum, maximum, which matches the template placeholders.
        /// </summary>
        protected override object[] GetErrorMessageParameters(ITypeDescriptorContext objContext, System.Globalization.CultureInfo objCulture) {
            IComparable objMinimum = GetMinimumValueInternal(objContext);
            IComparable objMaximum = GetMaximumValueInternal(objContext);
            return new object[] { objContext.PropertyDescriptor.DisplayName, objMinimum, objMaximum, };
        }

        #region Private nested classes --------------------------------------

        /// <summary>
        /// Types existing as <see cref="RangeAttribute.Undefined"/>.
        /// </summary>
        private sealed class UndefinedValue : IComparable
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="RangeAttribute.UndefinedValue"/> class.
            /// </summary>
            public UndefinedValue()
            {
            }

            /// <summary>
            /// String representation of the undefined value.
            /// </summary>
            public override string ToString()
            {
				// This is the text that appears if the marker is formatted into a message.
				return "(undefined)";
            }

			/// <summary>
			/// Comparing the marker always throws, which is why callers filter Undefined out before
			/// any comparison.
			/// </summary>
			public int CompareTo(object obj) {
				throw new NotSupportedException();
			}
		}
        #endregion

	}
}
