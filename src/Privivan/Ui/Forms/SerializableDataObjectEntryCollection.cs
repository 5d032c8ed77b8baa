/*
 * An ordered list of entries for SerializableDataObject. A lookup returns the first entry whose
 * TryGetValue matches, and GetFormats copies each entry's FORMATETC into a new array for
 * enumeration. DisposeItems returns true.
 */
using System.Runtime.InteropServices.ComTypes;
using Privivan.Collections;
using Privivan.Text;
using Privivan.Io;
using Privivan.Windows.Win32;
using Privivan.Windows;

namespace Privivan.Ui.Forms
{
    public sealed class SerializableDataObjectEntryCollection
        : ListBase<SerializableDataObjectEntry>
    {
        public SerializableDataObjectEntryCollection()
        {

        }

        /// <summary>
        /// Scans in insertion order, so when two entries match a request the earlier one wins.
        /// </summary>
        public bool TryGetValue(in FORMATETC objFormatEtc, out STGMEDIUM objOutStorageMedium)
        {
            for (int l = 0; l < Count; l++)
            {
                if (this[l].TryGetValue(objFormatEtc, out objOutStorageMedium))
                {
                    return true;
                }
            }
            objOutStorageMedium = default(STGMEDIUM);
            return false;
        }

        public FORMATETC[] GetFormats()
        {
            // With no entries, the result is a zero-length array.
            FORMATETC[] arrFormats = new FORMATETC[Count];
            for (int i = 0; i < Count; i++)
            {
                SerializableDataObjectEntry objEntry = this[i];
                arrFormats[i] = objEntry.Format;
            }
            return arrFormats;
        }

        protected override bool DisposeItems => true;
    }
}
