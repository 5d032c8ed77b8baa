using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes a token item that has a parent property.</summary>
	public interface ITokenItem : IFlowItem
	{
		/// <summary>Gets or sets the parent of the token item.</summary>
		ITokenTextBoxControl Parent { get; set; }

		/// <summary>Gets or sets the text of the token item.</summary>
		String Text { get; set; }
	}
}
