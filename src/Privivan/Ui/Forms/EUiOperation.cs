using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes the available user interface operation.</summary>
	[Flags]
	public enum EUiOperation : byte
	{
		/// <summary>No operation.</summary>
		None = 0,

		/// <summary>Copy operation.</summary>
		Copy = 1,

		/// <summary>Copy Special operation.</summary>
		CopySpecial = 2,

		/// <summary>Cut operation.</summary>
		Cut = 4,

		/// <summary>Paste operation.</summary>
		Paste = 8,

		/// <summary>Paste Special operation.</summary>
		PasteSpecial = 16,

		/// <summary>Delete operation.</summary>
		Delete = 32,

		/// <summary>Delete Special operation.</summary>
		DeleteSpecial = 96,

		/// <summary>Copy, Copy Special, Cut, Paste, Paste Special, Delete operation.</summary>
		All = 63,

		/// <summary>Copy, Copy Special, Cut, Paste,Paste Special, Delete, Delete Special.</summary>
		AllSpecial = 127,

		/// <summary>Paste and Paste Special operation.</summary>
		PasteAny = 24,

		/// <summary>Adding (pasting) and removing (deleting) items.</summary>
		AddRemove = Paste | Delete
	}
}
