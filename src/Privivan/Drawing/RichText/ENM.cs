using System;

namespace Privivan.Drawing.RichText
{
    /// <summary>
    /// The event mask of a rich-text element (EM_GETEVENTMASK, EM_SETEVENTMASK), as Windows declares
    /// it in richedit.h: each ENM_ flag enables the notifications of one kind.
    /// </summary>
    [Flags]
    public enum ENM : uint
    {
    }
}
