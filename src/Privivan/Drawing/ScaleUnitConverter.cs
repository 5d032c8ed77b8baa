/*
 * Converts EScaleUnit values to and from localized display strings, and supplies the list of units
 * a property grid may offer. ConvertTo and ConvertFrom resolve a culture from the context's UI
 * service provider. ConvertFrom and GetStandardValues also rely on a scale unit manager found
 * through that provider. Options shapes the resource text that ConvertTo produces. The standard
 * values are built on first successful use and cached in m_objStandardValues for the converter's
 * lifetime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using Privivan.Collections;
using Privivan.Globalization;
using Privivan.Reflection;
using Privivan.Resource;

namespace Privivan.Drawing;

public class ScaleUnitConverter : TypeConverter
{
    /// <summary>
    /// Cached sorted list of supported units; stays null until a scale unit manager is found, so
    /// earlier calls keep retrying the lookup.
    /// </summary>
    private StandardValuesCollection m_objStandardValues;
    /// <summary>
    /// Shared instance built with EStringResourceOptions.None.
    /// </summary>
    public static readonly ScaleUnitConverter Default = new ScaleUnitConverter();

    public ScaleUnitConverter()
        : this(EStringResourceOptions.None)
    {
    }

    public ScaleUnitConverter(EStringResourceOptions intOptions)
    {
        Options = intOptions;
    }

    protected EStringResourceOptions Options { get; private set; }

    public override bool CanConvertTo(ITypeDescriptorContext objContext, Type objDestinationType)
    {
        if (objDestinationType == typeof(string))
            return true;
        return base.CanConvertTo(objContext, objDestinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext objContext, CultureInfo objCulture, object value, Type objDestinationType)
    {
        if (typeof(string) == objDestinationType && value is EScaleUnit)
        {
            _ = (EScaleUnit)value;
            // The UI service provider is required here, and the passed culture is resolved against
            // the culture manager before the resource lookup.
            System.Globalization.CultureInfo culture = CultureManagerUtility.GetRequiredCulture(objContext.GetRequiredUIServiceProvider(), objCulture);
            return EnumValueResourceManagerUtility.GetString(value, culture, Options);
        }

        return base.ConvertTo(objContext, objCulture, value, objDestinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
            return true;

        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
    {
        IServiceProvider objUiServiceProvider = objContext.GetRequiredUIServiceProvider();
        var culture = CultureManagerUtility.GetRequiredCulture(objUiServiceProvider, objCulture);
        // Without a scale unit manager, every input maps to EScaleUnit.Inch.
        if (ScaleUnitManagerUtility.TryGetScaleUnitManager(objUiServiceProvider, out var scaleUnitManager))
        {
            var strSaleUnitName = value as string;
            if (strSaleUnitName != null)
            {
                // Surrounding whitespace is trimmed so padded text still matches a resource name.
                strSaleUnitName = strSaleUnitName.Trim();
                if (!string.IsNullOrEmpty(strSaleUnitName) && EnumValueResourceUtility.TryParse<EScaleUnit>(culture, strSaleUnitName, out var eScaleUnit))
                {
                    // The parsed unit is passed by ref with DisplayUnit as the second argument, so
                    // the manager may replace it before it is returned.
                    scaleUnitManager.EnsureValidUnit(ref eScaleUnit, scaleUnitManager.DisplayUnit);
                    return eScaleUnit;
                }
            }
            // Non-string, blank or unparsable input falls back to the manager's current display
            // unit.
            return scaleUnitManager.DisplayUnit;
        }
        else
        {
            return EScaleUnit.Inch;
        }
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
        // Only the listed units are accepted; free text is not offered as a value.
        return true;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext objContext)
    {
        if (m_objStandardValues == null)
        {
            var list = new ObjectList();
            IServiceProvider objUiServiceProvider = objContext.GetRequiredUIServiceProvider();
            if (ScaleUnitManagerUtility.TryGetScaleUnitManager(objUiServiceProvider, out var scaleUnitManager))
            {
                list.AddRange<EScaleUnit>(scaleUnitManager.SupportedUnits);
                var culture = CultureManagerUtility.GetRequiredCulture(objUiServiceProvider);
                // Units are ordered ascending by their localized resource text under the UI
                // culture, not by enum value.
                list.Sort(new EnumValueResourceComparer(culture, ListSortDirection.Ascending, EStringResourceOptions.None));
                m_objStandardValues = new StandardValuesCollection(list);
            }
            else
            {
                // An empty collection is returned without caching, so a later call with a manager
                // available can still fill the cache.
                return new StandardValuesCollection(new object[0]);
            }
        }
        return m_objStandardValues;
    }
}
