using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes a control with wizard progress items.</summary>
	public interface IWizardProgressControl
	{
		/// <summary>Gets or sets the selected font.</summary>
		Font SelectedFont { get; set; }

		/// <summary>Gets or sets the selected foreground color.</summary>
		Color SelectedForeColor { get; set; }

		/// <summary>Gets or sets the selected gradient background start color.</summary>
		Color SelectedBackGradientBeginColor { get; set; }

		/// <summary>Gets or sets the selected gradient background end color.</summary>
		Color SelectedBackGradientEndColor { get; set; }

		/// <summary>Gets or sets the diameter of the outer circle with a line that separates each text and makes context of it.</summary>
		float OuterCircleDiameter { get; set; }

		/// <summary>Gets or sets the height of the outer line between the separator circles.</summary>
		float OuterLineHeight { get; set; }

		/// <summary>Gets or sets the diameter of the inner circle located in the middle of each outer circle that shows the visitor's progress in wizard operation.</summary>
		float InnerCircleDiameter { get; set; }

		/// <summary>Gets or sets the height of the inner line between the separator circles.</summary>
		float InnerLineHeight { get; set; }

		/// <summary>Gets or sets the text alignment.</summary>
		HorizontalAlignment TextAlignment { get; set; }

		/// <summary>Gets or sets the index of the selected <see cref="WizardProgressItem"/>.</summary>
		int SelectedIndex { get; set; }
	}
}
