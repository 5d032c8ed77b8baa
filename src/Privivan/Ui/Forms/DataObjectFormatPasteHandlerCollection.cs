/*
 * Tries a list of paste handlers, bound to one target control, against a data object that is
 * either passed in or taken from the clipboard. Paste first walks the settings' preferred formats
 * in order, using the first handler that lists each format, and then asks every handler in list
 * order; the first success ends the search. CanPaste and GetPasteEntries scan the same list.
 */
using System;
using System.Windows.Forms;
using Privivan.Globalization;
using Privivan.Collections;
using Privivan.Windows;

namespace Privivan.Ui.Forms
{
	public class DataObjectFormatPasteHandlerCollection : ListBase<DataObjectFormatPasteHandler>
	{
		private Control m_objControl;

		public DataObjectFormatPasteHandlerCollection(Control objControl)
		{
			m_objControl = objControl;
		}

		public Control Control
		{
			get { return m_objControl; }
		}

		/// <summary>
		/// Returns the first handler, in list order, whose Formats contains the format, together
		/// with the matching format; both outputs are null when no handler matches.
		/// </summary>
		public Boolean TryGetItem(String strFormat, out DataObjectFormatPasteHandler objOutHandler, out DataObjectFormat objOutFormat)
		{
			for (Int32 i = 0; i < Count; i++)
			{
				DataObjectFormatPasteHandler objHandler = this[i];
				if (objHandler.Formats.TryGetItem(strFormat, out objOutFormat))
				{
					objOutHandler = objHandler;
					return true;
				}
			}

			objOutHandler = null;
			objOutFormat = null;
			return false;
		}

		/// <summary>
		/// Returns false without reading the clipboard when the list is empty; the clipboard data
		/// object is disposed once the paste finishes.
		/// </summary>
		public Boolean Paste(DataObjectFormatPasteSettings objSettings)
		{
			if (Count > 0 && ClipboardUtility.TryGetDataObject(out ICustomDataObject objDataObject))
			{
				using (objDataObject)
				{
					return Paste(objDataObject, objSettings);
				}
			}

			return false;
		}

		public Boolean Paste(ICustomDataObject objDataObject, DataObjectFormatPasteSettings objSettings)
		{
			// Throws when no handler reports that it can paste this object, so callers that want a
			// false result should call CanPaste first.
			if (!CanPaste(objDataObject))
			{
				throw new NotSupportedException();
			}

			if (Count > 0)
			{
				if
				(
					objSettings != null &&
					objSettings.PreferredFormats.Count > 0
				)
				{
					// A preferred format is used only if it is non-empty, present in the data
					// object, listed by some handler, and that handler's paste succeeds; otherwise
					// the next preferred format is tried.
					for (Int32 i = 0, c = objSettings.PreferredFormats.Count; i < c; i++)
					{
						String strFormat = objSettings.PreferredFormats[i];
						if
						(
							!String.IsNullOrEmpty(strFormat) &&
							objDataObject.GetDataPresent(strFormat, ECustomDataObjectScope.RaGD) &&
							TryGetItem(strFormat, out DataObjectFormatPasteHandler objHandler, out DataObjectFormat objDataFormat) &&
							objHandler.Paste(Control, objDataObject, objSettings, objDataFormat)
						)
						{
							return true;
						}
					}
				}

				for (Int32 i = 0; i < Count; i++)
				{
					if (this[i].Paste(Control, objDataObject, objSettings))
					{
						return true;
					}
				}
			}

			return false;
		}

		public Boolean CanPaste()
		{
			if (Count > 0 && ClipboardUtility.TryGetDataObject(out ICustomDataObject objDataObject))
			{
				using (objDataObject)
				{
					return CanPaste(objDataObject);
				}
			}

			return false;
		}

		public Boolean CanPaste(ICustomDataObject objDataObject)
		{
			for (Int32 i = 0; i < Count; i++)
			{
				if (this[i].CanPaste(objDataObject))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Yields one entry per handler and format pair, grouped by handler in list order; the
		/// handler count is only the initial capacity.
		/// </summary>
		public DataObjectFormatPasteEntryCollection GetPasteEntries()
		{
			DataObjectFormatPasteEntryCollection objEntries = new DataObjectFormatPasteEntryCollection(Count);
			for (Int32 i = 0; i < Count; i++)
			{
				DataObjectFormatPasteHandler objHandler = this[i];
				for (Int32 j = 0; j < objHandler.Formats.Count; j++)
				{
					DataObjectFormat objFormat = objHandler.Formats[j];
					objEntries.Add(new DataObjectFormatPasteEntry(objHandler, objFormat));
				}
			}

			return objEntries;
		}

		protected override void Dispose(Boolean bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objControl = null;
				}
			}
			base.Dispose (bIsDisposing);
		}
	}
}
