using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

using Privivan.Drawing;


namespace Privivan.ComponentModel
{
  /// <summary>
  /// An image converter that shows an image as its type name and also accepts icons.
  /// </summary>
  public class SimpleImageConverter : ImageConverter
  {
    #region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleImageConverter"/>
    /// class.
    /// </summary>
    public SimpleImageConverter()
    {
    }

    #endregion


    #region Methods

    #region Public

    /// <summary>
    /// Returns whether this converter can convert the object to the
    /// specified type, using the specified context.
    /// </summary>
    /// <param name="context">An <see cref="ITypeDescriptorContext"/></param>
    /// <param name="destinationType">A <see cref="Type"/></param>
    /// <returns>
    /// <see langword="true"/> if this converter can perform the
    /// conversion; otherwise, <see langword="false"/>.
    /// </returns>
    public override bool CanConvertTo( ITypeDescriptorContext context,
      Type destinationType )
    {
      // Kept only to pair with ConvertTo; this behaves exactly like the base.
      return base.CanConvertTo( context, destinationType );
    }

    /// <summary>
    /// Converts the given value object to the specified type, using the
    /// specified context and culture information.
    /// </summary>
    /// <param name="context">An <see cref="ITypeDescriptorContext"/>
    /// that provides a format context. You can use this object to get
    /// additional information about the environment this converter is
    /// being invoked from. This may be <see langword="null"/>, so you
    /// should always check. Also, properties on the context object may
    /// also return <see langword="null"/>.</param>
    /// <param name="culture">A <see cref="CultureInfo"/>. If
    /// <see langword="null"/> is passed, the current culture is assumed.</param>
    /// <param name="value">The <see cref="Object"/> to convert.</param>
    /// <param name="destinationType">The <see cref="Type"/> to convert the
    /// <paramref name="value"/> parameter to.</param>
    /// <returns>
    /// An <see cref="Object"/> that represents the converted value.
    /// </returns>
    public override object ConvertTo( ITypeDescriptorContext context,
      CultureInfo culture, object value, Type destinationType )
    {
      // Example: a Bitmap is shown as "(Bitmap)"; a null value shows as null.
      if ( typeof( string ) == destinationType )
      {
        Image objImage;

        objImage = value as Image;

        if ( objImage == null )
        {
          return null;
        }

        return "(" + objImage.GetType().Name + ")";
      }
      else
      {
        return base.ConvertTo( context, culture, value, destinationType );
      }
    }

    /// <summary>
    /// Returns a value indicating whether this converter can convert an
    /// object in the given source type to the native type of the
    /// converter using the context.
    /// </summary>
    public override bool CanConvertFrom( ITypeDescriptorContext context,
      Type sourceType )
    {
      // Only Icon is reported as a source type, so string and byte array input is not advertised,
      // although ConvertFrom still forwards them to the base.
      return ( typeof( Icon ) == sourceType );
    }

    /// <summary>
    /// Converts the given object to the converter's native type.
    /// </summary>
    /// <param name="context">An <see cref="ITypeDescriptorContext"/>
    /// that provides a format context.</param>
    /// <param name="culture">A <see cref="CultureInfo"/>. If
    /// <see langword="null"/> is passed, the current culture is assumed.</param>
    /// <param name="value">The value to convert.</param>
    /// <returns>
    /// An <see cref="Object"/> that represents the converted value.
    /// </returns>
    public override object ConvertFrom( ITypeDescriptorContext context,
      CultureInfo culture, object value )
    {
      Bitmap objBitmap;

      // The null check is redundant because "is" is already false for null.
      if ( ( value != null ) && ( value is Icon ) )
      {
        objBitmap = BitmapFactory.CreateFromIcon( ( Icon )value,
          InterpolationMode.HighQualityBicubic );

        // A null result from CreateFromIcon is turned into an exception instead of a null property
        // value.
        if ( objBitmap == null )
        {
          throw new ApplicationException(
            "Unable to create bitmap from icon!" );
        }

        return objBitmap;
      }
      else
      {
        return base.ConvertFrom( context, culture, value );
      }
    }

    /// <summary>
    /// Gets a value indicating whether this object supports properties.
    /// </summary>
    /// <param name="context">An <see cref="ITypeDescriptorContext"/>
    /// that provides a format context.</param>
    /// <returns>
    /// Always <see langword="false"/>.
    /// </returns>
    public sealed override bool GetPropertiesSupported(
      ITypeDescriptorContext context )
    {
      // Sealed so that derived converters cannot expose image sub-properties.
      return false;
    }

    #endregion

    #endregion
  }
}
