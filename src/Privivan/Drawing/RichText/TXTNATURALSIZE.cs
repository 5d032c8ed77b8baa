/*
 * Size-fitting flags, where low values select a mode and high bits add options.
 */
using System;

namespace Privivan.Drawing.RichText
{
    [Flags]
    public enum TXTNATURALSIZE : uint
    {
        /// <summary>
        /// Because this value is zero, an &amp; test for it never finds it, and FITTOCONTENT3
        /// equals 1 | 2.
        /// </summary>
        TXTNS_FITTOCONTENT2 = 0x00000000,
        TXTNS_FITTOCONTENT = 0x00000001,
        TXTNS_ROUNDTOLINE = 0x00000002,
        TXTNS_FITTOCONTENT3 = 0x00000003,
        TXTNS_FITTOCONTENTWSP = 0x00000004,
        TXTNS_INCLUDELASTLINE = 0x40000000,
        TXTNS_EMU = 0x80000000
    }
}
