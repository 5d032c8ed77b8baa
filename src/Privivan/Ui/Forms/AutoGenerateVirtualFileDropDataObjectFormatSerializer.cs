/*
 * Presents the entries of a local data store as virtual files, so that content owned by other
 * serializers can be offered as dropped files. For the file group descriptor formats,
 * TryGetVirtualFiles refills a shared List<AutoVirtualFileDrop>: each other serializer in the
 * store appends files for its entries. InitializeTryGetData then turns each file into a
 * VirtualFileDropGet that remembers its position in that list. For FileContents, the position is
 * used to find the file's entry, and writing is handed to that entry's serializer.
 * GetSupportedMediumTypes reads the same list to report mediums for one file or for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

using Privivan.Collections;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A custom generic data object format serializer to enable temporary file representation
    /// without creating the actually file.
    /// </summary>
    public sealed class AutoGenerateVirtualFileDropDataObjectFormatSerializer : VirtualFileDropDataObjectFormatSerializer
    {
        /// <summary>
        /// A default instance.
        /// </summary>
        public static readonly AutoGenerateVirtualFileDropDataObjectFormatSerializer Default = new AutoGenerateVirtualFileDropDataObjectFormatSerializer();
        
        /// <summary>
        /// Initialized a new instance of the <see cref="AutoGenerateVirtualFileDropDataObjectFormatSerializer"/> class.
        /// </summary>
        public AutoGenerateVirtualFileDropDataObjectFormatSerializer()
        {

        }

        /// <summary>
        /// Reports mediums from the list stored under FileContents: the file's own mediums for an
        /// in-bounds index, otherwise the union over all files, for example TYMED_HGLOBAL and
        /// TYMED_ISTREAM giving both flags. An empty list, a failed lookup or other data falls
        /// through to the fixed default.
        /// </summary>
        public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            if (IsFormatEqual(strFormat, FileContents))
            {
                // The entry is looked up in remote scope with index -1, not with intIndex, so one
                // entry holds the whole list.
                if (objStore is LocalDataStore objLocalDataStore && objLocalDataStore.TryGetEntry(strFormat, ECustomDataObjectScope.Remote, DVASPECT.DVASPECT_CONTENT, -1, out LocalDataStoreEntry objEntry))
                {
                    if (objEntry.Data is List<AutoVirtualFileDrop> objVirtualFiles)
                    {
                        if (CollectionUtility.IsIndexInBounds(objVirtualFiles, intIndex))
                            return objVirtualFiles[intIndex].AutoVirtualSupportedMediumTypes;
                        else if (objVirtualFiles.Count > 0)
                        {
                            // Starts from TYMED_NULL so the OR below begins with no flags; null
                            // files add nothing.
                            TYMED intOutMedium = TYMED.TYMED_NULL;

                            AutoVirtualFileDrop[] objMediums = objVirtualFiles.ToArray();
                            if (objMediums != null)
                            {
                                for (int i = 0; i < objMediums.Length; i++)
                                {
                                    AutoVirtualFileDrop objMedium = objMediums[i];
                                    if (objMedium != null)
                                        intOutMedium |= objMedium.AutoVirtualSupportedMediumTypes;
                                }
                            }

                            return intOutMedium;
                        }
                    }
                }
            }

            // Covers every case where no list-based answer was found, including an empty list.
            return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
        }

        /// <summary>
        /// Checks if the data is supported.
        /// </summary>
        public override sealed bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // In WriteComData mode, both the descriptor formats and FileContents accept only a
            // List<AutoVirtualFileDrop>; every other mode or format is decided by the base class.
            if (IsFormatEqual(strFormat, FileGroupDescriptor) || IsFormatEqual(strFormat, FileGroupDescriptorW))
            {
                if (intMode == EDataObjectFormatSerializerMode.WriteComData)
                    return objData is List<AutoVirtualFileDrop>;
            }
            else if (IsFormatEqual(strFormat, FileContents))
            {
                if (intMode == EDataObjectFormatSerializerMode.WriteComData)
                    return objData is List<AutoVirtualFileDrop>;
            }

            return base.IsSupportedData(strFormat, objData, intMode);
        }

        /// <summary>
        /// Tries to get the virtual files from the specified data.
        /// </summary>
        public override bool TryGetVirtualFiles(DataStore objStore, object objData, out IList<IVirtualFileDrop> objOutFiles)
        {
            // Returns true or throws; it never returns false, so callers' false branches are not
            // taken through this override.
            if (objData is List<AutoVirtualFileDrop> objVirtualFiles)
            {
                if (objStore is LocalDataStore objLocalDataStore)
                {
                    // Clearing first keeps repeated calls from appending the same files twice to
                    // the shared list.
                    objVirtualFiles.Clear();

                    foreach (LocalDataStoreEntry objEntry in objLocalDataStore.GetEntries(ECustomDataObjectScope.Remote, DVASPECT.DVASPECT_CONTENT, 0))
                    {
                        // Entries set through COM are skipped, so only locally set data is exposed
                        // as virtual files.
                        if (objEntry.IsComSetData == false)
                        {
                            string strFormat = objEntry.Format;
                            if (string.IsNullOrEmpty(strFormat) == false)
                            {
                                DataObjectFormatSerializer objSerializer = objEntry.Serializer;
                                // Skipping virtual-file formats and virtual-file serializers keeps
                                // this serializer from collecting its own list, or another
                                // virtual-file list, as files.
                                if (!IsFormatEqualAny(strFormat, VirtualFileDropFormats) && !(objSerializer is VirtualFileDropDataObjectFormatSerializer))
                                {
                                    // Each serializer appends zero or more AutoVirtualFileDrop
                                    // items for its entry; their order sets the indices used later
                                    // for FileContents.
                                    objSerializer.TryGetAutoVirtualFiles(objLocalDataStore, objEntry, objEntry.Format, objVirtualFiles);
                                }
                            }
                        }
                    }

                    // Copied into a new list typed by the interface, so the caller's list and the
                    // stored list are separate objects.
                    objOutFiles = new List<IVirtualFileDrop>(objVirtualFiles);

                    return true;
                }
            }

            throw new ArgumentOutOfRangeException("objData");
        }

        /// <summary>
        /// Tries to write the virtual file content to the provided <see cref="DataObjectFormatSerializerStreamWriteArgs"/> instance.
        /// </summary>
        protected override bool TryWriteVirtualFileContentToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            // Finds the file at e.Index and rebuilds the arguments with its entry's format and
            // data, keeping the data object, store, index, allocation flag and stream. The entry's
            // own serializer then writes the content. An index outside the list makes the List
            // indexer throw ArgumentOutOfRangeException.
            if (e.Data is List<AutoVirtualFileDrop> objVirtualFiles)
            {
                LocalDataStoreEntry objEntry = objVirtualFiles[e.Index].Entry;

                DataObjectFormatSerializer objSerializer = objEntry.Serializer;
                // The rebuilt arguments are disposed as soon as the delegated write returns.
                using (DataObjectFormatSerializerStreamWriteArgs objArgs = new DataObjectFormatSerializerStreamWriteArgs(e.DataObject, e.Store, objEntry.Format, e.Index, objEntry.Data, e.AllocateNew, e.Stream))
                {
                    return objSerializer.TryWriteAutoVirtualFileContentToStream(objArgs);
                }
            }
            else
                throw new ArgumentOutOfRangeException("e");
        }

        /// <summary>
        /// Tries to write the virtual file content to the provided <see cref="DataObjectFormatSerializerStorageWriteArgs"/> instance.
        /// </summary>
        protected override bool TryWriteVirtualFileContentToStorage(DataObjectFormatSerializerStorageWriteArgs e)
        {
            // Same delegation as the stream case, but passes e.Storage on to the entry's
            // serializer for a storage write.
            if (e.Data is List<AutoVirtualFileDrop> objVirtualFiles)
            {
                LocalDataStoreEntry objEntry = objVirtualFiles[e.Index].Entry;

                DataObjectFormatSerializer objSerializer = objEntry.Serializer;
                using (DataObjectFormatSerializerStorageWriteArgs objArgs = new DataObjectFormatSerializerStorageWriteArgs(e.DataObject, e.Store, objEntry.Format, e.Index, objEntry.Data, e.AllocateNew, e.Storage))
                {
                    return objSerializer.TryWriteAutoVirtualFileContentToStorage(objArgs);
                }
            }
            else
                throw new ArgumentOutOfRangeException("e");
        }

        /// <summary>
        /// Initializes the data requested from the specified custom data object.
        /// </summary>
        public override sealed void InitializeTryGetData(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, ref object objInOutData)
        {
            // For descriptor formats, the list is replaced by one VirtualFileDropGet per file,
            // carrying its position i. GetStream later asks for FileContents at that same index.
            if (IsFormatEqual(strFormat, FileGroupDescriptor) || IsFormatEqual(strFormat, FileGroupDescriptorW))
            {
                if (TryGetVirtualFiles(objStore, objInOutData, out IList<IVirtualFileDrop> objFiles))
                {
                    List<IVirtualFileDropGet> objList = new List<IVirtualFileDropGet>(objFiles.Count);
                    for (int i = 0; i < objFiles.Count; i++)
                    {
                        IVirtualFileDrop objFile = objFiles[i];
                        VirtualFileDropGet objGet = new VirtualFileDropGet(objDataObject, objStore, this, objFile.Filename, i);
                        objList.Add(objGet);
                    }

                    objInOutData = objList;
                }
                else
                    throw new InvalidOperationException("Unable to get the virtual files!");
            }
            else if (IsFormatEqual(strFormat, FileContents))
            {
                // Passing true with no stream has a new stream allocated, which is then exposed
                // through objArgs.Stream.
                using (DataObjectFormatSerializerStreamWriteArgs objArgs = new DataObjectFormatSerializerStreamWriteArgs(objDataObject, objStore, strFormat, intIndex, objInOutData, true))
                {
                    try
                    {
                        // Any exception while writing is swallowed, and a false result changes
                        // nothing, so objInOutData then keeps the list it came in with.
                        if (TryWriteVirtualFileContentToStream(objArgs))
                        {
                            System.IO.Stream objStream = objArgs.Stream;
                            // Rewinding lets the consumer read the content from the start, because
                            // writing left the position at the end.
                            objStream.Position = 0;
                            objInOutData = objStream;
                        }
                    }
                    catch (Exception)
                    {
                    
                    }
                }
            }
        }
    }
}
