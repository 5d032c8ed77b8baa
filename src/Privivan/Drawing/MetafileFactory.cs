using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Privivan.Drawing
{
	/// <summary>
	/// Creates empty metafiles to record drawing into. The size is given in any scale unit and
	/// laid down as the metafile's frame in the frame unit asked for; pixels are measured at the
	/// resolution of the reference device (the screen when none is given). The caller disposes
	/// the metafile.
	/// </summary>
	public static class MetafileFactory
	{
		public const EmfType DefaultEmfType = EmfType.EmfPlusDual;

		/// <summary>
		/// A metafile of the given size in pixels of the screen.
		/// </summary>
		public static Metafile CreateMetafile(float fltWidthInPixels, float fltHeightInPixels)
		{
			return CreateMetafile(new SizeF(fltWidthInPixels, fltHeightInPixels), EScaleUnit.Pixel, MetafileFrameUnit.Pixel, DefaultEmfType, null);
		}

		/// <summary>
		/// A metafile recorded against the screen.
		/// </summary>
		public static Metafile CreateMetafile(in SizeF szSize, EScaleUnit intUnit, MetafileFrameUnit intFrameUnit, EmfType intEmfType = DefaultEmfType, string strDescription = null)
		{
			using (Graphics objScreen = Graphics.FromHwnd(IntPtr.Zero))
			{
				return CreateMetafile(objScreen, szSize, intUnit, intFrameUnit, intEmfType, strDescription);
			}
		}

		/// <summary>
		/// A metafile recorded against the device of the graphics.
		/// </summary>
		public static Metafile CreateMetafile(Graphics objReferenceGraphics, in SizeF szSize, EScaleUnit intUnit, MetafileFrameUnit intFrameUnit, EmfType intEmfType = DefaultEmfType, string strDescription = null)
		{
			IntPtr hDC = objReferenceGraphics.GetHdc();

			try
			{
				return CreateMetafile(hDC, szSize, intUnit, intFrameUnit, intEmfType, strDescription);
			}
			finally
			{
				objReferenceGraphics.ReleaseHdc(hDC);
			}
		}

		/// <summary>
		/// A metafile recorded against the device context (a printer's, for instance).
		/// </summary>
		public static Metafile CreateMetafile(IntPtr hReferenceDC, in SizeF szSize, EScaleUnit intUnit, MetafileFrameUnit intFrameUnit, EmfType intEmfType = DefaultEmfType, string strDescription = null)
		{
			EScaleUnit intFrameScaleUnit = ScaleUnitUtility.FromMetafileFrameUnit(intFrameUnit);
			SizeF szFrame = ScaleUnitUtility.Convert(szSize, intUnit, intFrameScaleUnit, new HdcDpiProvider(hReferenceDC));
			var rcFrame = new RectangleF(PointF.Empty, szFrame);

			return new Metafile(hReferenceDC, rcFrame, intFrameUnit, intEmfType, strDescription);
		}
	}
}
