/*
 * Records the outcome of validating one property of a component: a list of per-validator results
 * and an optional nested ObjectValidationResult for the property's value. When reporting, it reads
 * the current property value and renders it as text through the property's converter. It adds
 * "name (value=..., type=...)" to the path and then delegates to each failed validator and to the
 * nested result. GetErrorMessage returns the first failing validator's message.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace Privivan.ComponentModel
{
	public sealed class PropertyValidationResult : ValidationResult
	{
		private PropertyValidationValidatorResultCollection m_objValidatorResults;

		public PropertyValidationResult(object objComponent, PropertyDescriptor objProperty)
		{
			this.Component = objComponent;
			this.Property = objProperty;
		}
				
		public override bool Succeeded
		{
			get 
			{
				// Once a nested value result is set, it alone decides Succeeded and the validator
				// results are ignored, although AppendExceptions still reports failed validators.
				if (ValueResult != null)
					return ValueResult.Succeeded;

				return ValidatorResults.Succeeded; 
			}
		}

		public object Component
		{
			get;
			private set;
		}

		public PropertyDescriptor Property
		{
			get;
			private set;
		}

		public PropertyValidationValidatorResultCollection ValidatorResults
		{
			get 
			{
				if (m_objValidatorResults == null)
				{
					m_objValidatorResults = new PropertyValidationValidatorResultCollection();
				}

				return m_objValidatorResults; 
			}
		}

		public ObjectValidationResult ValueResult
		{
			get; 
			set;
		}

		public override bool AppendExceptions(ExceptionValidationResultCollection objResult, string strPath)
		{
			bool bAppended = false;

			if (this.Property != null)
			{
				string strPropertyName = this.Property.DisplayName;
				string strValue = null;

				// The value is read at report time, so it can differ from the value that was
				// validated if the component changed since.
				object objValue = this.Property.GetValue(this.Component);
				TypeConverter objConverter = this.Property.Converter;

				if (objConverter != null)
				{
					// The context carries the component and the property, so the converter can
					// base its text on them.
					var objContext = new Privivan.Reflection.DynamicTypeDescriptorContext(this.Component, this.Property);
					strValue = TypeConverterUtility.ConvertToString(objConverter, objContext, CultureInfo.CurrentUICulture, objValue);
				}
				else if (objValue != null)
				{
					strValue = objValue.ToString();
				}

				// Uses the runtime type when there is a value and the declared type otherwise; for
				// example, an object-typed property holding 5 shows type='Int32'.
				var objPropertyType = (objValue != null ? objValue.GetType() : this.Property.PropertyType);

				for (int iValidator = 0; iValidator < this.ValidatorResults.Count; iValidator++)
				{
					PropertyValidationValidatorResult objValidator = this.ValidatorResults[iValidator];

					if (objValidator.Failed)
					{
						StringBuilder objPathBuilder = new StringBuilder();

						if (!string.IsNullOrEmpty(strPath))
							objPathBuilder.Append(strPath);

						objPathBuilder.Append(strPropertyName);
						objPathBuilder.AppendFormat(" (value='{0}', type='{1}')", (strValue ?? "(null)"), objPropertyType.Name);
						// " >> " ends the path before the validator's message, while the nested
						// result below continues the path with ".". Example: "Name
						// (value='(null)', type='String') >> ".
						objPathBuilder.Append(" >> ");

						bAppended |= objValidator.AppendExceptions(objResult, objPathBuilder.ToString());
					}
				}

				if (this.ValueResult != null && this.ValueResult.Failed)
				{
					StringBuilder objPathBuilder = new StringBuilder();

					if (!string.IsNullOrEmpty(strPath))
						objPathBuilder.Append(strPath);

					objPathBuilder.Append(strPropertyName);
					objPathBuilder.AppendFormat(" (value='{0}', type='{1}')", (strValue ?? "(null)"), objPropertyType.Name);
					objPathBuilder.Append(".");

					bAppended |= this.ValueResult.AppendExceptions(objResult, objPathBuilder.ToString());
				}
			}

			return bAppended;
		}

		/// <summary>
		/// Returns an empty string when no validator failed; the nested ValueResult is not
		/// consulted.
		/// </summary>
		public string GetErrorMessage()
		{
			for (int i = 0; i < this.ValidatorResults.Count; i++)
			{
				var objValidatorResult = this.ValidatorResults[i];

				if (objValidatorResult.Failed)
					return objValidatorResult.Exception.Message;
			}

			return string.Empty;
		}
	}
}
