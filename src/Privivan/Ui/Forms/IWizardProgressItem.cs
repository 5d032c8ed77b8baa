using System;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes a wizard progress item.</summary>
	public interface IWizardProgressItem : IArrangableItem
	{
		/// <summary>Gets or sets the displayed text of the progress item.</summary>
		String Text { get; set; }
	}
}
