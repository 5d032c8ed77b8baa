namespace Privivan.Ui.Forms
{
    /// <summary>
    /// What a comparison with the typed text makes of an auto-complete item.
    /// </summary>
    public enum EAutoCompleteCompareResult
    {
        /// <summary>The item is not listed.</summary>
        Hidden = 0,
        /// <summary>The item is listed.</summary>
        Visible = 1,
        /// <summary>The item is listed and may be the selected one.</summary>
        VisibleAndSelected = 2
    }
}
