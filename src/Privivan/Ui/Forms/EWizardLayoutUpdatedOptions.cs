namespace Privivan.Ui.Forms
{
	/// <summary>Describes the options for <see cref="Wizard.LayoutUpdated"/> event.</summary>
	public enum EWizardLayoutUpdatedOptions : byte
	{
		/// <summary>No operation.</summary>
		None = 0,

		/// <summary>Updates the outer layout.</summary>
		Outer = 1,

		/// <summary>Updates the inner layout.</summary>
		Inner = 2,

		/// <summary>Updates Outer + Inner layout.</summary>
		All = 3
	}
}
