using System.Diagnostics;
using System.Drawing;


namespace Privivan.Drawing;

/// <summary>
/// Provider based on specified values of DPI.
/// </summary>
[DebuggerDisplay("({DpiX}, {DpiY})")]
public readonly struct ValueDpiProvider : IDpiProvider, IDpiProviderEx
{
    /// <summary>
    /// Creates a new provider based on the specified value of DPI I x and DPI y.
    /// </summary>
    public ValueDpiProvider(in SizeF szDpi)
    {
        // The value is copied in; there is no check, so zero or negative DPI gives infinite or
        // negative conversion ratios.
        m_szDpi = szDpi;
    }

    /// <summary>
    /// Creates a new provider based on the specified value of DPI I x and DPI y.
    /// </summary>
    public ValueDpiProvider(float fltDpiX, float fltDpiY)
    {
        m_szDpi = new SizeF(fltDpiX, fltDpiY);
    }

    /// <summary>
    /// Creates a new provider based on the specified value of DPI I x and DPI y.
    /// </summary>
    public ValueDpiProvider(float fltDpi)
    {
        m_szDpi = new SizeF(fltDpi, fltDpi);
    }



    /******************************************************************/
    private readonly SizeF m_szDpi;
    /// <summary>
    /// Retrieves the device-dependent horizontal resolution used by the <see cref="SizeF">Dpi</see>.
    /// </summary>
    public float DpiX => m_szDpi.Width;
    /// <summary>
    /// Retrieves the device-dependent vertical resolution used by the <see cref="SizeF">Dpi</see>.
    /// </summary>
    public float DpiY => m_szDpi.Height;

    /// <summary>
    /// Returns the stored value without re-querying anything.
    /// </summary>
    public SizeF Dpi => m_szDpi;
}
