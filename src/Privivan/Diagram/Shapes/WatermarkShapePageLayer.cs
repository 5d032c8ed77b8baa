/*
 * Paints a tiled, tilted text watermark over the page and holds no children. OnPaint chooses the
 * bitmap to use. Screen painting creates it once and caches it in m_objWatermarkImage. Printing
 * and image export build a fresh bitmap on every paint and dispose it afterwards. PaintWatermark
 * fills the page area with a texture brush made from that bitmap, and TryCreateWatermarkImage
 * renders the rotated text into a bitmap sized from page units.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram.Shapes
{
	public class WatermarkShapePageLayer : ShapePageLayer
	{
		public override bool SupportsChildren
		{
			get
			{
				return false;
			}
		}

		public sealed override ECanvasPageLayerType LayerType
		{
			get
			{
				return ECanvasPageLayerType.None;
			}
		}

		/// <summary>
		/// The cached screen image. It is created only for paints that are neither printing nor
		/// export, and it is released in Dispose.
		/// </summary>
		private Bitmap m_objWatermarkImage;

		public WatermarkShapePageLayer()
		{
		}

		protected override void OnPaint(CanvasElementPaintEventArgs e)
		{
			base.OnPaint(e);
			// Preview controls get no watermark, and neither does a canvas whose pixel rectangle
			// is empty.
			if (!e.IsPreviewControl)
			{
				Graphics graphics = e.Graphics;
				GraphicsDpiProvider objDip = new GraphicsDpiProvider(graphics);
				ShapePageView pageView = (ShapePageView)e.PageView;
				ShapePage page = pageView.Page;
				Rectangle rectangle = pageView.CanvasControl.GetCanvasRectangleInPixels(objDip);
				Bitmap watermarkImage;
				if (rectangle.Width > 0 && rectangle.Height > 0)
				{
					// Printing uses a different opacity from screen painting, so print and export
					// never reuse the cached screen image.
					if (!e.IsPrinting && !e.IsExportToImage)
					{
						if (m_objWatermarkImage == null)
						{
							// If creation fails, the field stays null, so creation is tried again
							// on the next paint.
							TryCreateWatermarkImage(e, out m_objWatermarkImage);
						}
						if (m_objWatermarkImage != null)
						{
							PaintWatermark(e, m_objWatermarkImage);
						}
					}
					else if (TryCreateWatermarkImage(e, out watermarkImage) && watermarkImage != null)
					{
						PaintWatermark(e, watermarkImage);
						watermarkImage.Dispose();
					}
				}
			}
		}

		protected void PaintWatermark(CanvasElementPaintEventArgs e, Bitmap objImage)
		{
			Graphics graphics = e.Graphics;
			GraphicsDpiProvider objDip = new GraphicsDpiProvider(graphics);
			ShapePageView pageView = (ShapePageView)e.PageView;
			ShapePage page = pageView.Page;
			ICanvasControl canvasControl = pageView.CanvasControl;
			Rectangle rectangle = canvasControl.GetCanvasRectangleInPixels(objDip);
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
			{
				return;
			}
			using Matrix matrix = graphics.Transform;
			matrix.Invert();
			// The visible canvas rectangle, converted into page coordinates.
			RectangleF clipRectangle = pageView.ClientToPage(objDip, rectangle);
			RectangleF shapeRect = page.Layers.GetBounds(pageView, EElementBoundType2D.TransformedPathBounds, EShapeLayerBoundsOptions.None);
			RectangleF rectangleF = default(RectangleF);
			// Printing and export fill the visible area. On screen, the page bounds are unioned
			// with the shape bounds so that shapes lying outside the page are covered too. If the
			// control has no CanvasPageLayout, the rectangle stays empty and the method returns
			// below.
			if (e.IsPrinting || e.IsExportToImage)
			{
				rectangleF = clipRectangle;
			}
			else if (canvasControl is CanvasControl canvasControl2 && canvasControl2.PageLayout is CanvasPageLayout canvasPageLayout)
			{
				rectangleF = canvasPageLayout.GetPageBoundsInScaleUnits(pageView, EShapeLayerBoundsOptions.None);
				RectangleUtility.UnionF(ref rectangleF, shapeRect);
			}
			if (rectangleF.Width <= 0f || rectangleF.Height <= 0f)
			{
				return;
			}
			// Serializes use of the bitmap, which may be the cached instance shared across paints.
			lock (objImage)
			{
				// The current clip is saved, narrowed to both rectangles for the fill, and then
				// restored.
				using (Region clip = graphics.Clip)
				{
					graphics.IntersectClip(clipRectangle);
					graphics.IntersectClip(rectangleF);
					using (TextureBrush textureBrush = new TextureBrush(objImage))
					{
						// The brush is mapped through the page's inverse transform and shifted to
						// the fill area's top-left corner, so the tile grid starts at that corner.
						using (Matrix matrix2 = page.GetInverseTransform(objDip).CreateMatrix())
						{
							textureBrush.MultiplyTransform(matrix2, MatrixOrder.Prepend);
							textureBrush.TranslateTransform(rectangleF.X, rectangleF.Y, MatrixOrder.Prepend);
						}
						SmoothingMode smoothingMode = graphics.SmoothingMode;
						// Smoothing is turned off only for the fill and is then restored.
						graphics.SmoothingMode = SmoothingMode.None;
						graphics.FillRectangle(textureBrush, rectangleF);
						graphics.SmoothingMode = smoothingMode;
					}
					graphics.Clip = clip;
				}
			}
		}

		protected virtual bool TryCreateWatermarkImage(CanvasElementPaintEventArgs e, out Bitmap objOutImage)
		{
			string value = "Trial";
			if (!string.IsNullOrEmpty(value))
			{
				// The alpha is 50 on screen and in export, and 255 (fully opaque) when printing.
				int num = 50;
				if (e.IsPrinting)
				{
					num = 255;
				}
				else if (e.IsExportToImage)
				{
					num = 50;
				}
				ShapePageView shapePageView = (ShapePageView)e.PageView;
				ShapePage page = shapePageView.Page;
				ICanvasControl canvasControl = shapePageView.CanvasControl;
				Graphics graphics = e.Graphics;
				using Font font = new Font(canvasControl.Font.FontFamily, 32f, FontStyle.Bold);
				float angle = -15f;
				using (StringFormat stringFormat = StringFormatUtility.CreateTypographic())
				{
					// The text is measured with the same anti-alias hint used to draw it into the
					// bitmap, and the caller's hint is restored afterwards.
					TextRenderingHint textRenderingHint = graphics.TextRenderingHint;
					graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
					SizeF val = page.MeasureStringInScaleUnits(graphics, value, font, stringFormat);
					graphics.TextRenderingHint = textRenderingHint;
					Matrix2D matrix2D = default(Matrix2D);
					// Rotating by -15 degrees about the text's top-right corner; the bounds of the
					// turned text rectangle are the extent the tilted text needs.
					matrix2D.RotateAtPrepend(angle, val.Width, 0f);
					SizeF sizeF = matrix2D.TransformRectangleF(new RectangleF(PointF.Empty, val)).Size;
					GraphicsDpiProvider graphicsDpiProvider = new GraphicsDpiProvider(graphics);
					// A quarter inch is added to each dimension, converted into page units. This
					// leaves a gap between tiles.
					sizeF.Width += ScaleUnitUtility.Convert(0.25f, EScaleUnit.Inch, page.Unit, graphicsDpiProvider);
					sizeF.Height += ScaleUnitUtility.Convert(0.25f, EScaleUnit.Inch, page.Unit, graphicsDpiProvider);
					// The padded size is converted to pixels and truncated. For example, if the
					// page unit is inches, 3.9 by 1.2 inches at 96 DPI gives a bitmap of 374 by
					// 115 pixels.
					SizeF objDisp = ScaleUnitUtility.Convert(sizeF, page.Unit, EScaleUnit.Pixel, graphicsDpiProvider);
					objOutImage = new Bitmap((int)objDisp.Width, (int)objDisp.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
					using (Graphics graphics2 = Graphics.FromImage(objOutImage))
					{
						graphics2.PageUnit = GraphicsUnit.Pixel;
						graphics2.SmoothingMode = SmoothingMode.AntiAlias;
						graphics2.InterpolationMode = InterpolationMode.NearestNeighbor;
						graphics2.TextRenderingHint = TextRenderingHint.AntiAlias;
						GraphicsDpiProvider graphicsDpiProvider2 = new GraphicsDpiProvider(graphics2);
						Graphics graphics3 = graphics2;
						// The bitmap's Graphics gets the page transform and is then scaled by the
						// ratio of the source DPI conversion to the bitmap DPI conversion. This
						// makes text drawn in page units match the size measured on the source
						// Graphics.
						Matrix2D objTransform = page.GetTransform(graphicsDpiProvider2);
						GraphicsExtension.MultiplyTransform(graphics3, ref objTransform, MatrixOrder.Prepend);
						using SolidBrush brush = new SolidBrush(Color.FromArgb(num, Color.DarkGray));
						ScaleUnitUtility.TryGetConversionRatio(graphicsDpiProvider, page.Unit, EScaleUnit.Pixel, out SizeF objRatio);
						ScaleUnitUtility.TryGetConversionRatio(graphicsDpiProvider2, page.Unit, EScaleUnit.Pixel, out SizeF objRatio2);
						graphics2.ScaleTransform(objRatio.Width / objRatio2.Width, objRatio.Height / objRatio2.Height, MatrixOrder.Prepend);
						graphics2.TranslateTransform(0f, 0f, MatrixOrder.Prepend);
						// Prepended last, the rotation applies to the text coordinates before the
						// scaling and the page transform.
						GraphicsExtension.MultiplyTransform(graphics2, ref matrix2D, MatrixOrder.Prepend);
						ShapePage shapePage = page;
						Graphics objGraphics = graphics2;
						string instance = value;
						Font objFont = font;
						SolidBrush objBrush = brush;
						// The text is drawn into the padded rectangle at the origin, with the same
						// StringFormat that was used to measure it.
						RectangleF objRect = new RectangleF(PointF.Empty, sizeF);
						shapePage.DrawStringInScaleUnits(objGraphics, instance, objFont, objBrush, in objRect, stringFormat);
					}
					return true;
				}
			}
			objOutImage = null;
			return false;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			// The cached bitmap is disposed only once and only on the managed path, and the field
			// is cleared afterwards.
			if (!base.IsDisposed)
			{
				if (bIsDisposing && m_objWatermarkImage != null)
				{
					m_objWatermarkImage.Dispose();
					m_objWatermarkImage = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
