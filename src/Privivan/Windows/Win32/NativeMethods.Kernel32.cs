using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Global memory

		/// <summary>GlobalAlloc flags.</summary>
		[Flags]
		public enum GMEM : uint
		{
			FIXED = 0x0000,
			MOVEABLE = 0x0002,
			ZEROINIT = 0x0040,
			/// <summary>GHND: movable and zero-initialized, the memory OLE data transfer expects.</summary>
			DEFAULT = MOVEABLE | ZEROINIT
		}

		[DllImport("kernel32.dll", EntryPoint = "GlobalSize", SetLastError = true)]
		private static extern UIntPtr GlobalSizeNative(IntPtr hMem);

		/// <summary>The size in bytes of the global memory block.</summary>
		public static long GlobalSize(IntPtr hMem)
		{
			return (long)GlobalSizeNative(hMem).ToUInt64();
		}

		/// <summary>
		/// Allocates global memory holding the bytes from the stream's position to its end; the
		/// receiver owns the block and frees it with GlobalFree.
		/// </summary>
		public static IntPtr GlobalAlloc(GMEM uFlags, Stream objStream)
		{
			long lngLength = objStream.Length - objStream.Position;
			byte[] arrData = new byte[lngLength];
			int intOffset = 0;
			while (intOffset < arrData.Length)
			{
				int intRead = objStream.Read(arrData, intOffset, arrData.Length - intOffset);
				if (intRead <= 0)
				{
					throw new EndOfStreamException();
				}
				intOffset += intRead;
			}
			return GlobalAlloc(uFlags, arrData);
		}

		/// <summary>Allocates global memory holding the bytes; the receiver frees it with GlobalFree.</summary>
		public static IntPtr GlobalAlloc(GMEM uFlags, byte[] arrData)
		{
			IntPtr hGlobal = GlobalAlloc(uFlags, new UIntPtr((uint)Math.Max(1, arrData.Length)));
			if (hGlobal == IntPtr.Zero)
			{
				throw new OutOfMemoryException();
			}
			IntPtr pData = GlobalLock(hGlobal);
			try
			{
				Marshal.Copy(arrData, 0, pData, arrData.Length);
			}
			finally
			{
				GlobalUnlock(hGlobal);
			}
			return hGlobal;
		}

		/// <summary>Allocates global memory holding the structures one after another; the receiver frees it with GlobalFree.</summary>
		public static IntPtr GlobalAlloc<T>(GMEM uFlags, T[] arrItems) where T : struct
		{
			int intItemSize = Marshal.SizeOf<T>();
			IntPtr hGlobal = GlobalAlloc(uFlags, new UIntPtr((uint)Math.Max(1, intItemSize * arrItems.Length)));
			if (hGlobal == IntPtr.Zero)
			{
				throw new OutOfMemoryException();
			}
			IntPtr pData = GlobalLock(hGlobal);
			try
			{
				for (int i = 0; i < arrItems.Length; i++)
				{
					Marshal.StructureToPtr(arrItems[i], IntPtr.Add(pData, i * intItemSize), false);
				}
			}
			finally
			{
				GlobalUnlock(hGlobal);
			}
			return hGlobal;
		}

		#endregion

		#region Threads

		[DllImport("kernel32.dll")]
		public static extern int GetCurrentThreadId();

		#endregion
	}
}
