using System;

namespace Privivan.Drawing.RichText
{
    /// <summary>
    /// The low byte holds a format choice; RTFNOOBJS equals TEXT and RTF ORed together, 1 | 2 = 3.
    /// </summary>
    [Flags]
    public enum TXTSF : uint
    {
        SF_NONE = 0x0000,

        /// <summary>plain text</summary>
        SF_TEXT = 0x0001,

        /// <summary>rtf text</summary>
        SF_RTF = 0x0002,

        /// <summary>rtf without embedded objects</summary>
        SF_RTFNOOBJS = 0x0003,

        /// <summary>
        /// Values up to here are alternatives, and the flags from UNICODE upward combine with them.
        /// </summary>
        SF_TEXTIZED = 0x0004,

        /// <summary>
        /// Marks the stream as UTF-16 text rather than bytes in a code page.
        /// </summary>
        SF_UNICODE = 0x0010,

        /// <summary>text has code page info</summary>
        SF_USECODEPAGE = 0x0020,

        SF_NCRFORNONASCII = 0x0040,

        /// <summary>
        /// A multi-bit field of three bits occupying 0x0100 to 0x0400, not a single flag.
        /// </summary>
        SF_RTFVAL = 0x0700,

        /// <summary>hide/obscure text</summary>
        SFF_PWD = 0x0800,

        /// <summary>Keep document( sel) info in backup file</summary>
        SFF_KEEPDOCINFO = 0x1000,

        /// <summary>Persist view scale magnification.</summary>
        SFF_PERSISTVIEWSCALE = 0x2000,

        /// <summary>only allow PlainRTF generation</summary>
        SFF_PLAINRTF = 0x4000,

        /// <summary>save selection only</summary>
        SFF_SELECTION = 0x8000
    }
}
