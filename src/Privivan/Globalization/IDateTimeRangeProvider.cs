/*
 * Supplies a DateTimeRange for a given type descriptor context and culture, so the range can
 * depend on both.
 */
using System.ComponentModel;
using System.Globalization;

namespace Privivan.Globalization
{
    //--------------------------------------------------------------------------------
    public interface IDateTimeRangeProvider
    {
        DateTimeRange GetDateTimeRange(ITypeDescriptorContext objContext, CultureInfo objCulture);
    }
}
