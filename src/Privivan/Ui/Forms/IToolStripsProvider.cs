using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A child (form or control) whose tool strips a parent merges into its own while the child
    /// is active.
    /// </summary>
    public interface IToolStripsProvider
    {
        /// <summary>The tool strips to merge.</summary>
        ToolStripCollection ToolStrips { get; }

        /// <summary>Whether the child's tool strips are merged at all.</summary>
        bool Enabled { get; }

        /// <summary>Whether the tool strip is shown, when the child decides it.</summary>
        bool TryGetToolStripVisible(ToolStrip objToolStrip, out bool bOutIsVisible);
    }
}
