/*
 * A virtual file generated from one local data store entry, holding the entry whose serializer
 * writes its content and the medium types reported for it.
 */
using System.Runtime.InteropServices.ComTypes;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Auto creates a virtual file drop.
    /// </summary>
    public sealed class AutoVirtualFileDrop : VirtualFileDrop
    {
        public AutoVirtualFileDrop(string strFilename, LocalDataStoreEntry objEntry, TYMED intAutoVirtualSupportedMediumTypes) : base(strFilename)
        {
            Entry = objEntry;
            AutoVirtualSupportedMediumTypes = intAutoVirtualSupportedMediumTypes;
        }

        /// <summary>
        /// Used by the content writers to pick the serializer, format and data for this file.
        /// </summary>
        public LocalDataStoreEntry Entry { get; private set; }
        
        public TYMED AutoVirtualSupportedMediumTypes { get; private set; }
    }
}
