using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Privivan.Globalization
{
    /// <summary>
    /// Culture converter whose list offers the cultures supported by the culture manager of the
    /// context, instead of every culture of the system. Without a culture manager, or while it
    /// supports no culture, it behaves like <see cref="CultureInfoConverter"/>.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class CultureManagerCultureInfoConverter : CultureInfoConverter
    {
        public CultureManagerCultureInfoConverter()
        {
        }

        /// <summary>
        /// Exclusive while the culture manager supplies the list, so only a supported culture can
        /// be picked.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext objContext)
        {
            if (TryGetSupportedCultures(objContext, out CultureInfoCollection objCultures))
            {
                return true;
            }

            return base.GetStandardValuesExclusive(objContext);
        }

        /// <summary>
        /// The supported cultures of the culture manager, in their order; built on every call, so
        /// a change of the supported cultures shows at once.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext objContext)
        {
            if (TryGetSupportedCultures(objContext, out CultureInfoCollection objCultures))
            {
                var arrCultures = new CultureInfo[objCultures.Count];
                for (int iIndex = 0; iIndex < objCultures.Count; iIndex++)
                {
                    arrCultures[iIndex] = objCultures[iIndex];
                }

                return new StandardValuesCollection(arrCultures);
            }

            return base.GetStandardValues(objContext);
        }

        /// <summary>
        /// Text names a supported culture by its display, English, native or culture name first;
        /// any other text is converted as <see cref="CultureInfoConverter"/> does.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext objContext, CultureInfo objCulture, object value)
        {
            var strValue = value as string;
            if (strValue != null && TryGetSupportedCultures(objContext, out CultureInfoCollection objCultures))
            {
                if (objCultures.TryGetItem(strValue.Trim(), ECultureInfoFindOptions.DisplayName | ECultureInfoFindOptions.EnglishName |
                    ECultureInfoFindOptions.NativeName | ECultureInfoFindOptions.Name, out CultureInfo objFound))
                {
                    return objFound;
                }
            }

            return base.ConvertFrom(objContext, objCulture, value);
        }

        private static bool TryGetSupportedCultures(ITypeDescriptorContext objContext, out CultureInfoCollection objOutCultures)
        {
            objOutCultures = null;
            if (objContext != null && CultureManagerUtility.TryGetCultureManager((object)objContext, out ICultureManager objCultureManager))
            {
                objOutCultures = objCultureManager.SupportedCultures;
            }

            return objOutCultures != null && objOutCultures.Count > 0;
        }
    }
}
