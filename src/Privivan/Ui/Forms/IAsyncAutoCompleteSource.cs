namespace Privivan.Ui.Forms
{
    /// <summary>
    /// An auto-complete source that may look items up on a worker thread.
    /// </summary>
    public interface IAsyncAutoCompleteSource : IAutoCompleteSource
    {
        /// <summary>Whether the items for the text are looked up asynchronously.</summary>
        bool IsAsync(string strText);

        /// <summary>Adds the items matching the text to the result on a worker thread and returns the index of the item to select.</summary>
        int PopulateItemsAsync(AutoCompleteItemCollection objResult, string strText, AutoCompleteTextRange objTextRange, EAutoCompleteCompareType intCompareType);
    }
}
