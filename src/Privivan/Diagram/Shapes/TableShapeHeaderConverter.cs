/*
 * Converts a TableShapeHeader to its Text for display, and reports conversion from any type as
 * unsupported.
 */
namespace Privivan.Diagram.Shapes
{
	using System;
	using System.ComponentModel;
	using System.Globalization;

	using Privivan.ComponentModel;
	using Privivan.Ui;

	public class TableShapeHeaderConverter : OrderedExpandableObjectConverter
	{
		public TableShapeHeaderConverter()
			: base()
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return typeof(string) == destinationType;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			TableShapeHeader objHeader;

			// Conversion happens only when the value is non-null, the target is string, and the
			// value casts to TableShapeHeader. Otherwise the base converter handles it.
			if ((value != null) && typeof(string).Equals(destinationType) && ((objHeader = UIObjectUtility.DynamicCast<TableShapeHeader>(value)) != null))
			{
				return objHeader.Text;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext objContext, Type objSourceType)
		{
			// Returns false for every source type, so entered text is never parsed back into a
			// header.
			return false;
		}

		public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
		{
			return base.ConvertFrom(objContext, objCulture, value);
		}
	}
}
