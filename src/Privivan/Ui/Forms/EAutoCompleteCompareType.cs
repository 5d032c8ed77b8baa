namespace Privivan.Ui.Forms
{
    /// <summary>
    /// How an auto-complete item's text is matched against the typed text (case is ignored).
    /// </summary>
    public enum EAutoCompleteCompareType
    {
        /// <summary>The item text starts with the typed text.</summary>
        StartsWith = 0,
        /// <summary>The item text contains the typed text anywhere.</summary>
        Contains = 1
    }
}
