using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Tells a clipboard viewer that the contents of the clipboard changed; the new contents are
    /// read from the clipboard itself.
    /// </summary>
    public class ClipboardDataChangedEventArgs : EventArgs
    {
        public ClipboardDataChangedEventArgs()
        {
        }
    }
}
