using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Implements a design time controller for <see cref="T:ImageSelectorControl"/>.
	/// </summary>
	public class ImageSelectorControlDesigner : ControlDesigner
	{
		#region SelectionRules (override)

		/// <summary>
		/// See <see cref="P:System.Windows.Forms.Design.ControlDesigner.SelectionRules"/>.
		/// </summary>
		public override SelectionRules SelectionRules
		{
			// Removes every sizing handle because the control sizes itself from ImageSize.
			get { return base.SelectionRules & ~SelectionRules.AllSizeable; }
		}

		#endregion
	}
}
