using System.Diagnostics;
using System.Drawing;

namespace Privivan.Drawing;

/// <summary>
/// Provider of device-dependent DPI information based on a Graphics.
/// </summary>
[DebuggerDisplay("Hdc ({DpiX}, {DpiY})")]
public readonly struct GraphicsDpiProvider(Graphics objGraphics) : IDpiProvider
{
    /// <summary>
    /// The Graphics must not be disposed while this provider is in use; DPI is read on each access.
    /// </summary>
    private readonly Graphics m_objGraphics = objGraphics;

    /// <summary>
    /// Retrieves this graphics' horizontal resolution in dots per inch.
    /// </summary>
    public float DpiX => m_objGraphics.DpiX;
    /// <summary>
    /// Retrieves this graphics' vertical resolution in dots per inch.
    /// </summary>
    public float DpiY => m_objGraphics.DpiY;
}
