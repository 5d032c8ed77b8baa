/*
 * Validation attribute that, when IsRequired is set, rejects missing values. These are null,
 * DBNull, blank strings unless blanks are accepted, DateTime.MinValue or MaxValue, and Guid.Empty.
 * Globalized strings are also rejected when text is missing for the culture manager's value, the
 * neutral culture or any stored value. Failures throw ValidationException with the resource
 * message formatted with the property's display name. Globalized-string failures append a more
 * specific line.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Privivan.Globalization;
using Privivan.Resource;

namespace Privivan.ComponentModel
{
	[Serializable, AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
	public class RequiredAttribute : ValidationAttribute
	{
		/// <summary>
		/// Default and No both hold false but are separate instances. IsDefaultAttribute checks the
		/// reference, so only Default counts as default, even though Equals treats No as equal to
		/// it.
		/// </summary>
		public static readonly RequiredAttribute Default = new RequiredAttribute(false);
		public static readonly RequiredAttribute Yes = new RequiredAttribute(true);
		public static readonly RequiredAttribute No = new RequiredAttribute(false);

		/// <summary>
		/// The parameterless form means the property is required.
		/// </summary>
		public RequiredAttribute()
			: this(true)
		{
		}
		
		public RequiredAttribute(bool bIsRequired)
			: base(UIResourceManager.GetString<RequiredAttribute>("Message_Missing"))
		{
			this.IsRequired = bIsRequired;
		}
						
		/// <summary>
		/// Leaves IsRequired false, because its private setter is only assigned by the bool
		/// constructor.
		/// </summary>
		protected RequiredAttribute(string strErrorMessage)
			: base(strErrorMessage)
		{
		}

		public override bool IsDefaultAttribute()
		{
			return object.ReferenceEquals(this, RequiredAttribute.Default);
		}
		
		public virtual bool IsRequired
		{
			get;
			private set;
		}

		/// <summary>
		/// None of the constructors here assign it, so it stays false unless a subclass overrides
		/// the virtual getter.
		/// </summary>
		public virtual bool AcceptBlanks
		{
			get;
			private set;
		}

        /// <summary>
        /// The hash uses the same two flags Equals compares, so equal attributes have equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return this.IsRequired.GetHashCode() ^ this.AcceptBlanks.GetHashCode();
        }

        public override bool Equals(object other)
        {
            var attr = other as RequiredAttribute;
            return (attr != null
                && attr.IsRequired == this.IsRequired
                && attr.AcceptBlanks == this.AcceptBlanks);
        }

        protected override void ValidateCore(ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue)
		{
			ValidationException objOutException;
			// When not required, every value passes, null included.
			if (IsRequired && !IsValid(objContext, objCulture, objValue, this.AcceptBlanks, out objOutException))
			{
				// The more specific message built by the globalized-string check replaces
				// ErrorMessage as the format template, so the display name is still substituted
				// into it.
				if (objOutException != null)
					throw new ValidationException(FormatErrorMessage(objContext, objCulture, objOutException.Message));

				throw new ValidationException(FormatErrorMessage(objContext, objCulture));
			}
		}

		/// <summary>
		/// Public check that ignores IsRequired, never throws for missing values and discards the
		/// specific message.
		/// </summary>
		public bool IsValid(ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue, bool bAcceptBlanks)
		{
			ValidationException objOutException;

			return IsValid(objContext, objCulture, objValue, bAcceptBlanks, out objOutException);
		}

		private bool IsValid(ITypeDescriptorContext objContext, CultureInfo objCulture, object objValue, bool bAcceptBlanks, out ValidationException objOutException)
		{
			objOutException = null;

			if (objValue == null || Convert.IsDBNull(objValue))
				return false;

			if (objValue is string)
			{
                string s = (string)objValue;
				if (!bAcceptBlanks && string.IsNullOrWhiteSpace(s))
					return false;
			}
			else
			{
                //GlobalizedString
                var objGlobalizedString = objValue as GlobalizedString;
                if (objGlobalizedString != null)
				{
					// A globalized string can only be checked with a culture manager taken from
					// the context.
					ICultureManager objCultureManager = CultureManagerUtility.GetRequiredCultureManager(objContext);

                    // Three checks run in order: the text resolved through the culture manager,
                    // the neutral-culture text, then every stored value. The first failure stops
                    // the check, and only the second and third attach a specific message.
                    string strValue = objGlobalizedString.GetValue(objCultureManager);
					if (!IsValid(objContext, objCulture, strValue, bAcceptBlanks))
						return false;

                    strValue = objGlobalizedString.GetValue(objCultureManager.NeutralCulture, objCultureManager.NeutralCulture);
					if (!IsValid(objContext, objCulture, strValue, bAcceptBlanks))
					{
						objOutException = new ValidationException(FormatErrorMessage(objContext, objCulture) + "\r\n" + UIResourceManager.GetString<RequiredAttribute>("Message_Missing_String_Neutral_Locale"));
						return false;
					}

					for (int iVal = 0; iVal < objGlobalizedString.Values.Count; iVal++)
					{
                        GlobalizedStringValue objStringVal = objGlobalizedString.Values[iVal];

						if (!IsValid(objContext, objCulture, objStringVal.Text, bAcceptBlanks))
						{
							objOutException = new ValidationException(FormatErrorMessage(objContext, objCulture) + "\r\n" + UIResourceManager.GetString<RequiredAttribute>("Message_Missing_String_All_Languages"));
							return false;
						}
					}

					return true;
				}
				else if (objValue is DateTime)
				{
					DateTime dtVal = (DateTime)objValue;

					// Both extremes count as unset; default(DateTime) equals MinValue and is
					// therefore rejected.
					if (dtVal == DateTime.MinValue || dtVal == DateTime.MaxValue)
						return false;
				}
				else if (objValue is Guid)
				{
					Guid uuid = (Guid)objValue;

					if (uuid == Guid.Empty)
						return false;
				}
			}
			
			return true;
		}

		protected override object[] GetErrorMessageParameters(ITypeDescriptorContext objContext, CultureInfo objCulture)
		{
			// The single parameter is the display name, which fills {0} in the message; the
			// context must have a property descriptor.
			return new object[] { objContext.PropertyDescriptor.DisplayName };
		}
	}
}
