namespace Privivan.Ui.Forms.Twain.Api
{
    /// <summary>
    /// The kind of data a TWAIN session transfers (the DG_* group besides DG_CONTROL).
    /// </summary>
    public enum TwainType
    {
        /// <summary>DG_IMAGE: images.</summary>
        Image = 0x0002,
        /// <summary>DG_AUDIO: audio.</summary>
        Audio = 0x0004
    }
}
