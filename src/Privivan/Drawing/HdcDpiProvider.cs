using System;
using Privivan.Windows.Win32;
using System.Diagnostics;

namespace Privivan.Drawing;

/// <summary>
/// Provider of device-dependent DPI information based on a Device context.
/// </summary>
[DebuggerDisplay("Hdc = {m_hDC} ({DpiX}, {DpiY})")]
public readonly struct HdcDpiProvider(IntPtr hDC) : IDpiProvider
{
    /// <summary>
    /// The handle is not owned or released here. Each DPI read queries the device again, so the
    /// handle must stay valid while this is used.
    /// </summary>
    private readonly IntPtr m_hDC = hDC;

    /// <summary>
    /// Retrieves this device's horizontal resolution in dots per inch.
    /// </summary>
    public float DpiX => NativeMethods.GetDpiX(m_hDC);
    /// <summary>
    /// Retrieves this device's vertical resolution in dots per inch.
    /// </summary>
    public float DpiY => NativeMethods.GetDpiY(m_hDC);
}
