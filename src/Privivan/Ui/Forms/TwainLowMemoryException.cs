/*
 * TwainException subtype built only from a message, so its return and condition codes keep their
 * default values.
 */
using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
    public class TwainLowMemoryException : TwainException
    {
        public TwainLowMemoryException(string strMessage)
            : base(strMessage)
        {
            // Nothing to do.
        }
    }
}
