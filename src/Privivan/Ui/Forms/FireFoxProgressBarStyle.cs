namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The look of a FireFox style progress bar.
    /// </summary>
    public enum FireFoxProgressBarStyle
    {
        /// <summary>Circles running round.</summary>
        Default = 0
    }
}
