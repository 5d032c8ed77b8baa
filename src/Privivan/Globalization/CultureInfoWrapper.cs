/*
 * Holds one CultureInfo and exposes it with its LCID; ToString shows its native name. A null
 * culture makes both LCID and ToString throw.
 */
using System.Globalization;

namespace Privivan.Globalization
{
    public class CultureInfoWrapper
    {
        CultureInfo m_objCultureInfo;
        
        public CultureInfoWrapper(CultureInfo objCultureInfo)
        {
            m_objCultureInfo = objCultureInfo;
        }

        public CultureInfo Culture { get { return m_objCultureInfo; } }

        public int LCID { get { return Culture.LCID; } }

        public override string ToString()
        {
            return m_objCultureInfo.NativeName;
        }
    }
}
