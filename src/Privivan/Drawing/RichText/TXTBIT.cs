/*
 * Bit flags for text-host properties, with one bit for each setting or change notice and two
 * combined masks.
 */
using System;

namespace Privivan.Drawing.RichText
{
    /// <summary>
    /// Flags lets values combine with | and be tested with &amp;, so TXTBIT_READONLY |
    /// TXTBIT_WORDWRAP is 0x4 | 0x400 = 0x404.
    /// </summary>
    [Flags]
    public enum TXTBIT : uint
    {
        TXTBIT_NONE = 0,
        TXTBIT_RICHTEXT = 1 << 0,
        TXTBIT_MULTILINE = 1 << 1,
        TXTBIT_READONLY = 1 << 2,
        TXTBIT_SHOWACCELERATOR = 1 << 3,
        TXTBIT_USEPASSWORD = 1 << 4,
        TXTBIT_HIDESELECTION = 1 << 5,
        TXTBIT_SAVESELECTION = 1 << 6,
        TXTBIT_AUTOWORDSEL = 1 << 7,
        TXTBIT_VERTICAL = 1 << 8,
        TXTBIT_SELBARCHANGE = 1 << 9,
        TXTBIT_WORDWRAP = 1 << 10,
        TXTBIT_ALLOWBEEP = 1 << 11,
        TXTBIT_DISABLEDRAG = 1 << 12,
        TXTBIT_VIEWINSETCHANGE = 1 << 13,
        TXTBIT_BACKSTYLECHANGE = 1 << 14,
        TXTBIT_MAXLENGTHCHANGE = 1 << 15,
        TXTBIT_SCROLLBARCHANGE = 1 << 16,
        TXTBIT_CHARFORMATCHANGE = 1 << 17,
        TXTBIT_PARAFORMATCHANGE = 1 << 18,
        TXTBIT_EXTENTCHANGE = 1 << 19,
        TXTBIT_CLIENTRECTCHANGE = 1 << 20,
        TXTBIT_USECURRENTBKG = 1 << 21,
        /// <summary>
        /// Covers bits 0–8, 10–12 and 21, giving 0x201DFF, which holds the lasting settings rather
        /// than the change notices.
        /// </summary>
        TXTBIT_ALL_PROPERTIES = (TXTBIT_RICHTEXT |
                                 TXTBIT_MULTILINE |
                                 TXTBIT_READONLY |
                                 TXTBIT_SHOWACCELERATOR |
                                 TXTBIT_USEPASSWORD |
                                 TXTBIT_HIDESELECTION |
                                 TXTBIT_SAVESELECTION |
                                 TXTBIT_AUTOWORDSEL |
                                 TXTBIT_VERTICAL |
                                 TXTBIT_WORDWRAP |
                                 TXTBIT_ALLOWBEEP |
                                 TXTBIT_DISABLEDRAG |
                                 TXTBIT_USECURRENTBKG),
        /// <summary>
        /// Covers bits 9 and 13–20, giving 0x1FE200. It shares no bit with ALL_PROPERTIES, and
        /// together the two fill bits 0–21 (0x3FFFFF), so a new bit belongs in exactly one of the
        /// masks.
        /// </summary>
        TXTBIT_ALL_NOTIFICATIONS = (TXTBIT_SELBARCHANGE |
                                    TXTBIT_VIEWINSETCHANGE |
                                    TXTBIT_BACKSTYLECHANGE |
                                    TXTBIT_MAXLENGTHCHANGE |
                                    TXTBIT_SCROLLBARCHANGE |
                                    TXTBIT_CHARFORMATCHANGE |
                                    TXTBIT_PARAFORMATCHANGE |
                                    TXTBIT_EXTENTCHANGE |
                                    TXTBIT_CLIENTRECTCHANGE)
    }
}
