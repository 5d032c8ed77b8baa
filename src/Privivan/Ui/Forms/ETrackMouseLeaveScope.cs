namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The area of a window whose leaving is tracked (TME_LEAVE, TME_NONCLIENT).
    /// </summary>
    public enum ETrackMouseLeaveScope
    {
        /// <summary>The client area (WM_MOUSELEAVE).</summary>
        Client = 0,
        /// <summary>The non-client area (WM_NCMOUSELEAVE).</summary>
        NonClient = 1
    }
}
