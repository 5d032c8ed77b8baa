/*
 * A vertical slider that picks one component of a color: hue, saturation or brightness in HSL, or
 * red, green or blue in RGB, depending on DrawStyle. The control keeps an HSL value and an RGB
 * value that every setter updates together. From the value for the active style it derives
 * m_intMarkerY, a row offset inside DisplayRectangle. Mouse drags go the other way: the pointer
 * row becomes a new color through GetColor and is assigned through the HslColor setter. That
 * setter moves the marker, repaints and raises ColorChanged. Painting draws the two arrow markers
 * and then a gradient of the chosen component, with the top row at full value and the bottom row
 * at zero.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Forms
{
	/// <summary>
	/// Control for choosing a color saturation, hue or brightness value
	/// </summary>
	[DefaultEvent("ColorChanged")]
	public class ColorSliderControl : VisualStyleControl
	{
		public event EventHandler ColorChanged;


		public const EColorSelectorDrawStyle DefaultDrawStyle = EColorSelectorDrawStyle.Hue;

		/// <summary>
		/// Width of the strip on each side that holds an arrow; the gradient is drawn only between
		/// the two strips.
		/// </summary>
		private const int ARROW_COLUMN_WIDTH = 11;
		private const int ARROW_HEIGHT = 8;
		private const int ARROW_HEIGHT_HALF = 4;

		/// <summary>
		/// Marker row relative to DisplayRectangle's top, clamped to 0..DisplayRectangle.Height.
		/// </summary>
		private int m_intMarkerY;
		private bool m_bIsDragging = false;

		private HslColor m_intHslColor = HslColor.Empty;
		private Color	m_intRgbColor = Color.Empty;
		private EColorSelectorDrawStyle m_intDrawStyle = EColorSelectorDrawStyle.Hue;


		public ColorSliderControl() :
			base()
		{
			// User painting with optimized double buffering, and a full redraw on every resize so
			// the gradient stretches to the new height.
			base.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			// Starts from HSL (1, 1, 1), and the matching RGB value is derived at once so both
			// fields agree from the start.
			m_intHslColor = new HslColor(1f, 1f, 1f);
			m_intRgbColor = m_intHslColor.ToRgb();
		}

		/// <summary>
		/// Padding changes the base DisplayRectangle, so the marker is placed again by layout and
		/// the control is repainted.
		/// </summary>
		protected override void OnPaddingChanged(EventArgs e)
		{
			base.PerformLayout();
			base.Invalidate();
			base.OnPaddingChanged(e);
		}

		/// <summary>
		/// Shrinks the area vertically so an arrow centred on the top or bottom row still fits
		/// inside the control. Example: a base rectangle with Y 0 and height 100 gives Y 4 and
		/// height 91, so rows run from 4 to 95 and an arrow there reaches row 99.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rc = base.DisplayRectangle;
				rc.Y += ARROW_HEIGHT_HALF;
				rc.Height -= ARROW_HEIGHT;
				rc.Height -= 1;
				return rc;
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			// Subscribers are dropped only once and only on explicit disposal, so the control
			// holds no references to handlers after it is disposed.
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					ColorChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		protected virtual void OnColorChanged(EventArgs e)
		{
			if (ColorChanged != null)
			{
				ColorChanged(this, e);
			}
		}

		/// <summary>
		/// Maps a pointer position to a new color. Only the clamped Y offset affects the result.
		/// The color is set only when that row differs from the current marker, so moving the
		/// pointer sideways or holding it still raises no ColorChanged.
		/// </summary>
		private void UpdateMarkerLocation(Point pntMarkerLocation)
		{
			Rectangle rc = DisplayRectangle;
			pntMarkerLocation.X -= rc.Left;
			pntMarkerLocation.Y -= rc.Top;

			if (pntMarkerLocation.X < 0)
			{
				pntMarkerLocation.X = 0;
			}
			else if (pntMarkerLocation.X > rc.Width)
			{
				pntMarkerLocation.X = rc.Width;
			}

			if (pntMarkerLocation.Y < 0)
			{
				pntMarkerLocation.Y = 0;
			}
			else if (pntMarkerLocation.Y > rc.Height)
			{
				pntMarkerLocation.Y = rc.Height;
			}
			if (pntMarkerLocation.Y != m_intMarkerY)
			{
				// Goes through the property setter, which also moves m_intMarkerY, repaints and
				// raises ColorChanged.
				this.HslColor = GetColor(pntMarkerLocation.Y, rc);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Drags start only with the left button, and the pressed row is applied at once,
				// so a plain click also sets the value.
				m_bIsDragging = true;
				UpdateMarkerLocation(e.Location);
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (m_bIsDragging)
			{
				UpdateMarkerLocation(e.Location);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if ((e.Button == MouseButtons.Left) && m_bIsDragging)
			{
				m_bIsDragging = false;
				// The release row is applied as well, in case the last move event came before the
				// button was let go.
				UpdateMarkerLocation(e.Location);
			}
			base.OnMouseUp(e);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			// Runs before base layout because a new size changes DisplayRectangle.Height, and with
			// it the row that the current value maps to.
			UpdateMarkerLocationFromHsl();
			base.OnLayout(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rcDisplay = DisplayRectangle;

			// An empty area is skipped, which also keeps the gradient loops from dividing by a
			// zero height.
			if ((rcDisplay.Width > 0) && (rcDisplay.Height > 0))
			{
				Graphics objGraphics = e.Graphics;
				// Shifts the origin so the drawing helpers can work in coordinates relative to
				// DisplayRectangle; the shift is undone before base.OnPaint.
				objGraphics.TranslateTransform(rcDisplay.X, rcDisplay.Y);

				// The arrows are drawn first; the gradient fills only the middle columns, so it
				// never covers them.
				DrawSlider(objGraphics, m_intMarkerY, rcDisplay);

				switch(DrawStyle)
				{
					case EColorSelectorDrawStyle.Hue:
					{
						DrawHue(objGraphics, rcDisplay);
						break;
					}
					case EColorSelectorDrawStyle.Saturation:
					{
						DrawSaturation(objGraphics, rcDisplay);
						break;
					}
					case EColorSelectorDrawStyle.Brightness:
					{
						DrawLuminance(objGraphics, rcDisplay);
						break;
					}
					case EColorSelectorDrawStyle.Red:
					{
						DrawRed(objGraphics, rcDisplay);
						break;
					}
					case EColorSelectorDrawStyle.Green:
					{
						DrawGreen(objGraphics, rcDisplay);
						break;
					}
					case EColorSelectorDrawStyle.Blue:
					{
						DrawBlue(objGraphics, rcDisplay);
						break;
					}
				}
				objGraphics.TranslateTransform(-rcDisplay.X, -rcDisplay.Y);
			}
			base.OnPaint(e);
		}

		[DefaultValue(EColorSelectorDrawStyle.Hue)]
		public EColorSelectorDrawStyle DrawStyle
		{
			get
			{
				return m_intDrawStyle;
			}
			set
			{
				if (value != m_intDrawStyle)
				{
					m_intDrawStyle = value;
					// The same color sits at a different row for each style, so the marker must be
					// recomputed.
					UpdateMarkerLocationFromHsl();
					base.Invalidate();
				}
			}
		}

		[Browsable(false)]
		public HslColor HslColor
		{
			get
			{
				return m_intHslColor;
			}
			set
			{
				if (value != m_intHslColor)
				{
					m_intHslColor = value;
					m_intRgbColor = m_intHslColor.ToRgb();

					UpdateMarkerLocationFromHsl();
					base.Invalidate();

					OnColorChanged(EventArgs.Empty);
				}
			}
		}

		public Color RgbColor
		{
			get
			{
				return m_intRgbColor;
			}
			set
			{
				if (value != m_intRgbColor)
				{
					m_intRgbColor = value;
					// The HSL side is derived through ColorUtility, which keeps both fields on the
					// same color before the marker is placed.
					m_intHslColor = ColorUtility.ToHsl(m_intRgbColor);

					UpdateMarkerLocationFromHsl();
					base.Invalidate();

					OnColorChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Draws two arrows, 8 pixels tall and centred on intPosition. The left arrow has its tip
		/// at x 7 and points right; the right arrow mirrors it with its tip at width minus 8. Both
		/// are filled white and outlined in gray.
		/// </summary>
		private void DrawSlider(Graphics objGraphics, int intPosition, Rectangle rcDisplay)
		{
			int intWinWidth = rcDisplay.Width;

			using (Brush bgBrush = new SolidBrush(Color.White))
			{
				using (Pen fgPen = new Pen(Color.FromArgb(116, 114, 106)))
				{
					Point[] apntPolygon = new Point[] 
					{
						new Point(1, intPosition - ARROW_HEIGHT_HALF),
						new Point(ARROW_HEIGHT_HALF - 1, intPosition - ARROW_HEIGHT_HALF),
						new Point(ARROW_COLUMN_WIDTH - ARROW_HEIGHT_HALF, intPosition),
						new Point(ARROW_HEIGHT_HALF - 1, intPosition + ARROW_HEIGHT_HALF),
						new Point(1, intPosition + ARROW_HEIGHT_HALF),
						new Point(0, intPosition + ARROW_HEIGHT_HALF - 1),
						new Point(0, intPosition - ARROW_HEIGHT_HALF + 1)
					};
					objGraphics.FillPolygon(bgBrush, apntPolygon);
					objGraphics.DrawPolygon(fgPen, apntPolygon);

					apntPolygon = new Point[] 
					{
						new Point(intWinWidth - 2, intPosition - ARROW_HEIGHT_HALF),
						new Point(intWinWidth - ARROW_HEIGHT_HALF, intPosition - ARROW_HEIGHT_HALF),
						new Point(intWinWidth - ARROW_COLUMN_WIDTH + ARROW_HEIGHT_HALF - 1, intPosition),
						new Point(intWinWidth - ARROW_HEIGHT_HALF, intPosition + ARROW_HEIGHT_HALF),
						new Point(intWinWidth - 2, intPosition + ARROW_HEIGHT_HALF),
						new Point(intWinWidth - 1, intPosition + ARROW_HEIGHT_HALF - 1),
						new Point(intWinWidth - 1, intPosition - ARROW_HEIGHT_HALF + 1)
					};
					objGraphics.FillPolygon(bgBrush, apntPolygon);
					objGraphics.DrawPolygon(fgPen, apntPolygon);
				}
			}
		}

		/// <summary>
		/// One line per row from hue 1 at the top to 0 at the bottom. Saturation and lightness stay
		/// fixed, so this strip does not follow the current color.
		/// </summary>
		private void DrawHue(Graphics objGraphics, Rectangle rcDisplay)
		{
			HslColor objHue = new HslColor(1f, 1f, 1f);
			int intWinWidth = rcDisplay.Width;
			int intWinHeight = rcDisplay.Height;
			for (int y = 0; y <= intWinHeight; y++)
			{
				objHue.Hue = 1f - (float)y / intWinHeight;
				using (Pen objPen = new Pen(objHue.ToRgb()))
				{
					objGraphics.DrawLine(objPen, new Point(ARROW_COLUMN_WIDTH, y), new Point(intWinWidth - ARROW_COLUMN_WIDTH - 1, y));
				}
			}
		}

		private void DrawSaturation(Graphics objGraphics, Rectangle rcDisplay)
		{
			// Hue and lightness come from the current color, so this gradient changes whenever the
			// selected color changes.
			HslColor objHue = new HslColor(this.HslColor.Hue, 1f, this.HslColor.Lightness);
			int intWinWidth = rcDisplay.Width;
			int intWinHeight = rcDisplay.Height;
			for (int y = 0; y <= intWinHeight; y++)
			{
				objHue.Saturation = 1f - (float)y / intWinHeight;
				using (Pen objPen = new Pen(objHue.ToRgb()))
				{
					objGraphics.DrawLine(objPen, new Point(ARROW_COLUMN_WIDTH, y), new Point(intWinWidth - ARROW_COLUMN_WIDTH - 1, y));
				}
			}
		}

		private void DrawLuminance(Graphics objGraphics, Rectangle rcDisplay)
		{
			// Hue and saturation come from the current color; only lightness varies, from 1 at the
			// top to 0 at the bottom.
			HslColor objHue = new HslColor(this.HslColor.Hue, this.HslColor.Saturation, 1f);
			int intWinWidth = rcDisplay.Width;
			int intWinHeight = rcDisplay.Height;
			for (int y = 0; y <= intWinHeight; y++)
			{
				objHue.Lightness = 1f - (float)y / intWinHeight;
				using (Pen objPen = new Pen(objHue.ToRgb()))
				{
					objGraphics.DrawLine(objPen, new Point(ARROW_COLUMN_WIDTH, y), new Point(intWinWidth - ARROW_COLUMN_WIDTH - 1, y));
				}
			}
		}

		/// <summary>
		/// The red channel falls from 255 at the top to 0 at the bottom, while green and blue are
		/// taken from RgbColor. Example: with a height of 91, row 45 gives 255 minus round(126.1),
		/// which is 129.
		/// </summary>
		private void DrawRed(Graphics objGraphics, Rectangle rcDisplay)
		{
			int intWinWidth = rcDisplay.Width;
			int intWinHeight = rcDisplay.Height;
			Color objColor = this.RgbColor;

			for (int y = 0; y <= intWinHeight; y++)
			{
				int intRed = 255 - (int)Math.Round(255f * ((float)y / intWinHeight));
				using (Pen objPen = new Pen(Color.FromArgb(intRed, objColor.G, objColor.B)))
				{
					objGraphics.DrawLine(objPen, new Point(ARROW_COLUMN_WIDTH, y), new Point(intWinWidth - ARROW_COLUMN_WIDTH - 1, y));
				}
			}
		}

		private void DrawGreen(Graphics objGraphics, Rectangle rcDisplay)
		{
			int intWinWidth = rcDisplay.Width;
			int intWinHeight = rcDisplay.Height;
			Color objColor = this.RgbColor;

			for (int y = 0; y <= intWinHeight; y++)
			{
				int intGreen = 255 - (int)Math.Round(255f * ((float)y / intWinHeight));
				using (Pen objPen = new Pen(Color.FromArgb(objColor.R, intGreen, objColor.B)))
				{
					objGraphics.DrawLine(objPen, new Point(ARROW_COLUMN_WIDTH, y), new Point(intWinWidth - ARROW_COLUMN_WIDTH - 1, y));
				}
			}
		}

		private void DrawBlue(Graphics objGraphics, Rectangle rcDisplay)
		{
			int intWinWidth = rcDisplay.Width;
			int intWinHeight = rcDisplay.Height;
			Color objColor = this.RgbColor;

			for (int y = 0; y <= intWinHeight; y++)
			{
				int intBlue = 255 - (int)Math.Round(255f * ((float)y / intWinHeight));
				using (Pen objPen = new Pen(Color.FromArgb(objColor.R, objColor.G, intBlue)))
				{
					objGraphics.DrawLine(objPen, new Point(ARROW_COLUMN_WIDTH, y), new Point(intWinWidth - ARROW_COLUMN_WIDTH - 1, y));
				}
			}
		}

		/// <summary>
		/// Converts the value of the active component to a row, with 1 (or 255) at row 0 and 0 at
		/// the bottom. Example: a height of 100 with hue 0.25 gives 100 minus 25, which is 75. A
		/// red of 128 with a height of 91 gives 91 minus round(45.68), which is 45.
		/// </summary>
		private void UpdateMarkerLocationFromHsl()
		{
			Rectangle rc = this.DisplayRectangle;
			int intWinHeight = rc.Height;
			switch(DrawStyle)
			{
				case EColorSelectorDrawStyle.Hue:
				{
					m_intMarkerY = intWinHeight - (int)Math.Round(intWinHeight * HslColor.Hue);
					break;
				}
				case EColorSelectorDrawStyle.Saturation:
				{
					m_intMarkerY = intWinHeight - (int)Math.Round(intWinHeight * HslColor.Saturation);
					break;
				}
				case EColorSelectorDrawStyle.Brightness:
				{
					m_intMarkerY = intWinHeight - (int)Math.Round(intWinHeight * HslColor.Lightness);
					break;
				}
				case EColorSelectorDrawStyle.Red:
				{
					m_intMarkerY = intWinHeight - (int)Math.Round(intWinHeight * (RgbColor.R / 255f));
					break;
				}
				case EColorSelectorDrawStyle.Green:
				{
					m_intMarkerY = intWinHeight - (int)Math.Round(intWinHeight * (RgbColor.G / 255f));
					break;
				}
				case EColorSelectorDrawStyle.Blue:
				{
					m_intMarkerY = intWinHeight - (int)Math.Round(intWinHeight * (RgbColor.B / 255f));
					break;
				}
			}

			// Keeps the marker within 0..height even if a component lies outside its usual range.
			if (m_intMarkerY < 0)
			{
				m_intMarkerY = 0;
			}
			else if (m_intMarkerY >= intWinHeight)
			{
				m_intMarkerY = intWinHeight;
			}
		}

		/// <summary>
		/// Inverse of UpdateMarkerLocationFromHsl. The HSL styles replace one component and keep
		/// the other two. The RGB styles rebuild one channel from the current RgbColor and convert
		/// the result to HSL. Any other style throws.
		/// </summary>
		private HslColor GetColor(int intLocationY, Rectangle rcDisplay)
		{
			int intWinHeight = rcDisplay.Height;
			switch(DrawStyle)
			{
				case EColorSelectorDrawStyle.Hue:
				{
					return new HslColor(1 - (intLocationY / (float)intWinHeight), this.HslColor.Saturation, this.HslColor.Lightness);
				}
				case EColorSelectorDrawStyle.Saturation:
				{
					return new HslColor(this.HslColor.Hue, 1 - (intLocationY / (float)intWinHeight), this.HslColor.Lightness);
				}
				case EColorSelectorDrawStyle.Brightness:
				{
					return new HslColor(this.HslColor.Hue, this.HslColor.Saturation, 1 - (intLocationY / (float)intWinHeight));
				}
				case EColorSelectorDrawStyle.Red:
				{
					int intRed = 255 - (int)Math.Round(255f * ((float)intLocationY / intWinHeight));
					return ColorUtility.ToHsl(Color.FromArgb(intRed, this.RgbColor.G, this.RgbColor.B));
				}
				case EColorSelectorDrawStyle.Green:
				{
					int intGreen = 255 - (int)Math.Round(255f * ((float)intLocationY / intWinHeight));
					return ColorUtility.ToHsl(Color.FromArgb(this.RgbColor.R, intGreen, this.RgbColor.B));
				}
				case EColorSelectorDrawStyle.Blue:
				{
					int intBlue = 255 - (int)Math.Round(255f * ((float)intLocationY / intWinHeight));
					return ColorUtility.ToHsl(Color.FromArgb(this.RgbColor.R, this.RgbColor.G, intBlue));
				}
			}
			throw new ApplicationException("Unsupported draw style!");
		}
	}
}
