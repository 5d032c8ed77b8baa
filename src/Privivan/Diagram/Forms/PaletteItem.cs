/*
 * A single color swatch for a PaletteControl. The palette handles it through IFlowItem, which
 * sizes every swatch to the control's ItemSize, hit-tests against its relative bounds and paints
 * it in one of three looks: selected, hovered or plain. It also offers tooltip text with no title
 * or icon. The explicit interface members cast the interface arguments to the concrete FlowItem
 * types and forward to the protected virtual methods, so subclasses can override the painting and
 * sizing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui.Forms;
using System.ComponentModel;

namespace Privivan.Diagram.Forms
{
	public class PaletteItem : IFlowItem, IArrangableItem, ITooltipProvider
	{
		/// <summary>
		/// PointFConverter supplies the type conversion used when this value is edited or shown as
		/// text.
		/// </summary>
		[TypeConverter(typeof(PointFConverter))]
		public PointF Location { get; set; }
		public SizeF Size { get; set; }
		/// <summary>
		/// Set only by the constructor; it is the fill color in every paint state.
		/// </summary>
		public Color Color { get; private set; }

		#region Constructors

		public PaletteItem(Color intColor) : this(intColor, null) { }
		public PaletteItem(Color intColor, string strTooltip)
		{
			this.Color = intColor;
			TooltipText = strTooltip;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// All three looks size themselves from the control's ItemSize rather than Size and draw
		/// with smoothing off so the 1-pixel borders land on whole pixels; the previous
		/// SmoothingMode is restored at the end.
		/// </summary>
		protected virtual void OnPaint(FlowItemPaintEventArgs e)
		{
			Graphics objGraphics = e.Graphics;
			PaletteControl control = (PaletteControl)e.Control;
			Size szItemSize = control.ItemSize;

			SmoothingMode intOldSmoothingMode = objGraphics.SmoothingMode;
			objGraphics.SmoothingMode = SmoothingMode.None;

			// Selected: fills the whole cell, then draws an orange border with a white one a pixel
			// inside it. With ItemSize 16x16 the fill and orange border use (0,0,15,15) and the
			// white border (1,1,13,13).
			if (control.SelectedItem == this)
			{
				using (Brush objBrush1 = new SolidBrush(Color))
				{
					objGraphics.FillRectangle(
						objBrush1,
						new Rectangle(0, 0, szItemSize.Width - 1, szItemSize.Height - 1));
				}
				using (Pen objPen1 = new Pen(Color.Orange, 1))
				{
					objGraphics.DrawRectangle(
						objPen1,
						new Rectangle(0, 0, szItemSize.Width - 1, szItemSize.Height - 1));
				}
				using (Pen objPen2 = new Pen(Color.White, 1))
				{
					objGraphics.DrawRectangle(
						objPen2,
						new Rectangle(1, 1, szItemSize.Width - 3, szItemSize.Height - 3));
				}
			}
			else if (e.IsHoverItem(this))
			{
				// Hovered: the same two-border look inset by 2 pixels, (2,2,11,11) and (3,3,9,9)
				// for a 16x16 cell, so it looks smaller than the selected swatch.
				using (Brush objBrush1 = new SolidBrush(Color))
				{
					objGraphics.FillRectangle(
						objBrush1,
						new Rectangle(2, 2, szItemSize.Width - 5, szItemSize.Height - 5));
				}
				using (Pen objPen1 = new Pen(Color.Orange))
				{
					objGraphics.DrawRectangle(
						objPen1,
						new Rectangle(2, 2, szItemSize.Width - 5, szItemSize.Height - 5));
				}
				using (Pen objPen2 = new Pen(Color.White))
				{
					objGraphics.DrawRectangle(
						objPen2,
						new Rectangle(3, 3, szItemSize.Width - 7, szItemSize.Height - 7));
				}
			}
			else
			{
				// Plain: the inset swatch with a single dark gray border.
				using (Brush objBrush1 = new SolidBrush(Color))
				{
					objGraphics.FillRectangle(
						objBrush1,
						new Rectangle(2, 2, szItemSize.Width - 5, szItemSize.Height - 5));
				}
				using (Pen objPen1 = new Pen(Color.DarkGray))
				{
					objGraphics.DrawRectangle(
						objPen1,
						new Rectangle(2, 2, szItemSize.Width - 5, szItemSize.Height - 5));
				}
			}
			objGraphics.SmoothingMode = intOldSmoothingMode;
		}

		/// <summary>
		/// fltMaxWidth is ignored; every swatch takes the control's ItemSize and stores it in Size,
		/// so later bounds queries use it.
		/// </summary>
		protected virtual SizeF OnMeasure(FlowItemMeasureEventArgs e, float fltMaxWidth)
		{
			Graphics objGraphics = e.Graphics;
			SizeF szArea = ((PaletteControl)e.Control).ItemSize;
			Size = szArea;
			return szArea;
		}

		bool IFlowItem.HitTest(PointF pntLocation)
		{
			return this.GetRelativeBounds().Contains(pntLocation);
		}

		/// <summary>
		/// The host must pass the concrete FlowItem argument types; the casts forward to the
		/// overridable methods.
		/// </summary>
		void IFlowItem.OnPaint(IFlowItemPaintEventArgs e)
		{
			OnPaint((FlowItemPaintEventArgs)e);
		}
		SizeF IFlowItem.OnMeasure(IFlowItemMeasureEventArgs e, float fltMaxWidth)
		{
			return OnMeasure((FlowItemMeasureEventArgs)e, fltMaxWidth);
		}

		RectangleF IFlowItem.InvalidateRectangle
		{
			get { return this.GetBounds(); }
		}

		#endregion

		#region Tooltip support

		public string TooltipText { get; private set; }

		/// <summary>
		/// Tooltips carry only TooltipText, with no title and no icon.
		/// </summary>
		string ITooltipProvider.TooltipTitle
		{
			get { return null; }
		}

		ToolTipIcon ITooltipProvider.TooltipIcon
		{
			get { return ToolTipIcon.None; }
		}

		#endregion
	}
}
