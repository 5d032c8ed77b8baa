namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Finds the auto-complete items for the typed text.
    /// </summary>
    public interface IAutoCompleteSource
    {
        /// <summary>Adds the items matching the text to the result and returns the index of the item to select.</summary>
        int PopulateItems(AutoCompleteItemCollection objResult, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType);
    }
}
