/*
 * Ordered list of handler and format pairs that drives a paste. Entries are tried in list order,
 * and the first entry whose format is present and whose handler reports success wins. Lookup by
 * format name uses ordinal, case-insensitive matching and returns the first hit with its index, or
 * null and -1. The same list can test whether anything is pasteable, and it can be turned into
 * native paste-dialog entries, one per entry and in the same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
	public class DataObjectFormatPasteEntryCollection : List<DataObjectFormatPasteEntry>
	{
		public DataObjectFormatPasteEntryCollection(): base()
		{}

		public DataObjectFormatPasteEntryCollection(Int32 intCapacity) : base(intCapacity)
		{}

		public Boolean TryGetItem(String strFormat, out DataObjectFormatPasteEntry objOutEntry, out Int32 intOutIndex)
		{
			for (Int32 i = 0; i < Count; i++)
			{
				DataObjectFormatPasteEntry objEntry = this[i];
				if (String.Equals(objEntry.Format.FormatName, strFormat, StringComparison.OrdinalIgnoreCase))
				{
					objOutEntry = objEntry;
					intOutIndex = i;
					return true;
				}
			}
			objOutEntry = null;
			intOutIndex = -1;
			return false;
		}

		public Boolean TryGetItem(String strFormat, out DataObjectFormatPasteEntry objOutEntry)
		{
			Int32 intIndex;
			return TryGetItem(strFormat, out objOutEntry, out intIndex);
		}

		public Int32 IndexOf(String strFormat)
		{
			Int32 intIndex;
			DataObjectFormatPasteEntry objEntry;

			if (TryGetItem(strFormat, out objEntry, out intIndex))
				return intIndex;
			
			return -1;
		}

		/// <summary>
		/// Pastes from the current clipboard. An empty list skips opening the clipboard entirely,
		/// and the data object is disposed after the attempt whatever its result.
		/// </summary>
		public void Paste(Control objControl, DataObjectFormatPasteSettings objSettings)
		{
			ICustomDataObject objDataObject;

			if (Count > 0 && ClipboardUtility.TryGetDataObject(out objDataObject))
			{
				using (objDataObject)
				{
					Paste(objControl, objDataObject, objSettings);
				}
			}
		}

		/// <summary>
		/// Earlier entries take priority. If a handler's Paste returns false, the loop falls
		/// through to the next entry whose format is present.
		/// </summary>
		public Boolean Paste(Control objControl, ICustomDataObject objDataObject, DataObjectFormatPasteSettings objSettings)
		{
			if (Count > 0)
			{
				for (Int32 i = 0; i < Count; i++)
				{
					DataObjectFormatPasteEntry objEntry = this[i];
					if (CustomDataObjectUtility.GetDataPresent(objDataObject, objEntry.Format) &&
						objEntry.Handler.Paste(objControl, objDataObject, objSettings, objEntry.Format))
					{
						return true;
					}
				}
			}
			return false;
		}

		public Boolean CanPaste(ICustomDataObject objDataObject)
		{
			for (Int32 i = 0; i < Count; i++)
			{
				DataObjectFormatPasteEntry objEntry = this[i];
				if (CustomDataObjectUtility.GetDataPresent(objDataObject, objEntry.Format))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Builds one native entry per list item. cfFormat is the registered clipboard format id
		/// for the name, and tymed is the set of mediums the serializer reports it can read for
		/// that format from this store.
		/// </summary>
		public NativeMethods.OLEUIPASTEENTRYA[] ToPasteEntries(ICustomDataObject objDataObject, CultureInfo objCulture)
		{
			List<NativeMethods.OLEUIPASTEENTRYA> rgResult = new List<NativeMethods.OLEUIPASTEENTRYA>(Count);

			// The cast requires GetDataStore to return a DataStore; any other type throws
			// InvalidCastException here.
			DataStore objDataStore = (DataStore)objDataObject.GetDataStore();
			for (Int32 i = 0; i < Count; i++)
			{
				DataObjectFormatPasteEntry objEntry = this[i];

				String strFormat = objEntry.Format.FormatName;
				DataObjectFormatSerializer objSerializer = objEntry.Format.Serializer;

				TYMED intSupportedTymed = objSerializer.GetSupportedMediumTypes(objDataStore, strFormat, ~0, EDataObjectFormatSerializerMode.ReadComData);

				DataObjectFormatDescriptor objFormatDescriptor = objSerializer.GetFormatDescriptor(strFormat, objCulture);

				rgResult.Add(new NativeMethods.OLEUIPASTEENTRYA
				{
					fmtetc = new FORMATETC
					{
						cfFormat = (Int16)DataFormats.GetFormat(strFormat).Id,
						ptd = IntPtr.Zero,
						lindex = -1,
						dwAspect = DVASPECT.DVASPECT_CONTENT,
						tymed = intSupportedTymed
					},
					lpstrFormatName = objFormatDescriptor.DisplayName,
					lpstrResultText = objFormatDescriptor.ResultName,
					dwFlags = NativeMethods.OLEUIPASTEFLAG.OLEUIPASTE_PASTEONLY,
					dwScratchSpace = 0,
				});
			}

			return rgResult.ToArray();
		}
	}
}
