using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
	/// <summary>
	/// Shows the selected page alone, with the layout's padding around it, aligned in the canvas
	/// when it is smaller than the canvas.
	/// </summary>
	public class CanvasSinglePageLayout : CanvasPageLayout
	{
		public const ContentAlignment DefaultAlignment = ContentAlignment.MiddleCenter;

		private ContentAlignment m_intAlignment = DefaultAlignment;

		public CanvasSinglePageLayout()
		{
		}

		/// <summary>
		/// Gets or sets where the page lies in a canvas larger than it.
		/// </summary>
		[DefaultValue(DefaultAlignment)]
		public ContentAlignment Alignment
		{
			get { return m_intAlignment; }
			set { m_intAlignment = value; }
		}

		protected override void OnContentLayout(ContentLayoutEventArgs e, CanvasControl objCanvasControl)
		{
			this.ApplyContentLayout(this.Alignment, objCanvasControl, e.Drawing.Graphics);
		}

		/// <summary>
		/// Places the selected page: its bounds at the control's zoom, plus the padding, aligned in
		/// the canvas rectangle (never above or left of it, so a larger page scrolls).
		/// </summary>
		protected void ApplyContentLayout(ContentAlignment intAlignment, CanvasControl objCanvasControl, Graphics objGraphics)
		{
			CanvasPageView objPageView = objCanvasControl.SelectedPageView;
			if (objPageView == null)
			{
				this.LayoutLocationInPixels = Point.Empty;
				this.LayoutSizeInPixels = Size.Empty;
				this.PageSizeInPixels = Size.Empty;
				this.PageLocationInPixels = Point.Empty;
				this.BorderOffsetInPixels = Point.Empty;
				return;
			}

			IDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);
			CanvasPage objPage = objPageView.Page;
			float fltZoomFactor = objCanvasControl.ZoomFactor;

			RectangleF rcPage = this.GetPageBoundsInScaleUnits(objPageView, EShapeLayerBoundsOptions.None);
			RectangleF rcPagePixels = objPage.GetTransform(objDpiProvider).TransformRectangleF(rcPage);
			RectangleF rcZoomed = new RectangleF(rcPagePixels.X * fltZoomFactor, rcPagePixels.Y * fltZoomFactor,
				rcPagePixels.Width * fltZoomFactor, rcPagePixels.Height * fltZoomFactor);

			Padding objPadding = this.PaddingInPixels;
			Size szPage = new Size((int)Math.Ceiling(rcZoomed.Width), (int)Math.Ceiling(rcZoomed.Height));
			Size szLayout = new Size(szPage.Width + objPadding.Horizontal, szPage.Height + objPadding.Vertical);

			Rectangle rcCanvas = objCanvasControl.GetCanvasRectangleInPixels(objDpiProvider);
			PointF pntOffset = LayoutUtility.GetAlignmentOffset(new SizeF(szLayout.Width, szLayout.Height), new SizeF(rcCanvas.Width, rcCanvas.Height), intAlignment);
			// The layout starts at the canvas and the alignment moves the page's border in it.
			Point pntBorder = new Point(Math.Max(0, (int)Math.Round(pntOffset.X)) + objPadding.Left, Math.Max(0, (int)Math.Round(pntOffset.Y)) + objPadding.Top);

			this.LayoutLocationInPixels = rcCanvas.Location;
			this.LayoutSizeInPixels = szLayout;
			this.PageSizeInPixels = szPage;
			this.BorderOffsetInPixels = pntBorder;
			// The page's origin lies inside the border, moved by content left of or above the paper.
			this.PageLocationInPixels = new Point(pntBorder.X - (int)Math.Round(rcZoomed.X), pntBorder.Y - (int)Math.Round(rcZoomed.Y));
		}
	}
}
