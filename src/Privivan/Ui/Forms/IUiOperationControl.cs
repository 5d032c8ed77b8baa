using System;
using System.Collections.Generic;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines the interface of an UI control that provides data access operation.</summary>
	public interface IUiOperationControl
	{
		/// <summary>Gets whether the selected items can be copied into the clipboard.</summary>
		Boolean CanCopy { get; }

		/// <summary>Copies the selected items onto the clipboard.</summary>
		void Copy(Boolean bShouldCopy = false);
		/// <summary>Gets whether the selected items can be copied special into the clipboard.</summary>
		Boolean CanCopySpecial { get; }

		/// <summary>Copies the selected items special onto the clipboard.</summary>
		void CopySpecial();

		/// <summary>Gets whether the selected items can be cut into the clipboard.</summary>
		Boolean CanCut { get; }

		/// <summary>Cuts the selected items onto the clipboard.</summary>
		void Cut();

		/// <summary>Gets whether the selected items can be pasted from the clipboard.</summary>
		Boolean CanPaste { get; }

		/// <summary>Pastes the items from the clipboard.</summary>
		void Paste();

		/// <summary>Gets whether the selected items can be pasted special from the clipboard.</summary>
		Boolean CanPasteSpecial { get; }

		/// <summary>Pastes the items special from the clipboard.</summary>
		void PasteSpecial();

		/// <summary>Gets whether the selected items can be deleted.</summary>
		Boolean CanDelete { get; }
		/// <summary>Gets whether the selected items can be deleted special.</summary>
		Boolean CanDeleteSpecial(ECanDeleteSpecialOptions intOptions);

		/// <summary>Deletes the selected items.</summary>
		void Delete();

		/// <summary>Tells whether the control is in use.</summary>
		Boolean IsInUse { get; }

		/// <summary>Gets the items in use.</summary>
		IEnumerable<IUIObjectInUse> GetInUse();
	}
}
