/*
 * Flags naming display controls. Each value is a single bit, so several can be combined, for
 * example Dropdown with Textbox (4 | 8 = 12).
 */
using System;

namespace Privivan.Reflection
{
    //--------------------------------------------------------------------------------
    [Flags()]
    public enum EDisplayControl : byte
    {
        //--------------------------------------------------------------------------------
        None = 0,
        
        Preview = 1,

        Browse = 2,
        Dropdown = 4,
        Textbox = 8,
        Checkbox = 16,
    }
}
