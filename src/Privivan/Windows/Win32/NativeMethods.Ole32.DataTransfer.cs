/*
 * Declares the COM interfaces and structure layouts that OLE drag and drop, the shell drag-image
 * helpers, shell clipboard formats and the OLE paste special dialog use, plus helpers that manage
 * FORMATETC and STGMEDIUM ownership. Release and copy helpers follow the OLE rule that a released
 * medium becomes the default (TYMED_NULL) value and a copy belongs to whoever receives it.
 * SaveStgMedium and TryLoadStgMedium form a pair: the first writes an Int32 medium type followed
 * by a payload, and the second reads the same layout back into a newly allocated medium. Byte
 * payloads on both sides go through WriteBytes and ReadBytes, which frame each block as an Int32
 * length followed by the bytes, so the two switches must stay in step case by case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Drag and drop

		/// <summary>DROPEFFECT values, the same bits as System.Windows.Forms.DragDropEffects.</summary>
		[Flags]
		public enum DROPEFFECT : uint
		{
			COPY = 1,
			LINK = 4,
		}

		/// <summary>IDropTarget as OLE calls it (the Ole prefix keeps it apart from System.Windows.Forms.IDropTarget).</summary>
		[ComImport, Guid("00000122-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleDropTarget
		{
			/// <summary>
			/// PreserveSig returns the HRESULT as an int instead of throwing. pdwEffect comes in
			/// holding the effects the source allows and goes out holding the effect the target
			/// picks.
			/// </summary>
			[PreserveSig] int OleDragEnter([In, MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObj, [In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In] POINT pt, [In, Out] ref DROPEFFECT pdwEffect);
			[PreserveSig] int OleDragOver([In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In] POINT pt, [In, Out] ref DROPEFFECT pdwEffect);
			[PreserveSig] int OleDragLeave();
			[PreserveSig] int OleDrop([In, MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObj, [In, MarshalAs(UnmanagedType.U4)] int grfKeyState, [In] POINT pt, [In, Out] ref DROPEFFECT pdwEffect);
		}

		/// <summary>SHDRAGIMAGE, the drag image handed to the shell drag source helper.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SHDRAGIMAGE
		{
			/// <summary>
			/// hbmpDragImage is the bitmap shown while dragging, ptOffset is the cursor position
			/// inside that bitmap, and crColorKey is the colour drawn as transparent.
			/// </summary>
			public SIZE sizeDragImage;
			public POINT ptOffset;
			public IntPtr hbmpDragImage;
			public uint crColorKey;
		}

		/// <summary>DSH flags of IDragSourceHelper2.SetFlags.</summary>
		[Flags]
		public enum DSH : uint
		{
			ALLOWDROPDESCRIPTIONTEXT = 0x0001
		}

		[ComImport, Guid("DE5BF786-477A-11D2-839D-00C04FD918D0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IDragSourceHelper
		{
			[PreserveSig] int InitializeFromBitmap([In] ref SHDRAGIMAGE pshdi, [In, MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObject);
			[PreserveSig] int InitializeFromWindow(IntPtr hwnd, [In] ref POINT ppt, [In, MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObject);
		}

		/// <summary>
		/// A ComImport interface does not inherit vtable slots, so IDragSourceHelper2 repeats both
		/// IDragSourceHelper methods ahead of SetFlags to keep SetFlags in the third slot.
		/// </summary>
		[ComImport, Guid("83E07D0D-0C5F-4163-BF1A-60B274051E40"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IDragSourceHelper2
		{
			[PreserveSig] int InitializeFromBitmap([In] ref SHDRAGIMAGE pshdi, [In, MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObject);
			[PreserveSig] int InitializeFromWindow(IntPtr hwnd, [In] ref POINT ppt, [In, MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObject);
			[PreserveSig] int SetFlags(DSH dwFlags);
		}

		[ComImport, Guid("4657278B-411B-11D2-839A-00C04FD918D0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IDropTargetHelper
		{
			/// <summary>
			/// The methods follow the native vtable order, so reordering them would call the wrong
			/// method. The effects use DragDropEffects, whose bits match DROPEFFECT.
			/// </summary>
			[PreserveSig] int DragEnter(IntPtr hwndTarget, [In, MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObject, [In] ref POINT ppt, DragDropEffects dwEffect);
			[PreserveSig] int DragLeave();
			[PreserveSig] int DragOver([In] ref POINT ppt, DragDropEffects dwEffect);
			[PreserveSig] int Drop([In, MarshalAs(UnmanagedType.Interface)] IComDataObject pDataObject, [In] ref POINT ppt, DragDropEffects dwEffect);
			[PreserveSig] int Show([MarshalAs(UnmanagedType.Bool)] bool fShow);
		}

		/// <summary>DROPDESCRIPTION, the text and icon the shell shows under the dragged image.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct DROPDESCRIPTION
		{
			public Privivan.Ui.Forms.EDropImageType type;
			/// <summary>
			/// Each string is marshalled as an inline buffer of 260 UTF-16 characters. The
			/// marshaler cuts off longer text rather than growing the structure.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szMessage;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szInsert;
		}

		/// <summary>IDataObjectAsyncCapability (IAsyncOperation): asynchronous data extraction of a data object.</summary>
		[ComImport, Guid("3D8B0590-F691-11D2-8EA9-006097DF5BD4"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IDataObjectAsyncCapability
		{
			/// <summary>
			/// Without PreserveSig, a failing HRESULT from these methods surfaces as a
			/// COMException. The int parameters carry BOOL values.
			/// </summary>
			void SetAsyncMode([In] int fDoOpAsync);
			void GetAsyncMode([Out] out int pfIsOpAsync);
			void StartOperation([In, MarshalAs(UnmanagedType.Interface)] IBindCtx pbcReserved);
			void InOperation([Out] out int pfInAsyncOp);
			void EndOperation([In] int hResult, [In, MarshalAs(UnmanagedType.Interface)] IBindCtx pbcReserved, [In] uint dwEffects);
		}

		#endregion

		#region Shell clipboard formats

		/// <summary>DROPFILES, the header of CF_HDROP.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct DROPFILES
		{
			/// <summary>
			/// pFiles is the byte offset from the start of this header to the
			/// double-null-terminated file list. fWide set means that list is UTF-16.
			/// </summary>
			public uint pFiles;
			public POINT pt;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fNC;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fWide;
		}

		/// <summary>FILEDESCRIPTOR flags naming the valid fields.</summary>
		[Flags]
		public enum FD : uint
		{
			/// <summary>
			/// A receiver reads only the FILEDESCRIPTOR fields whose flag is set in dwFlags.
			/// </summary>
			FD_ATTRIBUTES = 0x00000004,
			FD_CREATETIME = 0x00000008,
			FD_ACCESSTIME = 0x00000010,
			FD_WRITESTIME = 0x00000020,
			FD_FILESIZE = 0x00000040,
		}

		/// <summary>FILEDESCRIPTORA, one file of CFSTR_FILEDESCRIPTORA.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct FILEDESCRIPTORA
		{
			/// <summary>
			/// The only difference from FILEDESCRIPTORW is CharSet, which makes cFileName 260 ANSI
			/// bytes here instead of 260 UTF-16 characters, so the two structures differ in size.
			/// The file size is nFileSizeHigh shifted left 32 bits, ORed with nFileSizeLow; 5 GiB
			/// gives high 1 and low 0x40000000.
			/// </summary>
			public FD dwFlags;
			public Guid clsid;
			public SIZE sizel;
			public POINT pointl;
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;
		}

		/// <summary>FILEDESCRIPTORW, one file of CFSTR_FILEDESCRIPTORW.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct FILEDESCRIPTORW
		{
			public FD dwFlags;
			public Guid clsid;
			public SIZE sizel;
			public POINT pointl;
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;
		}

		/// <summary>The header of FILEGROUPDESCRIPTORA: the item count, followed in the data by cItems FILEDESCRIPTORA.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct FILEGROUPDESCRIPTORA
		{
			/// <summary>
			/// In the clipboard data the first descriptor starts immediately after these four
			/// bytes, and each further one follows at a stride of the descriptor size.
			/// </summary>
			public uint cItems;
		}

		/// <summary>The header of FILEGROUPDESCRIPTORW: the item count, followed in the data by cItems FILEDESCRIPTORW.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct FILEGROUPDESCRIPTORW
		{
			public uint cItems;
		}

		/// <summary>OBJECTDESCRIPTOR, the header of CF_OBJECTDESCRIPTOR and CF_LINKSRCDESCRIPTOR; the offsets count from its start.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct OBJECTDESCRIPTOR
		{
			/// <summary>
			/// cbSize covers the header plus its trailing strings. dwFullUserTypeName and
			/// dwSrcOfCopy are byte offsets from the header start to UTF-16 strings, and zero when
			/// the string is absent.
			/// </summary>
			public uint cbSize;
			public Guid clsid;
			public DVASPECT dwDrawAspect;
			public SIZE sizel;
			public POINT pointl;
			public OLEMISC dwStatus;
			public int dwFullUserTypeName;
			public int dwSrcOfCopy;
		}

		#endregion

		#region FORMATETC and STGMEDIUM

		[DllImport("ole32.dll", EntryPoint = "ReleaseStgMedium")]
		private static extern void ReleaseStgMediumNative(ref STGMEDIUM pmedium);

		/// <summary>Releases the medium (ReleaseStgMedium) and leaves it empty.</summary>
		public static void ReleaseStgMedium(ref STGMEDIUM objStorageMedium)
		{
			// Only a medium that holds something is passed to the native release. Resetting it to
			// default afterwards makes a second call do nothing rather than release again.
			if (objStorageMedium.tymed != TYMED.TYMED_NULL)
			{
				ReleaseStgMediumNative(ref objStorageMedium);
			}
			objStorageMedium = default(STGMEDIUM);
		}

		/// <summary>Whether the medium holds data: a medium type other than TYMED_NULL and a handle.</summary>
		public static bool IsValidStgMedium(ref STGMEDIUM objStorageMedium)
		{
			// A medium type alone is not enough; a TYMED_HGLOBAL medium with a zero handle still
			// counts as holding no data.
			return objStorageMedium.tymed != TYMED.TYMED_NULL && objStorageMedium.unionmember != IntPtr.Zero;
		}

		/// <summary>Whether the format names a clipboard format.</summary>
		public static bool IsValidFORMATETC(ref FORMATETC objFormatEtc)
		{
			// Clipboard format zero means no format.
			return objFormatEtc.cfFormat != 0;
		}

		/// <summary>Frees the target device (ptd) the FORMATETC owns and clears it.</summary>
		public static void FreeFORMATETC(ref FORMATETC objFormatEtc)
		{
			// OLE allocates ptd with CoTaskMemAlloc. Clearing it means a repeated call does not
			// free it twice.
			if (objFormatEtc.ptd != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(objFormatEtc.ptd);
				objFormatEtc.ptd = IntPtr.Zero;
			}
		}

		/// <summary>Frees the target devices the formats own, as an enumerator hands them out.</summary>
		public static void FreeFORMATETC(IEnumerable<FORMATETC> objFormats)
		{
			// foreach yields copies, so ptd cannot be cleared here; these formats must not be
			// freed a second time.
			foreach (FORMATETC objFormatEtc in objFormats)
			{
				if (objFormatEtc.ptd != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(objFormatEtc.ptd);
				}
			}
		}

		[DllImport("urlmon.dll", EntryPoint = "CopyStgMedium")]
		private static extern int CopyStgMediumNative([In] ref STGMEDIUM pcstgmedSrc, ref STGMEDIUM pstgmedDest);

		/// <summary>A deep copy of the medium (CopyStgMedium); the receiver releases it.</summary>
		public static STGMEDIUM CopyStgMedium(ref STGMEDIUM objSource)
		{
			STGMEDIUM objResult = default(STGMEDIUM);
			// A TYMED_NULL source produces the default medium without calling native code.
			if (objSource.tymed != TYMED.TYMED_NULL)
			{
				ProcessHR(CopyStgMediumNative(ref objSource, ref objResult));
			}
			return objResult;
		}

		/// <summary>A deep copy of the medium; the receiver releases it.</summary>
		public static STGMEDIUM CopyStgMedium(STGMEDIUM objSource)
		{
			return CopyStgMedium(ref objSource);
		}

		/// <summary>Copies the medium into the destination medium, which is released first.</summary>
		public static void CopyStgMedium(STGMEDIUM objSource, ref STGMEDIUM objDestination)
		{
			// The copy is taken before the destination is released, so passing the same medium as
			// both source and destination still copies live handles.
			STGMEDIUM objCopy = CopyStgMedium(ref objSource);
			ReleaseStgMedium(ref objDestination);
			objDestination = objCopy;
		}

		/// <summary>Makes the medium a TYMED_FILE medium naming the file; the name is allocated with CoTaskMemAlloc as ReleaseStgMedium frees it.</summary>
		public static void SetStgMediumFilename(ref STGMEDIUM objStorageMedium, string strFilename)
		{
			if (strFilename == null) throw new ArgumentNullException(nameof(strFilename));
			// The old name is freed only after the new one is allocated, and only when the medium
			// was already TYMED_FILE. For other medium types the previous unionmember is not freed
			// here.
			IntPtr pOldName = objStorageMedium.tymed == TYMED.TYMED_FILE ? objStorageMedium.unionmember : IntPtr.Zero;
			objStorageMedium.tymed = TYMED.TYMED_FILE;
			objStorageMedium.unionmember = Marshal.StringToCoTaskMemUni(strFilename);
			if (pOldName != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(pOldName);
			}
		}

		/// <summary>The file name of a TYMED_FILE medium.</summary>
		public static bool TryGetStgMediumFilename(in STGMEDIUM objStorageMedium, out string strOutFilename)
		{
			if (objStorageMedium.tymed == TYMED.TYMED_FILE && objStorageMedium.unionmember != IntPtr.Zero)
			{
				// An empty name returns false even though the out value is the empty string, not
				// null.
				strOutFilename = Marshal.PtrToStringUni(objStorageMedium.unionmember);
				return !string.IsNullOrEmpty(strOutFilename);
			}
			strOutFilename = null;
			return false;
		}

		/// <summary>
		/// Writes the medium to the stream: its medium type, then the data it holds. Global memory,
		/// streams and storages are written as their bytes, a file as its name, an enhanced
		/// metafile as its bits and a metafile picture as its METAFILEPICT fields and bits.
		/// TryLoadStgMedium reads it back as a new medium.
		/// </summary>
		public static void SaveStgMedium(ref STGMEDIUM objStorageMedium, Stream objStream)
		{
			using (BinaryWriter objWriter = new BinaryWriter(objStream, System.Text.Encoding.UTF8, true))
			{
				// The medium type is written first so the loader can choose the payload layout;
				// TYMED_NULL writes no payload.
				objWriter.Write((int)objStorageMedium.tymed);
				switch (objStorageMedium.tymed)
				{
					case TYMED.TYMED_NULL:
						break;
					case TYMED.TYMED_HGLOBAL:
						WriteBytes(objWriter, GetHGlobalBytes(objStorageMedium.unionmember));
						break;
					case TYMED.TYMED_ISTREAM:
						{
							// Releasing this runtime wrapper in the finally drops only the
							// reference taken here; the medium keeps its own.
							IStream objComStream = (IStream)Marshal.GetObjectForIUnknown(objStorageMedium.unionmember);
							try
							{
								// Seeking 0 from the current position returns the current
								// position. It is saved and restored in the finally, so the caller
								// sees the stream where it left it.
								long lngOldPosition = objComStream.Seek(0, (int)SeekOrigin.Current);
								objComStream.Stat(out System.Runtime.InteropServices.ComTypes.STATSTG objStat, 1 /* STATFLAG_NONAME */);
								objComStream.Seek(0, (int)SeekOrigin.Begin);
								// STATFLAG_NONAME skips allocating the stream name. The array is
								// pinned so Read can take a raw pointer. A short read trims the
								// array, so with cbSize 100 and 60 bytes read, 60 bytes are
								// written.
								byte[] arrData = new byte[objStat.cbSize];
								GCHandle hPinned = GCHandle.Alloc(arrData, GCHandleType.Pinned);
								try
								{
									int intRead = arrData.Length == 0 ? 0 : objComStream.Read(hPinned.AddrOfPinnedObject(), arrData.Length);
									if (intRead != arrData.Length)
									{
										Array.Resize(ref arrData, intRead);
									}
								}
								finally
								{
									hPinned.Free();
									objComStream.Seek(lngOldPosition, (int)SeekOrigin.Begin);
								}
								WriteBytes(objWriter, arrData);
							}
							finally
							{
								Marshal.ReleaseComObject(objComStream);
							}
						}
						break;
					case TYMED.TYMED_ISTORAGE:
						{
							IStorage objStorage = (IStorage)Marshal.GetObjectForIUnknown(objStorageMedium.unionmember);
							try
							{
								using (Stream objStorageBytes = IStorage_ToStream(objStorage))
								{
									// The stream IStorage_ToStream returns is cast to MemoryStream
									// to take the whole storage as one byte array.
									WriteBytes(objWriter, ((MemoryStream)objStorageBytes).ToArray());
								}
							}
							finally
							{
								Marshal.ReleaseComObject(objStorage);
							}
						}
						break;
					case TYMED.TYMED_FILE:
						// A missing name is written as the empty string, and loading turns it into
						// a medium naming an empty file name.
						TryGetStgMediumFilename(in objStorageMedium, out string strFilename);
						objWriter.Write(strFilename ?? string.Empty);
						break;
					case TYMED.TYMED_ENHMF:
						if (!TryGetEnhMetafileBytes(objStorageMedium.unionmember, out byte[] arrEnhMetafile))
						{
							throw new InvalidDataException("The enhanced metafile of the medium cannot be read.");
						}
						WriteBytes(objWriter, arrEnhMetafile);
						break;
					case TYMED.TYMED_MFPICT:
						{
							METAFILEPICT objMetafilePict = HGLOBALToStructure<METAFILEPICT>(objStorageMedium.unionmember);
							if (!TryGetMetafilePictBytes(objMetafilePict.hMF, out byte[] arrMetafile))
							{
								throw new InvalidDataException("The metafile picture of the medium cannot be read.");
							}
							// The order mm, xExt, yExt, then the bits must match the reads in the
							// TYMED_MFPICT case of TryLoadStgMedium.
							objWriter.Write((int)objMetafilePict.mm);
							objWriter.Write(objMetafilePict.xExt);
							objWriter.Write(objMetafilePict.yExt);
							WriteBytes(objWriter, arrMetafile);
						}
						break;
					default:
						// Any other medium type, such as a GDI bitmap, is rejected.
						throw new NotSupportedException("A medium of type " + objStorageMedium.tymed + " cannot be saved.");
				}
			}
		}

		/// <summary>Reads a medium that SaveStgMedium wrote; the medium is new and owned by the caller.</summary>
		public static bool TryLoadStgMedium(Stream objStream, out STGMEDIUM objOutStorageMedium)
		{
			// Starting from default leaves the early false returns with a TYMED_NULL medium that
			// needs no release.
			objOutStorageMedium = default(STGMEDIUM);
			using (BinaryReader objReader = new BinaryReader(objStream, System.Text.Encoding.UTF8, true))
			{
				TYMED intType;
				try
				{
					// Only the leading type read is guarded, so an empty stream returns false; a
					// truncated payload still throws EndOfStreamException from ReadBytes or the
					// reader.
					intType = (TYMED)objReader.ReadInt32();
				}
				catch (EndOfStreamException)
				{
					return false;
				}
				switch (intType)
				{
					case TYMED.TYMED_NULL:
						return true;
					case TYMED.TYMED_HGLOBAL:
						// GMEM.DEFAULT gives movable, zero-filled memory, which HGLOBAL mediums
						// use.
						objOutStorageMedium.unionmember = GlobalAlloc(GMEM.DEFAULT, ReadBytes(objReader));
						break;
					case TYMED.TYMED_ISTREAM:
						{
							// Passing true makes the stream own the HGLOBAL and free it on its
							// final release. GetComInterfaceForObject adds the reference the
							// medium holds, so the runtime wrapper can be released immediately.
							IStream objComStream = CreateStreamOnHGlobal(GlobalAlloc(GMEM.DEFAULT, ReadBytes(objReader)), true);
							objOutStorageMedium.unionmember = Marshal.GetComInterfaceForObject(objComStream, typeof(IStream));
							Marshal.ReleaseComObject(objComStream);
						}
						break;
					case TYMED.TYMED_ISTORAGE:
						// The byte array is wrapped read-only; IStorage_OpenExisting opens a
						// storage over those bytes.
						using (MemoryStream objBytes = new MemoryStream(ReadBytes(objReader), false))
						{
							IStorage objStorage = IStorage_OpenExisting(objBytes, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE);
							objOutStorageMedium.unionmember = Marshal.GetComInterfaceForObject(objStorage, typeof(IStorage));
							Marshal.ReleaseComObject(objStorage);
						}
						break;
					case TYMED.TYMED_FILE:
						objOutStorageMedium.unionmember = Marshal.StringToCoTaskMemUni(objReader.ReadString());
						break;
					case TYMED.TYMED_ENHMF:
						{
							byte[] arrData = ReadBytes(objReader);
							// SetEnhMetaFileBits returns zero on bad data, which the final check
							// turns into false.
							objOutStorageMedium.unionmember = SetEnhMetaFileBits(arrData.Length, arrData);
						}
						break;
					case TYMED.TYMED_MFPICT:
						{
							METAFILEPICT objMetafilePict = new METAFILEPICT
							{
								mm = (MM)objReader.ReadInt32(),
								xExt = objReader.ReadInt32(),
								yExt = objReader.ReadInt32()
							};
							byte[] arrData = ReadBytes(objReader);
							objMetafilePict.hMF = SetMetaFileBitsEx(arrData.Length, arrData);
							// A TYMED_MFPICT medium holds an HGLOBAL containing the METAFILEPICT,
							// not the metafile handle itself.
							objOutStorageMedium.unionmember = StructureToHGlobal(objMetafilePict);
						}
						break;
					default:
						return false;
				}
				// The type is set only once the payload exists. When the handle is zero the result
				// is false, but the type stays set.
				objOutStorageMedium.tymed = intType;
				return objOutStorageMedium.unionmember != IntPtr.Zero;
			}
		}

		[DllImport("gdi32.dll")]
		private static extern IntPtr SetEnhMetaFileBits(int cbBuffer, byte[] lpData);

		private static byte[] GetHGlobalBytes(IntPtr hGlobal)
		{
			IntPtr pData = GlobalLock(hGlobal);
			if (pData == IntPtr.Zero)
			{
				throw new System.ComponentModel.Win32Exception();
			}
			try
			{
				// GlobalSize can exceed the size that was requested, so the bytes returned may
				// include trailing slack from the block.
				byte[] arrData = new byte[GlobalSize(hGlobal)];
				Marshal.Copy(pData, arrData, 0, arrData.Length);
				return arrData;
			}
			finally
			{
				GlobalUnlock(hGlobal);
			}
		}

		private static void WriteBytes(BinaryWriter objWriter, byte[] arrData)
		{
			// Three bytes are written as a 4-byte length of 3 followed by the 3 bytes, 7 bytes in
			// all.
			objWriter.Write(arrData.Length);
			objWriter.Write(arrData);
		}

		private static byte[] ReadBytes(BinaryReader objReader)
		{
			// A negative length makes BinaryReader.ReadBytes throw, and a short read throws
			// EndOfStreamException, so a block is never returned partial.
			int intLength = objReader.ReadInt32();
			byte[] arrData = objReader.ReadBytes(intLength);
			if (arrData.Length != intLength)
			{
				throw new EndOfStreamException();
			}
			return arrData;
		}

		#endregion

		#region OLE paste special dialog

		/// <summary>PSF flags of OLEUIPASTESPECIAL.</summary>
		[Flags]
		public enum PSF : uint
		{
			SHOWHELP = 0x00000001,
			/// <summary>PSF_SELECTPASTELINK: the Paste Link button is checked.</summary>
			CHECKDISPLAYASLINK = 0x00000004,
			CHECKDISPLAYASICON = 0x00000008,
			DISABLEDISPLAYASICON = 0x00000010,
			STAYONCLIPBOARDCHANGE = 0x00000040,
			NOREFRESHDATAOBJECT = 0x00000080
		}

		/// <summary>OLEUIPASTEFLAG of an OLEUIPASTEENTRY.</summary>
		[Flags]
		public enum OLEUIPASTEFLAG : uint
		{
			OLEUIPASTE_PASTEONLY = 0,
		}

		/// <summary>Results of the OLE UI dialogs.</summary>
		public enum OLEUI : uint
		{
			FALSE = 0,
			OK = 1,
			CANCEL = 2
		}

		/// <summary>LPFNOLEUIHOOK, the hook procedure of the OLE UI dialogs.</summary>
		public delegate IntPtr LPFNOLEUIHOOK(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>OLEUIPASTEENTRYA, one format offered by the paste special dialog.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct OLEUIPASTEENTRYA
		{
			/// <summary>
			/// fmtetc names the format the dialog offers. The two strings are marshalled as ANSI
			/// pointers for the duration of the call.
			/// </summary>
			public FORMATETC fmtetc;
			[MarshalAs(UnmanagedType.LPStr)]
			public string lpstrFormatName;
			[MarshalAs(UnmanagedType.LPStr)]
			public string lpstrResultText;
			public OLEUIPASTEFLAG dwFlags;
			public uint dwScratchSpace;
		}

		/// <summary>OLEUIPASTESPECIALA, the in and out data of the paste special dialog.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct OLEUIPASTESPECIALA
		{
			/// <summary>
			/// cbStruct must hold the marshalled size of this structure before the dialog is
			/// called.
			/// </summary>
			public uint cbStruct;
			public PSF dwFlags;
			public IntPtr hWndOwner;
			[MarshalAs(UnmanagedType.LPStr)]
			public string lpszCaption;
			/// <summary>
			/// The delegate must stay referenced for as long as the dialog runs, because the
			/// marshalled function pointer does not keep it alive.
			/// </summary>
			public LPFNOLEUIHOOK lpfnHook;
			public IntPtr lCustData;
			public IntPtr hInstance;
			[MarshalAs(UnmanagedType.LPStr)]
			public string lpszTemplate;
			public IntPtr hResource;
			[MarshalAs(UnmanagedType.Interface)]
			public IComDataObject lpSrcDataObj;
			/// <summary>
			/// arrPasteEntries points to cPasteEntries OLEUIPASTEENTRYA laid out one after another
			/// in unmanaged memory; arrLinkTypes and lpClsidExclude pair with their counts in the
			/// same way.
			/// </summary>
			public IntPtr arrPasteEntries;
			public int cPasteEntries;
			public IntPtr arrLinkTypes;
			public int cLinkTypes;
			public uint cClsidExclude;
			public IntPtr lpClsidExclude;
			/// <summary>
			/// nSelectedIndex, fLink, hMetaPict and sizel are outputs that the dialog fills in when
			/// it returns.
			/// </summary>
			public int nSelectedIndex;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fLink;
			public IntPtr hMetaPict;
			public SIZE sizel;
		}

		#endregion
	}
}
