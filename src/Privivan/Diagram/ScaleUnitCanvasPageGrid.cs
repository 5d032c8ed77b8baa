/*
 * Paints a dot grid over the printable part of a page by copying from a cached bitmap of dots
 * instead of drawing every dot on each paint. OnPaint maps the clip into page units, trims the
 * page bounds by the paper margins and then by the clip, and returns early whenever the grid is
 * hidden, the control is absent, or any area is empty. Under a lock, the bitmap is rebuilt only
 * when the client area outgrows it or the zoomed spacing changes. It is then copied with an offset
 * that keeps the dots aligned to the page edge.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;
using Privivan.Drawing;
using Privivan.Ui.Forms;

#nullable enable

namespace Privivan.Diagram
{
	public sealed class ScaleUnitCanvasPageGrid : CanvasPageGrid
	{
		/// <summary>
		/// The bitmap's cache key is the client area it was sized for and the zoomed grid spacing
		/// in pixels it was drawn with.
		/// </summary>
		private Bitmap? m_objCachedBitmap;
		private SizeF m_szCachedZoomedGridSizeInPixels = SizeF.Empty;
		private RectangleF m_rcCachedCanvasInPixels = RectangleF.Empty;
		/// <summary>
		/// Guards the check-and-rebuild of the cached bitmap against concurrent paints.
		/// </summary>
		private readonly object m_objLock = new();

		public ScaleUnitCanvasPageGrid(CanvasPageView objPageView)
			: base(objPageView)
		{ }

		public override void OnPaint(ControlDrawingContext e, in RectangleF rcPageBoundsInScaleUnits)
		{
			var objPageView = PageView;
			var objPage = objPageView.Page;
			if (objPageView.ShouldDrawGrid == false)
			{
				return;
			}

			Graphics g = e.Graphics;
			var objDpiProvider = new GraphicsDpiProvider(g);

			var objCanvasControl = objPageView.CanvasControl as CanvasControl;
			if (objCanvasControl == null)
			{
				return;
			}

			RectangleF rcClipRectangleInPixels = e.ClipRectangleInPixels;
			// Maps the clip rectangle from client pixels back into page scale units so it can be
			// compared with the page bounds.
			if (CanvasUtility.TryClientToElementTransformRectangleF(
				objCanvasControl,
				objPage,
				objDpiProvider,
				ETransformOptions.None,
				in rcClipRectangleInPixels,
				out RectangleF rcControlClipBoundsInScaleUnits) == false)
			{
				return;
			}

			if (rcControlClipBoundsInScaleUnits.Width <= 0 || rcControlClipBoundsInScaleUnits.Height <= 0)
			{
				return;
			}

			// Removes the paper margins for the page's current orientation so the grid covers only
			// the printable area.
			PaddingF objPadding = objPage.GetPaperMargins(objPage.Orientation);
			RectangleF rcAvailablePageBounds = RectangleUtility.DeflateF(rcPageBoundsInScaleUnits, ref objPadding);
			if (rcAvailablePageBounds.Width <= 0 || rcAvailablePageBounds.Height <= 0 || rcControlClipBoundsInScaleUnits.IntersectsWith(rcAvailablePageBounds) == false)
			{
				return;
			}

			// Only the part of the printable area that lies inside the clip is drawn.
			rcAvailablePageBounds.Intersect(rcControlClipBoundsInScaleUnits);
			if (rcAvailablePageBounds.Width <= 0 || rcAvailablePageBounds.Height <= 0)
			{
				return;
			}

			RectangleF rcControlClientRectangle = objCanvasControl.ClientRectangle;
			if (rcControlClientRectangle.Width <= 0 || rcControlClientRectangle.Height <= 0)
			{
				return;
			}

			// Grid spacing is converted from page units to pixels at the current DPI and then
			// scaled by zoom. For example, 10 px spacing at zoom 0.25 becomes 2.5 px, which is
			// below the limit of 3 and is skipped.
			SizeF szZoomedGridSizeInPixels = SizeUtility.ScaleF(ScaleUnitUtility.Convert(objPage.GridSize, objPage.Unit, EScaleUnit.Pixel, objDpiProvider), objCanvasControl.ZoomFactor);
			if (szZoomedGridSizeInPixels.Width < 3 || szZoomedGridSizeInPixels.Height < 3)
			{
				// Don't display grid if the zoomed size is too small; otherwise the view can appear quite black.
				// This value is arbitrary.
				return;
			}

			// The bitmap is reused while the client area still fits inside the cached size. A
			// larger client area, a changed spacing, or no bitmap at all forces a rebuild.
			lock (m_objLock)
			{
				// Make sure the cached version of the bitmap is up to date
				if (m_objCachedBitmap == null ||
					m_rcCachedCanvasInPixels.Width < rcControlClientRectangle.Width ||
					m_rcCachedCanvasInPixels.Height < rcControlClientRectangle.Height ||
					m_szCachedZoomedGridSizeInPixels.Width != szZoomedGridSizeInPixels.Width ||
					m_szCachedZoomedGridSizeInPixels.Height != szZoomedGridSizeInPixels.Height)
				{
					m_rcCachedCanvasInPixels = rcControlClientRectangle;
					m_szCachedZoomedGridSizeInPixels = szZoomedGridSizeInPixels;

					if (m_objCachedBitmap != null)
					{
						m_objCachedBitmap.Dispose();
						m_objCachedBitmap = null;
					}

					// The bitmap is one grid cell plus one pixel larger than the client area in
					// each direction, so a source rectangle shifted by up to one cell stays inside
					// it. For example, an 800x600 client with 20 px spacing gives 821x621.
					var szCachedBitmapSize = new Size((int)Math.Ceiling(rcControlClientRectangle.Width + szZoomedGridSizeInPixels.Width) + 1, (int)Math.Ceiling(rcControlClientRectangle.Height + szZoomedGridSizeInPixels.Height) + 1);
					m_objCachedBitmap = new Bitmap(szCachedBitmapSize.Width, szCachedBitmapSize.Height, PixelFormat.Format32bppPArgb);

					lock (m_objCachedBitmap)
					{
						using Graphics newGraphics = Graphics.FromImage(m_objCachedBitmap);
						newGraphics.PageUnit = GraphicsUnit.Pixel;

						// Antialiasing does not make much sense for such small pixels
						newGraphics.SmoothingMode = SmoothingMode.None;

						// Each dot is one black pixel at a rounded multiple of the spacing, on a
						// new, transparent bitmap. Spacing 7.5 puts dots at 0, 8, 15 and 22,
						// because Math.Round rounds halves to even.
						for (float fltY = 0; fltY <= szCachedBitmapSize.Height; fltY += szZoomedGridSizeInPixels.Height)
						{
							for (float fltX = 0; fltX <= szCachedBitmapSize.Width; fltX += szZoomedGridSizeInPixels.Width)
							{
								newGraphics.FillRectangle(Brushes.Black, new Rectangle((int)Math.Round(fltX), (int)Math.Round(fltY), 1, 1));
							}
						}
					}
				}
			}

			using Region objClip = g.Clip;
			// Screen destination of the visible printable area, computed from the canvas
			// transforms rather than from the graphics transform.
			RectangleF rcClientRectangleOfAvalablePageBounds = objCanvasControl.ElementToClientTransformRectangleF(
				objPage,
				objDpiProvider,
				ETransformOptions.None,
				rcAvailablePageBounds);

			// Cache graphics state
			using Matrix matrix = g.Transform;
			// Drawing happens in raw client pixels, so the caller's transform is saved and cleared
			// here. It is restored, along with the clip, at the end.
			g.ResetTransform();

			RectangleF rcClientRectangleOfPageBounds = objCanvasControl.ElementToClientTransformRectangleF(
				objPage,
				objDpiProvider,
				ETransformOptions.None,
				rcPageBoundsInScaleUnits);
			// Clipping to the whole page on screen keeps the copied dots from spilling past the
			// page edge.
			g.IntersectClip(rcClientRectangleOfPageBounds);

			// Antialiasing does not make much sense for such small pixels
			SmoothingMode objSmoothingMode = g.SmoothingMode;
			g.SmoothingMode = SmoothingMode.None;

			lock (m_objCachedBitmap!)
			{
				var rcDestination = new Rectangle((int)Math.Round(rcClientRectangleOfAvalablePageBounds.X), (int)Math.Round(rcClientRectangleOfAvalablePageBounds.Y), (int)Math.Ceiling(rcClientRectangleOfAvalablePageBounds.Width), (int)Math.Ceiling(rcClientRectangleOfAvalablePageBounds.Height));
				// The source offset is the distance from the page edge to the drawn area, taken
				// modulo the spacing, which anchors the pattern to the page edge. For example, an
				// area starting 45 px from the edge with 20 px spacing reads the bitmap from x =
				// 5.
				var rcSource = new Rectangle((int)Math.Round((rcClientRectangleOfAvalablePageBounds.X - rcClientRectangleOfPageBounds.X) % szZoomedGridSizeInPixels.Width), (int)Math.Round((rcClientRectangleOfAvalablePageBounds.Y - rcClientRectangleOfPageBounds.Y) % szZoomedGridSizeInPixels.Height), (int)Math.Ceiling(rcClientRectangleOfAvalablePageBounds.Width), (int)Math.Ceiling(rcClientRectangleOfAvalablePageBounds.Height));
				GraphicsExtension.DrawImage(g, m_objCachedBitmap, ref rcDestination, ref rcSource);
			}

			// Restores the caller's smoothing, transform and clip so later painting on this
			// graphics is unaffected.
			g.SmoothingMode = objSmoothingMode;
			g.Transform = matrix;
			g.Clip = objClip;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				// Only the cached bitmap is released here; the base class clears the page view.
				if (bIsDisposing && m_objCachedBitmap != null)
				{
					m_objCachedBitmap.Dispose();
					m_objCachedBitmap = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
