using System.Diagnostics;
using Privivan.Resource;
using System.Globalization;

namespace Privivan.Drawing;

/// <summary>
/// Exposes the units of measurement that are used as default for document.
/// This class cannot be inherited.
/// </summary>
[DebuggerDisplay("{ToString(null)}")]
public sealed class DisplayScaleUnit : IItemWithEnumValue<EDisplayScaleUnit>
{
    /// <summary>
    /// Default Display's ScaleUnit: Inch.
    /// </summary>
    public const EScaleUnit DefaultScaleUnit = EScaleUnit.Inch;

    /// <summary>
    /// Default Display's DisplayScaleUnit: Inch.
    /// </summary>
    public const EDisplayScaleUnit DefaultDisplayScaleUnit = EDisplayScaleUnit.Inch;

    /******************************************************************/
    /// <summary>
    /// Metric Millimeter (without name).
    /// </summary>
    public static readonly DisplayScaleUnit Millimeter = new(EDisplayScaleUnit.Millimeter);

    /// <summary>
    /// Metric Centimeter (without name).
    /// </summary>
    public static readonly DisplayScaleUnit Centimeter = new(EDisplayScaleUnit.Centimeter);

    /// <summary>
    /// Inch (without name).
    /// </summary>
    public static readonly DisplayScaleUnit Inch = new(EDisplayScaleUnit.Inch);

    /// <summary>
    /// Array of <see cref="EDisplayScaleUnit"/>: { EDisplayScaleUnit.Millimeter, EDisplayScaleUnit.Centimeter, EDisplayScaleUnit.Inch }.
    /// </summary>
    public static readonly EDisplayScaleUnit[] DisplayScaleUnitArray =
        {
            EDisplayScaleUnit.Millimeter,
            EDisplayScaleUnit.Centimeter,
            EDisplayScaleUnit.Inch
        };

    /// <summary>
    /// Array of default <see cref="DisplayScaleUnit"/>: { Millimeter, Centimeter, Inch }.
    /// </summary>
    public static readonly DisplayScaleUnit[] DefaultArray = { Millimeter, Centimeter, Inch };



    /******************************************************************/
    /// <summary>
    /// Creates a new DisplayScaleUnit for the specified value.
    /// </summary>
    public DisplayScaleUnit(EDisplayScaleUnit intUnit)
    {
        // The unit cannot change after construction, so the shared static instances can be reused.
        Unit = intUnit;
    }



    /******************************************************************/
    /// <summary>
    /// Selected unit of measure.
    /// </summary>
    public EDisplayScaleUnit Unit { get; }

    /// <summary>
    /// Implemented explicitly so that generic enum-driven code reads the unit without widening the
    /// public surface.
    /// </summary>
    EDisplayScaleUnit IItemWithEnumValue<EDisplayScaleUnit>.Value => Unit;



    /******************************************************************/
    /// <summary>
    /// Converts the current value to a string.
    /// </summary>
    /// <returns>A string that represents the current value.</returns>
    public override string ToString() { return ToString(CultureInfo.CurrentCulture, EStringResourceOptions.None); }

    /// <summary>
    /// Converts the current value to a string by using the specified Culture and StringProvider.
    /// </summary>
    /// <param name="objCulture"><see cref="CultureInfo"/> that must be used for the conversion. If null is specified, <see cref="CultureInfo.CurrentCulture"/> is used.</param>
    /// <param name="intOptions"><see cref="EStringResourceOptions"/> options to be used for the conversion.</param>
    /// <returns>A string that represents the current value.</returns>
    public string ToString(CultureInfo objCulture, EStringResourceOptions intOptions)
    {
        // A null culture is passed straight through; the fallback to CurrentCulture described
        // above depends on the resource helper.
        return EnumValueResourceManagerUtility.GetString(Unit, objCulture, intOptions);
    }
}
