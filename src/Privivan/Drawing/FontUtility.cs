using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Drawing;

public static class FontUtility
{
    /// <summary>
    /// Reference comparison on the two defaults: an equal font created separately is not treated as
    /// a system font.
    /// </summary>
    public static bool IsSystemFont(Font objFont)
    {
        if (objFont.IsSystemFont)
            return true;

        if (objFont == SystemFonts.DefaultFont)
            return true;

        if (objFont == Control.DefaultFont)
            return true;

        return false;
    }

    /// <summary>
    /// Retrieves the height of the specified <see cref="Font"/>, in pixels.
    /// </summary>
    /// <returns>The height of the specified <see cref="Font"/>, in pixels.</returns>
    public static float GetHeightInPixels(this Font objFont, IDpiProvider objDpiProvider)
    {
        return objFont.GetHeight(objDpiProvider.DpiY);
    }

    /// <summary>
    /// Retrieves the height of the specified <see cref="Font"/>,
    /// in the specified <see cref="EScaleUnit"/>.
    /// </summary>
    /// <returns>The height of the specified <see cref="Font"/>,
    /// in the specified <see cref="EScaleUnit"/>.</returns>
    public static float GetHeightInScaleUnits(this Font objFont, EScaleUnit intUnit, IDpiProvider objDpiProvider)
    {
        // Only a pixel font asked for in pixels uses GDI+ GetHeight directly. Every other case
        // scales the em size by line spacing over em height.
        if (objFont.Unit == GraphicsUnit.Pixel && intUnit == EScaleUnit.Pixel)
        {
            return objFont.GetHeightInPixels(objDpiProvider);
        }

        float fltSize = objFont.GetSizeInScaleUnits(intUnit, objDpiProvider);
        var fontFamily = objFont.FontFamily;
        var style = objFont.Style;
        // Example: 12 pt with line spacing 2355 over em height 2048 gives about 13.8 pt.
        return fltSize * ((float)fontFamily.GetLineSpacing(style) / fontFamily.GetEmHeight(style));
    }

    /// <summary>
    /// Retrieves the ascent and descent of the specified <see cref="Font"/>,
    /// in the specified <see cref="EScaleUnit"/>.
    /// </summary>
    public static void GetAscentDescentInScaleUnits(this Font objFont, EScaleUnit intUnit, IDpiProvider objDpiProvider, out float fltOutAscent, out float fltOutDescent)
    {
        float fltSize = objFont.GetSizeInScaleUnits(intUnit, objDpiProvider);
        var fontFamily = objFont.FontFamily;
        var style = objFont.Style;
        float fltEmHeight = fontFamily.GetEmHeight(style);
        fltOutAscent = fltSize * (fontFamily.GetCellAscent(style) / fltEmHeight);
        fltOutDescent = fltSize * (fontFamily.GetCellDescent(style) / fltEmHeight);
    }

    /// <summary>
    /// Converts the specified font size from points to em size.
    /// Em size is height of the font if ascent and descent are defined to be 1.
    /// </summary>
    /// <remarks>
    /// This function gets the em size for a image file that should later be
    /// generated at the given resolution. Thus we use the screen resolution as
    /// starting point (as we want the image to look like it did on screen).
    /// </remarks>
    /// <param name="objDpiProvider">DpiProvider containing the resulting Font em size.</param>
    /// <param name="fltSizeInPoints">Font size in points.</param>
    public static float GetEmSize(IDpiProvider objDpiProvider, float fltSizeInPoints)
    {
        // Example: 12 pt at 96 DPI gives 96 / 72 * 12 = 16.
        return objDpiProvider.DpiY / ScaleUnitUtility.PointsPerInch * fltSizeInPoints;
    }

    /// <summary>
    /// Converts the specified font size from points to em size.
    /// Em size is height of the font if ascent and descent are defined to be 1.
    /// </summary>
    /// <remarks>
    /// This function gets the em size for a image file that should later be
    /// generated at the given resolution. Thus we use the screen resolution as
    /// starting point (as we want the image to look like it did on screen).
    /// </remarks>
    public static float GetEmSize(this Font objFont, IDpiProvider objDpiProvider)
    {
        float fltSizeInPoints = objFont.GetSizeInPoints(objDpiProvider);
        return GetEmSize(objDpiProvider, fltSizeInPoints);
    }

    /// <summary>
    /// Calculates the font size in pixels.
    /// </summary>
    public static float GetSizeInPixels(this Font objFont, IDpiProvider objDpiProvider)
    {
        float sizeInPixels = objFont.GetHeightInPixels(objDpiProvider);
        var style = objFont.Style;
        var fontFamily = objFont.FontFamily;
        // Inverse of the height calculation: line height times em height over line spacing gives
        // back the em size.
        return sizeInPixels * fontFamily.GetEmHeight(style) / fontFamily.GetLineSpacing(style);
    }

    public static float GetSizeInPoints(this Font objFont, IDpiProvider objDpiProvider)
    {
        if (objFont.Unit == GraphicsUnit.Point)
        {
            return objFont.Size;
        }

        // Converts pixels to points with vertical DPI: 16 px at 96 DPI gives 16 * 72 / 96 = 12 pt.
        return objFont.GetSizeInPixels(objDpiProvider) * (ScaleUnitUtility.PointsPerInch / objDpiProvider.DpiY);
    }

    /// <summary>
    /// Calculates the font size in the specified <see cref="EScaleUnit"/>.
    /// </summary>
    public static float GetSizeInScaleUnits(this Font objFont, EScaleUnit intUnit, IDpiProvider objDpiProvider)
    {
        // FromGraphicsUnit throws for World and Display font units.
        if (ScaleUnitUtility.FromGraphicsUnit(objFont.Unit) == intUnit)
            return objFont.Size;

        if (objFont.Unit == GraphicsUnit.Point)
        {
            return ScaleUnitUtility.Convert(objFont.Size, EScaleUnit.Point, intUnit, objDpiProvider);
        }

        // This conversion needs a provider; a null provider throws in the ratio lookup.
        return ScaleUnitUtility.Convert(objFont.GetSizeInPixels(objDpiProvider), EScaleUnit.Pixel, intUnit, objDpiProvider);
    }
}
