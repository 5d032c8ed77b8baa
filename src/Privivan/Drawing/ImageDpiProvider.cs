using System.Diagnostics;
using System.Drawing;


namespace Privivan.Drawing;

/// <summary>
/// Provider of device-dependent DPI information based on a Bitmap.
/// </summary>
[DebuggerDisplay("({DpiX}, {DpiY})")]
public readonly struct ImageDpiProvider : IDpiProvider, IDpiProviderEx
{
    /// <summary>
    /// Only the resolution is read from the image; the image is not disposed here.
    /// </summary>
    private readonly Image m_objImage;
    /// <summary>
    /// Creates a new Image DpiProvider.
    /// </summary>
    public ImageDpiProvider(Image objImage)
    {
        m_objImage = objImage;
        // The image is locked because GDI+ images cannot be read by two threads at once.
        lock (m_objImage)
        {
            m_szDpi = new SizeF(m_objImage.HorizontalResolution, m_objImage.VerticalResolution);
        }
    }



    /******************************************************************/
    private readonly SizeF m_szDpi;
    /// <summary>
    /// Retrieves the device-dependent horizontal resolution used by the <see cref="Image"/>.
    /// </summary>
    public float DpiX => m_szDpi.Width;
    /// <summary>
    /// Retrieves the device-dependent vertical resolution used by the <see cref="Image"/>.
    /// </summary>
    public float DpiY => m_szDpi.Height;

    /// <summary>
    /// Captured at construction, so later changes to the image resolution are not seen.
    /// </summary>
    public SizeF Dpi => m_szDpi;
}
