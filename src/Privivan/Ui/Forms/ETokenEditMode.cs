namespace Privivan.Ui.Forms
{
	/// <summary>Describes the edit mode for <see cref="TokenItem"/>.</summary>
	public enum ETokenEditMode : byte
	{
		/// <summary>Sets the caret at the cursor.</summary>
		Caret,

		/// <summary>Changes the edit mode to Select.</summary>
		Select,

		/// <summary>Changes the edit move to Edit.</summary>
		Edit,

		/// <summary>Changes the edit mode to Drag.</summary>
		Drag,
	}
}
