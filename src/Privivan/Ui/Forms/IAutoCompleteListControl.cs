using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The list of an auto-complete menu: its items, the selection and a progress shown while
    /// items are looked up.
    /// </summary>
    public interface IAutoCompleteListControl
    {
        /// <summary>The text box the list completes.</summary>
        IAutoCompleteTextBox TextBox { get; set; }

        AutoCompleteItemCollection Items { get; }

        /// <summary>The text highlighted in the items.</summary>
        string SearchText { get; set; }

        /// <summary>Whether the progress runs.</summary>
        bool IsRunning { get; }

        void StartProgress();

        void StopProgress();

        /// <summary>Shows the items after they changed.</summary>
        void UpdateItems();

        ImageList ImageList { get; set; }

        int LeftPadding { get; set; }

        int SelectedIndex { get; set; }

        /// <summary>The height of one item row.</summary>
        int ItemHeight { get; }

        /// <summary>Scrolls the list so that the selected item shows.</summary>
        void ScrollToSelected();

        object SelectedItem { get; }

        /// <summary>Raised when the user picks an item.</summary>
        event EventHandler ItemSelected;
    }
}
