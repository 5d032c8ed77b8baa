using System;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// The UI service through which the program puts its data on the clipboard, and takes it back
	/// before that data is disposed.
	/// </summary>
	public interface IClipboardService : IUIService
	{
		/// <summary>
		/// Raised after the service has changed the clipboard's data.
		/// </summary>
		event EventHandler DataChanged;

		/// <summary>
		/// Puts the data object on the clipboard; with bShouldCopy the clipboard keeps its own copy.
		/// </summary>
		void SetDataObject(CustomDataObject objDataObject, bool bShouldCopy);

		/// <summary>
		/// Makes the clipboard let go of the data object this service put there.
		/// </summary>
		void ReleaseDataObject();
	}
}
