// Stand-in for the kernel32 global memory functions that printing reaches (GlobalAlloc,
// GlobalLock, GlobalUnlock, GlobalFree: the printer's DEVMODE is handed round in such a block).
// Mono's kernel32 has none of them, so these members of the project's Win32 class are written
// here in managed code on Marshal.AllocHGlobal: a block's handle is its address, as for fixed
// memory (GMEM_FIXED), whatever flags it is asked for with; GMEM_ZEROINIT clears it, and the lock
// count is kept as Windows keeps it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		private static readonly Dictionary<IntPtr, int> s_objGlobalLocks = new Dictionary<IntPtr, int>();

		public static IntPtr GlobalAlloc(GMEM uFlags, UIntPtr dwBytes)
		{
			int intSize = (int)Math.Max(1, dwBytes.ToUInt64());
			IntPtr hMem = Marshal.AllocHGlobal(intSize);
			if ((uFlags & GMEM.ZEROINIT) == GMEM.ZEROINIT)
			{
				Marshal.Copy(new byte[intSize], 0, hMem, intSize);
			}
			lock (s_objGlobalLocks)
			{
				s_objGlobalLocks.Add(hMem, 0);
			}
			return hMem;
		}

		public static IntPtr GlobalLock(IntPtr hMem)
		{
			lock (s_objGlobalLocks)
			{
				if (s_objGlobalLocks.TryGetValue(hMem, out int intLocks) == false)
				{
					return IntPtr.Zero;
				}
				s_objGlobalLocks[hMem] = intLocks + 1;
				return hMem;
			}
		}

		/// <summary>True while the block is still locked after this call, as Windows answers.</summary>
		public static bool GlobalUnlock(IntPtr hMem)
		{
			lock (s_objGlobalLocks)
			{
				if (s_objGlobalLocks.TryGetValue(hMem, out int intLocks) == false || intLocks == 0)
				{
					return false;
				}
				s_objGlobalLocks[hMem] = intLocks - 1;
				return intLocks > 1;
			}
		}

		/// <summary>Zero when the block was freed, else the handle.</summary>
		public static IntPtr GlobalFree(IntPtr hMem)
		{
			lock (s_objGlobalLocks)
			{
				if (s_objGlobalLocks.Remove(hMem) == false)
				{
					return hMem;
				}
			}
			Marshal.FreeHGlobal(hMem);
			return IntPtr.Zero;
		}
	}
}
