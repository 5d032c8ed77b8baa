/*
 * Helpers around TypeConverter; the Try methods report success through a Boolean and an out value.
 * Conversions from a value go through one core TryConvertFrom, and conversions to a type through
 * one core TryConvertTo. Most other overloads only choose the converter and fill in defaults,
 * taking it from the context's property, the value's own type or the destination type. Both cores
 * pair a converter call, whose exceptions are swallowed, with plain assignment of a compatible
 * value and a null result for nullable destinations. The ConvertToString overloads fall back to
 * StringUtility.ToString.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Privivan.Reflection;
using Privivan.Text;

namespace Privivan.ComponentModel
{
	public static class TypeConverterUtility
	{
		public static Boolean TryConvertFrom(this TypeConverter objConverter, ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue, Type objSourceType, Type objDestinationType, out Object objOutResult)
		{
			Type objContextPropertyType = null;

			if (objContext != null)
			{
				PropertyDescriptor objProperty = objContext.PropertyDescriptor;

				if (objProperty != null)
				{
					objContextPropertyType = objProperty.PropertyType;
				}
			}

			// A missing destination type falls back to the context property's type.
			if (objDestinationType == null)
			{
				objDestinationType = objContextPropertyType;
			}

			// A non-null value's runtime type overrides the given source type, which therefore
			// matters only for a null value.
			if (objValue != null)
			{
				objSourceType = objValue.GetType();
			}

			if (objSourceType != null)
			{
				try
				{
					// The converter is tried first. Any exception from CanConvertFrom or
					// ConvertFrom is swallowed, and the fallbacks below are tried.
					if (objConverter.CanConvertFrom(objContext, objSourceType) == true)
					{
						objOutResult = objConverter.ConvertFrom(objContext, objCulture, objValue);

						return true;
					}
				}
				catch
				{
				}

				if (objDestinationType != null)
				{
					// A value already of a compatible type is returned unchanged, with no
					// conversion.
					if (objDestinationType.IsAssignableFrom(objSourceType) == true)
					{
						objOutResult = objValue;

						return true;
					}
					else
					{
						if (objValue != null)
						{
							// When the converter could not convert, an IConvertible value meets a
							// primitive destination: the string "42" to Int32 becomes 42 through
							// Convert.ChangeType. Decimal, DateTime and String are not primitive
							// and get no such fallback.
							if (objValue is IConvertible)
							{
								// The changed value is returned when the change succeeds; a failed
								// change falls through and a non-null value ends by returning false.
								if (objDestinationType.IsPrimitive == true)
								{
									try
									{
										objOutResult = Convert.ChangeType(objValue, objDestinationType, objCulture);

										return true;
									}
									catch
									{
									}
								}
							}
						}
					}
				}
			}

			// A null value succeeds with a null result only when NullableUtility.IsNullable
			// accepts the destination type.
			if (objValue == null)
			{
				if (objDestinationType != null)
				{
					if (NullableUtility.IsNullable(objDestinationType) == true)
					{
						objOutResult = null;

						return true;
					}
				}
			}

			objOutResult = null;

			return false;
		}

		public static Boolean TryConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue, out Object objOutResult)
		{
			if (objContext != null)
			{
				PropertyDescriptor objProperty = objContext.PropertyDescriptor;

				if (objProperty != null)
				{
					TypeConverter objConverter = objProperty.Converter;

					if (objConverter != null)
					{
						// Converter and target type both come from the context's property. No
						// source type is passed, so a null value is accepted only for a nullable
						// property type.
						return TryConvertFrom(objConverter, objContext, objCulture, objValue, null, null, out objOutResult);
					}
				}
			}

			objOutResult = null;

			return false;
		}

		public static Boolean TryConvertFrom(CultureInfo objCulture, Object objValue, Type objSourceType, Type objDestinationType, out Object objOutResult)
		{
			// Uses the destination type's converter, with no context.
			TypeConverter objConverter = TypeDescriptor.GetConverter(objDestinationType);

			if (objConverter != null)
			{
				return TryConvertFrom(objConverter, null, objCulture, objValue, null, objDestinationType, out objOutResult);
			}

			objOutResult = null;

			return false;
		}

		public static Boolean TryConvertFrom(CultureInfo objCulture, Object objValue, Type objDestinationType, out Object objOutResult)
		{
			// No source type is passed, so the value's runtime type is used, and a null value
			// relies on the nullable check.
			return TryConvertFrom(objCulture, objValue, null, objDestinationType, out objOutResult);
		}

		public static Boolean TryConvertTo<T>(ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue, out T objOutResult)
		{
			// The out value stays default(T) on failure. On success the object result is cast to
			// T.
			objOutResult = default(T);

			Object objOutValue;

			if (TryConvertTo(objContext, objCulture, objValue, typeof(T), out objOutValue) == true)
			{
				objOutResult = (T)objOutValue;

				return true;
			}

			return false;
		}

		public static Boolean TryConvertTo<T>(this TypeConverter objConverter, ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue, out T objOutResult)
		{
			objOutResult = default(T);

			Object objOutValue;

			if (TryConvertTo(objConverter, objContext, objCulture, objValue, typeof(T), out objOutValue) == true)
			{
				objOutResult = (T)objOutValue;

				return true;
			}

			return false;
		}

		public static Boolean TryConvertTo<T>(this TypeConverter objConverter, CultureInfo objCulture, Object objValue, out T objOutResult)
		{
			objOutResult = default(T);

			Object objOutValue;

			if (TryConvertTo(objConverter, objCulture, objValue, typeof(T), out objOutValue) == true)
			{
				objOutResult = (T)objOutValue;

				return true;
			}

			return false;
		}

		public static Boolean TryConvertToBool(this TypeConverter objConverter, ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue, out Boolean bOutResult)
		{
			// Tries the converter first, then accepts a boxed Boolean value as it is.
			if (TryConvertTo<Boolean>(objConverter, objContext, objCulture, objValue, out bOutResult) == true)
			{
				return true;
			}

			if (objValue != null)
			{
				if (objValue is Boolean)
				{
					var bValue = (Boolean)objValue;

					bOutResult = bValue;

					return true;
				}
			}

			return false;
		}

		public static String ConvertToString(this TypeConverter objConverter, ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue)
		{
			String strOutResult;

			// A string value is returned as is by TryConvertTo's assignability check, so the
			// converter only runs for other types.
			if (TryConvertTo(objConverter, objContext, objCulture, objValue, out strOutResult) == true)
			{
				return strOutResult;
			}

			return StringUtility.ToString(objValue, objCulture);
		}

		public static String ConvertToString(ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue)
		{
			if (objContext != null)
			{
				PropertyDescriptor objProperty = objContext.PropertyDescriptor;

				if (objProperty != null)
				{
					// Uses the property's converter whenever the context names a property. Without
					// a property, StringUtility formats the value.
					return ConvertToString(objProperty.Converter, objContext, objCulture, objValue);
				}
			}

			return StringUtility.ToString(objValue, objCulture);
		}

		public static String ConvertToString(this TypeConverter objConverter, CultureInfo objCulture, Object objValue)
		{
			return ConvertToString(objConverter, null, objCulture, objValue);
		}

		public static String ConvertToString(Object objItem, PropertyDescriptor objProperty)
		{
			return ConvertToString(objItem, objProperty, objProperty.Converter);
		}

		public static String ConvertToString(Object objItem, PropertyDescriptor objProperty, TypeConverter objConverter)
		{
			return ConvertToString(objItem, objProperty, objConverter, CultureInfo.CurrentCulture);
		}

		public static String ConvertToString(Object objItem, PropertyDescriptor objProperty, TypeConverter objConverter, CultureInfo objCulture)
		{
			var objValue = objProperty.GetValue(objItem);

			return ConvertToString(objItem, objProperty, objConverter, objCulture, objValue);
		}

		public static String ConvertToString(Object objItem, PropertyDescriptor objProperty, TypeConverter objConverter, CultureInfo objCulture, Object objValue)
		{
			if (objConverter != null)
			{
				// Item and property are wrapped as the descriptor context handed to the converter.
				var objContext = new DynamicTypeDescriptorContext(objItem, objProperty);

				return ConvertToString(objConverter, objContext, objCulture, objValue);
			}

			return StringUtility.ToString(objValue, objCulture);
		}

		/// <summary>
		/// Converte el valor a String.
		/// </summary>
		public static String ConvertToString(CultureInfo objCulture, Object objValue)
		{
			// Uses the converter of the value's own type. A null value goes straight to
			// StringUtility.
			var objConverter = objValue != null ? TypeDescriptor.GetConverter(objValue) : null;

			if (objConverter != null)
			{
				return ConvertToString(objConverter, null, objCulture, objValue);
			}

			return StringUtility.ToString(objValue, objCulture);
		}

		public static Boolean TryConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue, Type objDestinationType, out Object objOutResult)
		{
			// Tries two converters in turn: first the one for the value's own type, then the
			// context property's. A null value skips the first.
			if (objValue != null)
			{
				TypeConverter objConverter = TypeDescriptor.GetConverter(objValue);

				if (objConverter != null)
				{
					if (TryConvertTo(objConverter, objContext, objCulture, objValue, objDestinationType, out objOutResult) == true)
					{
						return true;
					}
				}
			}

			if (objContext != null)
			{
				PropertyDescriptor objProperty = objContext.PropertyDescriptor;

				if (objProperty != null)
				{
					TypeConverter objConverter = objProperty.Converter;

					if (objConverter != null)
					{
						if (TryConvertTo(objConverter, objContext, objCulture, objValue, objDestinationType, out objOutResult) == true)
						{
							return true;
						}
					}
				}
			}

			objOutResult = null;

			return false;
		}

		public static Boolean TryConvertTo(this TypeConverter objConverter, ITypeDescriptorContext objContext, CultureInfo objCulture, Object objValue, Type objDestinationType, out Object objOutResult)
		{
			if (objValue != null)
			{
				var objOriginalType = objValue.GetType();

				// A value already assignable to the destination is returned without the converter.
				// So Int32 5 to Object yields 5 itself, while 5 to String goes to the converter.
				if (objDestinationType.IsAssignableFrom(objOriginalType) == true)
				{
					objOutResult = objValue;

					return true;
				}
			}

			try
			{
				// Exceptions from the converter are swallowed, so a failed conversion reports
				// false instead of throwing.
				if (objConverter.CanConvertTo(objContext, objDestinationType) == true)
				{
					objOutResult = objConverter.ConvertTo(objContext, objCulture, objValue, objDestinationType);

					return true;
				}
			}
			catch
			{
			}

			// For a null value with no converter result, the call succeeds with null only for a
			// destination NullableUtility accepts.
			if (objValue == null)
			{
				if (NullableUtility.IsNullable(objDestinationType) == true)
				{
					objOutResult = null;

					return true;
				}
			}

			objOutResult = null;

			return false;
		}

		public static Boolean TryConvertTo(this TypeConverter objConverter, CultureInfo objCulture, Object objValue, Type objDestinationType, out Object objOutResult)
		{
			return TryConvertTo(objConverter, null, objCulture, objValue, objDestinationType, out objOutResult);
		}
	}
}
