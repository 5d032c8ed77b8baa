namespace Privivan.Ui.Forms
{
    /// <summary>
    /// An item of an auto-complete list that shows its own text and image and decides itself
    /// whether it matches the typed text.
    /// </summary>
    public interface IAutoCompleteItem
    {
        /// <summary>The text shown in the list.</summary>
        string Text { get; }

        /// <summary>The text inserted when the item is chosen.</summary>
        string Value { get; }

        /// <summary>The index of the item's image, or -1 for none.</summary>
        int ImageIndex { get; }

        /// <summary>Whether the item is listed (and may be selected) for the typed text.</summary>
        EAutoCompleteCompareResult Compare(string strText, AutoCompleteTextRange objFragment, EAutoCompleteCompareType intCompareType);
    }
}
