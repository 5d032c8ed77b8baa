/*
 * Displays a shape style as its localized name and refuses conversion back from any type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Privivan.ComponentModel;
using Privivan.Globalization;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	public class ShapeStyleConverter : OrderedExpandableObjectConverter
	{
		public ShapeStyleConverter()
		{
		}
		
		/// <summary>
		/// Only string is advertised as a target type.
		/// </summary>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			return (typeof(System.String) == destinationType);
		}
		
		/// <summary>
		/// A non-null value becomes the name from UIObjectNameAttribute in the current culture of
		/// the culture manager found through the descriptor context; the culture argument is not
		/// used on this path. Null values and non-string targets fall through to the base
		/// converter.
		/// </summary>
		public override object ConvertTo( ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type destinationType )
		{
			if (value != null && typeof(System.String).Equals( destinationType ))
			{
				ICultureManager objCultureManager = objContext.GetRequiredCultureManager();

				return UIObjectNameAttribute.GetString( value, false, objCultureManager.CurrentCulture );
			}
			return base.ConvertTo( objContext, objCulture, value, destinationType );
		}
		
		public override bool CanConvertFrom( ITypeDescriptorContext objContext, Type objSourceType )
		{
			// Always false, so no text can be parsed back into a style.
			return false;
		}

		public override object ConvertFrom( ITypeDescriptorContext objContext, CultureInfo objCulture, object value )
		{
			return base.ConvertFrom( objContext, objCulture, value );
		}
	}
}
