using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Globalization;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Specific utility class that provides static methods for <strong>ContextMenuStrip</strong> manipulation.
	/// </summary>
	public static class ContextMenuStripUtility
	{
	    /// <summary>
	    /// Gets the <see cref="ContextMenuStrip"/> containing the <see cref="ToolStripMenuItem"/>.
	    /// </summary>
	    /// <param name="objMenuItem">The <see cref="ToolStripMenuItem"/> from which to retrieve the <see cref="ContextMenuStrip"/>.</param>
	    /// <returns>The <see cref="ContextMenuStrip"/> containing the <see cref="ToolStripMenuItem"/>.</returns>
		public static ContextMenuStrip GetContextMenuStrip(this ToolStripMenuItem objMenuItem)
		{

		    // Walks up the owner chain from the item to the outermost strip and returns it only
		    // when that strip is a ContextMenuStrip.
		    return ToolStripUtility.GetTopLevelToolStrip<ContextMenuStrip>(objMenuItem);
		}
	}
}
