using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using Privivan.Drawing;


namespace Privivan.ComponentModel
{
  /// <summary>
  /// A ColorConverter that formats and parses colours through ColorUtility instead of the base
  /// format.
  /// </summary>
  public class HtmlColorConverter : ColorConverter
  {
    #region Methods

    #region Public

    /// <summary>
    /// Converts the given value object to the specified type, using
    /// the specified context and culture information.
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
      CultureInfo culture, object value, System.Type destinationType )
    {
      // Only string output is customised; other target types fall through to ColorConverter.
      if ( typeof( string ).Equals( destinationType ) )
      {
        // A null or non-colour value is formatted as black instead of throwing.
        if ( ( value == null ) || ( !( value is Color ) ) )
        {
          value = Color.Black;
        }

        return ColorUtility.ToString( ( Color )value );
      }
      else
      {
        return base.ConvertTo( context, culture, value, destinationType );
      }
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
      string strColor;

      strColor = ( value as string );

      if ( !string.IsNullOrEmpty( strColor ) )
      {
        // Unparseable text yields ColorUtility.DefaultColor instead of an exception.
        return ColorUtility.ParseColor( strColor, ColorUtility.DefaultColor );
      }
      else
      {
        // Empty strings and non-string values go to the base converter.
        return base.ConvertFrom( context, culture, value );
      }
    }

    #endregion

    #endregion
  }
}
