using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes the options when getting / setting the data bound item in the <see cref="DataGridView"/>.</summary>
	[Flags]
	[Serializable]
	public enum EDataBoundItemOptions : byte
	{
		/// <summary>Nothing specifical happens.</summary>
		None = 0,

		/// <summary>Unwraps the wrapped values of the data bound item.</summary>
		Unwrap = 1,

		/// <summary>Performs type validation for the <see cref="DataGridViewRow.DataBoundItem">DataBoundItem</see> property setter.</summary>
		ValidateType = 2,

		/// <summary>Default options.</summary>
		Default = ValidateType | None,
	}
}
