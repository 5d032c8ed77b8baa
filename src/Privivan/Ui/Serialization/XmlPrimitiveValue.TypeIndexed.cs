/*
 * Stores a single string, number, Boolean, date/time, Time, Guid or enum value as invariant text
 * plus an index into the document's type table. TrySerialize converts a value to text and
 * registers its type. Deserialize looks the type up again and parses the text with the matching
 * XmlConvert routine, so both directions must cover the same set of types.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using Privivan.Globalization;

namespace Privivan.Ui.Serialization
{
	[Serializable()]
	[XmlRoot (ElementName = "pr")]
	[XmlType (TypeName = "pr")]
	[DebuggerDisplay("{GetType().Name}, Value={Value}, ValueTypeIndex = {ValueTypeIndex}")]
	public sealed class XmlPrimitiveValue : XmlValue
	{
		#region Construction

		public XmlPrimitiveValue()
		{
		}

		#endregion

		#region Value

		/// <summary>
		/// Text form of the value; null means no value and is not written.
		/// </summary>
		[XmlAttribute (AttributeName = "c")]
		public string Value
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool ValueSpecified
		{
			get {return (Value != null); }
		}

		/// <summary>
		/// Index into the document's type table; Deserialize resolves it with GetTypeFromAssembly
		/// to choose the parser.
		/// </summary>
		[XmlAttribute (AttributeName = "t")]
		public int ValueTypeIndex
		{
			get;
			set;
		}

		[XmlIgnore]
		public bool ValueTypeIndexIndexSpecified
		{
			get {return (this.ValueTypeIndex != 0); }
		}

		#endregion

		#region Serialization

		[XmlIgnore]
		public override bool ShouldWrite
		{
			// A value is written when it has text or a nonzero type index.
			get {return (this.ValueSpecified || this.ValueTypeIndexIndexSpecified); }
		}

		#endregion

		#region Deserialization

		public override object Deserialize (
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			EUISerializationAssignment intMode)
		{
			// The text is parsed according to the recorded type, not the receiving property's
			// type: an Int16 stored as "7" comes back as a boxed Int16 of 7.
			Type objValueType = objDocument.GetTypeFromAssembly (ValueTypeIndex);
			return StringToValueInternal (Value, objValueType);
		}

		public static bool TrySerialize (
			XmlUIObjectDocument objDocument,
			object objValue,
			out XmlPrimitiveValue objOutResult)
		{
			// Only types recognized by TryValueToStringInternal succeed; null or any other type
			// returns false and registers no type in the document.
			if (TryValueToStringInternal (objValue, out string strText))
			{
				objOutResult = new XmlPrimitiveValue ()
				{
					Value = strText,
					ValueTypeIndex = objDocument.EnsureTypeExists (objValue.GetType ()),
				};
				return true;
			}
			objOutResult = null;
			return false;
		}

		/// <summary>
		/// Types are tested in a fixed order and the first match wins, with enums checked last
		/// through IsEnum. An unlisted type raises ArgumentOutOfRangeException, and text that does
		/// not fit the type, such as "300" for Byte, raises the XmlConvert overflow or format
		/// exception.
		/// </summary>
		private static object StringToValueInternal (string strValue, Type objValueType)
		{
			if (objValueType == typeof (string))
			{
				// The text is returned unchanged, so a null Value gives null.
				return strValue;
			}
			if (objValueType == typeof (char))
			{
				return XmlConvert.ToChar (strValue);
			}
			if (objValueType == typeof (Byte))
			{
				return XmlConvert.ToByte (strValue);
			}
			if (objValueType == typeof (Int16))
			{
				return XmlConvert.ToInt16 (strValue);
			}
			if (objValueType == typeof (UInt16))
			{
				return XmlConvert.ToUInt16 (strValue);
			}
			if (objValueType == typeof (Int32))
			{
				return XmlConvert.ToInt32 (strValue);
			}
			if (objValueType == typeof (UInt32))
			{
				return XmlConvert.ToUInt32 (strValue);
			}
			if (objValueType == typeof (Int64))
			{
				return XmlConvert.ToInt64 (strValue);
			}
			if (objValueType == typeof (UInt64))
			{
				return XmlConvert.ToUInt64 (strValue);
			}
			if (objValueType == typeof (Single))
			{
				return XmlConvert.ToSingle (strValue);
			}
			if (objValueType == typeof (Double))
			{
				return XmlConvert.ToDouble (strValue);
			}
			if (objValueType == typeof (Decimal))
			{
				return XmlConvert.ToDecimal (strValue);
			}
			if (objValueType == typeof (Boolean))
			{
				return XmlConvert.ToBoolean (strValue);
			}
			if (objValueType == typeof (Time))
			{
				return Time.Parse (strValue, CultureInfo.InvariantCulture);
			}
			if (objValueType == typeof (DateTime))
			{
				// RoundtripKind keeps the DateTime kind: a UTC value written with a trailing Z
				// reads back as UTC, and an unspecified one stays unspecified.
				return XmlConvert.ToDateTime (strValue, XmlDateTimeSerializationMode.RoundtripKind);
			}
			if (objValueType == typeof (TimeSpan))
			{
				return XmlConvert.ToTimeSpan (strValue);
			}
			if (objValueType == typeof (Guid))
			{
				return XmlConvert.ToGuid (strValue);
			}
			if (objValueType.IsEnum == true)
			{
				// Enum.Parse accepts what Enum.ToString produced, including comma-separated flag
				// combinations such as "A, B" and plain numbers.
				return Enum.Parse (objValueType, strValue);
			}
			throw new ArgumentOutOfRangeException ("objValueType");
		}

		/// <summary>
		/// Mirrors StringToValueInternal type for type, so any value it accepts can be parsed back;
		/// strings pass through untouched.
		/// </summary>
		private static bool TryValueToStringInternal (object objValue, out string strOutResult)
		{
			string strValue = (objValue as string);
			if (strValue != null)
			{
				strOutResult = strValue;
				return true;
			}
			if (objValue is char objCharValue)
			{
				strOutResult = XmlConvert.ToString (objCharValue);
				return true;
			}
			if (objValue is Byte objByteValue)
			{
				strOutResult = XmlConvert.ToString (objByteValue);
				return true;
			}
			if (objValue is Int16 objInt16Value)
			{
				strOutResult = XmlConvert.ToString (objInt16Value);
				return true;
			}
			if (objValue is UInt16 objUInt16Value)
			{
				strOutResult = XmlConvert.ToString (objUInt16Value);
				return true;
			}
			if (objValue is Int32 objInt32Value)
			{
				strOutResult = XmlConvert.ToString (objInt32Value);
				return true;
			}
			if (objValue is UInt32 objUInt32Value)
			{
				strOutResult = XmlConvert.ToString (objUInt32Value);
				return true;
			}
			if (objValue is Int64 objInt64Value)
			{
				strOutResult = XmlConvert.ToString (objInt64Value);
				return true;
			}
			if (objValue is UInt64 objUInt64Value)
			{
				strOutResult = XmlConvert.ToString (objUInt64Value);
				return true;
			}
			if (objValue is Single objSingleValue)
			{
				strOutResult = XmlConvert.ToString (objSingleValue);
				return true;
			}
			if (objValue is Double objDoubleValue)
			{
				strOutResult = XmlConvert.ToString (objDoubleValue);
				return true;
			}
			if (objValue is Decimal objDecimalValue)
			{
				strOutResult = XmlConvert.ToString (objDecimalValue);
				return true;
			}
			if (objValue is Boolean objBooleanValue)
			{
				strOutResult = XmlConvert.ToString (objBooleanValue);
				return true;
			}
			if (objValue is Time objTimeValue)
			{
				// The invariant culture is used here and in Time.Parse, so the text does not
				// depend on the current culture.
				strOutResult = objTimeValue.ToString (CultureInfo.InvariantCulture);
				return true;
			}
			if (objValue is DateTime objDateTimeValue)
			{
				strOutResult = XmlConvert.ToString (objDateTimeValue, XmlDateTimeSerializationMode.RoundtripKind);
				return true;
			}
			if (objValue is TimeSpan objTimeSpanValue)
			{
				strOutResult = XmlConvert.ToString (objTimeSpanValue);
				return true;
			}
			if (objValue is Guid objGuidValue)
			{
				strOutResult = XmlConvert.ToString (objGuidValue);
				return true;
			}
			if (objValue is Enum objEnumValue)
			{
				// Gives the member name, or the number as text for a value with no named member.
				strOutResult = objEnumValue.ToString ();
				return true;
			}
			strOutResult = null;
			return false;
		}

		#endregion
	}
}
