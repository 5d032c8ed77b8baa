using System.Drawing;


namespace Privivan.Drawing;

/// <summary>
/// Static class containing "Utility" methods for using <see cref="IDpiProvider"/> objects.
/// </summary>
public static class DpiProviderUtility
{
    public static SizeF GetDpi(this IDpiProvider objDpiProvider)
    {
        // The combined Dpi property is used when available, so a provider computes it once instead
        // of reading each axis separately.
        if (objDpiProvider is IDpiProviderEx objDpiProviderEx)
            return objDpiProviderEx.Dpi;

        return new SizeF(objDpiProvider.DpiX, objDpiProvider.DpiY);
    }
}
