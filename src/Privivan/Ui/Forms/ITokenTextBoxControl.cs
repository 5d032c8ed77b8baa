using System;
using System.Drawing;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes a token text box control.</summary>
	public interface ITokenTextBoxControl : IFlowItemControl
	{
		/// <summary>Gets the items collection of the token control.</summary>
		TokenTextBoxControl.TokenItemCollection Items { get; }

		/// <summary>Gets the selected items collection of the token control.</summary>
		TokenTextBoxControl.SelectedTokenItemCollection SelectedItems { get; }

		/// <summary>Gets the style for normal state.</summary>
		TokenItemStyle ItemNormalStyle { get; }

		/// <summary>Gets the selected style.</summary>
		TokenItemStyle ItemSelectedStyle { get; }

		/// <summary>Gets the error normal style.</summary>
		TokenItemStyle ItemErrorNormalStyle { get; }

		/// <summary>Gets the error selected style.</summary>
		TokenItemStyle ItemErrorSelectedStyle { get; }

		/// <summary>Gets the loading normal style.</summary>
		TokenItemStyle ItemLoadingNormalStyle { get; }

		/// <summary>Gets the loading selected style.</summary>
		TokenItemStyle ItemLoadingSelectedStyle { get; }

		/// <summary>Gets the disabled normal style.</summary>
		TokenItemNormalStateStyle ItemDisabledStyle { get; }

		/// <summary>Starts the token loading.</summary>
		void StartTokenLoading(ITokenItem objToken);

		/// <summary>Stops the token loading.</summary>
		void StopTokenLoading(ITokenItem objToken);

		/// <summary>Tells whether the token is loading.</summary>
		Boolean IsLoadingToken(ITokenItem objToken);

		/// <summary>Draws the token progress.</summary>
		void DrawTokenProgress(Graphics objGraphics, RectangleF rcBounds);

		/// <summary>Gets the control line height.</summary>
		float LineHeight { get; }
	}
}
