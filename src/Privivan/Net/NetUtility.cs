/*
 * Sets process-wide ServicePointManager defaults for HTTP: 100-continue on, Nagle off, five
 * connections per endpoint.
 */
using System.Net;

namespace Privivan.Net;

public static class NetUtility
{
    public const int DefaultConnectionLimit = 5;
    public static void Initialize()
    {
        ServicePointManager.Expect100Continue = true;
        ServicePointManager.UseNagleAlgorithm = false;
        ServicePointManager.DefaultConnectionLimit = DefaultConnectionLimit;
    }
}
