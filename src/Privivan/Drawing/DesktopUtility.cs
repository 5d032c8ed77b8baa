/*
 * Gets a GDI+ Graphics for the desktop; callers dispose it.
 */
using System;
using System.Drawing;

namespace Privivan.Drawing;

public static class DesktopUtility
{
    public static Graphics GetDesktopGraphics()
    {
        return Graphics.FromHwnd(IntPtr.Zero);
    }
}
