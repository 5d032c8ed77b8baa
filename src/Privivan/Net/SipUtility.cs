/*
 * Helpers for the sip URI scheme: a per-thread cached registration check, the handler's icon
 * image, and formatting a user name as a sip: URI.
 */
using System;
using System.Text;

namespace Privivan.Net;

public static class SipUtility
{
    private const string SipProtocol = "sip";
    private const string SipProtocolColon = SipProtocol + ":";
    [ThreadStatic]
    private static bool? s_bIsSipSupported;
    public static System.Drawing.Image DefaultImage
    {
        get
        {
            return PluggableProtocolUtility.GetDefaultImage(SipProtocol);
        }
    }
    public static bool IsSipProtocolRegistered
    {
        get
        {
            if (!s_bIsSipSupported.HasValue)
            {
                s_bIsSipSupported = PluggableProtocolUtility.IsRegistered(SipProtocol);
            }
            return s_bIsSipSupported.Value;
        }
    }
    public static void AppendSip(StringBuilder objText, string strUser)
    {
        // The prefix test is case-sensitive, so "user1" becomes "sip:user1" and "sip:user1" is
        // kept as is, while "SIP:user1" gets a second prefix.
        if (!strUser.StartsWith(SipProtocolColon))
        {
            objText.Append(SipProtocolColon);
        }

        objText.Append(strUser);
    }
    public static string FormatSip(string strUser)
    {
        var text = new StringBuilder();
        AppendSip(text, strUser);
        return text.ToString();
    }
}
