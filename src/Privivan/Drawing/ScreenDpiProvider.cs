using System.Diagnostics;
using System.Drawing;


namespace Privivan.Drawing;

/// <summary>
/// Provider of device-dependent DPI information based on the Screen.
/// </summary>
[DebuggerDisplay("({DpiX}, {DpiY})")]
public readonly struct ScreenDpiProvider : IDpiProvider, IDpiProviderEx
{
    /// <summary>
    /// Static instance of <see cref="ScreenDpiProvider"/>.
    /// </summary>
    public static readonly ScreenDpiProvider Default;

    /// <summary>
    /// Retrieves the device-dependent horizontal resolution used by the Screen.
    /// </summary>
    public float DpiX => GraphicsConvert.ScreenDpi.Width;
    /// <summary>
    /// Retrieves the device-dependent vertical resolution used by the Screen.
    /// </summary>
    public float DpiY => GraphicsConvert.ScreenDpi.Height;
    /// <summary>
    /// Retrieves the device-dependent horizontal and vertical resolution used by the Screen.
    /// </summary>
    public SizeF Dpi => GraphicsConvert.ScreenDpi;
}
