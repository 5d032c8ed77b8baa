/*
 * An Exception subclass that only passes its message to the base.
 */
using System;

namespace Privivan.Ui.Forms
{
    public class WebCameraException : Exception
    {
        public WebCameraException(string strMessage)
            : base(strMessage)
        {

        }
    }
}
