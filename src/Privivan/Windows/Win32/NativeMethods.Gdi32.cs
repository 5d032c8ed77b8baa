using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		#region Device capabilities

		/// <summary>GetDeviceCaps indexes.</summary>
		public enum DeviceCap
		{
			/// <summary>HORZRES: width of the printable area in pixels.</summary>
			HorizontalResolution = 8,
			/// <summary>VERTRES: height of the printable area in pixels.</summary>
			VerticalResolution = 10,
			LOGPIXELSX = 88,
			LOGPIXELSY = 90,
			/// <summary>PHYSICALWIDTH: width of the physical page in device units.</summary>
			PhysicalWidth = 110,
			/// <summary>PHYSICALHEIGHT: height of the physical page in device units.</summary>
			PhysicalHeight = 111,
			/// <summary>PHYSICALOFFSETX: distance from the left edge of the page to the printable area.</summary>
			PhysicalOffsetX = 112,
			/// <summary>PHYSICALOFFSETY: distance from the top edge of the page to the printable area.</summary>
			PhysicalOffsetY = 113,
			/// <summary>SCALINGFACTORX: scaling factor for the x-axis of the printer.</summary>
			SCALINGFACTORX = 114
		}

		/// <summary>The horizontal resolution of the device context in dots per inch.</summary>
		public static int GetDpiX(IntPtr hdc)
		{
			return GetDeviceCaps(hdc, DeviceCap.LOGPIXELSX);
		}

		/// <summary>The vertical resolution of the device context in dots per inch.</summary>
		public static int GetDpiY(IntPtr hdc)
		{
			return GetDeviceCaps(hdc, DeviceCap.LOGPIXELSY);
		}

		/// <summary>The resolution of the device context in dots per inch.</summary>
		public static Size GetDpi(IntPtr hdc)
		{
			return new Size(GetDpiX(hdc), GetDpiY(hdc));
		}

		#endregion

		#region Device contexts

		/// <summary>The DCX_* options of GetDCEx, as GetHdcEx takes them for a Graphics.</summary>
		[Flags]
		public enum EHdcExOptions : uint
		{
			DCX_WINDOW = 0x00000001,
			DCX_CACHE = 0x00000002,
			DCX_CLIPCHILDREN = 0x00000008,
			DCX_CLIPSIBLINGS = 0x00000010
		}

		/// <summary>
		/// Takes the device context of the Graphics (Graphics.GetHdc) with its state saved. Without
		/// DCX_WINDOW the Graphics clip is selected into the context, so GDI draws only where the
		/// Graphics draws; with DCX_WINDOW the context stays unclipped. The caller restores the
		/// saved state and releases the context with Graphics.ReleaseHdc.
		/// </summary>
		public static IntPtr GetHdcEx(Graphics objGraphics, EHdcExOptions intOptions, out int intOutSavedState)
		{
			Region objClip = null;
			if ((intOptions & EHdcExOptions.DCX_WINDOW) != EHdcExOptions.DCX_WINDOW && !objGraphics.IsClipEmpty)
			{
				objClip = objGraphics.Clip;
				if (objClip.IsInfinite(objGraphics))
				{
					objClip.Dispose();
					objClip = null;
				}
			}
			IntPtr hClipRgn = IntPtr.Zero;
			try
			{
				if (objClip != null)
				{
					// The region handle must be taken while the Graphics is still usable.
					hClipRgn = objClip.GetHrgn(objGraphics);
				}
				IntPtr hdc = objGraphics.GetHdc();
				intOutSavedState = SaveDC(hdc);
				if (hClipRgn != IntPtr.Zero)
				{
					ExtSelectClipRgn(hdc, hClipRgn, COMBINE_RGN.AND);
				}
				return hdc;
			}
			finally
			{
				if (hClipRgn != IntPtr.Zero)
				{
					objClip.ReleaseHrgn(hClipRgn);
				}
				objClip?.Dispose();
			}
		}

		/// <summary>GetHdcEx without the saved state; the state is restored when the Graphics releases the context.</summary>
		public static IntPtr GetHdcEx(Graphics objGraphics, EHdcExOptions intOptions)
		{
			return GetHdcEx(objGraphics, intOptions, out _);
		}

		[DllImport("gdi32.dll")]
		public static extern int SaveDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool RestoreDC(IntPtr hdc, int nSavedDC);

		#endregion

		#region Objects

		/// <summary>GetStockObject indexes.</summary>
		public enum STOCKOBJECT
		{
			WHITE_BRUSH = 0,
		}

		[DllImport("gdi32.dll")]
		public static extern IntPtr GetStockObject(STOCKOBJECT fnObject);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>GetObjectType results.</summary>
		public enum OBJ : uint
		{
			METADC = 4,
		}

		[DllImport("gdi32.dll")]
		public static extern OBJ GetObjectType(IntPtr h);

		#endregion

		#region Drawing

		/// <summary>PatBlt raster operations.</summary>
		public enum PATBLT_ROP : uint
		{
			PATINVERT = 0x005A0049,
		}

		[DllImport("gdi32.dll", EntryPoint = "PatBlt")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool PatBltNative(IntPtr hdc, int nXLeft, int nYLeft, int nWidth, int nHeight, PATBLT_ROP dwRop);

		/// <summary>PatBlt of the rectangle at the location with the size.</summary>
		public static bool PatBlt(IntPtr hdc, ref Point pntLocation, ref Size szSize, PATBLT_ROP intRop)
		{
			return PatBltNative(hdc, pntLocation.X, pntLocation.Y, szSize.Width, szSize.Height, intRop);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetPixel")]
		private static extern uint GetPixelNative(IntPtr hdc, int nXPos, int nYPos);

		/// <summary>The COLORREF (0x00BBGGRR) of the pixel at the location.</summary>
		public static uint GetPixel(IntPtr hdc, Point pntLocation)
		{
			return GetPixelNative(hdc, pntLocation.X, pntLocation.Y);
		}

		/// <summary>DrawEdge inner and outer border types.</summary>
		[Flags]
		public enum BDR : uint
		{
			RAISEDOUTER = 0x0001,
			SUNKENOUTER = 0x0002,
			RAISEDINNER = 0x0004,
		}

		/// <summary>DrawEdge border flags.</summary>
		[Flags]
		public enum BF : uint
		{
			LEFT = 0x0001,
			TOP = 0x0002,
			RIGHT = 0x0004,
			BOTTOM = 0x0008,
			TOPLEFT = TOP | LEFT,
			TOPRIGHT = TOP | RIGHT,
			BOTTOMLEFT = BOTTOM | LEFT,
			BOTTOMRIGHT = BOTTOM | RIGHT,
			RECT = LEFT | TOP | RIGHT | BOTTOM,
			/// <summary>BF_DIAGONAL: a diagonal edge whose end point the side flags name.</summary>
			DIAGONAL = 0x0010,
			/// <summary>BF_DIAGONAL, written for an edge that ends at the top.</summary>
			EXTTOP = DIAGONAL,
			/// <summary>BF_DIAGONAL, written for an edge that ends at the bottom.</summary>
			EXTBOTTOM = DIAGONAL,
			MIDDLE = 0x0800,
			FLAT = 0x4000,
		}

		[DllImport("user32.dll", EntryPoint = "DrawEdge")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool DrawEdgeNative(IntPtr hdc, ref RECT qrc, BDR edge, BF grfFlags);

		/// <summary>Draws the edge into the rectangle.</summary>
		public static bool DrawEdge(IntPtr hdc, RECT rcBounds, BDR intEdge, BF intFlags)
		{
			return DrawEdgeNative(hdc, ref rcBounds, intEdge, intFlags);
		}

		/// <summary>Draws the edge into the rectangle through the device context of the Graphics; with BF.ADJUST the rectangle is shrunk to the area inside the edge.</summary>
		public static bool DrawEdge(Graphics objGraphics, ref Rectangle rcBounds, BDR intEdge, BF intFlags)
		{
			RECT rc = new RECT(ref rcBounds);
			IntPtr hdc = objGraphics.GetHdc();
			try
			{
				bool bResult = DrawEdgeNative(hdc, ref rc, intEdge, intFlags);
				rcBounds = rc.ToRectangle();
				return bResult;
			}
			finally
			{
				objGraphics.ReleaseHdc(hdc);
			}
		}

		#endregion

		#region Coordinates and transforms

		/// <summary>Mapping modes.</summary>
		public enum MM
		{
			TEXT = 1,
			ANISOTROPIC = 8,
			MM_ANISOTROPIC = ANISOTROPIC
		}

		[DllImport("gdi32.dll")]
		public static extern MM SetMapMode(IntPtr hdc, MM fnMapMode);

		[DllImport("gdi32.dll", EntryPoint = "SetWindowExtEx")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetWindowExtExNative(IntPtr hdc, int nXExtent, int nYExtent, out SIZE lpSize);

		/// <summary>Sets the window extents and returns the previous ones.</summary>
		public static SIZE SetWindowExtEx(IntPtr hdc, int nXExtent, int nYExtent)
		{
			SetWindowExtExNative(hdc, nXExtent, nYExtent, out SIZE szOld);
			return szOld;
		}

		[DllImport("gdi32.dll", EntryPoint = "SetViewportExtEx")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetViewportExtExNative(IntPtr hdc, int nXExtent, int nYExtent, out SIZE lpSize);

		/// <summary>Sets the viewport extents and returns the previous ones.</summary>
		public static SIZE SetViewportExtEx(IntPtr hdc, int nXExtent, int nYExtent)
		{
			SetViewportExtExNative(hdc, nXExtent, nYExtent, out SIZE szOld);
			return szOld;
		}

		[DllImport("gdi32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetWindowOrgEx(IntPtr hdc, int X, int Y, IntPtr lpPoint);

		[DllImport("gdi32.dll", EntryPoint = "LPtoDP")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool LPtoDPNative(IntPtr hdc, ref RECT lpPoints, int nCount);

		/// <summary>Converts the rectangle from logical to device coordinates of the context.</summary>
		public static RECT LPtoDP(IntPtr hdc, in RECT rcLogical)
		{
			RECT rc = rcLogical;
			LPtoDPNative(hdc, ref rc, 2);
			return rc;
		}

		/// <summary>Graphics modes.</summary>
		public enum GM
		{
			ADVANCED = 2
		}

		[DllImport("gdi32.dll")]
		public static extern GM SetGraphicsMode(IntPtr hdc, GM iMode);

		/// <summary>XFORM: a world-space to page-space transform.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct XFORM
		{
			public float eM11;
			public float eM12;
			public float eM21;
			public float eM22;
			public float eDx;
			public float eDy;

			public XFORM(Matrix objMatrix)
			{
				float[] arrElements = objMatrix.Elements;
				eM11 = arrElements[0];
				eM12 = arrElements[1];
				eM21 = arrElements[2];
				eM22 = arrElements[3];
				eDx = arrElements[4];
				eDy = arrElements[5];
			}
		}

		[DllImport("gdi32.dll", EntryPoint = "GetWorldTransform")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool GetWorldTransformNative(IntPtr hdc, out XFORM lpXform);

		/// <summary>The world transform of the context (identity unless the context is in GM.ADVANCED mode).</summary>
		public static XFORM GetWorldTransform(IntPtr hdc)
		{
			if (!GetWorldTransformNative(hdc, out XFORM objTransform))
			{
				objTransform = new XFORM { eM11 = 1f, eM22 = 1f };
			}
			return objTransform;
		}

		[DllImport("gdi32.dll", EntryPoint = "SetWorldTransform")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetWorldTransformNative(IntPtr hdc, ref XFORM lpXform);

		/// <summary>Sets the world transform of the context, which must be in GM.ADVANCED mode.</summary>
		public static bool SetWorldTransform(IntPtr hdc, XFORM objTransform)
		{
			return SetWorldTransformNative(hdc, ref objTransform);
		}

		#endregion

		#region Regions and clipping

		/// <summary>CombineRgn modes.</summary>
		public enum COMBINE_RGN
		{
			AND = 1,
			OR = 2,
			COPY = 5
		}

		/// <summary>Region function results.</summary>
		public enum REGION_RESULT
		{
			COMPLEXREGION = 3
		}

		[DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
		private static extern IntPtr CreateRectRgnNative(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		/// <summary>Creates the rectangular region; the caller deletes it with DeleteObject.</summary>
		public static IntPtr CreateRectRgn(Rectangle rc)
		{
			return CreateRectRgnNative(rc.Left, rc.Top, rc.Right, rc.Bottom);
		}

		[DllImport("gdi32.dll")]
		public static extern REGION_RESULT CombineRgn(IntPtr hrgnDest, IntPtr hrgnSrc1, IntPtr hrgnSrc2, COMBINE_RGN fnCombineMode);

		/// <summary>Combines the second region into the first.</summary>
		public static REGION_RESULT CombineRgnWith(IntPtr hrgnDest, IntPtr hrgnSrc, COMBINE_RGN intMode)
		{
			return CombineRgn(hrgnDest, hrgnDest, hrgnSrc, intMode);
		}

		[DllImport("gdi32.dll")]
		public static extern REGION_RESULT SelectClipRgn(IntPtr hdc, IntPtr hrgn);

		[DllImport("gdi32.dll")]
		public static extern REGION_RESULT ExtSelectClipRgn(IntPtr hdc, IntPtr hrgn, COMBINE_RGN fnMode);

		/// <summary>Makes the rectangle the clip region of the context.</summary>
		public static REGION_RESULT SelectClipRect(IntPtr hdc, ref RECT rcClip)
		{
			IntPtr hRgn = CreateRectRgnNative(rcClip.Left, rcClip.Top, rcClip.Right, rcClip.Bottom);
			try
			{
				return SelectClipRgn(hdc, hRgn);
			}
			finally
			{
				DeleteObject(hRgn);
			}
		}

		[DllImport("gdi32.dll")]
		public static extern REGION_RESULT ExcludeClipRect(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		[DllImport("gdi32.dll")]
		public static extern REGION_RESULT GetRgnBox(IntPtr hrgn, out RECT lprc);

		[DllImport("gdi32.dll")]
		private static extern int GetClipRgn(IntPtr hdc, IntPtr hrgn);

		/// <summary>
		/// A copy of the clip region of the context, when it has one; the caller deletes the copy
		/// with DeleteObject.
		/// </summary>
		public static bool TryGetClipRgn(IntPtr hdc, out IntPtr hOutRgn)
		{
			IntPtr hRgn = CreateRectRgnNative(0, 0, 0, 0);
			if (GetClipRgn(hdc, hRgn) == 1)
			{
				hOutRgn = hRgn;
				return true;
			}
			DeleteObject(hRgn);
			hOutRgn = IntPtr.Zero;
			return false;
		}

		[DllImport("gdi32.dll")]
		private static extern uint GetRegionData(IntPtr hRgn, uint dwCount, IntPtr lpRgnData);

		[DllImport("gdi32.dll")]
		private static extern IntPtr ExtCreateRegion(ref XFORM lpXform, uint nCount, IntPtr lpRgnData);

		/// <summary>A new region holding the region moved by the transform; the caller deletes it with DeleteObject.</summary>
		public static IntPtr TransformRgn(IntPtr hRgn, XFORM objTransform)
		{
			uint intSize = GetRegionData(hRgn, 0, IntPtr.Zero);
			if (intSize == 0)
			{
				throw new System.ComponentModel.Win32Exception();
			}
			IntPtr pData = Marshal.AllocHGlobal((int)intSize);
			try
			{
				if (GetRegionData(hRgn, intSize, pData) == 0)
				{
					throw new System.ComponentModel.Win32Exception();
				}
				IntPtr hResult = ExtCreateRegion(ref objTransform, intSize, pData);
				if (hResult == IntPtr.Zero)
				{
					throw new System.ComponentModel.Win32Exception();
				}
				return hResult;
			}
			finally
			{
				Marshal.FreeHGlobal(pData);
			}
		}

		#endregion
	}
}
