/*
 * Base for converting one clipboard or drag-and-drop format between objects and COM storage media.
 * Subclasses declare their supported formats and medium types and override the stream and storage
 * hooks. The two storage-medium methods unpack a medium of type HGLOBAL, ISTREAM, ISTORAGE or FILE
 * into a stream or storage, call those hooks, and handle locking, COM reference release and stream
 * positions around them. Auto virtual files get a name built from the format and a random name,
 * and their content goes through the same write hooks. Every hook returns false by default, so a
 * subclass handles only the directions and media it overrides.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Collections;
using System.Runtime.InteropServices;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;
using System.Linq;
using System.IO;
using System.Globalization;
using Privivan.Windows;
using System.Security;
using System.Runtime.ExceptionServices;
using Privivan.Io;

namespace Privivan.Ui.Forms
{
	[System.Diagnostics.DebuggerDisplay("{GetType().Name}, SupportedFormats = {SupportedFormats}")]
	public abstract class DataObjectFormatSerializer : IDataObjectFormatSerializer
	{
		/// <summary>
		/// Ordinal comparison is case-sensitive, so "Text" and "text" count as different formats.
		/// </summary>
		public static readonly StringComparer DefaultFormatComparer = StringComparer.Ordinal;

		protected DataObjectFormatSerializer()
		{
		}


		public static Boolean IsFormatEqual(String strFormat1, String strFormat2)
		{
			return DefaultFormatComparer.Equals(strFormat1, strFormat2);
		}


		/// <summary>
		/// Returns false for an empty list; a null list throws when its Count is read.
		/// </summary>
		public static Boolean IsFormatEqualAny(String strFormat, IList<String> arrCompareFormats)
		{
			for (Int32 i = 0; i < arrCompareFormats.Count; i++)
			{
				String strCompareFormat = arrCompareFormats[i];
				if (IsFormatEqual(strFormat, strCompareFormat))
				{
					return true;
				}
			}

			return false;
		}

		#region Serialization

		/// <summary>
		/// A null SupportedFormats array means no format is supported.
		/// </summary>
		public virtual Boolean IsSupportedFormat(String strFormat)
		{
			String[] arrSupportedFormats = SupportedFormats;
			if (arrSupportedFormats != null)
			{
				for (Int32 i = 0; i < arrSupportedFormats.Length; i++)
				{
					String strSupportedFormat = arrSupportedFormats[i];
					if (IsFormatEqual(strFormat, strSupportedFormat))
					{
						return true;
					}
				}
			}

			return false;
		}


		public abstract Boolean IsSupportedData(String strFormat, Object objData, EDataObjectFormatSerializerMode intMode);


		/// <summary>
		/// Returns true if any requested bit is supported; for example, with HGLOBAL|ISTREAM
		/// supported, a request for ISTREAM|FILE returns true.
		/// </summary>
		public Boolean SupportsMediumType(DataStore objStore, String strFormat, Int32 intIndex,
			TYMED intMediumType, EDataObjectFormatSerializerMode intMode)
		{
			return (GetSupportedMediumTypes(objStore, strFormat, intIndex, intMode) & intMediumType) != 0;
		}


		public TYMED GetDefaultMediumType(DataStore objStore, String strFormat, Int32 intIndex,
			EDataObjectFormatSerializerMode intMode)
		{
			// Takes the first medium type the utility enumerates from the supported set; LINQ
			// First throws InvalidOperationException when that sequence is empty.
			return DataObjectFormatSerializerUtility.GetSupportedMediumTypesEnumerator(
				GetSupportedMediumTypes(objStore, strFormat, intIndex, intMode)).First();
		}

		public abstract String[] SupportedFormats { get; }


		public abstract TYMED GetSupportedMediumTypes(DataStore objStore, String strFormat, Int32 intIndex,
			EDataObjectFormatSerializerMode intMode);


		public virtual Boolean ShouldPersistOnClipboardFlush
		{
			get { return true; }
		}


		/// <summary>
		/// By default both names are the raw format string.
		/// </summary>
		public virtual DataObjectFormatDescriptor GetFormatDescriptor(String strFormat, CultureInfo objCulture)
		{
			return new DataObjectFormatDescriptor() { DisplayName = strFormat, ResultName = strFormat };
		}


		/// <summary>
		/// No-op hook that a subclass can use to adjust the data before it is returned.
		/// </summary>
		public virtual void InitializeTryGetData(CustomDataObject objDataObject, DataStore objStore,
			String strFormat, Int32 intIndex, ref Object objInOutData)
		{
		}


		public virtual TYMED GetAutoVirtualSupportedMediumTypes(LocalDataStore objStore, String strFormat)
		{
			// Asks with index -1 in WriteComData mode, then keeps only the media that can carry
			// file content; for example, HGLOBAL|ENHMF reduces to HGLOBAL.
			return GetSupportedMediumTypes(objStore, strFormat, -1, EDataObjectFormatSerializerMode.WriteComData)
				& (TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE);
		}


		public virtual Boolean TryGetAutoVirtualFiles(LocalDataStore objStore, LocalDataStoreEntry objEntry,
			String strFormat, List<AutoVirtualFileDrop> objFiles)
		{
			TYMED intSupportedTypes = GetAutoVirtualSupportedMediumTypes(objStore, strFormat);
			// A file is added only when at least one medium remains and a subclass supplies an
			// extension.
			if (intSupportedTypes != 0 && TryGetAutoVirtualFileExtension(strFormat, out String strFileExtension))
			{
				// GetRandomFileName returns a name with an extension, which is removed; for
				// example, format "PNG", random "k2f9a1b3.q4z" and extension "png" give
				// "PNG_k2f9a1b3.png".
				String strRandomFileName = Path.GetRandomFileName();
				strRandomFileName = Path.GetFileNameWithoutExtension(strRandomFileName);

				AutoVirtualFileDrop objAutoVirtualFile = new AutoVirtualFileDrop(
					strFormat + "_" + strRandomFileName + "." + strFileExtension,
					objEntry, intSupportedTypes);
				objFiles.Add(objAutoVirtualFile);
				return true;
			}
			return false;
		}


		public virtual Boolean TryGetAutoVirtualFileExtension(String strFormat, out String strOutFileExtension)
		{
			// Without an override no extension exists, so TryGetAutoVirtualFiles never adds a
			// file.
			strOutFileExtension = null;
			return false;
		}


		public virtual Boolean TryWriteAutoVirtualFileContentToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
			return TryWriteDataToStream(e);
		}


		public virtual Boolean TryWriteAutoVirtualFileContentToStorage(DataObjectFormatSerializerStorageWriteArgs e)
		{
			return TryWriteDataToStorage(e);
		}


		/// <summary>
		/// Unpacks the medium, runs the matching read hook and returns its data; any medium type
		/// other than the four handled here throws ArgumentOutOfRangeException.
		/// </summary>
		public virtual Boolean TryReadDataFromStorageMedium(CustomDataObject objDataObject, DataStore objStore,
			in STGMEDIUM objInStorageMedium, String strFormat, Int32 intIndex, out Object objOutData)
		{
			objOutData = null;
			TYMED intMediumType = objInStorageMedium.tymed;
			switch (intMediumType)
			{
				case TYMED.TYMED_HGLOBAL:
					{
						IntPtr pUnionMemberHGlobal = objInStorageMedium.unionmember;
						// The stream reads the locked global memory in place with its size from
						// GlobalSize, so the bytes must not be used once the block is unlocked in
						// the finally block.
						IntPtr pData = NativeMethods.GlobalLock(pUnionMemberHGlobal);
						try
						{
							Int64 lngGlobalSize = NativeMethods.GlobalSize(pUnionMemberHGlobal);
							using (MarshalStream objCOMStream = new MarshalStream(pData, lngGlobalSize,
								EMarshalStreamOptions.ShareUnmanagedMemory))
							{
								using (DataObjectFormatSerializerStreamReadArgs e =
									new DataObjectFormatSerializerStreamReadArgs(objDataObject, objStore, strFormat, intIndex, objCOMStream))
								{
									if (TryReadDataFromStream(e))
									{
										objOutData = e.Data;
										// If the hook returned the wrapping stream itself, it is
										// copied to a MemoryStream from the start, because the
										// wrapper is disposed and its memory unlocked when the
										// method returns.
										if (objCOMStream == objOutData)
										{
											objCOMStream.Position = 0;
											objOutData = objCOMStream.ToMemoryStream();
										}
										return true;
									}
									return false;
								}
							}
						}
						finally
						{
							if (pData != IntPtr.Zero)
							{
								NativeMethods.GlobalUnlock(pData);
								pData = IntPtr.Zero;
							}
						}
					}
				case TYMED.TYMED_ISTREAM:
					{
						// Wraps the medium's IUnknown pointer in a runtime callable wrapper so
						// that its Seek and Commit can be called.
						NativeMethods.IStream objStorageMediumStream = (NativeMethods.IStream)Marshal.GetObjectForIUnknown(
							objInStorageMedium.unionmember);
						try
						{
							ComToNativeStream objCOMStream = new ComToNativeStream(objStorageMediumStream, EComStreamOptions.Direct);
							Boolean bDisposeStream = true;
							try
							{
								using (DataObjectFormatSerializerStreamReadArgs e =
									new DataObjectFormatSerializerStreamReadArgs(objDataObject, objStore, strFormat, intIndex, objCOMStream))
								{
									// The current position is saved and restored in the finally
									// block, so the medium's stream is left where it was whether
									// the read succeeds, fails or throws.
									Int64 lngOldPosition = objStorageMediumStream.Seek(0, (Int32)SeekOrigin.Current);
									try
									{
										if (TryReadDataFromStream(e))
										{
											objOutData = e.Data;
											// When the hook hands back the wrapper as its data,
											// the wrapper is not disposed here, because the caller
											// now uses it.
											bDisposeStream = objCOMStream != objOutData;
											return true;
										}
										return false;
									}
									finally
									{
										objCOMStream.Position = lngOldPosition;
									}
								}
							}
							finally
							{
								if (bDisposeStream)
								{
									objCOMStream?.Dispose();
									objCOMStream = null;
								}
							}
						}
						catch (Exception ex)
						{
							// On an exception the wrapper's reference is released before the
							// rethrow, which keeps the original stack trace.
							if (objStorageMediumStream != null)
							{
								if (Marshal.IsComObject(objStorageMediumStream))
								{
									Marshal.ReleaseComObject(objStorageMediumStream);
								}
								objStorageMediumStream = null;
							}
							throw ex.PreserveStackTrace();
						}
					}
				case TYMED.TYMED_ISTORAGE:
					{
						NativeMethods.IStorage objStorage = (NativeMethods.IStorage)Marshal.GetObjectForIUnknown(
							objInStorageMedium.unionmember);
						// The storage's reference is released in the finally block unless the hook
						// returned the storage itself as its data.
						Boolean bReleaseStorage = true;
						try
						{
							using (DataObjectFormatSerializerStorageReadArgs e =
								new DataObjectFormatSerializerStorageReadArgs(objDataObject, objStore, strFormat, intIndex, objStorage))
							{
								if (TryReadDataFromStorage(e))
								{
									objOutData = e.Data;
									bReleaseStorage = objOutData != objStorage;
									return true;
								}
							}
							return false;
						}
						finally
						{
							if (bReleaseStorage && objStorage != null)
							{
								if (Marshal.IsComObject(objStorage))
								{
									Marshal.ReleaseComObject(objStorage);
								}
								objStorage = null;
							}
						}
					}
				case TYMED.TYMED_FILE:
					{
						// A file medium without a readable filename is treated as an invalid
						// argument.
						if (!NativeMethods.TryGetStgMediumFilename(in objInStorageMedium, out String strFilename))
						{
							throw new ArgumentOutOfRangeException(nameof(objInStorageMedium));
						}
						using (FileStream fsIn = File.Open(strFilename, FileMode.Open, FileAccess.Read))
						{
							using (DebugStream objCOMStream = new DebugStream(fsIn, false))
							{
								using (DataObjectFormatSerializerStreamReadArgs e =
									new DataObjectFormatSerializerStreamReadArgs(objDataObject, objStore, strFormat, intIndex, objCOMStream))
								{
									if (TryReadDataFromStream(e))
									{
										objOutData = e.Data;
										// Returning either stream would leave the caller with a
										// closed file, so the content is copied into memory from
										// the beginning.
										if (fsIn == objOutData || objCOMStream == objOutData)
										{
											fsIn.Position = 0;
											objOutData = fsIn.ToMemoryStream();
										}
										return true;
									}
								}
								return false;
							}
						}
					}
				default:
					{
						throw new ArgumentOutOfRangeException(nameof(objInStorageMedium));
					}
			}
		}


		/// <summary>
		/// Default read hooks report failure; subclasses override the one that fits their medium.
		/// </summary>
		public virtual Boolean TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
		{
			return false;
		}


		public virtual Boolean TryReadDataFromStorage(DataObjectFormatSerializerStorageReadArgs e)
		{
			return false;
		}


		/// <summary>
		/// The attribute lets the catch block below also observe corrupted-state exceptions, such
		/// as access violations from native memory, on the .NET Framework. When bAllocateNew is
		/// true a new medium is created and stored in the union member; when false the hook writes
		/// into the medium already held by objInOutStorageMedium.
		/// </summary>
		[HandleProcessCorruptedStateExceptions, SecurityCritical]
		public virtual Boolean TryWriteDataToStorageMedium(CustomDataObject objDataObject, DataStore objStore,
			in FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium, String strFormat, Object objData, Boolean bAllocateNew)
		{
			try
			{
				TYMED intMediumType = objInFormatEtc.tymed;

				switch (intMediumType)
				{
					case TYMED.TYMED_HGLOBAL:
						{
							// HGLOBAL is written only into a new block; a request to fill an
							// existing HGLOBAL returns false.
							if (bAllocateNew)
							{
								MemoryStream objCOMStream = new MemoryStream();
								try
								{
									using (DataObjectFormatSerializerStreamWriteArgs e =
										new DataObjectFormatSerializerStreamWriteArgs(objDataObject, objStore,
											strFormat, objInFormatEtc.lindex, objData, bAllocateNew, objCOMStream))
									{
										// The data is buffered in memory first, then the rewound
										// buffer is handed to GlobalAlloc, and the returned handle
										// becomes the medium's union member.
										if (TryWriteDataToStream(e))
										{
											objCOMStream.Position = 0;
											IntPtr pData = NativeMethods.GlobalAlloc(NativeMethods.GMEM.DEFAULT, objCOMStream);
											objInOutStorageMedium.unionmember = pData;
											return true;
										}
										return false;
									}
								}
								finally
								{
									if (objCOMStream != null)
									{
										objCOMStream.Dispose();
									}
								}
							}
							return false;
						}
					case TYMED.TYMED_ISTREAM:
						{
							NativeMethods.IStream objStorageMediumStream;
							if (bAllocateNew)
							{
								// No stream is passed in, so the hook supplies its own stream
								// through Stream, which is then rewound and copied into global
								// memory.
								using (DataObjectFormatSerializerStreamWriteArgs objCOMStreamContainer =
									new DataObjectFormatSerializerStreamWriteArgs(objDataObject, objStore,
										strFormat, objInFormatEtc.lindex, objData, bAllocateNew))
								{
									if (TryWriteDataToStream(objCOMStreamContainer))
									{
										Stream objCOMStream = objCOMStreamContainer.Stream;
										objCOMStream.Position = 0;
										// Passing true lets the COM stream free its global memory
										// when its last reference is released.
										objStorageMediumStream = NativeMethods.CreateStreamOnHGlobal(
											NativeMethods.GlobalAlloc(NativeMethods.GMEM.DEFAULT, objCOMStream), true);
										try
										{
											// GetIUnknownForObject adds a reference that belongs
											// to the medium, so the wrapper's own reference is
											// released in the finally block without freeing the
											// stream.
											IntPtr pUnionMember = Marshal.GetIUnknownForObject(objStorageMediumStream);
											objInOutStorageMedium.unionmember = pUnionMember;
										}
										finally
										{
											if (objStorageMediumStream != null)
											{
												if (Marshal.IsComObject(objStorageMediumStream))
												{
													Marshal.ReleaseComObject(objStorageMediumStream);
												}
												objStorageMediumStream = null;
											}
										}
										return true;
									}
									return false;
								}
							}
							objStorageMediumStream = (NativeMethods.IStream)Marshal.GetObjectForIUnknown(objInOutStorageMedium.unionmember);
							try
							{
								using (ComToNativeStream objCOMStream = new ComToNativeStream
									(objStorageMediumStream, EComStreamOptions.Direct | EComStreamOptions.Writable))
								{
									using (DataObjectFormatSerializerStreamWriteArgs e =
										new DataObjectFormatSerializerStreamWriteArgs(objDataObject, objStore, strFormat,
											objInFormatEtc.lindex, objData, bAllocateNew, objCOMStream))
									{
										if (TryWriteDataToStream(e))
										{
											// After writing into the caller's stream, the data is
											// committed and the stream is sought back to its start
											// so that a reader begins at the first byte.
											objStorageMediumStream.Commit(NativeMethods.STGC.DEFAULT);
											objStorageMediumStream.Seek(0, (Int32)SeekOrigin.Begin);
											return true;
										}
									}
								}
							}
							catch (Exception ex)
							{
								throw ex.PreserveStackTrace();
							}
							finally
							{
								if (objStorageMediumStream != null)
								{
									if (Marshal.IsComObject(objStorageMediumStream))
									{
										Marshal.ReleaseComObject(objStorageMediumStream);
									}
									objStorageMediumStream = null;
								}
							}
							return false;
						}
					case TYMED.TYMED_ISTORAGE:
						{
							NativeMethods.IStorage objStorageMediumStorage;
							if (bAllocateNew)
							{
								// For a new storage the hook must create one and expose it through
								// Storage; its IUnknown pointer goes into the medium, and the
								// wrapper's reference is then released.
								using (DataObjectFormatSerializerStorageWriteArgs e =
									new DataObjectFormatSerializerStorageWriteArgs(objDataObject, objStore, strFormat,
										objInFormatEtc.lindex, objData, bAllocateNew))
								{
									if (TryWriteDataToStorage(e))
									{
										objStorageMediumStorage = e.Storage;
										try
										{
											IntPtr pStorage = Marshal.GetIUnknownForObject(objStorageMediumStorage);
											objInOutStorageMedium.unionmember = pStorage;
											return true;
										}
										finally
										{
											if (objStorageMediumStorage != null)
											{
												if (Marshal.IsComObject(objStorageMediumStorage))
												{
													Marshal.ReleaseComObject(objStorageMediumStorage);
												}
												objStorageMediumStorage = null;
											}
										}
									}
									return false;
								}
							}
							// The existing storage is handed to the hook, and the wrapper's
							// reference is released afterwards whatever the result.
							objStorageMediumStorage = (NativeMethods.IStorage)Marshal.GetObjectForIUnknown(objInOutStorageMedium.unionmember);
							try
							{
								using (DataObjectFormatSerializerStorageWriteArgs e =
									new DataObjectFormatSerializerStorageWriteArgs(objDataObject, objStore, strFormat,
										objInFormatEtc.lindex, objData, bAllocateNew, objStorageMediumStorage))
								{
									if (TryWriteDataToStorage(e))
									{
										return true;
									}
								}
							}
							finally
							{
								if (objStorageMediumStorage != null)
								{
									if (Marshal.IsComObject(objStorageMediumStorage))
									{
										Marshal.ReleaseComObject(objStorageMediumStorage);
									}
									objStorageMediumStorage = null;
								}
							}
							return false;
						}
					case TYMED.TYMED_FILE:
						{
							if (bAllocateNew)
							{
								// GetTempFileName creates an empty file, and its name is stored in
								// the medium before any content is written.
								String strTempFile = Path.GetTempFileName();
								NativeMethods.SetStgMediumFilename(ref objInOutStorageMedium, strTempFile);
								using (FileStream fsOut = File.Open(strTempFile, FileMode.Open, FileAccess.Write))
								{
									using (DebugStream objCOMStream = new DebugStream(fsOut, false))
									{
										using (DataObjectFormatSerializerStreamWriteArgs e =
											new DataObjectFormatSerializerStreamWriteArgs(objDataObject, objStore, strFormat,
												objInFormatEtc.lindex, objData, bAllocateNew, objCOMStream))
										{
											if (TryWriteDataToStream(e))
											{
												return true;
											}
										}
									}
									return false;
								}
							}
							else
							{
								NativeMethods.TryGetStgMediumFilename(in objInOutStorageMedium, out String strFilename);
								using (FileStream fsOut = File.Open(strFilename, FileMode.Open, FileAccess.Write))
								{
									using (DebugStream objCOMStream = new DebugStream(fsOut, false))
									{
										using (DataObjectFormatSerializerStreamWriteArgs e =
											new DataObjectFormatSerializerStreamWriteArgs(objDataObject, objStore, strFormat,
												objInFormatEtc.lindex, objData, bAllocateNew, fsOut))
										{
											if (TryWriteDataToStream(e))
											{
												return true;
											}
										}
									}
									return false;
								}
							}
						}
					case TYMED.TYMED_NULL:
						{
							// A TYMED_NULL request cannot carry data, so it throws.
							throw new ArgumentOutOfRangeException(nameof(objInOutStorageMedium));
						}
					case TYMED.TYMED_GDI:
					case TYMED.TYMED_MFPICT:
					case TYMED.TYMED_ENHMF:
						{
							// GDI, metafile and enhanced metafile media are not written by this
							// base class.
							return false;
						}
					default:
						{
							// A request that combines media, such as HGLOBAL|ISTREAM, is retried
							// once per single medium in enumerator order, with both the FORMATETC
							// copy and the medium's tymed narrowed; the first success wins, and if
							// every attempt fails the request throws. A single unrecognised bit
							// returns false instead.
							TYMED intSupportedMediumTypes = objInFormatEtc.tymed;
							if (BitUtility.CountBitsSet((UInt32)intSupportedMediumTypes) > 1)
							{
								foreach (TYMED intSupportedMediumType in DataObjectFormatSerializerUtility.GetSupportedMediumTypesEnumerator(intSupportedMediumTypes))
								{
									FORMATETC objFormatEtc = objInFormatEtc;
									objFormatEtc.tymed = intSupportedMediumType;
									objInOutStorageMedium.tymed = intSupportedMediumType;
									if (TryWriteDataToStorageMedium(objDataObject, objStore, in objFormatEtc, ref objInOutStorageMedium,
										strFormat, objData, bAllocateNew))
									{
										return true;
									}
								}
								throw new ArgumentOutOfRangeException(nameof(objInOutStorageMedium));
							}
							return false;
						}
				}
			}
			catch (Exception ex)
			{
				// Rethrown with the original stack trace preserved.
				throw ex.PreserveStackTrace();
			}
		}


		public virtual Boolean TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
		{
			// Default write hooks report failure, so a serializer that does not override them
			// writes nothing to any medium.
			return false;
		}


		public virtual Boolean TryWriteDataToStorage(DataObjectFormatSerializerStorageWriteArgs e)
		{
			return false;
		}

		#endregion
	}
}
