namespace Privivan.Drawing.RichText
{
    /// <summary>
    /// The notification codes that the text services send to their host through
    /// <see cref="ITextHost.TxNotify"/>, as Windows declares them (winuser.h and richedit.h).
    /// </summary>
    public enum EN : uint
    {
        EN_SETFOCUS = 0x0100,
        EN_KILLFOCUS = 0x0200,
        EN_CHANGE = 0x0300,
        EN_UPDATE = 0x0400,
        EN_ALIGN_RTL_EC = 0x0701,
        EN_SELCHANGE = 0x0702,
        EN_OLEOPFAILED = 0x0709,
        EN_LINK = 0x070b
    }
}
