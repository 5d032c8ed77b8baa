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

		/// <summary>Takes the rows themselves, not only their data bound items.</summary>
		Rows = 4,

		/// <summary>Takes the entities behind the data bound items.</summary>
		Entity = 8,

		/// <summary>Creates the item of a new row where it has none yet.</summary>
		GetOrNew = 16,

		/// <summary>Skips items whose type does not match the data source's item type instead of failing.</summary>
		IgnoreDataSourceTypeMismatch = 32,

		/// <summary>Leaves out rows that only hold text, such as placeholder rows.</summary>
		RemoveTextRows = 64,

		/// <summary>Default options.</summary>
		Default = ValidateType | None,
	}
}
