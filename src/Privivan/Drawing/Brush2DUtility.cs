/*
 * Builds new Blend and ColorBlend objects whose arrays come from ArrayUtility.Clone of the
 * source's arrays.
 */
using System.Drawing.Drawing2D;
using Privivan.Collections;

namespace Privivan.Drawing
{
  public static class Brush2DUtility
  {
    /// <summary>
    /// objValue must not be null, as its properties are read without a check.
    /// </summary>
    public static Blend Clone( Blend objValue )
    {
      Blend objResult = new Blend();

      // A null source array is skipped, so the result keeps the new object's own default array
      // there.
      if ( objValue.Factors != null )
      {
        objResult.Factors =
          ArrayUtility.Clone( objValue.Factors );
      }
      if ( objValue.Positions != null )
      {
        objResult.Positions =
          ArrayUtility.Clone( objValue.Positions );
      }

      return objResult;
    }

    public static ColorBlend Clone( ColorBlend objValue )
    {
      ColorBlend objResult = new ColorBlend();

      if ( objValue.Colors != null )
      {
        objResult.Colors =
          ArrayUtility.Clone( objValue.Colors );
      }
      if ( objValue.Positions != null )
      {
        objResult.Positions =
          ArrayUtility.Clone( objValue.Positions );
      }

      return objResult;
    }
  }
}
