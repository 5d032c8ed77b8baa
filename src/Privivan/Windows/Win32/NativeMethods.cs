using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using System.Text;

namespace Privivan.Windows.Win32
{
	/// <summary>
	/// The Win32 declarations of the framework: structures, constants, enumerations, COM interfaces and
	/// platform calls as Windows declares them, together with the small helpers that wrap them. The
	/// class is split by the Windows module the declarations come from (NativeMethods.*.cs).
	/// </summary>
	public static partial class NativeMethods
	{
		#region HRESULT and error codes

		/// <summary>S_OK: the operation succeeded.</summary>
		public const int S_OK = 0;
		/// <summary>S_FALSE: the operation succeeded with a false result.</summary>
		public const int S_FALSE = 1;
		/// <summary>E_NOTIMPL: the method is not implemented.</summary>
		public const int E_NOTIMPL = unchecked((int)0x80004001);
		/// <summary>E_FAIL: unspecified failure.</summary>
		public const int E_FAIL = unchecked((int)0x80004005);
		/// <summary>DATA_S_SAMEFORMATETC: the FORMATETC structure is the same as the one given.</summary>
		public const int DATA_S_SAMEFORMATETC = 0x00040130;
		/// <summary>OLE_E_ADVISENOTSUPPORTED: the object does not support advise connections.</summary>
		public const int OLE_E_ADVISENOTSUPPORTED = unchecked((int)0x80040003);
		/// <summary>DV_E_LINDEX: invalid value for lindex.</summary>
		public const int DV_E_LINDEX = unchecked((int)0x80040068);
		/// <summary>DV_E_TYMED: invalid tymed (storage medium type).</summary>
		public const int DV_E_TYMED = unchecked((int)0x80040069);
		/// <summary>DRAGDROP_E_INVALIDHWND: invalid window handle (the window is not registered as a drop target).</summary>
		public const int DRAGDROP_E_INVALIDHWND = unchecked((int)0x80040102);
		/// <summary>ERROR_SUCCESS: the Win32 operation succeeded.</summary>
		public const int ERROR_SUCCESS = 0;
		/// <summary>ERROR_INSUFFICIENT_BUFFER: the data area passed to a system call is too small.</summary>
		public const int ERROR_INSUFFICIENT_BUFFER = 122;
		/// <summary>INVALID_HANDLE_VALUE as returned by the handle creating functions.</summary>
		public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		/// <summary>
		/// Throws the exception that belongs to a failed HRESULT; a success code (S_OK, S_FALSE,
		/// any code with the severity bit clear) is returned unchanged.
		/// </summary>
		public static int ProcessHR(int hr)
		{
			if (hr < 0)
			{
				Marshal.ThrowExceptionForHR(hr);
			}
			return hr;
		}

		#endregion

		#region Character sets

		/// <summary>The ANSI code page of the system (CP_ACP).</summary>
		public static readonly Encoding ANSI = Encoding.Default;
		/// <summary>UTF-16 little endian, the wide character set of Windows.</summary>
		public static readonly Encoding UNICODE = new UnicodeEncoding(false, false);
		/// <summary>UTF-8 without byte order mark.</summary>
		public static readonly Encoding UTF8 = new UTF8Encoding(false);
		/// <summary>OLECHAR strings are wide (UTF-16) strings.</summary>
		public static readonly Encoding OLECHAR = UNICODE;

		#endregion

		#region Word and double word macros

		/// <summary>LOWORD: the low-order 16 bits of the value, sign-extended as the short it is.</summary>
		public static int LOWORD(int intValue)
		{
			return (short)(intValue & 0xFFFF);
		}

		/// <summary>LOWORD of a pointer-sized value (WPARAM, LPARAM).</summary>
		public static int LOWORD(IntPtr intValue)
		{
			return LOWORD(unchecked((int)intValue.ToInt64()));
		}

		/// <summary>HIWORD: the high-order 16 bits of the value, sign-extended as the short it is.</summary>
		public static int HIWORD(int intValue)
		{
			return (short)((intValue >> 16) & 0xFFFF);
		}

		/// <summary>HIWORD of a pointer-sized value (WPARAM, LPARAM).</summary>
		public static int HIWORD(IntPtr intValue)
		{
			return HIWORD(unchecked((int)intValue.ToInt64()));
		}

		/// <summary>MAKELPARAM: packs two 16 bit values, the low word first.</summary>
		public static IntPtr MAKELPARAM(int intLow, int intHigh)
		{
			return new IntPtr((intHigh << 16) | (intLow & 0xFFFF));
		}

		/// <summary>Combines the low and high 32 bits into the 64 bit value (as nFileSizeLow/nFileSizeHigh).</summary>
		public static long MAKEDWORD(int intLow, int intHigh)
		{
			return ((long)intHigh << 32) | (uint)intLow;
		}

		/// <summary>The low 32 bits of the 64 bit value.</summary>
		public static int LODWORD(long lngValue)
		{
			return unchecked((int)(lngValue & 0xFFFFFFFFL));
		}

		/// <summary>The high 32 bits of the 64 bit value.</summary>
		public static int HIDWORD(long lngValue)
		{
			return unchecked((int)(lngValue >> 32));
		}

		#endregion

		#region FILETIME

		/// <summary>Converts the local time to the UTC FILETIME the shell and OLE store.</summary>
		public static FILETIME ConvertDateTimeToFileTime(DateTime objDateTime)
		{
			long lngFileTime = objDateTime.ToFileTime();
			return new FILETIME
			{
				dwLowDateTime = LODWORD(lngFileTime),
				dwHighDateTime = HIDWORD(lngFileTime)
			};
		}

		/// <summary>Converts the UTC FILETIME to local time.</summary>
		public static DateTime ConvertFileTimeToDateTime(FILETIME objFileTime)
		{
			return DateTime.FromFileTime(MAKEDWORD(objFileTime.dwLowDateTime, objFileTime.dwHighDateTime));
		}

		#endregion

		#region POINT, SIZE, RECT

		/// <summary>POINT (and POINTL): a point in 32 bit coordinates.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;

			public static readonly POINT Empty = new POINT();

			public POINT(int x, int y)
			{
				this.x = x;
				this.y = y;
			}

			public POINT(Point pnt) : this(pnt.X, pnt.Y) { }

			public POINT(ref Point pnt) : this(pnt.X, pnt.Y) { }

			public Point ToPoint()
			{
				return new Point(x, y);
			}

			public PointF ToPointF()
			{
				return new PointF(x, y);
			}

			public override string ToString()
			{
				return "{x=" + x + ",y=" + y + "}";
			}
		}

		/// <summary>SIZE (and SIZEL): an extent in 32 bit units.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SIZE
		{
			public int Width;
			public int Height;

			public static readonly SIZE Empty = new SIZE();

			public SIZE(int intWidth, int intHeight)
			{
				Width = intWidth;
				Height = intHeight;
			}

			public SIZE(Size sz) : this(sz.Width, sz.Height) { }

			public Size ToSize()
			{
				return new Size(Width, Height);
			}

			public SizeF ToSizeF()
			{
				return new SizeF(Width, Height);
			}

			public override string ToString()
			{
				return "{Width=" + Width + ",Height=" + Height + "}";
			}
		}

		/// <summary>RECT (and RECTL): a rectangle given by its left, top, right and bottom edges.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public RECT(int intLeft, int intTop, int intRight, int intBottom)
			{
				Left = intLeft;
				Top = intTop;
				Right = intRight;
				Bottom = intBottom;
			}

			public RECT(Rectangle rc) : this(rc.Left, rc.Top, rc.Right, rc.Bottom) { }

			public RECT(ref Rectangle rc) : this(rc.Left, rc.Top, rc.Right, rc.Bottom) { }

			public static RECT FromXYWH(int x, int y, int intWidth, int intHeight)
			{
				return new RECT(x, y, x + intWidth, y + intHeight);
			}

			public int Width => Right - Left;

			public int Height => Bottom - Top;

			public Size Size => new Size(Width, Height);

			public Rectangle ToRectangle()
			{
				return Rectangle.FromLTRB(Left, Top, Right, Bottom);
			}

			public RectangleF ToRectangleF()
			{
				return RectangleF.FromLTRB(Left, Top, Right, Bottom);
			}

			public override string ToString()
			{
				return "{Left=" + Left + ",Top=" + Top + ",Right=" + Right + ",Bottom=" + Bottom + "}";
			}
		}

		#endregion

		#region Marshalling helpers

		/// <summary>
		/// Copies the structure into a new block of the process heap (Marshal.AllocHGlobal); the
		/// caller frees it with Marshal.FreeHGlobal. With bDeleteOld the block is treated as holding
		/// an old copy whose references are released first; a new block never does.
		/// </summary>
		public static IntPtr Marshal_AllocHGlobal<T>(ref T objStructure, bool bDeleteOld = false) where T : struct
		{
			IntPtr pData = Marshal.AllocHGlobal(Marshal.SizeOf<T>());
			try
			{
				Marshal.StructureToPtr(objStructure, pData, bDeleteOld);
				return pData;
			}
			catch
			{
				Marshal.FreeHGlobal(pData);
				throw;
			}
		}

		/// <summary>Reads the structure that the global memory handle holds.</summary>
		public static T HGLOBALToStructure<T>(IntPtr hGlobal) where T : struct
		{
			IntPtr pData = GlobalLock(hGlobal);
			if (pData == IntPtr.Zero)
			{
				throw new System.ComponentModel.Win32Exception();
			}
			try
			{
				return Marshal.PtrToStructure<T>(pData);
			}
			finally
			{
				GlobalUnlock(hGlobal);
			}
		}

		/// <summary>Copies the structure into new movable global memory (GMEM_MOVEABLE); the receiver frees it with GlobalFree.</summary>
		public static IntPtr StructureToHGlobal<T>(T objStructure) where T : struct
		{
			return StructureToHGlobal(objStructure, false, GMEM.DEFAULT);
		}

		/// <summary>
		/// Copies the structure into new global memory allocated with the flags (0 is GMEM_FIXED);
		/// bDeleteOld is passed to Marshal.StructureToPtr. The receiver frees it with GlobalFree.
		/// </summary>
		public static IntPtr StructureToHGlobal<T>(T objStructure, bool bDeleteOld, GMEM intFlags) where T : struct
		{
			IntPtr hGlobal = GlobalAlloc(intFlags, new UIntPtr((uint)Marshal.SizeOf<T>()));
			if (hGlobal == IntPtr.Zero)
			{
				throw new OutOfMemoryException();
			}
			IntPtr pData = GlobalLock(hGlobal);
			try
			{
				Marshal.StructureToPtr(objStructure, pData, bDeleteOld);
			}
			finally
			{
				GlobalUnlock(hGlobal);
			}
			return hGlobal;
		}

		#endregion
	}
}
