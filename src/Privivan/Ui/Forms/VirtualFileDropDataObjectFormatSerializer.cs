/*
 * Translates between managed virtual-file lists and the shell clipboard formats for virtual files:
 * the ANSI and Unicode file group descriptors, per-file contents, the preferred drop effect and
 * the persist-on-flush flag. When writing, TryGetVirtualFiles turns the stored data into a list of
 * IVirtualFileDrop. Each entry becomes one FILEDESCRIPTOR after a group header, and the
 * FileContents request at a given index picks the entry at that same position in the list. When
 * reading, the descriptors are parsed back into VirtualFileDropGet objects that carry their
 * position. FileContents is returned as the incoming stream, or converted from an IStorage. The
 * class has no instance fields, so the shared Default instance keeps no state between calls.
 */
namespace Privivan.Ui.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text;
    using System.Windows.Forms;
    using Privivan.Collections;
    using Privivan.Io;
    using Privivan.Windows.Win32;
    using NativeMethods = Privivan.Windows.Win32.NativeMethods;

    /// <summary>
    /// Clipboard format serializer for virtual file drop data.
    /// </summary>
    public class VirtualFileDropDataObjectFormatSerializer : DataObjectFormatSerializer
    {
        /// <summary>
        /// The default instance.
        /// </summary>
        public static readonly VirtualFileDropDataObjectFormatSerializer Default = new VirtualFileDropDataObjectFormatSerializer();

        /// <summary>
        /// Format for file group descriptor (ANSI).
        /// </summary>
        public const string FileGroupDescriptor = "FileGroupDescriptor";

        /// <summary>
        /// Format for file group descriptor (Unicode).
        /// </summary>
        public const string FileGroupDescriptorW = "FileGroupDescriptorW";

        /// <summary>
        /// Format for file contents.
        /// </summary>
        public const string FileContents = "FileContents";

        /// <summary>
        /// Format for preferred drop effect.
        /// </summary>
        public const string PreferredDropEffect = "Preferred DropEffect";

        /// <summary>
        /// Format for whether to persist any data when the clipboard is flushed.
        /// </summary>
        public const string OleClipboardPersistOnFlush = "OleClipboardPersistOnFlush";

        /// <summary>
        /// Array of supported virtual file drop formats.
        /// </summary>
        public static readonly string[] VirtualFileDropFormats = new string[] { FileGroupDescriptorW, FileGroupDescriptor, FileContents, PreferredDropEffect, OleClipboardPersistOnFlush };

        /// <summary>
        /// Array of supported file group descriptor formats.
        /// </summary>
        public static readonly string[] FileGroupDescriptorFormats = new string[] { FileGroupDescriptorW, FileGroupDescriptor };

        /// <summary>
        /// The default preferred drop effects.
        /// </summary>
        public const DragDropEffects DefaultPreferredDropEffect = DragDropEffects.Copy;

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualFileDropDataObjectFormatSerializer"/> class.
        /// </summary>
        public VirtualFileDropDataObjectFormatSerializer() : base()
        {
        }

        /// <summary>
        /// Gets the supported formats.
        /// </summary>
        /// <value>
        /// The supported formats.
        /// </value>
        public sealed override string[] SupportedFormats
        {
            // Returns the shared static array itself, so each caller sees the same instance. The
            // Unicode descriptor format is listed ahead of the ANSI one.
            get { return VirtualFileDropFormats; }
        }

        /// <summary>
        /// Gets a value indicating whether data written to the clipboard should be persisted when it is flushed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if data written to the clipboard should be persisted when it is flushed; otherwise, <c>false</c>.
        /// </value>
        public sealed override bool ShouldPersistOnClipboardFlush
        {
            // Fixed at false for every format this serializer handles, including the
            // OleClipboardPersistOnFlush value that it can itself read and write.
            get { return false; }
        }

        /// <summary>
        /// Gets the auto virtual files for the specified entry.
        /// </summary>
        public sealed override bool TryGetAutoVirtualFiles(LocalDataStore objStore, LocalDataStoreEntry objEntry, string strFormat, List<AutoVirtualFileDrop> objFiles)
        {
            // This serializer does not take part in automatic virtual file generation, so this
            // member and the three below always throw NotSupportedException. Because they are
            // sealed, a subclass cannot turn that support back on.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether an auto virtual file extension is supported.
        /// </summary>
        public sealed override bool TryGetAutoVirtualFileExtension(string strFormat, out string strOutFileExtension)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes the virtual file content using the specified stream.
        /// </summary>
        public sealed override bool TryWriteAutoVirtualFileContentToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes the virtual file content using the specified storage.
        /// </summary>
        public sealed override bool TryWriteAutoVirtualFileContentToStorage(DataObjectFormatSerializerStorageWriteArgs e)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the format descriptor.
        /// </summary>
        public override DataObjectFormatDescriptor GetFormatDescriptor(string strFormat, CultureInfo objCulture)
        {
            // Only the two descriptor formats get a descriptor, and both share the result name
            // "Files", so ANSI and Unicode data are grouped as the same kind of result.
            if (IsFormatEqual(strFormat, FileGroupDescriptor))
            {
                return new DataObjectFormatDescriptor()
                {
                    DisplayName = "Files (ANSI)",
                    ResultName = "Files",
                };
            }
            if (IsFormatEqual(strFormat, FileGroupDescriptorW))
            {
                return new DataObjectFormatDescriptor()
                {
                    DisplayName = "Files (Unicode)",
                    ResultName = "Files",
                };
            }
            // FileContents, the drop effect and the persist flag are supported formats but have no
            // descriptor, so each of them throws just like an unknown format does.
            if (IsFormatEqual(strFormat, FileContents))
            {
                throw new ArgumentOutOfRangeException("strFormat");
            }
            if (IsFormatEqual(strFormat, PreferredDropEffect))
            {
                throw new ArgumentOutOfRangeException("strFormat");
            }
            if (IsFormatEqual(strFormat, OleClipboardPersistOnFlush))
            {
                throw new ArgumentOutOfRangeException("strFormat");
            }

            // Any format name this serializer does not recognise ends here as well.
            throw new ArgumentOutOfRangeException("strFormat");
        }

        /// <summary>
        /// Determines whether the specified object is an appropriate data format.
        /// </summary>
        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            // The same format name accepts different shapes depending on direction. Writing
            // expects the list a producer supplies, and reading expects the list
            // TryReadDataFromStream builds. In both cases an empty list is rejected.
            if (IsFormatEqual(strFormat, FileGroupDescriptor) || IsFormatEqual(strFormat, FileGroupDescriptorW))
            {
                // Modes other than WriteComData and ReadManagedData fall through to the final
                // false for the descriptor formats.
                if (intMode == EDataObjectFormatSerializerMode.WriteComData)
                {
                    IList<IVirtualFileDrop> objList = objData as IList<IVirtualFileDrop>;
                    if (objList != null)
                    {
                        // A list with no entries returns false, so an empty descriptor group is
                        // never offered or accepted. A null or differently typed object fails the
                        // cast and ends at the final false.
                        return objList.Count > 0;
                    }
                }
                else if (intMode == EDataObjectFormatSerializerMode.ReadManagedData)
                {
                    // TryReadDataFromStream stores an IVirtualFileDropGet[], and an array
                    // implements IList<T>, so that result passes this check whenever at least one
                    // file was read.
                    IList<IVirtualFileDropGet> objList = objData as IList<IVirtualFileDropGet>;
                    if (objList != null)
                    {
                        return objList.Count > 0;
                    }
                }
            }
            else if (IsFormatEqual(strFormat, FileContents))
            {
                // For writing, FileContents needs the whole file list rather than a single stream,
                // because the content for one file is chosen later by the request index.
                if (intMode == EDataObjectFormatSerializerMode.WriteComData)
                {
                    IList<IVirtualFileDrop> objList = objData as IList<IVirtualFileDrop>;
                    if (objList != null)
                    {
                        return objList.Count > 0;
                    }
                }
                else if (intMode == EDataObjectFormatSerializerMode.ReadManagedData)
                {
                    // For reading, FileContents data is the raw stream that TryReadDataFromStream
                    // or TryReadDataFromStorage hands back.
                    return objData is Stream;
                }
            }
            else if (IsFormatEqual(strFormat, PreferredDropEffect))
            {
                // The drop effect and persist checks ignore the mode. A null value or a
                // differently typed value fails the type test and returns false.
                return objData is DragDropEffects;
            }
            else if (IsFormatEqual(strFormat, OleClipboardPersistOnFlush))
            {
                return objData is bool;
            }

            return false;
        }

        /// <summary>
        /// Gets the supported medium types.
        /// </summary>
        public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            // Only FileContents adds TYMED_ISTORAGE, which matches TryReadDataFromStorage and
            // TryWriteDataToStorage acting only for that format. The store, index and mode
            // arguments do not change the answer.
            if (IsFormatEqual(strFormat, FileGroupDescriptor) || IsFormatEqual(strFormat, FileGroupDescriptorW))
            {
                return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
            }
            else if (IsFormatEqual(strFormat, FileContents))
            {
                return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE;
            }
            else
            {
                return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
            }
        }

        /// <summary>
        /// Reads object data from the specified stream.
        /// </summary>
        public sealed override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            string strFormat = e.Format;
            Stream objStream = e.Stream;

            // The ANSI and Unicode branches are identical apart from the struct types, so any
            // change to one must be mirrored in the other.
            if (IsFormatEqual(strFormat, FileGroupDescriptor))
            {
                // The group header is read first, and its cItems count says how many
                // FILEDESCRIPTOR records follow it in the stream.
                StreamUtility.Read(objStream, out NativeMethods.FILEGROUPDESCRIPTORA objFileGroupDescriptor); // Read FILEGROUPDESCRIPTOR
                uint intNumObjects = objFileGroupDescriptor.cItems;
                List<IVirtualFileDropGet> objFileDrops = new List<IVirtualFileDropGet>();
                // A count of zero skips the loop and yields an empty array. Records are read
                // strictly in order, so the loop index is the position of each file in the group.
                for (int intIndex = 0; intIndex < intNumObjects; intIndex++)
                {
                    StreamUtility.ReadStruct(objStream, out NativeMethods.FILEDESCRIPTORA objFileDescRaw); // Read FILEDESCRIPTOR
                    // Each entry keeps the data object, the store, this serializer and its
                    // position. A consumer can then ask for that file's FileContents by the same
                    // index the producer used when it wrote the list.
                    VirtualFileDropGet objFileDrop = new VirtualFileDropGet(e.DataObject, e.Store, this, objFileDescRaw.cFileName, intIndex);
                    // Optional fields are copied only when their FD flag is set. Unflagged fields
                    // are left unset, even if the raw struct holds values there.
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_ATTRIBUTES) == NativeMethods.FD.FD_ATTRIBUTES)
                    {
                        objFileDrop.Attributes = (FileAttributes)objFileDescRaw.dwFileAttributes;
                    }
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_FILESIZE) == NativeMethods.FD.FD_FILESIZE)
                    {
                        // The size arrives split into a high and a low 32-bit half, which are
                        // passed low part first to MAKEDWORD. On the write side, a
                        // 5,000,000,000-byte file is stored as nFileSizeHigh 1 and nFileSizeLow
                        // 705,032,704.
                        objFileDrop.Length = NativeMethods.MAKEDWORD((int)objFileDescRaw.nFileSizeLow, (int)objFileDescRaw.nFileSizeHigh);
                    }
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_CREATETIME) == NativeMethods.FD.FD_CREATETIME)
                    {
                        // FILETIME values are converted to DateTime and wrapped as nullable, so
                        // "no flag" stays distinct from any real timestamp.
                        objFileDrop.Creation = new DateTime?(NativeMethods.ConvertFileTimeToDateTime(objFileDescRaw.ftCreationTime));
                    }
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_ACCESSTIME) == NativeMethods.FD.FD_ACCESSTIME)
                    {
                        objFileDrop.LastAccess = new DateTime?(NativeMethods.ConvertFileTimeToDateTime(objFileDescRaw.ftLastAccessTime));
                    }
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_WRITESTIME) == NativeMethods.FD.FD_WRITESTIME)
                    {
                        objFileDrop.LastWrite = new DateTime?(NativeMethods.ConvertFileTimeToDateTime(objFileDescRaw.ftLastWriteTime));
                    }
                    objFileDrops.Add(objFileDrop);
                }
                // The result is stored as an array, which is the IList<IVirtualFileDropGet> shape
                // that IsSupportedData accepts in ReadManagedData mode.
                e.Data = objFileDrops.ToArray();
                return true;
            }
            else if (IsFormatEqual(strFormat, FileGroupDescriptorW))
            {
                // Mirrors the ANSI branch with the wide structs, so file names are read as
                // Unicode.
                StreamUtility.Read(objStream, out NativeMethods.FILEGROUPDESCRIPTORW objFileGroupDescriptor); // Read FILEGROUPDESCRIPTOR
                uint intNumObjects = objFileGroupDescriptor.cItems;
                List<IVirtualFileDropGet> objFileDrops = new List<IVirtualFileDropGet>();
                for (int intIndex = 0; intIndex < intNumObjects; intIndex++)
                {
                    StreamUtility.ReadStruct(objStream, out NativeMethods.FILEDESCRIPTORW objFileDescRaw); // Read FILEDESCRIPTOR
                    VirtualFileDropGet objFileDrop = new VirtualFileDropGet(e.DataObject, e.Store, this, objFileDescRaw.cFileName, intIndex);
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_ATTRIBUTES) == NativeMethods.FD.FD_ATTRIBUTES)
                    {
                        objFileDrop.Attributes = (FileAttributes)objFileDescRaw.dwFileAttributes;
                    }
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_FILESIZE) == NativeMethods.FD.FD_FILESIZE)
                    {
                        objFileDrop.Length = NativeMethods.MAKEDWORD((int)objFileDescRaw.nFileSizeLow, (int)objFileDescRaw.nFileSizeHigh);
                    }
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_CREATETIME) == NativeMethods.FD.FD_CREATETIME)
                    {
                        objFileDrop.Creation = new DateTime?(NativeMethods.ConvertFileTimeToDateTime(objFileDescRaw.ftCreationTime));
                    }
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_ACCESSTIME) == NativeMethods.FD.FD_ACCESSTIME)
                    {
                        objFileDrop.LastAccess = new DateTime?(NativeMethods.ConvertFileTimeToDateTime(objFileDescRaw.ftLastAccessTime));
                    }
                    if ((objFileDescRaw.dwFlags & NativeMethods.FD.FD_WRITESTIME) == NativeMethods.FD.FD_WRITESTIME)
                    {
                        objFileDrop.LastWrite = new DateTime?(NativeMethods.ConvertFileTimeToDateTime(objFileDescRaw.ftLastWriteTime));
                    }
                    objFileDrops.Add(objFileDrop);
                }
                e.Data = objFileDrops.ToArray();
                return true;
            }
            else if (IsFormatEqual(strFormat, FileContents))
            {
                // The caller receives the incoming stream object itself, with nothing read from it
                // yet, and is responsible for consuming it.
                e.Data = objStream;
                return true;
            }
            else if (IsFormatEqual(strFormat, PreferredDropEffect))
            {
                // leaveOpen is true, so disposing the reader does not close the caller's stream.
                // The encoding does not matter for a byte read.
                using (BinaryReader objReader = new BinaryReader(objStream, Encoding.Default, true))
                {
                    // Only the first byte is read. For example, a stored value of 1 reads back as
                    // DragDropEffects.Copy.
                    e.Data = (DragDropEffects)objReader.ReadByte();
                }
                return true;
            }
            else if (IsFormatEqual(strFormat, OleClipboardPersistOnFlush))
            {
                using (BinaryReader objReader = new BinaryReader(objStream, Encoding.Default, true))
                {
                    // The flag is a 32-bit little-endian integer in which any non-zero value means
                    // true. For example, bytes 01 00 00 00 give 1, which is true, and four zero
                    // bytes give false.
                    int intValue = objReader.ReadInt32();
                    e.Data = intValue != 0;
                }
                return true;
            }
            // Unrecognised formats return false rather than throwing, so the caller can try
            // another way of reading them.
            return false;
        }


        /// <summary>
        /// Reads object data from the specified storage.
        /// </summary>
        public override bool TryReadDataFromStorage(DataObjectFormatSerializerStorageReadArgs e)
        {
            // Storage can only supply file contents. Every other format returns false here, as
            // GetSupportedMediumTypes advertises.
            if (IsFormatEqual(e.Format, FileContents))
            {
                // The storage is converted into a stream, so consumers see FileContents the same
                // way whether it arrived as IStream, HGLOBAL, file or IStorage.
                e.Data = NativeMethods.IStorage_ToStream(e.Storage);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns virtual file drop data.
        /// </summary>
        public virtual bool TryGetVirtualFiles(DataStore objStore, object objData, out IList<IVirtualFileDrop> objOutFiles)
        {
            // This virtual hook is the single point where stored data becomes the file list for
            // the descriptor writers. A subclass can override it to build the list from the store.
            if (objData is IList<IVirtualFileDrop> objList)
            {
                objOutFiles = objList;
                return true;
            }
            // Anything that is not an IList<IVirtualFileDrop>, including null, throws instead of
            // returning false. The false path in the descriptor writers is therefore only
            // reachable through an override.
            throw new ArgumentOutOfRangeException("objData");
        }

        /// <summary>
        /// Tries the write virtual file content to the stream.
        /// </summary>
        protected virtual bool TryWriteVirtualFileContentToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            // The data is the full file list, and e.Index selects which file's bytes to write.
            // This is the same position the file had in the descriptor array.
            if (e.Data is IList<IVirtualFileDrop> objList)
            {
                int intIndex = e.Index;
                // An index past the end of the list falls through to the exception. Negative
                // indexes are already rejected by the caller.
                if (CollectionUtility.IsIndexInBounds2<IVirtualFileDrop>(objList, intIndex))
                {
                    IVirtualFileDrop objDrop = objList[intIndex];
                    Stream objStream = e.Stream;
                    // Only entries that also implement IVirtualFileDropSet can produce content.
                    // Any other IVirtualFileDrop at this index ends in the exception.
                    if (objDrop is IVirtualFileDropSet objSet)
                    {
                        // The callback writes directly into the target stream and must return
                        // true. A missing callback, or one that returns false, is treated the same
                        // as a bad index.
                        if ((objSet.SerializeCallback != null) && objSet.SerializeCallback.Invoke(objStream))
                        {
                            return true;
                        }
                    }
                }
            }
            // Every failure path throws instead of returning false. TryWriteDataToStream catches
            // this and reports false for the FileContents request.
            throw new ArgumentOutOfRangeException("e");
        }


        /// <summary>
        /// Tries the write virtual file content to the storage.
        /// </summary>
        protected virtual bool TryWriteVirtualFileContentToStorage(DataObjectFormatSerializerStorageWriteArgs e)
        {
            // By default storage output is declined, so TryWriteDataToStorage returns false and
            // FileContents is served through the stream path. A subclass can override this to
            // write into an IStorage.
            return false;
        }

        /// <summary>
        /// Writes the object data to the specified stream.
        /// </summary>
        public sealed override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            // The descriptor writers build every FILEDESCRIPTOR first, and then write the group
            // header followed by the records. This is the layout that TryReadDataFromStream parses
            // back.
            if (IsFormatEqual(e.Format, FileGroupDescriptor))
            {
                Stream objStream = e.Stream; // Get stream to write
                // In the default implementation this either succeeds or throws. It never returns
                // false, so the method's final false is not reached for this format unless
                // TryGetVirtualFiles is overridden.
                if (TryGetVirtualFiles(e.Store, e.Data, out IList<IVirtualFileDrop> objFiles)) // Get list of virtual file drops
                {
                    // The array size is fixed from the list count. The list must therefore not
                    // change while this loop runs, or the count in the header and the number of
                    // records could disagree.
                    NativeMethods.FILEDESCRIPTORA[] objFileDescs = new NativeMethods.FILEDESCRIPTORA[objFiles.Count];
                    for (int intIndex = 0; intIndex < objFiles.Count; intIndex++)
                    {
                        IVirtualFileDrop objFile = objFiles[intIndex]; // Selected virtual file drop
                        NativeMethods.FILEDESCRIPTORA objFileDesc = new NativeMethods.FILEDESCRIPTORA() // Fill File Descriptor
                        {
                            cFileName = objFile.Filename,
                        };
                        // Each optional value is written only when present, and its FD flag is set
                        // alongside it, so the reader knows which fields to trust. dwFlags starts
                        // at zero in the new struct.
                        if (objFile.Attributes.AssignTo(out FileAttributes objFileAttributes))
                        {
                            objFileDesc.dwFileAttributes = (uint)objFileAttributes;
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_ATTRIBUTES;
                        }
                        // A 64-bit length is split into two 32-bit halves. A length under 4 GiB
                        // leaves nFileSizeHigh at zero.
                        if (objFile.Length.AssignTo(out long objFileLength))
                        {
                            objFileDesc.nFileSizeHigh = (uint)NativeMethods.HIDWORD(objFileLength);
                            objFileDesc.nFileSizeLow = (uint)NativeMethods.LODWORD(objFileLength);
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_FILESIZE;
                        }
                        // DateTime values are converted to FILETIME, the form the descriptor
                        // fields hold. Each timestamp is handled separately, so any mix of
                        // creation, access and write times can be present.
                        if (objFile.Creation.AssignTo(out DateTime objCreation))
                        {
                            objFileDesc.ftCreationTime = NativeMethods.ConvertDateTimeToFileTime(objCreation);
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_CREATETIME;
                        }
                        if (objFile.LastAccess.AssignTo(out DateTime objLastAccess))
                        {
                            objFileDesc.ftLastAccessTime = NativeMethods.ConvertDateTimeToFileTime(objLastAccess);
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_ACCESSTIME;
                        }
                        if (objFile.LastWrite.AssignTo(out DateTime objLastWrite))
                        {
                            objFileDesc.ftLastWriteTime = NativeMethods.ConvertDateTimeToFileTime(objLastWrite);
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_WRITESTIME;
                        }
                        objFileDescs[intIndex] = objFileDesc;
                    }

                    // cItems records how many descriptors follow. It equals the list count, so a
                    // reader loops over exactly the records written below.
                    NativeMethods.FILEGROUPDESCRIPTORA objFileGroupDesc = new NativeMethods.FILEGROUPDESCRIPTORA()
                    {
                        cItems = (uint)objFiles.Count,
                    };
                    // The header must be written before the records. Reversing these two writes
                    // would make a reader take the first record's bytes as the count.
                    StreamUtility.Write(objStream, ref objFileGroupDesc);
                    StreamUtility.WriteStructs(objStream, objFileDescs, 0, objFileDescs.Length);
                    return true;
                }
            }
            else if (IsFormatEqual(e.Format, FileGroupDescriptorW))
            {
                // Same procedure as the ANSI branch using the wide structs, so file names keep
                // their Unicode characters.
                Stream objStream = e.Stream; // Get stream to write
                if (TryGetVirtualFiles(e.Store, e.Data, out IList<IVirtualFileDrop> objFiles)) // Get list of virtual file drops
                {
                    NativeMethods.FILEDESCRIPTORW[] objFileDescs = new NativeMethods.FILEDESCRIPTORW[objFiles.Count];
                    for (int intIndex = 0; intIndex < objFiles.Count; intIndex++)
                    {
                        IVirtualFileDrop objFile = objFiles[intIndex]; // Selected virtual file drop
                        NativeMethods.FILEDESCRIPTORW objFileDesc = new NativeMethods.FILEDESCRIPTORW() // Fill File Descriptor
                        {
                            cFileName = objFile.Filename,
                        };
                        if (objFile.Attributes.AssignTo(out FileAttributes objFileAttributes))
                        {
                            objFileDesc.dwFileAttributes = (uint)objFileAttributes;
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_ATTRIBUTES;
                        }
                        if (objFile.Length.AssignTo(out long objFileLength))
                        {
                            objFileDesc.nFileSizeHigh = (uint)NativeMethods.HIDWORD(objFileLength);
                            objFileDesc.nFileSizeLow = (uint)NativeMethods.LODWORD(objFileLength);
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_FILESIZE;
                        }
                        if (objFile.Creation.AssignTo(out DateTime objCreation))
                        {
                            objFileDesc.ftCreationTime = NativeMethods.ConvertDateTimeToFileTime(objCreation);
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_CREATETIME;
                        }
                        if (objFile.LastAccess.AssignTo(out DateTime objLastAccess))
                        {
                            objFileDesc.ftLastAccessTime = NativeMethods.ConvertDateTimeToFileTime(objLastAccess);
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_ACCESSTIME;
                        }
                        if (objFile.LastWrite.AssignTo(out DateTime objLastWrite))
                        {
                            objFileDesc.ftLastWriteTime = NativeMethods.ConvertDateTimeToFileTime(objLastWrite);
                            objFileDesc.dwFlags |= NativeMethods.FD.FD_WRITESTIME;
                        }
                        objFileDescs[intIndex] = objFileDesc;
                    }

                    NativeMethods.FILEGROUPDESCRIPTORW objFileGroupDesc = new NativeMethods.FILEGROUPDESCRIPTORW()
                    {
                        cItems = (uint)objFiles.Count,
                    };
                    StreamUtility.Write(objStream, ref objFileGroupDesc);
                    StreamUtility.WriteStructs(objStream, objFileDescs, 0, objFileDescs.Length);
                    return true;
                }
            }
            else if (IsFormatEqual(e.Format, FileContents))
            {
                // A negative index cannot select a file, so it is reported with the COM error
                // DV_E_LINDEX. This throw sits outside the try below, so the caller sees it
                // instead of a plain false.
                if (e.Index < 0)
                {
                    throw new COMException("DV_E_LINDEX", NativeMethods.DV_E_LINDEX);
                }
                // Any exception from TryWriteVirtualFileContentToStream is caught here, and
                // control falls through to the final false. A bad index, a missing callback or a
                // failing callback all look like an unsupported request to the caller.
                try
                {
                    if (TryWriteVirtualFileContentToStream(e))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {

                }
            }
            else if (IsFormatEqual(e.Format, PreferredDropEffect))
            {
                Stream objStream = e.Stream; // Get stream to write
                object objData = e.Data;
                // Data of any other type writes nothing and returns false, leaving the stream
                // untouched.
                if (objData is DragDropEffects objEffect)
                {
                    using (BinaryWriter objWriter = new BinaryWriter(objStream, Encoding.Default, true))
                    {
                        // Written as a 32-bit value; the read above only needs its low byte.
                        objWriter.Write((int)objEffect);
                    }
                    return true;
                }
            }
            else if (IsFormatEqual(e.Format, OleClipboardPersistOnFlush))
            {
                Stream objStream = e.Stream; // Get stream to write
                object objData = e.Data;
                // Only a boxed bool is written. Anything else, including null, returns false.
                if (objData is bool objBool)
                {
                    using (BinaryWriter objWriter = new BinaryWriter(objStream, Encoding.Default, true))
                    {
                        // True is stored as 1 and false as 0, each as a 4-byte integer, which the
                        // reader turns back into a bool by testing for non-zero.
                        objWriter.Write(objBool ? 1 : 0);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the data to the specified storage.
        /// </summary>
        public override bool TryWriteDataToStorage(DataObjectFormatSerializerStorageWriteArgs e)
        {
            // Only FileContents can go to storage, and even then only if a subclass overrides
            // TryWriteVirtualFileContentToStorage. Otherwise false is returned and the stream form
            // is used.
            if (IsFormatEqual(e.Format, FileContents))
            {
                if (TryWriteVirtualFileContentToStorage(e))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
