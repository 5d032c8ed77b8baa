/*
 * Serializes the OLE object formats and the shell's virtual-file formats for a data object. The
 * OLE format names are only read: a stream is opened as an IStorage, a storage is passed through
 * as it is, and IsSupportedData turns down every write. Writing covers formats that are not in
 * SupportedFormats. FileGroupDescriptor and FileGroupDescriptorW describe a list of
 * IVirtualFileDrop entries, FileContents writes the bytes of the one entry chosen by e.Index, and
 * Preferred DropEffect writes a DragDropEffects value. TryGetVirtualFiles and the two
 * TryWriteVirtualFileContent methods are virtual, so a subclass can supply the file list and the
 * file contents from other data.
 */
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;
using Privivan.Io;
using Privivan.Collections;
using System.Globalization;

namespace Privivan.Ui.Forms
{
	public class OleObjectDataObjectFormatSerializer : DataObjectFormatSerializer
	{
		public static readonly OleObjectDataObjectFormatSerializer Default = new OleObjectDataObjectFormatSerializer();

		#region Objects

		// The names Windows registers for the OLE formats (CF_EMBEDDEDOBJECT, CF_EMBEDSOURCE and
		// CF_LINKSOURCE). Windows has no format of its own for a linked object: a linked object is
		// offered as its link source.
		public const string EmbeddedObject = "Embedded Object";
		public const string EmbeddedSource = "Embed Source";
		public const string LinkedObject = "Link Source";
		public const string LinkedSource = "Link Source";

		/// <summary>
		/// The order of this array is the order reported by SupportedFormats. LinkedObject and
		/// LinkedSource are the one Link Source format, so that name appears twice.
		/// </summary>
		public static readonly string[] OleObjectDropFormats =
		{
			EmbeddedObject,
			EmbeddedSource,
			LinkedObject,
			LinkedSource
		};

		#endregion

		#region Constructors

		public OleObjectDataObjectFormatSerializer()
		{
		}

		#endregion

		#region Properties

		#region Public Properties

		public sealed override string[] SupportedFormats => OleObjectDropFormats;

		#endregion

		#region Protected Properties

		#endregion

		#region Internal Properties

		#endregion

		#region Private Properties

		#endregion

		#endregion

		#region Events

		#region Public Events

		#endregion

		#endregion

		#region Methods

		#region Public Methods

		public override bool IsSupportedData(string strFormat, object objData,
			EDataObjectFormatSerializerMode intMode)
		{
			// The mode decides the answer. WriteComData is always refused, ReadComData is accepted
			// only when the data is already an IStorage, and any other mode falls through to
			// false.
			if (IsFormatEqual(strFormat, EmbeddedObject) ||
				IsFormatEqual(strFormat, EmbeddedSource) ||
				IsFormatEqual(strFormat, LinkedObject) ||
				IsFormatEqual(strFormat, LinkedSource))
			{
				if (intMode == EDataObjectFormatSerializerMode.WriteComData)
				{
					return false;
				}
				if (intMode == EDataObjectFormatSerializerMode.ReadComData &&
				    objData is NativeMethods.IStorage)
				{
					return true;
				}
			}
			return false;
		}

		public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex,
			EDataObjectFormatSerializerMode intMode)
		{
			if (IsFormatEqual(strFormat, EmbeddedObject) ||
			    IsFormatEqual(strFormat, EmbeddedSource) ||
			    IsFormatEqual(strFormat, LinkedObject) ||
			    IsFormatEqual(strFormat, LinkedSource))
			{
				// The OLE formats may also travel as an IStorage, while every other format name is
				// offered as memory, file or stream only.
				return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE |
				       TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE;
			}
			return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
		}

		public override DataObjectFormatDescriptor GetFormatDescriptor(string strFormat, CultureInfo objCulture)
		{
			// These formats have no display descriptor, so every request throws whatever the
			// format or culture.
			throw new ArgumentOutOfRangeException(nameof(strFormat));
		}

		public sealed override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
		{
			string strFormat = e.Format;
			Stream objReader = e.Stream;
			if (IsFormatEqual(strFormat, EmbeddedObject) ||
			    IsFormatEqual(strFormat, EmbeddedSource) ||
			    IsFormatEqual(strFormat, LinkedObject) ||
			    IsFormatEqual(strFormat, LinkedSource))
			{
				// The stream is opened as an existing compound storage with read access and
				// exclusive sharing, and the resulting IStorage itself becomes the data.
				e.Data = NativeMethods.IStorage_OpenExisting(objReader,
					NativeMethods.STGM.STGM_READ | NativeMethods.STGM.STGM_SHARE_EXCLUSIVE);
				return true;
			}
			return false;
		}

		public override bool TryReadDataFromStorage(DataObjectFormatSerializerStorageReadArgs e)
		{
			string strFormat = e.Format;
			if (IsFormatEqual(strFormat, EmbeddedObject) ||
			    IsFormatEqual(strFormat, EmbeddedSource) ||
			    IsFormatEqual(strFormat, LinkedObject) ||
			    IsFormatEqual(strFormat, LinkedSource))
			{
				// The medium already holds an IStorage, so it is handed on without opening
				// anything.
				e.Data = e.Storage;
				return true;
			}
			return false;
		}

		public virtual bool TryGetVirtualFiles(DataStore objStore, object objData,
			out IList<IVirtualFileDrop> objOutFiles)
		{
			// Only data that is already a list of IVirtualFileDrop is accepted. Override this to
			// build the list from other data or from objStore.
			if (objData is IList<IVirtualFileDrop> files)
			{
				objOutFiles = files;
				return true;
			}
			throw new ArgumentOutOfRangeException(nameof(objData));
		}

		protected virtual bool TryWriteVirtualFileContentToStream(
			DataObjectFormatSerializerStreamWriteArgs e)
		{
			// e.Index picks the file. With a list of three entries, a FileContents request for
			// index 2 writes the third entry. The write succeeds only when that entry is an
			// IVirtualFileDropSet whose SerializeCallback exists and returns true after writing
			// into e.Stream.
			if (e.Data is IList<IVirtualFileDrop> files && CollectionUtility.IsIndexInBounds2(files, e.Index))
			{
				IVirtualFileDrop objFile = files[e.Index];
				Stream objStream = e.Stream;
				if (objFile is IVirtualFileDropSet fileSet &&
				    fileSet.SerializeCallback != null &&
				    fileSet.SerializeCallback(objStream))
				{
					return true;
				}
			}
			throw new ArgumentOutOfRangeException(nameof(e));
		}

		protected virtual bool TryWriteVirtualFileContentToStorage(
			DataObjectFormatSerializerStorageWriteArgs e)
		{
			// By default no file contents are written to a storage, so TryWriteDataToStorage
			// returns false unless a subclass overrides this.
			return false;
		}

		public sealed override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
			#region File Group Descriptor A

			// The ANSI and wide branches do the same work, with FILEDESCRIPTORA and
			// FILEDESCRIPTORW. A change to one usually belongs in the other as well.
			if (IsFormatEqual(e.Format, "FileGroupDescriptor"))
			{
				Stream objStream = e.Stream;
				if (TryGetVirtualFiles(e.Store, e.Data, out IList<IVirtualFileDrop> objFiles))
				{
					// There is one descriptor per list entry, in list order, so descriptor i
					// describes the same file that a FileContents request with index i writes.
					NativeMethods.FILEDESCRIPTORA[] fileDescriptors = new NativeMethods.FILEDESCRIPTORA[objFiles.Count];
					for (int i = 0; i < objFiles.Count; i++)
					{
						IVirtualFileDrop objFile = objFiles[i];

						NativeMethods.FILEDESCRIPTORA fileDescriptor = new NativeMethods.FILEDESCRIPTORA
						{
							cFileName = objFile.Filename
						};

						// Each optional value sets its field and its FD_ flag together. A null
						// value leaves the field zero and the flag clear, so a reader of the
						// descriptor ignores that field.
						if (objFile.Attributes.HasValue)
						{
							fileDescriptor.dwFileAttributes = (uint) objFile.Attributes.Value;
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_ATTRIBUTES;
						}

						if (objFile.Length.HasValue)
						{
							// The 64-bit length is split into two 32-bit halves. For example,
							// 5,000,000,000 bytes gives nFileSizeHigh 1 and nFileSizeLow
							// 705,032,704.
							long lngLength = objFile.Length.Value;
							fileDescriptor.nFileSizeHigh = (uint) NativeMethods.HIDWORD(lngLength);
							fileDescriptor.nFileSizeLow = (uint) NativeMethods.LODWORD(lngLength);
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_FILESIZE;
						}

						if (objFile.Creation.HasValue)
						{
							fileDescriptor.ftCreationTime =
								NativeMethods.ConvertDateTimeToFileTime(objFile.Creation.Value);
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_CREATETIME;
						}

						if (objFile.LastAccess.HasValue)
						{
							fileDescriptor.ftLastAccessTime =
								NativeMethods.ConvertDateTimeToFileTime(objFile.LastAccess.Value);
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_ACCESSTIME;
						}

						if (objFile.LastWrite.HasValue)
						{
							fileDescriptor.ftLastWriteTime =
								NativeMethods.ConvertDateTimeToFileTime(objFile.LastWrite.Value);
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_WRITESTIME;
						}

						fileDescriptors[i] = fileDescriptor;
					}
					// The header carries the item count and is written first, followed directly by
					// the descriptors in the same order as the list.
					NativeMethods.FILEGROUPDESCRIPTORA fileGroupDescriptor = new NativeMethods.FILEGROUPDESCRIPTORA
					{
						cItems = (uint) objFiles.Count
					};
					objStream.Write(ref fileGroupDescriptor);
					objStream.WriteStructs(fileDescriptors, 0, fileDescriptors.Length);
					return true;
				}
			}

			#endregion

			#region File Group Descriptor W

			else if (IsFormatEqual(e.Format, "FileGroupDescriptorW"))
			{
				Stream objStream = e.Stream;
				if (TryGetVirtualFiles(e.Store, e.Data, out IList<IVirtualFileDrop> objFiles))
				{
					// The wide descriptors carry the file name as UTF-16, while the ANSI branch
					// above uses FILEDESCRIPTORA for the same fields.
					NativeMethods.FILEDESCRIPTORW[] fileDescriptors = new NativeMethods.FILEDESCRIPTORW[objFiles.Count];
					for (int i = 0; i < objFiles.Count; i++)
					{
						IVirtualFileDrop objFile = objFiles[i];

						NativeMethods.FILEDESCRIPTORW fileDescriptor = new NativeMethods.FILEDESCRIPTORW
						{
							cFileName = objFile.Filename
						};

						if (objFile.Attributes.HasValue)
						{
							fileDescriptor.dwFileAttributes = (uint) objFile.Attributes.Value;
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_ATTRIBUTES;
						}

						if (objFile.Length.HasValue)
						{
							long lngLength = objFile.Length.Value;
							fileDescriptor.nFileSizeHigh = (uint) NativeMethods.HIDWORD(lngLength);
							fileDescriptor.nFileSizeLow = (uint) NativeMethods.LODWORD(lngLength);
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_FILESIZE;
						}

						if (objFile.Creation.HasValue)
						{
							fileDescriptor.ftCreationTime =
								NativeMethods.ConvertDateTimeToFileTime(objFile.Creation.Value);
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_CREATETIME;
						}

						if (objFile.LastAccess.HasValue)
						{
							fileDescriptor.ftLastAccessTime =
								NativeMethods.ConvertDateTimeToFileTime(objFile.LastAccess.Value);
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_ACCESSTIME;
						}

						if (objFile.LastWrite.HasValue)
						{
							fileDescriptor.ftLastWriteTime =
								NativeMethods.ConvertDateTimeToFileTime(objFile.LastWrite.Value);
							fileDescriptor.dwFlags |= NativeMethods.FD.FD_WRITESTIME;
						}

						fileDescriptors[i] = fileDescriptor;
					}
					NativeMethods.FILEGROUPDESCRIPTORW fileGroupDescriptor =
						new NativeMethods.FILEGROUPDESCRIPTORW
						{
							cItems = (uint) objFiles.Count
						};
					objStream.Write(ref fileGroupDescriptor);
					objStream.WriteStructs(fileDescriptors, 0, fileDescriptors.Length);
					return true;
				}
			}

			#endregion

			#region File Contents

			else if (IsFormatEqual(e.Format, "FileContents"))
			{
				// The virtual method alone decides. When it returns false, this branch falls
				// through to return false.
				if (TryWriteVirtualFileContentToStream(e))
				{
					return true;
				}
			}

			#endregion

			else if (IsFormatEqual(e.Format, "Preferred DropEffect"))
			{
				object objData = e.Data;
				// For example, Copy | Move (1 | 2) is written as 3, which BinaryWriter stores
				// little-endian as the bytes 03 00 00 00.
				if (objData is DragDropEffects effects)
				{
					// The effect is written as a 32-bit value holding all of the flags. The stream
					// is left open for the caller.
					using (BinaryWriter objWriter = new BinaryWriter(e.Stream, Encoding.Default, true))
						objWriter.Write((int) effects);
					return true;
				}
			}
			// Unknown format names, and effect data that is not a DragDropEffects value, end here
			// with false.
			return false;
		}

		public override bool TryWriteDataToStorage(DataObjectFormatSerializerStorageWriteArgs e)
		{
			// Only FileContents can be written as a storage, and only through the virtual hook,
			// which returns false unless it is overridden.
			if (IsFormatEqual(e.Format, "FileContents") &&
			    TryWriteVirtualFileContentToStorage(e))
			{
				return true;
			}
			return false;
		}

		#endregion

		#region Protected Methods

		#endregion

		#region Internal Methods

		#endregion

		#region Private Methods

		#endregion

		#endregion
	}
}
