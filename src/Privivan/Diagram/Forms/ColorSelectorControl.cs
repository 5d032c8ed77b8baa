/*
 * A color picker surface that paints a plane of two color components, with the third held at the
 * current color's value, according to DrawStyle. A circle marker shows where the current color
 * lies. A left-button press or drag turns the mouse point, clamped to DisplayRectangle, into a new
 * HslColor through GetColor. The HslColor and RgbColor setters keep both forms of the color in
 * step, re-place the marker through UpdateMarkerLocationFromHsl, repaint and raise ColorChanged.
 * Layout, padding and draw style changes also recompute the marker, so it tracks the current
 * display size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Privivan.Drawing;
using System.Windows.Forms;
using Privivan.Ui.Forms;
using System.ComponentModel;

namespace Privivan.Diagram.Forms
{
	/// <summary>
	/// Marks ColorChanged as the event that form designers wire by default.
	/// </summary>
	[DefaultEvent("ColorChanged")]
	public class ColorSelectorControl : VisualStyleControl
	{
		#region Fields

		public const EColorSelectorDrawStyle DefaultDrawStyle = EColorSelectorDrawStyle.Hue;

		/// <summary>
		/// Current color in HSL form; the marker and gradient math treat its components as 0..1
		/// fractions, and the constructor and both color setters keep it in step with
		/// m_intRgbColor.
		/// </summary>
		private HslColor m_intHslColor = HslColor.Empty;
		private Color m_intRgbColor = Color.Empty;
		/// <summary>
		/// Marker position relative to the top-left of DisplayRectangle, clamped to 0..Width and
		/// 0..Height. Only UpdateMarkerLocationFromHsl writes it, so it reflects the stored color
		/// rather than the raw mouse point.
		/// </summary>
		private Point m_pntMarker;
		/// <summary>
		/// True between a left-button press and its release; mouse moves change the color only
		/// while it is set.
		/// </summary>
		private bool m_bIsDragging;
		private EColorSelectorDrawStyle m_intDrawStyle;

		#endregion

		#region Events

		public event EventHandler ColorChanged;

		#endregion

		#region Constructors

		public ColorSelectorControl()
		{
			// Owner-drawn, double-buffered painting; ResizeRedraw repaints the whole gradient
			// whenever the size changes.
			SetStyle(ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw
				| ControlStyles.SupportsTransparentBackColor
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer, true);
			// Starts with hue, saturation and lightness all at 1 and derives the matching RGB, so
			// both fields agree before any setter runs.
			m_intHslColor = new HslColor(1, 1, 1);
			m_intRgbColor = ((HslColor)m_intHslColor).ToRgb();
		}

		#endregion

		#region Methods

		protected override void OnPaddingChanged(EventArgs e)
		{
			// Relayout re-places the marker through OnLayout, and the gradient is repainted for
			// the new padding.
			PerformLayout();
			Invalidate();

			base.OnPaddingChanged(e);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// Drops all subscribers so the disposed control keeps no handler references.
					ColorChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button starts a drag; the press point itself already selects a color.
			if (e.Button == MouseButtons.Left)
			{
				m_bIsDragging = true;
				UpdateMarkerLocation(e.Location);
			}
			base.OnMouseDown(e);
		}

		private void UpdateMarkerLocation(Point pntMarkerLocation)
		{
			// The mouse point is in client coordinates, so it is shifted to be relative to
			// DisplayRectangle and clamped to its bounds, inclusive of Width and Height. Example:
			// a display at (2,2) sized 100x50 with the mouse at (150,-10) gives (148,-12) and then
			// (100,0), which in Hue style means saturation 1 and lightness 1.
			Rectangle rcDisplay = DisplayRectangle;

			pntMarkerLocation.X -= rcDisplay.Left;
			pntMarkerLocation.Y -= rcDisplay.Top;

			if (pntMarkerLocation.X < 0)
			{
				pntMarkerLocation.X = 0;
			}
			else if (pntMarkerLocation.X > rcDisplay.Width)
			{
				pntMarkerLocation.X = rcDisplay.Width;
			}

			if (pntMarkerLocation.Y < 0)
			{
				pntMarkerLocation.Y = 0;
			}
			else if (pntMarkerLocation.Y > rcDisplay.Height)
			{
				pntMarkerLocation.Y = rcDisplay.Height;
			}

			// Skips the work when the point equals the current marker. Otherwise the color is set
			// through HslColor, whose setter recomputes m_pntMarker from the new color, repaints
			// and raises ColorChanged.
			if (pntMarkerLocation.X != m_pntMarker.X
                || pntMarkerLocation.Y != m_pntMarker.Y)
            {
                HslColor = GetColor(pntMarkerLocation, rcDisplay);
            }
        }

		protected virtual void OnColorChanged(EventArgs e)
        {
            // Called by both color setters only after the state and marker are updated, so
            // handlers see the new color.
            if (ColorChanged != null)
            {
                ColorChanged(this, e);
            }
        }

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Moves are ignored unless a left-button press in this control started a drag.
			if (m_bIsDragging)
			{
				UpdateMarkerLocation(e.Location);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing applies the final position once more and ends the drag; a release with no
			// drag in progress changes nothing.
			if (e.Button == MouseButtons.Left && m_bIsDragging)
			{
				m_bIsDragging = false;
				UpdateMarkerLocation(e.Location);
			}
			base.OnMouseUp(e);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			// The display size may have changed, so the marker is recomputed from the stored color
			// instead of keeping its old pixel coordinates.
			UpdateMarkerLocationFromHsl();

			base.OnLayout(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rcDisplay = DisplayRectangle;
			// Nothing is painted when the display area has zero width or height.
			if (rcDisplay.Width > 0 && rcDisplay.Height > 0)
			{
				Graphics objGraphics = e.Graphics;
				// Moves the origin to DisplayRectangle's corner so the draw helpers and the marker
				// work in 0-based display coordinates; the shift is undone after the marker is
				// drawn.
				objGraphics.TranslateTransform(rcDisplay.X, rcDisplay.Y);

				// Each style paints a plane of two components with the third fixed at the current
				// color; the marker is then drawn on top.
				switch (DrawStyle)
				{
					case EColorSelectorDrawStyle.Hue:
                        DrawHue(objGraphics, rcDisplay);
                        break;
					case EColorSelectorDrawStyle.Saturation:
                        DrawSaturation(objGraphics, rcDisplay);
                        break;
					case EColorSelectorDrawStyle.Brightness:
                        DrawLuminance(objGraphics, rcDisplay);
                        break;
					case EColorSelectorDrawStyle.Red:
                        DrawRed(objGraphics, rcDisplay);
                        break;
					case EColorSelectorDrawStyle.Green:
                        DrawGreen(objGraphics, rcDisplay);
                        break;
					case EColorSelectorDrawStyle.Blue:
                        DrawBlue(objGraphics, rcDisplay);
                        break;
				}
				DrawMarker(objGraphics, rcDisplay);

				objGraphics.TranslateTransform(-rcDisplay.X, -rcDisplay.Y);
			}

			base.OnPaint(e);
		}

		#endregion

		#region Properties

		[DefaultValue(EColorSelectorDrawStyle.Hue)]
		public EColorSelectorDrawStyle DrawStyle
		{
			get { return m_intDrawStyle; }
			set
			{
				// A new style changes which components the axes stand for, so the marker is
				// re-placed for the same color.
				if (value != m_intDrawStyle)
				{
					m_intDrawStyle = value;

					UpdateMarkerLocationFromHsl();
					Invalidate();
				}
			}
		}

		[Browsable(false)]
		public HslColor HslColor
		{
			get { return m_intHslColor; }
			set
			{
				// RGB is derived before the marker update because the RGB draw styles read
				// RgbColor when placing the marker.
				if (value != m_intHslColor)
                {
                    m_intHslColor = value;
                    m_intRgbColor = m_intHslColor.ToRgb();

                    UpdateMarkerLocationFromHsl();
                    Invalidate();

                    OnColorChanged(EventArgs.Empty);
                }
			}
		}

		public Color RgbColor
		{
			get { return m_intRgbColor; }
			set
            {
                // HSL is derived first because the HSL draw styles place the marker from HslColor;
                // like the HslColor setter, this one ends by repainting and raising ColorChanged.
                if (value != m_intRgbColor)
                {
                    m_intRgbColor = value;
                    m_intHslColor = m_intRgbColor.ToHsl();

                    UpdateMarkerLocationFromHsl();
                    Invalidate();

                    OnColorChanged(EventArgs.Empty);
                }
			}
		}

		#endregion

		#region Paint Methods

		private void DrawMarker(Graphics objGraphics, Rectangle rcDisplay)
		{
			// Picks the ring color from the color under the marker: white on darker colors
			// (lightness below 200/255) and on light, saturated colors (saturation above 70/255)
			// whose hue is below 26/360 or above 200/360; black otherwise.
			HslColor intColor = GetColor(m_pntMarker, rcDisplay);

            Color intMarkerColor = Color.Black;
            if (intColor.Lightness < (200f / 255f))
            {
                intMarkerColor = Color.White;
            }
            else if (intColor.Hue < (26f / 360f) //Orange
                || intColor.Hue > (200f / 360f))
            {
                if (intColor.Saturation > (70f / 255f))
                {
                    intMarkerColor = Color.White;
                }
            }

            using (Pen objPen = new Pen(intMarkerColor))
            {
                // Draws a 10x10 circle centered on the marker point.
                objGraphics.DrawEllipse(objPen, m_pntMarker.X - 5, m_pntMarker.Y - 5, 10, 10);
            }
        }

        /// <summary>
        /// Hue style keeps the current hue. Each row is a horizontal gradient from saturation 0 at
        /// the left to 1 at the right, while lightness falls from 1 on row 0 to one step short of 0
        /// on the last row; a height of 100 gives 1.0 down to 0.01.
        /// </summary>
        private void DrawHue(Graphics objGraphics, Rectangle rcDisplay)
        {
            HslColor intColor1 = HslColor.Empty; //Start / Top
            HslColor intColor2 = HslColor.Empty; //End / Bottom

            intColor1.Hue = HslColor.Hue;
            intColor2.Hue = HslColor.Hue;

            intColor1.Saturation = 0;
            intColor2.Saturation = 1;

            int intWidth = rcDisplay.Width;
            int intHeight = rcDisplay.Height;
            for (int intIndex = 0; intIndex < intHeight; intIndex++)
            {
                float fltLightness = 1f - intIndex / (float)intHeight;

                intColor1.Lightness = fltLightness;
                intColor2.Lightness = fltLightness;

                // The brush starts one pixel left of the strip and ends at its right edge, so the
                // whole row 0..width-1 lies within a single gradient pass rather than a tiled
                // repeat.
                using (LinearGradientBrush objBrush = new LinearGradientBrush(
                    new Rectangle(-1, -1, intWidth + 1, 1),
                    intColor1.ToRgb(),
                    intColor2.ToRgb(),
                    0f, false))
                {
                    objGraphics.FillRectangle(
                        objBrush,
                        new Rectangle(0, intIndex, intWidth, 1));
                }
            }
        }

        /// <summary>
        /// Saturation style keeps the current saturation. Column i takes hue i/width, and each
        /// column is a vertical gradient from lightness 1 at the top to 0 at the bottom.
        /// </summary>
        private void DrawSaturation(Graphics objGraphics, Rectangle rcDisplay)
        {
            HslColor intColor1 = HslColor.Empty; //Start / Top
            HslColor intColor2 = HslColor.Empty; //End / Bottom

            intColor1.Saturation = HslColor.Saturation;
            intColor2.Saturation = HslColor.Saturation;

            intColor1.Lightness = 1;
            intColor2.Lightness = 0;

            int intWidth = rcDisplay.Width;
            int intHeight = rcDisplay.Height;
            for (int intIndex = 0; intIndex < intWidth; intIndex++)
            {
                float fltHue = intIndex / (float)intWidth;

                intColor1.Hue = fltHue;
                intColor2.Hue = fltHue;

                // An angle of 90 runs the gradient top to bottom; the brush again starts one pixel
                // outside the strip.
                using (LinearGradientBrush objBrush = new LinearGradientBrush(
                    new Rectangle(-1, -1, 1, intHeight + 1),
                    intColor1.ToRgb(),
                    intColor2.ToRgb(),
                    90f, false))
                {
                    objGraphics.FillRectangle(
                        objBrush,
                        new Rectangle(intIndex, 0, 1, intHeight));
                }
            }
        }

        /// <summary>
        /// Brightness style keeps the current lightness. Hue steps across the columns as in
        /// DrawSaturation, and each column runs from saturation 1 at the top to 0 at the bottom,
        /// matching the Y mapping in GetColor.
        /// </summary>
        private void DrawLuminance(Graphics objGraphics, Rectangle rcDisplay)
        {
            HslColor intColor1 = HslColor.Empty; //Start / Top
            HslColor intColor2 = HslColor.Empty; //End / Bottom

            intColor1.Lightness = HslColor.Lightness;
            intColor2.Lightness = HslColor.Lightness;

            intColor1.Saturation = 1;
            intColor2.Saturation = 0;

            int intWidth = rcDisplay.Width;
            int intHeight = rcDisplay.Height;
            for (int intIndex = 0; intIndex < intWidth; intIndex++)
            {
                float fltHue = intIndex / (float)intWidth;

                intColor1.Hue = fltHue;
                intColor2.Hue = fltHue;

                using (LinearGradientBrush objBrush = new LinearGradientBrush(
                    new Rectangle(-1, -1, 1, intHeight + 1),
                    intColor1.ToRgb(),
                    intColor2.ToRgb(),
                    90f, false))
                {
                    objGraphics.FillRectangle(
                        objBrush,
                        new Rectangle(intIndex, 0, 1, intHeight));
                }
            }
        }

        /// <summary>
        /// Red style keeps the current red. Rows carry green from 255 at the top downward, and each
        /// row blends blue from 0 to 255 left to right; with a height of 100, row 20 gets green
        /// round(255 - 51) = 204.
        /// </summary>
        private void DrawRed(Graphics objGraphics, Rectangle rcDisplay)
        {
            int intR = RgbColor.R;

            int intWidth = rcDisplay.Width;
            int intHeight = rcDisplay.Height;
            for (int intIndex = 0; intIndex < intHeight; intIndex++)
            {
                int intG = (int)Math.Round(255f - 255f * (intIndex / (float)intHeight));

                using (LinearGradientBrush objBrush = new LinearGradientBrush(
                    new Rectangle(-1, -1, intWidth + 1, 1),
                    Color.FromArgb(intR, intG, 0),
                    Color.FromArgb(intR, intG, 255),
                    0f, false))
                {
                    objGraphics.FillRectangle(
                        objBrush,
                        new Rectangle(0, intIndex, intWidth, 1));
                }
            }
        }

        /// <summary>
        /// Green style keeps the current green; rows carry red and blue runs left to right,
        /// matching GetColor's Green case.
        /// </summary>
        private void DrawGreen(Graphics objGraphics, Rectangle rcDisplay)
        {
            int intG = RgbColor.G;

            int intWidth = rcDisplay.Width;
            int intHeight = rcDisplay.Height;
            for (int intIndex = 0; intIndex < intHeight; intIndex++)
            {
                int intR = (int)Math.Round(255f - 255f * (intIndex / (float)intHeight));

                using (LinearGradientBrush objBrush = new LinearGradientBrush(
                    new Rectangle(-1, -1, intWidth + 1, 1),
                    Color.FromArgb(intR, intG, 0),
                    Color.FromArgb(intR, intG, 255),
                    0f, false))
                {
                    objGraphics.FillRectangle(
                        objBrush,
                        new Rectangle(0, intIndex, intWidth, 1));
                }
            }
        }

        /// <summary>
        /// Blue style keeps the current blue; rows carry green and red runs left to right, so the
        /// axes differ from the Red and Green styles.
        /// </summary>
        private void DrawBlue(Graphics objGraphics, Rectangle rcDisplay)
        {
            int intB = RgbColor.B;

            int intWidth = rcDisplay.Width;
            int intHeight = rcDisplay.Height;
            for (int intIndex = 0; intIndex < intHeight; intIndex++)
            {
                int intG = (int)Math.Round(255f - 255f * (intIndex / (float)intHeight));

                using (LinearGradientBrush objBrush = new LinearGradientBrush(
                    new Rectangle(-1, -1, intWidth + 1, 1),
                    Color.FromArgb(0, intG, intB),
                    Color.FromArgb(255, intG, intB),
                    0f, false))
                {
                    objGraphics.FillRectangle(
                        objBrush,
                        new Rectangle(0, intIndex, intWidth, 1));
                }
            }
        }

        #endregion

        #region Marker Methods

        /// <summary>
        /// The inverse of GetColor: turns the stored color's two free components into a pixel
        /// position in the current DisplayRectangle, then clamps it to 0..Width and 0..Height.
        /// Example: Hue style on a 200x100 display with saturation 0.25 and lightness 0.7 gives
        /// (50, 30).
        /// </summary>
        private void UpdateMarkerLocationFromHsl()
        {
            Rectangle rcDisplay = DisplayRectangle;
            int intWidth = rcDisplay.Width;
            int intHeight = rcDisplay.Height;

			switch (DrawStyle)
			{
				case EColorSelectorDrawStyle.Hue:
					m_pntMarker.X = (int)Math.Round(intWidth * HslColor.Saturation);
					m_pntMarker.Y = (int)Math.Round(intHeight * (1 - HslColor.Lightness));
					break;
				case EColorSelectorDrawStyle.Saturation:
					m_pntMarker.X = (int)Math.Round(intWidth * HslColor.Hue);
					m_pntMarker.Y = (int)Math.Round(intHeight * (1 - HslColor.Lightness));
					break;
				case EColorSelectorDrawStyle.Brightness:
					m_pntMarker.X = (int)Math.Round(intWidth * HslColor.Hue);
					m_pntMarker.Y = (int)Math.Round(intHeight * (1 - HslColor.Saturation));
					break;
				case EColorSelectorDrawStyle.Red:
					m_pntMarker.X = (int)Math.Round(intWidth * (RgbColor.B / 255f));
					m_pntMarker.Y = (int)Math.Round(intHeight * (1 - RgbColor.G / 255f));
					break;
				case EColorSelectorDrawStyle.Green:
					m_pntMarker.X = (int)Math.Round(intWidth * (RgbColor.B / 255f));
					m_pntMarker.Y = (int)Math.Round(intHeight * (1 - RgbColor.R / 255f));
					break;
				case EColorSelectorDrawStyle.Blue:
					m_pntMarker.X = (int)Math.Round(intWidth * (RgbColor.R / 255f));
					m_pntMarker.Y = (int)Math.Round(intHeight * (1 - RgbColor.G / 255f));
					break;
			}

			// Clamping keeps the marker inside the area whatever values the rounding produces.
			if (m_pntMarker.X < 0)
			{
				m_pntMarker.X = 0;
			}
			else if (m_pntMarker.X > intWidth)
			{
				m_pntMarker.X = intWidth;
			}

			if (m_pntMarker.Y < 0)
			{
				m_pntMarker.Y = 0;
			}
			else if (m_pntMarker.Y > intHeight)
			{
				m_pntMarker.Y = intHeight;
			}
		}

		/// <summary>
		/// Maps a display-relative point to a color for the current style: X and the inverted Y
		/// become the two plotted components, and the third comes from the current color. RGB
		/// styles build a Color with components rounded to 0..255 and convert it to HSL. Example:
		/// Red style on a 100x50 display with current red 10 and point (20,10) gives RGB (10, 204,
		/// 51).
		/// </summary>
		private HslColor GetColor(
			Point pntLocation,
			Rectangle rcDisplay)
		{
			int intWidth = rcDisplay.Width;
			int intHeight = rcDisplay.Height;

			switch (DrawStyle)
			{
				case EColorSelectorDrawStyle.Hue:
					return new HslColor(
						HslColor.Hue,
						pntLocation.X / (float)intWidth,
						1 - pntLocation.Y / (float)intHeight);

				case EColorSelectorDrawStyle.Saturation:
					return new HslColor(
						pntLocation.X / (float)intWidth,
						HslColor.Saturation,
						1 - pntLocation.Y / (float)intHeight);

				case EColorSelectorDrawStyle.Brightness:
					return new HslColor(
						pntLocation.X / (float)intWidth,
						1 - pntLocation.Y / (float)intHeight,
						HslColor.Lightness);

				case EColorSelectorDrawStyle.Red:
					return Color.FromArgb(
						RgbColor.R,
						(int)Math.Round(255f * (1 - pntLocation.Y / (float)intHeight)),
						(int)Math.Round(255f * pntLocation.X / intWidth)).ToHsl();

				case EColorSelectorDrawStyle.Green:
					return Color.FromArgb(
						(int)Math.Round(255f * (1 - pntLocation.Y / (float)intHeight)),
						RgbColor.G,
						(int)Math.Round(255f * pntLocation.X / intWidth)).ToHsl();

				case EColorSelectorDrawStyle.Blue:
					return Color.FromArgb(
						(int)Math.Round(255f * (pntLocation.X / (float)intWidth)),
						(int)Math.Round(255f * (1 - pntLocation.Y / (float)intHeight)),
						RgbColor.B).ToHsl();
			}
			// Reached only for a DrawStyle outside the six handled values.
			throw new ApplicationException("Unsupported draw style!");
		}

		#endregion
	}
}
