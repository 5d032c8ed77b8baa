/*
 * Bit flags for format keywords, stored in a byte; Default sets no flag.
 */
using System;

namespace Privivan.Text
{
    [Flags]
    public enum EFormatKeywordOptions : byte
    {
        None = 0,

        CacheValue = 1,

        Default = None
    }
}
