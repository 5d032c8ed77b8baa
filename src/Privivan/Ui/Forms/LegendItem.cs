/*
 * Provides one legend entry as a flow item: a filled colour square with a grey outline, text to
 * its right and a tooltip text. OnMeasure computes the swatch and text rectangles relative to the
 * item's origin and stores them. OnPaint draws from those stored rectangles, so a measure must run
 * before the first paint. The arranger sets Location and Size through IArrangableItem.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
	public class LegendItem : IFlowItem, IArrangableItem, ITooltipProvider
	{
		private const float IMAGE_SIZE = 16;
		private const float IMAGE_TEXT_SPACE = 3;

		private PointF m_pntLocation;
		private SizeF m_szSize;

		public LegendItem(Color intColor, string strText, string strTooltip)
		{
			Color = intColor;
			Text = strText;
			TooltipText = strTooltip;
		}

		[TypeConverter(typeof(PointFConverter))]
		PointF IArrangableItem.Location
		{
			get { return m_pntLocation; }
			set { m_pntLocation = value; }
		}

		SizeF IArrangableItem.Size
		{
			get { return m_szSize; }
			set { m_szSize = value; }
		}

		public Color Color
		{
			get;
			private set;
		}

		public string Text
		{
			get;
			private set;
		}

		protected RectangleF ImageBounds
		{
			get;
			set;
		}

		protected RectangleF TextBounds
		{
			get;
			set;
		}

		/// <summary>
		/// Fills the swatch, then outlines it; the text is drawn only when it is non-empty and its
		/// measured rectangle has positive width and height.
		/// </summary>
		protected virtual void OnPaint(FlowItemPaintEventArgs e)
		{
			Graphics objGraphics = e.Graphics;

			string strText = this.Text;

			using (Brush objBrush = new SolidBrush(Color))
			{
				objGraphics.FillRectangle(objBrush, ImageBounds);
			}

			using (Pen objPen = new Pen(Color.DarkGray, 1))
			{
				RectangleF rctImageBounds = ImageBounds;
				objGraphics.DrawRectangle(objPen, ref rctImageBounds);
			}

			if (!String.IsNullOrEmpty(strText))
			{
				RectangleF rctTextBounds = TextBounds;
				if ((rctTextBounds.Width > 0) && (rctTextBounds.Height > 0))
				{
					objGraphics.DrawString(strText, e.NormalFont, e.NormalBrush, rctTextBounds, e.Format);
				}
			}
		}

		/// <summary>
		/// Example: text measuring 50x13 gives a width of 50+16+3=69 and a height of max(13,16)=16.
		/// The swatch is at (0,0,16,16), the text at (19,0,50,16), and the returned union is 69x16.
		/// </summary>
		protected virtual SizeF OnMeasure(FlowItemMeasureEventArgs e, float fltMaxWidth)
		{
			Graphics objGraphics = e.Graphics;
			_ = e.Control.Space;

			string strText = this.Text;

			SizeF szTextSize = objGraphics.MeasureString(strText, e.NormalFont, e.Format);
			SizeF szImageSize = new SizeF(IMAGE_SIZE, IMAGE_SIZE);

			szTextSize.Width += szImageSize.Width + IMAGE_TEXT_SPACE;

			// The row is at least as tall as the 16-unit swatch even when the font is smaller.
			szTextSize.Height = Math.Max(szTextSize.Height, szImageSize.Height);

			ImageBounds = new RectangleF(PointF.Empty, szImageSize);

			float fltTextX = szImageSize.Width + IMAGE_TEXT_SPACE;
			szTextSize.Width -= fltTextX;
			TextBounds = new RectangleF(fltTextX, 0, szTextSize.Width, szTextSize.Height);

			return RectangleUtility.UnionF(ImageBounds, TextBounds).Size;
		}

		bool IFlowItem.HitTest(PointF pntLocation)
		{
			return this.GetNormalizedBounds().Contains(pntLocation);
		}

		void IFlowItem.OnPaint(IFlowItemPaintEventArgs e)
		{
			OnPaint((FlowItemPaintEventArgs)e);
		}

		SizeF IFlowItem.OnMeasure(IFlowItemMeasureEventArgs e, float fltMaxWidth)
		{
			return OnMeasure((FlowItemMeasureEventArgs)e, fltMaxWidth);
		}

		/// <summary>
		/// The bounds are grown by 2 on each side because the swatch outline is drawn on the
		/// swatch's own edge and can reach past the measured rectangle.
		/// </summary>
		RectangleF IFlowItem.InvalidateRectangle
		{
			get
			{
				RectangleF rcBounds = this.GetBounds();
				RectangleUtility.InflateF(ref rcBounds, 2, 2);
				return rcBounds;
			}
		}

		public string TooltipText
		{
			get;
			private set;
		}

		/// <summary>
		/// Only tooltip text is supplied; there is no title and no icon.
		/// </summary>
		string ITooltipProvider.TooltipTitle
		{
			get { return null; }
		}

		ToolTipIcon ITooltipProvider.TooltipIcon
		{
			get { return ToolTipIcon.None; }
		}
	}
}
