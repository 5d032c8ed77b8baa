using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes the result of removing a row.</summary>
	[Serializable]
	public enum EDataGridViewRemoveRowState : byte
	{
		/// <summary>The row has been deleted.</summary>
		Yes,

		/// <summary>The row has <b>not</b> been deleted.</summary>
		No,

		/// <summary>The row <b>can not</b> be deleted because it's already in use.</summary>
		InUse,

		/// <summary>The row is left empty for creating a new row.</summary>
		NewRow
	}
}
