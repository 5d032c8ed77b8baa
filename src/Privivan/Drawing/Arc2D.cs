using System;
using System.Drawing;


namespace Privivan.Drawing
{
  /// <summary>
  /// A simple structure describing an elliptical arc by its bounds
  /// and angles.
  /// </summary>
  [Serializable]
  public struct Arc2D : IArc2D, IFormattable
  {
    #region Members

    /// <summary>
    /// A zero bounds rectangle with both angles zero.
    /// </summary>
    public static readonly Arc2D Empty;

    #endregion


    #region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="Arc2D"/> structure.
    /// </summary>
    /// <param name="rcBounds">Bounds of the parent ellipse of the arc.</param>
    /// <param name="fltStartAngle">Defines the angle in degrees
    /// between the x-axis and the start point of the arc.</param>
    /// <param name="fltSweepAngle">Defines the angle in degrees
    /// between the start point and the end point of the arc.</param>
    public Arc2D( in RectangleF rcBounds, float fltStartAngle,
      float fltSweepAngle )
      : this()
    {
      // The chained this() sets all auto-properties before they are assigned.
      this.Bounds = rcBounds;
      this.StartAngle = fltStartAngle;
      this.SweepAngle = fltSweepAngle;
    }

    #endregion


    #region Properties

    /// <summary>
    /// Gets or sets the bounds of the parent ellipse of the arc.
    /// </summary>
    public RectangleF Bounds { get; set; }

    /// <summary>
    /// Defines the angle in degrees between the x-axis
    /// and the start point of the arc.
    /// </summary>
    public float StartAngle { get; set; }

    /// <summary>
    /// Defines the angle in degrees between the start point
    /// and the end point of the arc.
    /// </summary>
    public float SweepAngle { get; set; }

    #endregion


    #region Methods

    #region Overridden

    /// <summary>
    /// Converts the <see cref="Arc2D"/> object into a
    /// <see cref="String"/> representation.
    /// </summary>
    /// <returns>A <see cref="String"/> that represent the
    /// <see cref="Arc2D"/> object.</returns>
    public override string ToString()
    {
      // Null format and provider defer the formatting choices to Arc2DUtility.
      return Arc2DUtility.ConvertToString( this, null, null );
    }

    /// <summary>
    /// Converts the <see cref="Arc2D"/> object into a
    /// <see cref="String"/> representation using the specified formatter.
    /// </summary>
    /// <param name="strFormat">Specification of the format of the output.</param>
    /// <param name="objProvider">Specification of the language and local
    /// characteristics of the output.</param>
    /// <returns>A <see cref="String"/> that contains the converted
    /// representation.</returns>
    string IFormattable.ToString( string strFormat,
      IFormatProvider objProvider )
    {
      // Explicit implementation, so a format is only passed through IFormattable, for example by
      // string.Format.
      return Arc2DUtility.ConvertToString( this, strFormat, objProvider );
    }
    #endregion

    #endregion
  }
}
