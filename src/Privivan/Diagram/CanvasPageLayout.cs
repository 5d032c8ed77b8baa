using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Drawing;

namespace Privivan.Diagram
{
	/// <summary>
	/// A canvas layout that shows pages: it tells the bounds of a page and paints a page through its
	/// view, in a graphics that the caller has put into the page's pixel space.
	/// </summary>
	public abstract class CanvasPageLayout : CanvasLayout
	{
		protected CanvasPageLayout()
		{
		}

		/// <summary>
		/// Gets the bounds of the content of a page in page units; by default the page's own
		/// content bounds.
		/// </summary>
		public virtual RectangleF GetContentBoundsInScaleUnits(CanvasPageView objPageView, EShapeLayerBoundsOptions intOptions)
		{
			return objPageView.Page.GetContentBoundsInScaleUnits();
		}

		/// <summary>
		/// Gets the bounds shown for a page in page units: the paper, grown by content that lies
		/// beyond it.
		/// </summary>
		public virtual RectangleF GetPageBoundsInScaleUnits(CanvasPageView objPageView, EShapeLayerBoundsOptions intOptions)
		{
			RectangleF rcBounds = GetPaperBoundsInScaleUnits(objPageView);
			RectangleF rcContent = this.GetContentBoundsInScaleUnits(objPageView, intOptions);
			if (rcContent.Width > 0f && rcContent.Height > 0f)
				rcBounds = RectangleF.Union(rcBounds, rcContent);
			return rcBounds;
		}

		/// <summary>
		/// Gets the paper of a page in page units, at the origin.
		/// </summary>
		protected static RectangleF GetPaperBoundsInScaleUnits(CanvasPageView objPageView)
		{
			return new RectangleF(PointF.Empty, objPageView.Page.Size);
		}

		/// <summary>
		/// Paints the page of e.PageView: the paper and the layers.
		/// </summary>
		public virtual void OnPaintPage(CanvasElementPaintEventArgs e)
		{
			e.PageView.Draw(e.Drawing, GetPaperBoundsInScaleUnits(e.PageView),
				ECanvasPageViewPaintOptions.Background | ECanvasPageViewPaintOptions.Paint, e.PaintOptions);
		}

		/// <summary>
		/// Paints what lies over the page of e.PageView (selection trackers, drop feedback).
		/// </summary>
		public virtual void OnPostPaintPage(CanvasElementPaintEventArgs e)
		{
			e.PageView.Draw(e.Drawing, GetPaperBoundsInScaleUnits(e.PageView),
				ECanvasPageViewPaintOptions.PostPaint, e.PaintOptions);
		}

		/// <summary>
		/// Paints the selected page: the page transform is added to the canvas transform the
		/// control has set.
		/// </summary>
		public override void OnPaint(CanvasElementPaintEventArgs e)
		{
			base.OnPaint(e);
			this.PaintPageInternal(e, false);
		}

		public override void OnPostPaint(CanvasElementPaintEventArgs e)
		{
			base.OnPostPaint(e);
			this.PaintPageInternal(e, true);
		}

		private void PaintPageInternal(CanvasElementPaintEventArgs e, bool bIsPostPaint)
		{
			Graphics objGraphics = e.Graphics;
			using (Matrix objOldTransform = objGraphics.Transform)
			{
				// Set as a whole rather than through MultiplyTransform, which Mono's graphics gets
				// wrong for the clip after the canvas transform (see CanvasControl.OnPaintControl).
				Matrix2D mxPage = e.PageView.Page.GetTransform(new GraphicsDpiProvider(objGraphics));
				using (Matrix objPageMatrix = mxPage.CreateMatrix())
				using (Matrix objTransform = objOldTransform.Clone())
				{
					objTransform.Multiply(objPageMatrix, MatrixOrder.Prepend);
					objGraphics.Transform = objTransform;
				}

				if (bIsPostPaint)
					this.OnPostPaintPage(e);
				else
					this.OnPaintPage(e);

				objGraphics.Transform = objOldTransform;
			}
		}
	}
}
