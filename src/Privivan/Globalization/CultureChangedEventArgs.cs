/*
 * Event data carrying the culture a culture-change event reports; the constructor rejects null, so
 * Locale is never null.
 */
using System;
using System.Globalization;

namespace Privivan.Globalization
{
    public class CultureChangedEventArgs : EventArgs
    {
        private CultureInfo m_objLocale;

        public CultureChangedEventArgs(CultureInfo objLocale)
        {
            if (objLocale == null)
            {
                throw new ArgumentNullException("objLocale");
            }

            m_objLocale = objLocale;
        }

        public CultureInfo Locale
        {
            get { return m_objLocale; }
        }
    }
}
