using System.Windows.Forms;

namespace Privivan
{
	/// <summary>
	/// An item that shows a tooltip (see TooltipUtility): its text, title and icon.
	/// </summary>
	public interface ITooltipProvider
	{
		/// <summary>
		/// Gets the tooltip text.
		/// </summary>
		string TooltipText { get; }

		/// <summary>
		/// Gets the tooltip title.
		/// </summary>
		string TooltipTitle { get; }

		/// <summary>
		/// Gets the tooltip icon.
		/// </summary>
		ToolTipIcon TooltipIcon { get; }
	}
}
