/*
 * Wraps single primitive values for XML storage. TrySerialize inspects the runtime type of a boxed
 * value and returns a matching typed record that keeps the value in attribute v. Enums become a
 * name string plus an index into the document's type table. Each record's Deserialize returns the
 * value boxed as its original CLR type, and the enum record parses its name against the type found
 * through that index. For any other type TrySerialize returns false, so the caller can handle the
 * value another way.
 */
using System;
using System.Diagnostics;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan;
using Privivan.Ui.Serialization;
using System.Xml.Serialization;

namespace Privivan.Ui.Serialization
{
	/// <summary>
	/// Every concrete record type is listed so that XmlSerializer accepts it wherever an
	/// XmlPrimitiveValue is declared. A new record type must be added here as well.
	/// </summary>
	[XmlInclude (typeof (BooleanPrimitiveValue))]
	[XmlInclude (typeof (Int16PrimitiveValue))]
	[XmlInclude (typeof (Int32PrimitiveValue))]
	[XmlInclude (typeof (Int64PrimitiveValue))]
	[XmlInclude (typeof (UInt16PrimitiveValue))]
	[XmlInclude (typeof (UInt32PrimitiveValue))]
	[XmlInclude (typeof (UInt64PrimitiveValue))]
	[XmlInclude (typeof (SinglePrimitiveValue))]
	[XmlInclude (typeof (DoublePrimitiveValue))]
	[XmlInclude (typeof (DecimalPrimitiveValue))]
	[XmlInclude (typeof (CharPrimitiveValue))]
	[XmlInclude (typeof (BytePrimitiveValue))]
	[XmlInclude (typeof (SBytePrimitiveValue))]
	[XmlInclude (typeof (StringPrimitiveValue))]
	[XmlInclude (typeof (GuidPrimitiveValue))]
	[XmlInclude (typeof (TimeSpanPrimitiveValue))]
	[XmlInclude (typeof (DateTimePrimitiveValue))]
	[XmlInclude (typeof (DateTimeOffsetPrimitiveValue))]
	[XmlInclude (typeof (EnumPrimitiveValue))]
	public abstract class XmlPrimitiveValue : XmlValue
	{
		protected XmlPrimitiveValue ()
		{
		}

		/// <summary>
		/// Returns true with a record for enums, the primitive TypeCode types, strings, Guid,
		/// TimeSpan and DateTimeOffset. For null, DBNull and any other type it returns false with a
		/// null record.
		/// </summary>
		public static bool TrySerialize (XmlUIObjectDocument objDocument, object objValue, out XmlPrimitiveValue objOutValue)
		{
			if (objValue != null)
			{
				Type objType = objValue.GetType ();

				// Enums are tested before the TypeCode switch because GetTypeCode reports an
				// enum's underlying type. Without this check an enum would be stored as a plain
				// integer and lose its type.
				if (objType.IsEnum)
				{
					// ToString gives the member name, a comma list for combined flags, or the
					// number when no name matches.
					objOutValue = new EnumPrimitiveValue ()
					{
						TypeIndex = objDocument.Types.EnsureItemIndex (objType),
						Value = objValue.ToString ()
					};
					return true;
				}

				// For non-enum values the TypeCode names the boxed value's own type, so each
				// unboxing cast below matches exactly.
				switch (Type.GetTypeCode (objType))
				{
				case TypeCode.Boolean:
					objOutValue = new BooleanPrimitiveValue () { Value = (bool)objValue };
					return true;
				case TypeCode.Char:
					objOutValue = new CharPrimitiveValue () { Value = (char)objValue };
					return true;
				case TypeCode.SByte:
					objOutValue = new SBytePrimitiveValue () { Value = (sbyte)objValue };
					return true;
				case TypeCode.Byte:
					objOutValue = new BytePrimitiveValue () { Value = (byte)objValue };
					return true;
				case TypeCode.Int16:
					objOutValue = new Int16PrimitiveValue () { Value = (short)objValue };
					return true;
				case TypeCode.UInt16:
					objOutValue = new UInt16PrimitiveValue () { Value = (ushort)objValue };
					return true;
				case TypeCode.Int32:
					objOutValue = new Int32PrimitiveValue () { Value = (int)objValue };
					return true;
				case TypeCode.UInt32:
					objOutValue = new UInt32PrimitiveValue () { Value = (uint)objValue };
					return true;
				case TypeCode.Int64:
					objOutValue = new Int64PrimitiveValue () { Value = (long)objValue };
					return true;
				case TypeCode.UInt64:
					objOutValue = new UInt64PrimitiveValue () { Value = (ulong)objValue };
					return true;
				case TypeCode.Single:
					objOutValue = new SinglePrimitiveValue () { Value = (float)objValue };
					return true;
				case TypeCode.Double:
					objOutValue = new DoublePrimitiveValue () { Value = (double)objValue };
					return true;
				case TypeCode.Decimal:
					objOutValue = new DecimalPrimitiveValue () { Value = (decimal)objValue };
					return true;
				case TypeCode.DateTime:
					objOutValue = new DateTimePrimitiveValue () { Value = (DateTime)objValue };
					return true;
				case TypeCode.String:
					objOutValue = new StringPrimitiveValue () { Value = objValue.ToString () };
					return true;
				default:
					// Guid, TimeSpan and DateTimeOffset all report TypeCode.Object, so they are
					// recognised here by exact type. Any other type breaks out to the false
					// result.
					if (objType == typeof (Guid))
					{
						objOutValue = new GuidPrimitiveValue () { Value = (Guid)objValue };
						return true;
					}
					else if (objType == typeof (TimeSpan))
					{
						objOutValue = new TimeSpanPrimitiveValue () { Value = (TimeSpan)objValue };
						return true;
					}
					else if (objType == typeof (DateTimeOffset))
					{
						objOutValue = new DateTimeOffsetPrimitiveValue () { Value = (DateTimeOffset)objValue };
						return true;
					}
					break;
				}
			}

			// This is the shared exit for null and unsupported values; the out parameter must be
			// assigned on this path too.
			objOutValue = null;

			return false;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public sealed class EnumPrimitiveValue : XmlPrimitiveValue
	{
		public EnumPrimitiveValue ()
		{
		}

		[XmlAttribute (AttributeName = "v")]
		public string Value
		{
			get;
			set;
		}

		/// <summary>
		/// TypeIndex must point at the type table entry added by TrySerialize, since Deserialize
		/// resolves the enum type through it.
		/// </summary>
		[XmlAttribute (AttributeName = "t")]
		public int TypeIndex
		{
			get;
			set;
		}

		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			// Enum.Parse accepts the names, comma lists and numeric strings that ToString
			// produces. A flags value such as "Read, Write" or an undefined value such as "8"
			// therefore round-trips.
			return Enum.Parse (objDocument.Types.GetItemTypeObject (this.TypeIndex), this.Value);
		}
	}

	/// <summary>
	/// This is the base for the typed records. Value is written as attribute v, and each subclass
	/// only adds a Deserialize that returns Value boxed as T.
	/// </summary>
	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public abstract class PrimitiveValue<T> : XmlPrimitiveValue
	{
		protected PrimitiveValue ()
		{
		}

		[XmlAttribute (AttributeName = "v")]
		public T Value
		{
			get;
			set;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class BooleanPrimitiveValue : PrimitiveValue<bool>
	{
		/// <summary>
		/// Returns Value boxed as bool. The numeric, character, date and Guid records below follow
		/// the same pattern, so a stored short comes back as a boxed short and not as an int.
		/// </summary>
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class Int16PrimitiveValue : PrimitiveValue<short>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class Int32PrimitiveValue : PrimitiveValue<int>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class Int64PrimitiveValue : PrimitiveValue<long>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class UInt16PrimitiveValue : PrimitiveValue<ushort>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class UInt32PrimitiveValue : PrimitiveValue<uint>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class UInt64PrimitiveValue : PrimitiveValue<ulong>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class SinglePrimitiveValue : PrimitiveValue<float>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class DoublePrimitiveValue : PrimitiveValue<double>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class DecimalPrimitiveValue : PrimitiveValue<decimal>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class CharPrimitiveValue : PrimitiveValue<char>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class BytePrimitiveValue : PrimitiveValue<byte>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class SBytePrimitiveValue : PrimitiveValue<sbyte>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class StringPrimitiveValue : PrimitiveValue<string>
	{
		/// <summary>
		/// Returns the stored string, or null when attribute v was absent on reading and Value was
		/// never set.
		/// </summary>
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}
	
	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class GuidPrimitiveValue : PrimitiveValue<Guid>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class TimeSpanPrimitiveValue : PrimitiveValue<TimeSpan>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class DateTimePrimitiveValue : PrimitiveValue<DateTime>
	{
		/// <summary>
		/// Returns the DateTime read from attribute v. TrySerialize reaches this record through
		/// TypeCode.DateTime rather than through an exact type check.
		/// </summary>
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			return this.Value;
		}
	}

	[DebuggerDisplay ("{GetType().Name}, Value={Value}")]
	public class DateTimeOffsetPrimitiveValue : PrimitiveValue<DateTimeOffset>
	{
		public override object Deserialize (XmlUIObjectDocument objDocument, IUISerializationContext objContext, EUISerializationAssignment intMode)
		{
			// Returns the DateTimeOffset read from attribute v. TrySerialize reaches this record
			// only through its exact type check in the default branch.
			return this.Value;
		}
	}
}
