namespace Privivan.Ui.Forms
{
	/// <summary>Describes the paste mode of the <see cref="PasteSpecialForm"/>.</summary>
	public enum EPasteSpecialPasteMode : byte
	{
		/// <summary>Normal paste.</summary>
		Normal = 0,

		/// <summary>Link paste.</summary>
		Link = 1
	}
}
