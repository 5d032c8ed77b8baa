/*
 * Exposes cached facts about the http protocol handler for UI use: whether it is registered, and
 * an icon image for it. Both caches are [ThreadStatic], so each thread computes them on first
 * access and keeps its own copy.
 */
using System;
using Privivan.Drawing;
using Privivan.Resource;

namespace Privivan.Net;

public static class HttpProtocolUtility
{
    private const string HttpProtocol = "http";
    [ThreadStatic]
    private static bool? s_bIsHttpSupported;
    [ThreadStatic]
    private static System.Drawing.Image s_objSafeImage;
    public static System.Drawing.Image DefaultImage
    {
        get
        {
            return PluggableProtocolUtility.GetDefaultImage(HttpProtocol);
        }
    }
    public static System.Drawing.Image SafeImage
    {
        get
        {
            if (s_objSafeImage is null)
            {
                // The fallback chain tries the registered handler's icon first, then the shell
                // icon for a .htm file, then a bundled resource image. A null from one step moves
                // on to the next. If every step yields null, the field stays null and the chain
                // reruns on the next read.
                s_objSafeImage = DefaultImage;
                if (s_objSafeImage is null)
                {
                    s_objSafeImage = IconFactory.ExtractAssociatedIcon("page.htm", EShellIconSize.Small, System.IO.FileAttributes.Normal);
                    if (s_objSafeImage is null)
                    {
                        s_objSafeImage = UIResourceManager.GetImage(typeof(System.Web.HttpUtility), "url");
                    }
                }
            }

            return s_objSafeImage;
        }
    }
    public static bool IsHttpProtocolRegistered
    {
        get
        {
            if (!s_bIsHttpSupported.HasValue)
            {
                s_bIsHttpSupported = PluggableProtocolUtility.IsRegistered(HttpProtocol);
            }

            return s_bIsHttpSupported.Value;
        }
    }
    public static bool OpenUrl(string strUrl)
    {
        return PluggableProtocolUtility.Start(strUrl);
    }
}
