using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Device independent bitmaps

		/// <summary>BITMAPINFOHEADER.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFOHEADER
		{
			public int biSize;
			public int biWidth;
			public int biHeight;
			public short biPlanes;
			public short biBitCount;
			public int biCompression;
			public int biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public int biClrUsed;
			public int biClrImportant;
		}

		/// <summary>BITMAPINFO with room for a full 256 entry color table.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFO
		{
			public BITMAPINFOHEADER bmiHeader;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public uint[] bmiColors;
		}

		/// <summary>CreateDIBitmap initialization flag.</summary>
		public enum CBM : uint
		{
			CBM_INIT = 0x04
		}

		/// <summary>The meaning of the color table of a DIB.</summary>
		public enum DIB_COLORS : uint
		{
			DIB_RGB_COLORS = 0,
		}

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateDIBitmap(IntPtr hdc, ref BITMAPINFOHEADER lpbmih, CBM fdwInit, IntPtr lpbInit, ref BITMAPINFO lpbmi, DIB_COLORS fuUsage);

		private const int BI_BITFIELDS = 3;
		private const int SIZEOF_BITMAPFILEHEADER = 14;

		/// <summary>The offset of the pixel bits in a packed DIB: header, bit masks and color table.</summary>
		private static int GetPackedDibBitsOffset(in BITMAPINFOHEADER objHeader)
		{
			int intOffset = objHeader.biSize;
			if (objHeader.biSize == Marshal.SizeOf<BITMAPINFOHEADER>() && objHeader.biCompression == BI_BITFIELDS)
			{
				intOffset += 3 * sizeof(uint);
			}
			int intColors = objHeader.biClrUsed;
			if (intColors == 0 && objHeader.biBitCount > 0 && objHeader.biBitCount <= 8)
			{
				intColors = 1 << objHeader.biBitCount;
			}
			return intOffset + intColors * sizeof(uint);
		}

		/// <summary>
		/// Creates the bitmap from the bytes of a packed DIB (CF_DIB: BITMAPINFO followed by the
		/// bits). The bitmap holds its own copy of the pixels.
		/// </summary>
		public static Bitmap CreateBitmapFromDib(byte[] arrPackedDib)
		{
			if (arrPackedDib == null) throw new ArgumentNullException(nameof(arrPackedDib));
			if (arrPackedDib.Length < Marshal.SizeOf<BITMAPINFOHEADER>()) throw new ArgumentException("The data is too short for a device independent bitmap.", nameof(arrPackedDib));

			BITMAPINFOHEADER objHeader;
			GCHandle hPinned = GCHandle.Alloc(arrPackedDib, GCHandleType.Pinned);
			try
			{
				objHeader = Marshal.PtrToStructure<BITMAPINFOHEADER>(hPinned.AddrOfPinnedObject());
			}
			finally
			{
				hPinned.Free();
			}

			// A BITMAPFILEHEADER is put in front so the GDI+ bitmap decoder reads the DIB as a
			// .bmp file.
			int intFileSize = SIZEOF_BITMAPFILEHEADER + arrPackedDib.Length;
			byte[] arrFile = new byte[intFileSize];
			arrFile[0] = (byte)'B';
			arrFile[1] = (byte)'M';
			BitConverter.GetBytes(intFileSize).CopyTo(arrFile, 2);
			BitConverter.GetBytes(SIZEOF_BITMAPFILEHEADER + GetPackedDibBitsOffset(objHeader)).CopyTo(arrFile, 10);
			Buffer.BlockCopy(arrPackedDib, 0, arrFile, SIZEOF_BITMAPFILEHEADER, arrPackedDib.Length);

			using (MemoryStream objStream = new MemoryStream(arrFile, false))
			{
				using (Bitmap objBitmap = new Bitmap(objStream))
				{
					// The copy detaches the bitmap from the stream, which is closed here.
					return new Bitmap(objBitmap);
				}
			}
		}

		/// <summary>Creates the bitmap from the packed DIB read from the stream's position to its end.</summary>
		public static Bitmap CreateBitmapFromDibStream(Stream objStream)
		{
			using (MemoryStream objMemoryStream = new MemoryStream())
			{
				objStream.CopyTo(objMemoryStream);
				return CreateBitmapFromDib(objMemoryStream.ToArray());
			}
		}

		/// <summary>Creates the bitmap from the packed DIB that the global memory handle holds; the handle stays owned by the caller.</summary>
		public static Bitmap CreateBitmapFromDib(IntPtr hDib)
		{
			IntPtr pData = GlobalLock(hDib);
			if (pData == IntPtr.Zero)
			{
				throw new System.ComponentModel.Win32Exception();
			}
			try
			{
				byte[] arrData = new byte[GlobalSize(hDib)];
				Marshal.Copy(pData, arrData, 0, arrData.Length);
				return CreateBitmapFromDib(arrData);
			}
			finally
			{
				GlobalUnlock(hDib);
			}
		}

		/// <summary>Writes the bitmap to the stream as a packed DIB (CF_DIB): a .bmp file without its BITMAPFILEHEADER.</summary>
		public static void SaveDib(Bitmap objBitmap, Stream objStream)
		{
			using (MemoryStream objMemoryStream = new MemoryStream())
			{
				objBitmap.Save(objMemoryStream, ImageFormat.Bmp);
				byte[] arrFile = objMemoryStream.GetBuffer();
				objStream.Write(arrFile, SIZEOF_BITMAPFILEHEADER, (int)objMemoryStream.Length - SIZEOF_BITMAPFILEHEADER);
			}
		}

		/// <summary>Creates a GDI bitmap (HBITMAP, CF_BITMAP) of the bitmap on the background color; the receiver deletes it with DeleteObject.</summary>
		public static IntPtr CreateCompatibleBitmap(Bitmap objBitmap, Color intBackColor)
		{
			return objBitmap.GetHbitmap(intBackColor);
		}

		#endregion

		#region Metafiles

		/// <summary>METAFILEPICT, the CF_METAFILEPICT clipboard format.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct METAFILEPICT
		{
			public MM mm;
			public int xExt;
			public int yExt;
			public IntPtr hMF;
		}

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeleteEnhMetaFile(IntPtr hemf);

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeleteMetaFile(IntPtr hmf);

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool PlayEnhMetaFile(IntPtr hdc, IntPtr hemf, in RECT lpRect);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SetWinMetaFileBits(int nSize, byte[] lpbBuffer, IntPtr hdcRef, in METAFILEPICT lpmfp);

		[DllImport("gdi32.dll")]
		private static extern int GetEnhMetaFileBits(IntPtr hemf, int cbBuffer, byte[] lpbBuffer);

		[DllImport("gdi32.dll")]
		private static extern int GetMetaFileBitsEx(IntPtr hmf, int nSize, byte[] lpvData);

		[DllImport("gdi32.dll")]
		private static extern IntPtr SetMetaFileBitsEx(int nSize, byte[] lpData);

		[DllImport("gdi32.dll")]
		private static extern int GetWinMetaFileBits(IntPtr hemf, int cbBuffer, byte[] lpbBuffer, MM fnMapMode, IntPtr hdcRef);

		/// <summary>The bytes of the enhanced metafile.</summary>
		public static bool TryGetEnhMetafileBytes(IntPtr hEnhMetafile, out byte[] arrOutData)
		{
			int intSize = hEnhMetafile != IntPtr.Zero ? GetEnhMetaFileBits(hEnhMetafile, 0, null) : 0;
			if (intSize > 0)
			{
				arrOutData = new byte[intSize];
				if (GetEnhMetaFileBits(hEnhMetafile, intSize, arrOutData) == intSize)
				{
					return true;
				}
			}
			arrOutData = null;
			return false;
		}

		/// <summary>The bytes of the Windows metafile (the hMF of a METAFILEPICT).</summary>
		public static bool TryGetMetafilePictBytes(IntPtr hMetafile, out byte[] arrOutData)
		{
			int intSize = hMetafile != IntPtr.Zero ? GetMetaFileBitsEx(hMetafile, 0, null) : 0;
			if (intSize > 0)
			{
				arrOutData = new byte[intSize];
				if (GetMetaFileBitsEx(hMetafile, intSize, arrOutData) == intSize)
				{
					return true;
				}
			}
			arrOutData = null;
			return false;
		}

		/// <summary>The enhanced metafile converted to the bytes of a Windows metafile, in the anisotropic mapping mode of METAFILEPICT.</summary>
		public static bool TryGetMetafilePictBytesFromEnhMetafile(IntPtr hEnhMetafile, out byte[] arrOutData)
		{
			arrOutData = null;
			if (hEnhMetafile == IntPtr.Zero)
			{
				return false;
			}
			IntPtr hdc = GetDC(IntPtr.Zero);
			try
			{
				int intSize = GetWinMetaFileBits(hEnhMetafile, 0, null, MM.ANISOTROPIC, hdc);
				if (intSize > 0)
				{
					byte[] arrData = new byte[intSize];
					if (GetWinMetaFileBits(hEnhMetafile, intSize, arrData, MM.ANISOTROPIC, hdc) == intSize)
					{
						arrOutData = arrData;
						return true;
					}
				}
				return false;
			}
			finally
			{
				ReleaseDC(IntPtr.Zero, hdc);
			}
		}

		/// <summary>Converts the enhanced metafile to a new Windows metafile handle (IntPtr.Zero on failure); the caller deletes it with DeleteMetaFile.</summary>
		public static IntPtr ConvertEnhMetafileToMetafile(IntPtr hEnhMetafile)
		{
			if (TryGetMetafilePictBytesFromEnhMetafile(hEnhMetafile, out byte[] arrData))
			{
				return SetMetaFileBitsEx(arrData.Length, arrData);
			}
			return IntPtr.Zero;
		}

		/// <summary>Deletes the Windows metafile of the METAFILEPICT and clears the handle.</summary>
		public static void FreeMETAFILEPICT(ref METAFILEPICT objMetafilePict)
		{
			if (objMetafilePict.hMF != IntPtr.Zero)
			{
				DeleteMetaFile(objMetafilePict.hMF);
				objMetafilePict.hMF = IntPtr.Zero;
			}
		}

		#endregion

		#region GDI+ flat API

		[DllImport("gdiplus.dll", EntryPoint = "GdipWindingModeOutline", CharSet = CharSet.Unicode, ExactSpelling = true)]
		private static extern int GdipWindingModeOutlineNative(HandleRef path, IntPtr matrix, float flatness);

		/// <summary>Replaces the path by its outline in winding mode, flattened with the flatness, after the optional transform.</summary>
		public static void GdipWindingModeOutline(HandleRef hndPath, IntPtr pMatrix, float fltFlatness)
		{
			int intStatus = GdipWindingModeOutlineNative(hndPath, pMatrix, fltFlatness);
			if (intStatus != 0)
			{
				throw new ExternalException("GdipWindingModeOutline failed with GDI+ status " + intStatus + ".", E_FAIL);
			}
		}

		#endregion
	}
}
