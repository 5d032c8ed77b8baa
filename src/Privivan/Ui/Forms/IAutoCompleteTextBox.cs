using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The text box an auto-complete menu works on: its text and selection, where characters
    /// are, and the events the menu follows.
    /// </summary>
    public interface IAutoCompleteTextBox : IDisposableObject
    {
        /// <summary>The control that takes the input.</summary>
        Control Control { get; }

        bool AcceptsTab { get; }

        bool IsReadOnly { get; }

        string Text { get; set; }

        int SelectionStart { get; set; }

        int SelectionLength { get; set; }

        string SelectedText { get; set; }

        /// <summary>The location of the character, in the control's client coordinates.</summary>
        Point GetPositionFromCharIndex(int intCharIndex);

        event ScrollEventHandler Scroll;

        event EventHandler LostFocus;

        event KeyEventHandler KeyDown;

        event MouseEventHandler MouseDown;

        Form FindForm();

        Point Location { get; }

        Size Size { get; }

        Font Font { get; }
    }
}
