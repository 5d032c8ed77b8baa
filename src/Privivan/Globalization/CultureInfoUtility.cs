/*
 * Static helpers that switch the current thread's cultures by locale id and convert between locale
 * ids, culture names and display names. Every lookup goes through CultureInfo.GetCultureInfo,
 * which returns cached read-only cultures.
 */
using System;
using System.Globalization;
using System.Threading;

namespace Privivan.Globalization
{
    public static class CultureInfoUtility
    {
        public static int CurrentCulture
        {
            // Write-only: the value is applied to the calling thread, and there is no getter.
            set { ApplyCurrentCulture(value); }
        }

        public static void ApplyCurrentCulture(int intLocaleId)
        {
            // An unknown locale id makes GetCultureInfo throw before either culture is set, and
            // the exception is swallowed, so the thread keeps its cultures.
            try
            {
                var objCulture = CultureInfo.GetCultureInfo(intLocaleId);
                // The UI culture used for resource lookup and the formatting culture are both set
                // to the same culture.
                Thread.CurrentThread.CurrentUICulture = objCulture;
                Thread.CurrentThread.CurrentCulture = objCulture;
            }
            catch
            {
            }
        }

        public static string GetCultureNameFromLocale(int intLocale)
        {
            // Unknown or invalid ids throw from GetCultureInfo itself.
            var objLocale = CultureInfo.GetCultureInfo(intLocale);
            if (null == objLocale)
            {
                throw new ApplicationException("Unable to get objLocale info object!");
            }

            return objLocale.Name;
        }

        public static string GetCultureDisplayNameFromLocale(int intLocale)
        {
            var objLocale = CultureInfo.GetCultureInfo(intLocale);
            if (null == objLocale)
            {
                throw new ApplicationException("Unable to get objLocale info object!");
            }

            return objLocale.DisplayName;
        }

        public static ELocale GetLocaleFromCultureName(string strCultureName)
        {
            var objLocale = CultureInfo.GetCultureInfo(strCultureName);
            if (null == objLocale)
            {
                throw new ArgumentException("Culture Name '" + strCultureName + "' not found!", "strCultureName");
            }

            // Returns the culture's LCID cast to ELocale.
            return (ELocale)objLocale.LCID;
        }
    }
}
