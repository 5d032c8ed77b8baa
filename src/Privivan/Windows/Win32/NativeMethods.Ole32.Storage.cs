/*
 * Declares structured-storage interop (IStream, IStorage, ILockBytes, their flags and the ole32
 * entry points) and helpers that move compound files between .NET streams and storages held in
 * memory. These interfaces are declared without PreserveSig, so a failing HRESULT surfaces as an
 * exception, COMException for most codes. IStorage_OpenExisting and IStorage_ToStream build
 * storages on ILockBytes backed by global memory. IStorage_OpenStream and IStorage_CreateStream
 * turn COM exceptions back into HRESULTs and wrap the stream they get in ComStream, which adapts
 * IStream to System.IO.Stream and commits and releases it on Dispose.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Structured storage

		/// <summary>STGM storage access modes.</summary>
		[Flags]
		public enum STGM : uint
		{
			/// <summary>
			/// STGM_READ is zero, so it cannot be tested as a bit: a mode with neither WRITE nor
			/// READWRITE is a read mode.
			/// </summary>
			STGM_READ = 0x00000000,
			STGM_WRITE = 0x00000001,
			STGM_READWRITE = 0x00000002,
			STGM_SHARE_EXCLUSIVE = 0x00000010,
			STGM_CREATE = 0x00001000,
		}

		/// <summary>STGC commit conditions.</summary>
		[Flags]
		public enum STGC : uint
		{
			DEFAULT = 0,
		}

		/// <summary>IStream, with failures raised as exceptions.</summary>
		[ComImport, Guid("0000000C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IStream
		{
			/// <summary>
			/// Without PreserveSig the last native out parameter becomes the return value: Read and
			/// Write return the bytes moved, Seek returns the new position and CopyTo returns the
			/// bytes written.
			/// </summary>
			int Read(IntPtr buf, int len);
			int Write(IntPtr buf, int len);
			[return: MarshalAs(UnmanagedType.I8)]
			long Seek([In, MarshalAs(UnmanagedType.I8)] long dlibMove, int dwOrigin);
			void SetSize([In, MarshalAs(UnmanagedType.I8)] long libNewSize);
			[return: MarshalAs(UnmanagedType.I8)]
			long CopyTo([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, [In, MarshalAs(UnmanagedType.I8)] long cb, [Out, MarshalAs(UnmanagedType.LPArray)] long[] pcbRead);
			void Commit(STGC grfCommitFlags);
			void Revert();
			void LockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);
			void UnlockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);
			void Stat(out STATSTG pStatstg, int grfStatFlag);
			[return: MarshalAs(UnmanagedType.Interface)]
			IStream Clone();
		}

		/// <summary>IStorage, with failures raised as exceptions.</summary>
		[ComImport, Guid("0000000B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IStorage
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			IStream CreateStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, int reserved1, int reserved2);
			[return: MarshalAs(UnmanagedType.Interface)]
			IStream OpenStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, STGM grfMode, int reserved2);
			[return: MarshalAs(UnmanagedType.Interface)]
			IStorage CreateStorage([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, int reserved1, int reserved2);
			[return: MarshalAs(UnmanagedType.Interface)]
			IStorage OpenStorage([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr pstgPriority, STGM grfMode, IntPtr snbExclude, int reserved);
			/// <summary>
			/// A count of 0 with a null exclusion list copies every element, which is how
			/// IStorage_ToStream calls it.
			/// </summary>
			void CopyTo(int ciidExclude, [In, MarshalAs(UnmanagedType.LPArray)] Guid[] pIIDExclude, IntPtr snbExclude, [In, MarshalAs(UnmanagedType.Interface)] IStorage stgDest);
			void MoveElementTo([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In, MarshalAs(UnmanagedType.Interface)] IStorage stgDest, [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName, int grfFlags);
			void Commit(STGC grfCommitFlags);
			void Revert();
			void EnumElements(int reserved1, IntPtr reserved2, int reserved3, [MarshalAs(UnmanagedType.Interface)] out object ppVal);
			void DestroyElement([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName);
			void RenameElement([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsOldName, [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName);
			void SetElementTimes([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr pctime, IntPtr patime, IntPtr pmtime);
			void SetClass([In] ref Guid clsid);
			void SetStateBits(int grfStateBits, int grfMask);
			void Stat(out STATSTG pStatStg, int grfStatFlag);
		}

		/// <summary>ILockBytes, the byte array under a compound file.</summary>
		[ComImport, Guid("0000000A-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ILockBytes
		{
			void ReadAt([In, MarshalAs(UnmanagedType.I8)] long ulOffset, IntPtr pv, int cb, out int pcbRead);
			void WriteAt([In, MarshalAs(UnmanagedType.I8)] long ulOffset, IntPtr pv, int cb, out int pcbWritten);
			void Flush();
			void SetSize([In, MarshalAs(UnmanagedType.I8)] long cb);
			void LockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);
			void UnlockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);
			void Stat(out STATSTG pstatstg, int grfStatFlag);
		}

		/// <summary>
		/// PreserveSig = false on these imports turns a failing HRESULT into an exception and the
		/// native out pointer into the return value.
		/// </summary>
		[DllImport("ole32.dll", PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public static extern IStream CreateStreamOnHGlobal(IntPtr hGlobal, [MarshalAs(UnmanagedType.Bool)] bool fDeleteOnRelease);

		[DllImport("ole32.dll", PreserveSig = false)]
		private static extern IntPtr GetHGlobalFromILockBytes([MarshalAs(UnmanagedType.Interface)] ILockBytes plkbyt);

		/// <summary>
		/// With fDeleteOnRelease true, the final release of the ILockBytes frees the global memory
		/// it sits on.
		/// </summary>
		[DllImport("ole32.dll", PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public static extern ILockBytes CreateILockBytesOnHGlobal(IntPtr hGlobal, [MarshalAs(UnmanagedType.Bool)] bool fDeleteOnRelease);

		[DllImport("ole32.dll", PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.Interface)]
		private static extern IStorage StgOpenStorageOnILockBytes([MarshalAs(UnmanagedType.Interface)] ILockBytes plkbyt, IntPtr pStgPriority, STGM grfMode, IntPtr snbExclude, int reserved);

		[DllImport("ole32.dll", PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public static extern IStorage StgCreateDocfileOnILockBytes([MarshalAs(UnmanagedType.Interface)] ILockBytes plkbyt, STGM grfMode, int reserved);

		/// <summary>Opens the compound file held in the stream's bytes (from its position to its end) as a storage in memory.</summary>
		public static IStorage IStorage_OpenExisting(Stream objStream, STGM intMode)
		{
			// Until CreateILockBytesOnHGlobal succeeds, this method owns hGlobal and frees it on
			// failure; after that the ILockBytes owns it, because fDeleteOnRelease is true.
			IntPtr hGlobal = GlobalAlloc(GMEM.DEFAULT, objStream);
			ILockBytes objLockBytes;
			try
			{
				objLockBytes = CreateILockBytesOnHGlobal(hGlobal, true);
			}
			catch
			{
				GlobalFree(hGlobal);
				throw;
			}
			try
			{
				// If the bytes don't open as a storage, the exception propagates, and the release
				// in finally then frees the ILockBytes and its memory.
				return StgOpenStorageOnILockBytes(objLockBytes, IntPtr.Zero, intMode, IntPtr.Zero, 0);
			}
			finally
			{
				// The storage holds its own reference on the bytes.
				Marshal.ReleaseComObject(objLockBytes);
			}
		}

		/// <summary>Copies the storage into a new compound file in memory and returns that file's bytes as a stream.</summary>
		public static Stream IStorage_ToStream(IStorage objStorage)
		{
			// IntPtr.Zero lets the ILockBytes allocate and grow its own memory as the copy is
			// written.
			ILockBytes objLockBytes = CreateILockBytesOnHGlobal(IntPtr.Zero, true);
			try
			{
				// STGM_CREATE starts a new, empty compound file over the fresh bytes.
				IStorage objCopy = StgCreateDocfileOnILockBytes(objLockBytes, STGM.STGM_CREATE | STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE, 0);
				try
				{
					// The copy is committed and released before the bytes are read, so the read
					// sees the complete file.
					objStorage.CopyTo(0, null, IntPtr.Zero, objCopy);
					objCopy.Commit(STGC.DEFAULT);
				}
				finally
				{
					Marshal.ReleaseComObject(objCopy);
				}
				// cbSize, not the size of the global block, sets how many bytes are copied.
				objLockBytes.Stat(out STATSTG objStat, 1 /* STATFLAG_NONAME */);
				IntPtr hGlobal = GetHGlobalFromILockBytes(objLockBytes);
				IntPtr pData = GlobalLock(hGlobal);
				try
				{
					byte[] arrData = new byte[objStat.cbSize];
					Marshal.Copy(pData, arrData, 0, arrData.Length);
					// The bytes are copied into a managed array, so the returned stream stays
					// valid after the ILockBytes and its memory are released; it is not writable.
					return new MemoryStream(arrData, false);
				}
				finally
				{
					GlobalUnlock(hGlobal);
				}
			}
			finally
			{
				Marshal.ReleaseComObject(objLockBytes);
			}
		}

		/// <summary>Opens the stream of the storage; the returned stream releases the COM stream when disposed.</summary>
		public static int IStorage_OpenStream(IStorage objStorage, string strName, STGM intMode, out Stream objOutStream)
		{
			// A COM failure comes back as its HRESULT with a null stream rather than as an
			// exception; any other exception still propagates.
			try
			{
				objOutStream = new ComStream(objStorage.OpenStream(strName, IntPtr.Zero, intMode, 0));
				return S_OK;
			}
			catch (COMException objException)
			{
				objOutStream = null;
				return objException.ErrorCode;
			}
		}

		/// <summary>Creates the stream in the storage; the returned stream commits and releases the COM stream when disposed.</summary>
		public static int IStorage_CreateStream(IStorage objStorage, string strName, STGM intMode, out Stream objOutStream)
		{
			// Same error handling as IStorage_OpenStream.
			try
			{
				objOutStream = new ComStream(objStorage.CreateStream(strName, intMode, 0, 0));
				return S_OK;
			}
			catch (COMException objException)
			{
				objOutStream = null;
				return objException.ErrorCode;
			}
		}

		/// <summary>A System.IO.Stream over an IStream, as the storage helpers hand it out.</summary>
		private sealed class ComStream : Stream
		{
			/// <summary>
			/// Null once disposed; from then on CanRead, CanSeek and CanWrite report false and
			/// Native throws ObjectDisposedException.
			/// </summary>
			private IStream m_objStream;

			public ComStream(IStream objStream)
			{
				m_objStream = objStream ?? throw new ArgumentNullException(nameof(objStream));
			}

			private IStream Native => m_objStream ?? throw new ObjectDisposedException(nameof(ComStream));

			public override bool CanRead => m_objStream != null;
			public override bool CanSeek => m_objStream != null;
			public override bool CanWrite => m_objStream != null;

			public override long Length
			{
				get
				{
					Native.Stat(out STATSTG objStat, 1 /* STATFLAG_NONAME */);
					return objStat.cbSize;
				}
			}

			public override long Position
			{
				// Seeking 0 from the current position moves nothing and returns where the stream
				// is.
				get => Native.Seek(0, (int)SeekOrigin.Current);
				set => Native.Seek(value, (int)SeekOrigin.Begin);
			}

			/// <summary>
			/// SeekOrigin's Begin, Current and End are 0, 1 and 2, the same numbering the IStream
			/// seek origins use, so the cast maps them directly.
			/// </summary>
			public override long Seek(long lngOffset, SeekOrigin intOrigin) => Native.Seek(lngOffset, (int)intOrigin);

			public override void SetLength(long lngValue) => Native.SetSize(lngValue);

			public override int Read(byte[] arrBuffer, int intOffset, int intCount)
			{
				// The buffer is pinned so the native call gets a fixed address; adding intOffset
				// means a read of 4 bytes at offset 10 fills arrBuffer[10] to arrBuffer[13]. The
				// result is the number of bytes read, which can be fewer than intCount.
				GCHandle hPinned = GCHandle.Alloc(arrBuffer, GCHandleType.Pinned);
				try
				{
					return Native.Read(IntPtr.Add(hPinned.AddrOfPinnedObject(), intOffset), intCount);
				}
				finally
				{
					hPinned.Free();
				}
			}

			public override void Write(byte[] arrBuffer, int intOffset, int intCount)
			{
				GCHandle hPinned = GCHandle.Alloc(arrBuffer, GCHandleType.Pinned);
				try
				{
					int intWritten = Native.Write(IntPtr.Add(hPinned.AddrOfPinnedObject(), intOffset), intCount);
					// Stream.Write must write the whole count, so a short write becomes an
					// IOException.
					if (intWritten != intCount)
					{
						throw new IOException("The stream took " + intWritten + " of " + intCount + " bytes.");
					}
				}
				finally
				{
					hPinned.Free();
				}
			}

			/// <summary>
			/// Flushing commits the IStream.
			/// </summary>
			public override void Flush() => Native.Commit(STGC.DEFAULT);

			protected override void Dispose(bool bDisposing)
			{
				if (m_objStream != null)
				{
					try
					{
						// Commit runs before the release so written data reaches the storage; the
						// finally still releases and clears the reference if Commit throws, so a
						// second Dispose skips this block.
						m_objStream.Commit(STGC.DEFAULT);
					}
					finally
					{
						Marshal.ReleaseComObject(m_objStream);
						m_objStream = null;
					}
				}
				base.Dispose(bDisposing);
			}
		}

		#endregion
	}
}
