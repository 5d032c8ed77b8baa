using System;
using System.Globalization;


namespace Privivan.Drawing;

/// <summary>
/// Static class defining the different default units of measure for the current system.
/// </summary>
public static class SystemScaleUnitUtility
{
    /******************************************************************/
    /// <summary>
    /// The scale unit used by default when opening new documents.
    /// </summary>
    public const ESystemScaleUnit DefaultSystemScaleUnit = ESystemScaleUnit.Default;

    /// <summary>
    /// Read on every access, so it follows the current region each time it is queried.
    /// </summary>
    public static EScaleUnit DefaultScaleUnit => GetScaleUnit(DefaultSystemScaleUnit);



    /******************************************************************/
    /// <summary>
    /// Retrieves the <see cref="EScaleUnit"/> corresponding to the specified <see cref="ESystemScaleUnit"/>.
    /// </summary>
    public static EScaleUnit GetScaleUnit(ESystemScaleUnit intScaleUnit)
    {
        switch (intScaleUnit)
        {
            case ESystemScaleUnit.Default:
                // RegionInfo.CurrentRegion can be cached by .NET until CultureInfo.ClearCachedData
                // is called.
                return GetScaleUnit(RegionInfo.CurrentRegion);
            case ESystemScaleUnit.Centimeter:
                return EScaleUnit.Centimeter;
            case ESystemScaleUnit.Inch:
                return EScaleUnit.Inch;
            default:
                throw new ArgumentOutOfRangeException(nameof(intScaleUnit));
        }
    }

    /// <summary>
    /// Retrieves the <see cref="EScaleUnit"/> corresponding to the specified <see cref="RegionInfo"/>.
    /// </summary>
    public static EScaleUnit GetScaleUnit(RegionInfo objRegion)
    {
        // Metric regions get centimeters, never millimeters.
        return objRegion.IsMetric ? EScaleUnit.Centimeter : EScaleUnit.Inch;
    }

    /// <summary>
    /// Retrieves the <see cref="ESystemScaleUnit"/> corresponding to the specified <see cref="EScaleUnit"/>.
    /// </summary>
    public static ESystemScaleUnit FromScaleUnit(EScaleUnit intScaleUnit)
    {
        // Only millimeter and centimeter count as metric; every other unit, including Point and
        // Pixel, maps to Inch.
        switch (intScaleUnit)
        {
            case EScaleUnit.Millimeter:
            case EScaleUnit.Centimeter:
                return ESystemScaleUnit.Centimeter;
            default:
                return ESystemScaleUnit.Inch;
        }
    }
}
