/*
 * Converts measurements between EScaleUnit units, maps GDI+ and metafile unit enums onto
 * EScaleUnit, and parses and formats values that carry a unit name. Every Convert overload takes
 * the same path: equal units return at once; otherwise TryGetConversionRatio builds a per-axis
 * ratio from two units-per-inch lookups, and the value is multiplied by that ratio. Fixed units
 * come from the constant table. Pixel and World take their units per inch from the IDpiProvider,
 * which must then be non-null. Integer shapes are rounded after scaling, while float shapes are
 * scaled through the Padding, Rectangle, Size and Point utility helpers. Unit names are parsed and
 * displayed through the enum resource utilities.
 */
using System;
using System.Globalization;
using System.IO;
using Privivan.Text.Expression;
using Privivan.Resource;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Drawing;

/// <summary>
/// Auxiliary class for using the <see cref="EScaleUnit" /> enumerated type.
/// </summary>
public static class ScaleUnitUtility
{
    /******************************************************************/
    public const string DefaultValueFormat = "0.##";

    /// <summary>
    /// Appended to a unit name for EMeasurementType.Area, and recognised by TryParse right after
    /// the unit name.
    /// </summary>
    public const char Superscript2 = '²';
    /// <summary>
    /// The same as Superscript2, but for EMeasurementType.Volume.
    /// </summary>
    public const char Superscript3 = '³';

    /// <summary>
    /// Inch is the fallback unit; the DefaultValueFormat constant above, "0.##", prints at most two
    /// decimals and drops trailing zeros.
    /// </summary>
    public const EScaleUnit DefaultUnit = EScaleUnit.Inch;

    /// <summary>
    /// Each constant below is the number of that unit in one inch. UnitsPerInchInternal returns it,
    /// and ratios divide these values, so none of them may be zero.
    /// </summary>
    public const float DisplayUnitsPerInch = 75;
    /// <summary>
    /// Used both for EScaleUnit.Point and by the font-size code that converts between points and
    /// DPI.
    /// </summary>
    public const float PointsPerInch = 72f;
    public const float InchesPerInch = 1;
    /// <summary>
    /// Document and ThreeHundredthsPerInch share the value 300, so converting between those two
    /// units gives a ratio of 1.
    /// </summary>
    public const float DocumentUnitsPerInch = 300f;
    public const float MillimetersPerInch = 25.4f;
    public const float CentimetersPerInch = 2.54f;
    /// <summary>
    /// Example: to convert 1 inch to twips, the ratio is 1440 / 1 = 1440.
    /// </summary>
    public const float TwipsPerInch = 1440f;
    public const float PicasPerInch = 6f;
    public const float HimetricsPerInch = 2540f;
    public const float HundredthsPerInch = 100f;
    /// <summary>
    /// GraphicsUnit.Document and MetafileFrameUnit.Document map to the unit that uses this value.
    /// </summary>
    public const float ThreeHundredthsPerInch = 300f;
    /// <summary>
    /// Units per inch: 25.4 mm is 254 tenths of a millimeter.
    /// </summary>
    public const float TenthsOfAMillimeterPerInch = 254f;
    /// <summary>
    /// Same value as HimetricsPerInch, so Himetric and HundredthsOfAMillimeter convert 1:1.
    /// </summary>
    public const float HundredthsOfAMillimeterPerInch = 2540f;
    /// <summary>
    /// The largest factor in the table. Converting one inch gives 25400, which still fits easily
    /// into an int after rounding.
    /// </summary>
    public const float ThousandthsOfAMillimeterPerInch = 25400f;

    /// <summary>
    /// The identity ratio that TryGetConversionRatio reports when no conversion is needed.
    /// </summary>
    public static readonly SizeF NoScale = new(1f, 1f);

    /******************************************************************/
    public static EScaleUnit FromGraphicsUnit(GraphicsUnit intGraphicsUnit)
    {
        // Only the GDI+ units that have a fixed EScaleUnit counterpart are mapped. World and
        // Display throw NotSupportedException, and any value outside the enum throws
        // ArgumentOutOfRangeException.
        switch (intGraphicsUnit)
        {
            case GraphicsUnit.Pixel:
                return EScaleUnit.Pixel;

            case GraphicsUnit.Point:
                return EScaleUnit.Point;

            case GraphicsUnit.Inch:
                return EScaleUnit.Inch;

            // GDI+ Document units are 1/300 inch, so they map to ThreeHundredthsPerInch.
            case GraphicsUnit.Document:
                return EScaleUnit.ThreeHundredthsPerInch;

            case GraphicsUnit.Millimeter:
                return EScaleUnit.Millimeter;

            case GraphicsUnit.World:
            case GraphicsUnit.Display:
                throw new NotSupportedException("The graphics unit '" + intGraphicsUnit + "' is not supported!");

            default:
                throw new ArgumentOutOfRangeException(nameof(intGraphicsUnit));
        }
    }

    /// <summary>
    /// Maps a metafile frame unit onto EScaleUnit. Unlike FromGraphicsUnit, every defined frame
    /// unit has a match here.
    /// </summary>
    static public EScaleUnit FromMetafileFrameUnit(System.Drawing.Imaging.MetafileFrameUnit intFrameUnit)
    {
        switch (intFrameUnit)
        {
            case System.Drawing.Imaging.MetafileFrameUnit.Pixel:
                return EScaleUnit.Pixel;

            case System.Drawing.Imaging.MetafileFrameUnit.Point:
                return EScaleUnit.Point;

            case System.Drawing.Imaging.MetafileFrameUnit.Inch:
                return EScaleUnit.Inch;

            case System.Drawing.Imaging.MetafileFrameUnit.Document:
                return EScaleUnit.ThreeHundredthsPerInch;

            case System.Drawing.Imaging.MetafileFrameUnit.Millimeter:
                return EScaleUnit.Millimeter;

            // GdiCompatible frame units are 0.01 mm, which is the HundredthsOfAMillimeter unit.
            case System.Drawing.Imaging.MetafileFrameUnit.GdiCompatible:
                return EScaleUnit.HundredthsOfAMillimeter;

            default:
                throw new ArgumentOutOfRangeException(nameof(intFrameUnit));
        }
    }

    /// <summary>
    /// Integer padding is widened to PaddingF first, so the result keeps its fractions instead of
    /// being rounded.
    /// </summary>
    public static PaddingF Convert(Padding objPadding, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        return Convert(new PaddingF(objPadding), intFromScaleUnit, intToScaleUnit, objDpiProvider);
    }

    public static void Convert(ref PaddingF objPadding, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        // Returning here also means a null provider is never touched when the units match.
        if (intFromScaleUnit == intToScaleUnit)
            return;

        // The ratio has separate horizontal and vertical factors, so DPI that differs per axis
        // scales the horizontal and vertical edges differently.
        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out SizeF szConversionRatio))
            return;

        PaddingUtility.ScaleF(ref objPadding, szConversionRatio);
    }

    /// <summary>
    /// Wraps the ref overload for callers that want the converted padding as a return value.
    /// </summary>
    public static PaddingF Convert(this PaddingF objPadding, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        Convert(ref objPadding, intFromScaleUnit, intToScaleUnit, objDpiProvider);
        return objPadding;
    }

    /// <summary>
    /// Parses text such as "12.5 cm²" into a number, a unit and a measurement type. Returns false
    /// only when no number can be read at the start of the text, after optional blanks. Any text
    /// after the unit and the optional superscript is ignored.
    /// </summary>
    public static bool TryParse(CultureInfo objCulture, string strValueAndUnit, EScaleUnit intDefaultUnit, out float fltOutValue, out EScaleUnit intOutUnit, out EMeasurementType intOutMeasurementType)
    {
        // The culture is passed to the reader, which uses it to read the number.
        var objReader = new ExpressionReader(objCulture, strValueAndUnit);
        // Moves the reader to the first character so that parsing always starts at the beginning
        // of the string.
        objReader.Seek(0, SeekOrigin.Begin);

        objReader.SkipBlanks();
        // NumberStyles.Float allows a sign, a decimal point and an exponent.
        if (!objReader.TryParseNumber(NumberStyles.Float, out var dblValue))
        {
            // On failure the outputs still need values; World and measurement type 0 mark them as
            // unusable, and callers must check the return value.
            fltOutValue = 0;
            intOutUnit = EScaleUnit.World;
            intOutMeasurementType = 0;
            return false;
        }

        // A number without a unit name, such as "3", gets intDefaultUnit and
        // EMeasurementType.Normal.
        intOutUnit = intDefaultUnit;
        intOutMeasurementType = EMeasurementType.Normal;

        // Narrowed from double to float, so very precise input loses digits.
        fltOutValue = (float)dblValue;

        objReader.SkipBlanks();
        // Blanks between the number and the name are skipped first, so "3cm" and "3 cm" are read
        // the same way.
        if (objReader.TryParseAlphaNumericName(out var strName))
        {
            // If the name is not recognised, intOutUnit keeps intDefaultUnit.
            if (TryParse(objCulture, strName, out var intParsedUnit))
                intOutUnit = intParsedUnit;
        }

        // Only a superscript directly after the unit name changes the measurement type. Any other
        // character leaves Normal and still returns true.
        if (!objReader.IsEof)
        {
            switch (objReader.Current)
            {
                case Superscript2:
                    intOutMeasurementType = EMeasurementType.Area;
                    break;
                case Superscript3:
                    intOutMeasurementType = EMeasurementType.Volume;
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// Converts the value into the display unit and then formats it. No DPI provider is passed, so
    /// a Pixel or World value unit or display unit makes the conversion throw
    /// ArgumentNullException.
    /// </summary>
    public static string ToString(float fltValue, CultureInfo objCulture, EScaleUnit intValueUnit, EScaleUnit intDisplayUnit, string strValueFormat = DefaultValueFormat, EMeasurementType intMeasurementType = EMeasurementType.Normal)
    {
        // Example: 1 in shown in millimeters becomes 1 × 25.4 = 25.4, which formats with "0.##" as
        // "25.4" followed by the millimeter name.
        return ToString(Convert(fltValue, intValueUnit, intDisplayUnit), objCulture, intDisplayUnit, strValueFormat, intMeasurementType);
    }

    /// <summary>
    /// Builds "value unit" with a single space between them. The value is formatted with
    /// objCulture, so the decimal separator follows that culture.
    /// </summary>
    public static string ToString(float fltValue, CultureInfo objCulture, EScaleUnit intDisplayUnit, string strValueFormat = DefaultValueFormat, EMeasurementType intMeasurementType = EMeasurementType.Normal)
    {
        // For Area or Volume the unit text already ends with ² or ³.
        string strUnit = ToString(intDisplayUnit, objCulture, EStringResourceOptions.None, intMeasurementType);

        var objBuffer = new System.Text.StringBuilder();
        objBuffer.Append(fltValue.ToString(strValueFormat, objCulture));
        objBuffer.Append(" ");
        objBuffer.Append(strUnit);

        return objBuffer.ToString();
    }

    /// <summary>
    /// Gets the localized unit name from the enum resources and appends the superscript that
    /// matches the measurement type. Normal and any other type return the plain name.
    /// </summary>
    public static string ToString(this EScaleUnit intUnit, CultureInfo objCulture, EStringResourceOptions intOptions, EMeasurementType intMeasurementType = EMeasurementType.Normal)
    {
        string strResult = EnumValueResourceManagerUtility.GetString(intUnit, objCulture, intOptions);
        switch (intMeasurementType)
        {
            case EMeasurementType.Area:
                return strResult + Superscript2;
            case EMeasurementType.Volume:
                return strResult + Superscript3;
            default:
                return strResult;
        }
    }

    /// <summary>
    /// Looks up a unit name only. The number parsing lives in the larger TryParse overload, which
    /// calls this one.
    /// </summary>
    public static bool TryParse(CultureInfo objCulture, string strUnit, out EScaleUnit intOutUnit)
    {
        return EnumValueResourceUtility.TryParse(objCulture, strUnit, out intOutUnit);
    }

    /// <summary>
    /// Converts the specified rectangle from one ScaleUnit to an other.
    /// </summary>
    /// <param name="rcValue">Rectangle to be converted in place.</param>
    /// <param name="intFromScaleUnit">Original ScaleUnit.</param>
    /// <param name="intToScaleUnit">New ScaleUnit.</param>
    /// <param name="objDpiProvider">The <see cref="IDpiProvider"/> in need of the specified ScaleUnit.</param>
    public static void Convert(ref Rectangle rcValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        // With equal units the rectangle is left exactly as it is, without any rounding.
        if (intFromScaleUnit == intToScaleUnit)
            return;

        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out var szConversionRatio))
            return;

        // Location and size are each scaled and rounded separately with Math.Round, which rounds
        // halves to even. Example: X = 5 with a ratio of 0.5 gives 2.5, which becomes 2.
        rcValue = new Rectangle(
            (int)Math.Round(rcValue.X * szConversionRatio.Width),
            (int)Math.Round(rcValue.Y * szConversionRatio.Height),
            (int)Math.Round(rcValue.Width * szConversionRatio.Width),
            (int)Math.Round(rcValue.Height * szConversionRatio.Height)
            );
    }

    /// <summary>
    /// The rectangle is a copy, so the caller's value stays unchanged and the converted copy is
    /// returned.
    /// </summary>
    public static Rectangle Convert(Rectangle rcValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        Convert(ref rcValue, intFromScaleUnit, intToScaleUnit, objDpiProvider);
        return rcValue;
    }

    /// <summary>
    /// Converts the specified rectangle from one ScaleUnit to an other.
    /// </summary>
    /// <param name="rcValue">Rectangle to be converted in place.</param>
    /// <param name="intFromScaleUnit">Original ScaleUnit.</param>
    /// <param name="intToScaleUnit">New ScaleUnit.</param>
    /// <param name="objDpiProvider">The <see cref="IDpiProvider"/> in need of the specified ScaleUnit.</param>
    public static void Convert(ref RectangleF rcValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        // The float rectangle keeps its fractions. Scaling is done by RectangleUtility.ScaleF with
        // the per-axis ratio.
        if (intFromScaleUnit == intToScaleUnit)
            return;

        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out var szConversionRatio))
            return;

        RectangleUtility.ScaleF(ref rcValue, in szConversionRatio);
    }

    /// <summary>
    /// Works on the local copy and returns the converted value.
    /// </summary>
    public static RectangleF Convert(RectangleF rcValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        Convert(ref rcValue, intFromScaleUnit, intToScaleUnit, objDpiProvider);
        return rcValue;
    }

    /// <summary>
    /// Converts the specified Size from one ScaleUnit to an other.
    /// </summary>
    /// <param name="szValue">Size to be converted in place.</param>
    /// <param name="intFromScaleUnit">Original ScaleUnit.</param>
    /// <param name="intToScaleUnit">New ScaleUnit.</param>
    /// <param name="objDpiProvider">The <see cref="IDpiProvider"/> in need of the specified ScaleUnit.</param>
    public static void Convert(ref Size szValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        if (intFromScaleUnit == intToScaleUnit)
            return;

        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out var szConversionRatio))
            return;

        // Width uses the horizontal ratio and Height the vertical one, each rounded half to even.
        szValue = new Size(
            (int)Math.Round(szValue.Width * szConversionRatio.Width),
            (int)Math.Round(szValue.Height * szConversionRatio.Height)
            );
    }

    /// <summary>
    /// Works on the local copy and returns the converted value.
    /// </summary>
    public static Size Convert(Size szValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        Convert(ref szValue, intFromScaleUnit, intToScaleUnit, objDpiProvider);
        return szValue;
    }

    /// <summary>
    /// Converts the specified Size from one ScaleUnit to an other.
    /// </summary>
    /// <param name="szValue">SizeF to be converted in place.</param>
    /// <param name="intFromScaleUnit">Original ScaleUnit.</param>
    /// <param name="intToScaleUnit">New ScaleUnit.</param>
    /// <param name="objDpiProvider">The <see cref="IDpiProvider"/> in need of the specified ScaleUnit.</param>
    public static void Convert(ref SizeF szValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        // Same early exits as the other overloads, and then the float size is scaled without
        // rounding.
        if (intFromScaleUnit == intToScaleUnit)
            return;

        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out var szConversionRatio))
            return;

        // The ratio is applied per axis by SizeUtility.ScaleF.
        SizeUtility.ScaleF(ref szValue, szConversionRatio);
    }

    public static SizeF Convert(SizeF szValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        Convert(ref szValue, intFromScaleUnit, intToScaleUnit, objDpiProvider);
        return szValue;
    }

    /// <summary>
    /// Converts the specified point from one ScaleUnit to an other.
    /// </summary>
    /// <param name="pntInOutValue">Point to be converted in place.</param>
    /// <param name="intFromScaleUnit">Original ScaleUnit.</param>
    /// <param name="intToScaleUnit">New ScaleUnit.</param>
    /// <param name="objDpiProvider">The <see cref="IDpiProvider"/> in need of the specified ScaleUnit.</param>
    public static void Convert(ref PointF pntInOutValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        // Same early exits as the other overloads, and then the point is scaled without rounding.
        if (intFromScaleUnit == intToScaleUnit)
            return;

        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out var szConversionRatio))
            return;

        PointUtility.ScaleF(ref pntInOutValue, in szConversionRatio);
    }

    /// <summary>
    /// Extension form; the point is a copy, so the caller's variable is not modified.
    /// </summary>
    public static PointF Convert(this PointF pntValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        Convert(ref pntValue, intFromScaleUnit, intToScaleUnit, objDpiProvider);
        return pntValue;
    }

    /// <summary>
    /// Converts a single length. If the ratio cannot be found, the value comes back unchanged.
    /// </summary>
    public static float Convert(float fltValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        if (intFromScaleUnit == intToScaleUnit)
            return fltValue;

        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out var szConversionRatio))
            return fltValue;

        // Only the horizontal factor is used. Example: from Pixel with a 96×120 DPI provider to
        // Inch, the ratio is 1/96, so 192 px becomes 2.
        return fltValue * szConversionRatio.Width;
    }

    /// <summary>
    /// Converts the specified point from one ScaleUnit to an other.
    /// </summary>
    /// <param name="pntValue">Point to be converted in place.</param>
    /// <param name="intFromScaleUnit">Original ScaleUnit.</param>
    /// <param name="intToScaleUnit">New ScaleUnit.</param>
    /// <param name="objDpiProvider">The <see cref="IDpiProvider"/> in need of the specified ScaleUnit.</param>
    public static void Convert(ref Point pntValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        if (intFromScaleUnit == intToScaleUnit)
            return;

        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out var szConversionRatio))
            return;

        // X uses the horizontal ratio and Y the vertical one, each rounded half to even.
        pntValue = new Point(
            (int)Math.Round(szConversionRatio.Width * pntValue.X),
            (int)Math.Round(szConversionRatio.Height * pntValue.Y)
            );
    }

    /// <summary>
    /// Works on the local copy and returns the converted point.
    /// </summary>
    public static Point Convert(Point pntValue, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        Convert(ref pntValue, intFromScaleUnit, intToScaleUnit, objDpiProvider);
        return pntValue;
    }

    /// <summary>
    /// Converts the specified margins from one ScaleUnit to an other.
    /// </summary>
    /// <param name="objMargins">Margins to be converted.</param>
    /// <param name="intFromScaleUnit">Original ScaleUnit.</param>
    /// <param name="intToScaleUnit">New ScaleUnit.</param>
    /// <param name="objDpiProvider">The <see cref="IDpiProvider"/> in need of the specified ScaleUnit.</param>
    /// <returns>New Margins with the measures converted in the new unit of measure.</returns>
    public static System.Drawing.Printing.Margins Convert(System.Drawing.Printing.Margins objMargins, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, IDpiProvider objDpiProvider = null)
    {
        // Even when nothing changes, a clone is returned, so the result is never the same object
        // as the input.
        if (intFromScaleUnit == intToScaleUnit)
            return (System.Drawing.Printing.Margins)objMargins.Clone();

        if (!TryGetConversionRatio(objDpiProvider, intFromScaleUnit, intToScaleUnit, out var szConversionRatio))
            return (System.Drawing.Printing.Margins)objMargins.Clone();

        // Left and Right use the horizontal ratio and Top and Bottom the vertical one; each is
        // rounded to an int.
        return new System.Drawing.Printing.Margins
        {
            Left = (int)Math.Round(objMargins.Left * szConversionRatio.Width),
            Right = (int)Math.Round(objMargins.Right * szConversionRatio.Width),
            Top = (int)Math.Round(objMargins.Top * szConversionRatio.Height),
            Bottom = (int)Math.Round(objMargins.Bottom * szConversionRatio.Height)
        };
    }

    /// <summary>
    /// Lookup table for units with a fixed size. Pixel and World have no fixed size, so they throw
    /// here.
    /// </summary>
    private static float UnitsPerInchInternal(EScaleUnit intScaleUnit)
    {
        switch (intScaleUnit)
        {
            // The two-argument overload handles these units itself, so this throw is reached only
            // when the method is called directly with them.
            case EScaleUnit.World:
            case EScaleUnit.Pixel:
                throw new NotSupportedException($"ScaleUnit '{intScaleUnit}' is not supported!");

            case EScaleUnit.Display:
                return DisplayUnitsPerInch;

            case EScaleUnit.Point:
                return PointsPerInch;

            case EScaleUnit.Inch:
                return InchesPerInch;

            case EScaleUnit.Document:
                return DocumentUnitsPerInch;

            case EScaleUnit.Millimeter:
                return MillimetersPerInch;

            case EScaleUnit.Centimeter:
                return CentimetersPerInch;

            case EScaleUnit.Twip:
                return TwipsPerInch;

            case EScaleUnit.Pica:
                return PicasPerInch;

            case EScaleUnit.Himetric:
                return HimetricsPerInch;

            case EScaleUnit.HundredthsPerInch:
                return HundredthsPerInch;

            case EScaleUnit.ThreeHundredthsPerInch:
                return ThreeHundredthsPerInch;

            case EScaleUnit.TenthsOfAMillimeter:
                return TenthsOfAMillimeterPerInch;

            case EScaleUnit.HundredthsOfAMillimeter:
                return HundredthsOfAMillimeterPerInch;

            case EScaleUnit.ThousandthsOfAMillimeter:
                return ThousandthsOfAMillimeterPerInch;

            // Covers values that are not defined in the EScaleUnit enum.
            default:
                throw new ArgumentOutOfRangeException(nameof(intScaleUnit));
        }
    }

    /// <summary>
    /// Returns units per inch for each axis. DPI-based units read the provider, and fixed units
    /// repeat their single value on both axes.
    /// </summary>
    private static SizeF UnitsPerInchInternal(IDpiProvider objDpiProvider, EScaleUnit intScaleUnit)
    {
        switch (intScaleUnit)
        {
            // World needs a provider just as Pixel does; a null provider throws
            // ArgumentNullException.
            case EScaleUnit.World:
                if (objDpiProvider == null) throw new ArgumentNullException(nameof(objDpiProvider));
                var szDpi = objDpiProvider.GetDpi();
                // With a divisor of 1, World resolves to the same DPI as Pixel.
                float worldDpiRatio = 1f;

                return new SizeF(szDpi.Width / worldDpiRatio, szDpi.Height / worldDpiRatio);

            // GetDpi prefers IDpiProviderEx.Dpi and otherwise combines DpiX and DpiY.
            case EScaleUnit.Pixel:
                if (objDpiProvider == null) throw new ArgumentNullException(nameof(objDpiProvider));
                return objDpiProvider.GetDpi();

            // Every other unit, or an undefined value, goes to the fixed table, which throws for
            // undefined values.
            default:
                float fltValue = UnitsPerInchInternal(intScaleUnit);
                return new SizeF(fltValue, fltValue);
        }
    }

    /// <summary>
    /// Returns true with a ratio of target units per source unit for each axis. Returns false with
    /// NoScale when the units are equal, and callers treat false as "leave the value as is".
    /// </summary>
    public static bool TryGetConversionRatio(IDpiProvider objDpiProvider, EScaleUnit intFromScaleUnit, EScaleUnit intToScaleUnit, out SizeF szOutConversionRatio)
    {
        if (intFromScaleUnit != intToScaleUnit)
        {
            // Both lookups run before any division, so a missing provider or an unsupported unit
            // throws before a ratio is produced.
            var szFromDpi = UnitsPerInchInternal(objDpiProvider, intFromScaleUnit);

            var szToDpi = UnitsPerInchInternal(objDpiProvider, intToScaleUnit);

            // Example: Point to Millimeter gives 25.4 / 72 ≈ 0.3528 on both axes, so 72 pt becomes
            // 25.4 mm.
            szOutConversionRatio = new SizeF(
                szToDpi.Width / szFromDpi.Width,
                szToDpi.Height / szFromDpi.Height
                );

            return true;
        }

        // Equal units need no scaling, so the identity ratio is reported.
        szOutConversionRatio = NoScale;
        return false;
    }
}
