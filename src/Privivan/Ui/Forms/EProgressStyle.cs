namespace Privivan.Ui.Forms
{
    /// <summary>
    /// How a progress is shown.
    /// </summary>
    public enum EProgressStyle
    {
        /// <summary>A bar filled from Minimum to Value.</summary>
        Continuous = 0,
        /// <summary>A running marquee: the progress has no known end.</summary>
        Marquee = 1
    }
}
