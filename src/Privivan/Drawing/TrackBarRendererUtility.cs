using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Privivan.Windows.Win32;

namespace Privivan.Drawing
{
    /// <summary>
    /// Helper methods for manipulating track bars.
    /// </summary>
    public static class TrackBarRendererUtility
    {
        /// <summary>
        /// The default size for a horizontal thumb.
        /// </summary>
        public static readonly Size DefaultHorizontalThumbSize = new Size(10, 17);

        /// <summary>
        /// The default size for a top-pointing thumb.
        /// </summary>
        public static readonly Size DefaultTopPointingThumbSize = DefaultHorizontalThumbSize;

        /// <summary>
        /// The default size for a bottom-pointing thumb.
        /// </summary>
        public static readonly Size DefaultBottomPointingThumbSize = DefaultHorizontalThumbSize;

        /// <summary>
        /// The default size for a vertical thumb.
        /// </summary>
        public static readonly Size DefaultVerticalThumbSize = new Size(17, 10);

        /// <summary>
        /// The default size for a left-pointing thumb.
        /// </summary>
        public static readonly Size DefaultLeftPointingThumbSize = DefaultVerticalThumbSize;

        /// <summary>
        /// The default size for a right-pointing thumb.
        /// </summary>
        public static readonly Size DefaultRightPointingThumbSize = DefaultVerticalThumbSize;

        /// <summary>
        /// The thickness in pixels of a tick for a horizontal track bar.
        /// </summary>
        public const int TickSize = 1;

        /// <summary>
        /// The thickness in pixels of a line for a horizontal track bar.
        /// </summary>
        public const int LineSize = 4;

        /// <summary>
        /// Gets a <see cref="VisualStyleRenderer"/> for the
        /// specifed element and text for the specified state.
        /// </summary>
        /// <param name="objElement">The element.</param>
        /// <param name="intState">The state of the specifed element.</param>
        /// <returns>A <see cref="VisualStyleRenderer"/> for the specifed element.</returns>
        private static VisualStyleRenderer GetRendererInternal(VisualStyleElement objElement, TrackBarThumbState intState)
        {
            // The state enum is passed through to the shared renderer, so the returned object is
            // reused and reset by the next call on this thread; use it before asking for another.
            return VisualStyleRendererUtility.GetRenderer(objElement, intState);
        }

        /// <summary>
        /// Gets a <see cref="VisualStyleRenderer"/> for the
        /// specifed element.
        /// </summary>
        /// <param name="objElement">The element.</param>
        /// <returns>A <see cref="VisualStyleRenderer"/> for the specifed element.</returns>
        private static VisualStyleRenderer GetRendererInternal(VisualStyleElement objElement)
        {
            // Uses the state stored in the element itself, which for the Normal elements used here
            // is the normal state.
            return VisualStyleRendererUtility.GetRenderer(objElement);
        }

        /// <summary>
        /// Draws a horizontal track used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the track.</param>
        public static void DrawHorizontalTrack(Graphics objGraphics, Rectangle rcBounds)
        {
            // Empty or inverted bounds draw nothing, so callers can pass a collapsed layout
            // rectangle without guarding it.
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                // With no theme part for the track there is no classic fallback here; the track is
                // simply left undrawn and the line drawn by DrawHorizontalTrackLine carries the
                // visual.
                if (!VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.Track.Normal))
                    return;

                GetRendererInternal(VisualStyleElement.TrackBar.Track.Normal).DrawBackground(objGraphics, rcBounds);
            }
        }

        /// <summary>
        /// Draws a horizontal track line used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the track.</param>
        /// <param name="intEdgeStyle">The edge style.</param>
        public static void DrawHorizontalTrackLine(Graphics objGraphics, Rectangle rcBounds, EdgeStyle intEdgeStyle)
        {
            // Nothing is drawn unless both sides are positive, the same rule every drawing method
            // here keeps.
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                // The themed line borrows the tick part's edge colours; the line is LineSize
                // pixels tall and centred vertically, e.g. a height of 20 puts it at Y + 8.
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.Ticks.Normal))
                {
                    // draw line
                    GetRendererInternal(VisualStyleElement.TrackBar.Ticks.Normal).DrawEdge(objGraphics, new Rectangle(rcBounds.X, rcBounds.Y + (rcBounds.Height - LineSize) / 2, rcBounds.Width, LineSize), Edges.Left | Edges.Top | Edges.Right | Edges.Bottom, intEdgeStyle, EdgeEffects.Flat | EdgeEffects.Soft);
                }
                else
                {
                    // Classic fallback: an outline only, centred the same way. DrawRectangle
                    // paints one pixel past the right and bottom, so the box covers Width + 1 by
                    // LineSize + 1 pixels.
                    objGraphics.DrawRectangle(SystemPens.ControlDark, new Rectangle(
                        rcBounds.X,
                        rcBounds.Y + (rcBounds.Height - LineSize) / 2,
                        rcBounds.Width, LineSize));
                }
            }
        }

        /// <summary>
        /// Draws a vertical track used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the track.</param>
        public static void DrawVerticalTrack(Graphics objGraphics, Rectangle rcBounds)
        {
            // Same guard as the horizontal track; zero or negative sizes are ignored.
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                // As with the horizontal track, an unthemed system gets no vertical track
                // background at all.
                if (!VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.TrackVertical.Normal))
                    return;

                GetRendererInternal(VisualStyleElement.TrackBar.TrackVertical.Normal).DrawBackground(objGraphics, rcBounds);
            }
        }

        /// <summary>
        /// Draws a vertical track line used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the track.</param>
        /// <param name="intEdgeStyle">The edge style.</param>
        public static void DrawVerticalTrackLine(Graphics objGraphics, Rectangle rcBounds, EdgeStyle intEdgeStyle)
        {
            // Vertical counterpart of DrawHorizontalTrackLine with the axes swapped.
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                // The line is LineSize pixels wide and centred horizontally, e.g. a width of 20
                // puts it at X + 8.
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.Ticks.Normal))
                {
                    // draw line
                    GetRendererInternal(VisualStyleElement.TrackBar.Ticks.Normal).DrawEdge(objGraphics, new Rectangle(rcBounds.X + (rcBounds.Width - LineSize) / 2, rcBounds.Y, LineSize, rcBounds.Height), Edges.Left | Edges.Top | Edges.Right | Edges.Bottom, intEdgeStyle, EdgeEffects.Flat | EdgeEffects.Soft);
                }
                else
                {
                    // Classic outline, one pixel wider and taller than the rectangle because of
                    // how DrawRectangle strokes.
                    objGraphics.DrawRectangle(SystemPens.ControlDark, new Rectangle(
                        rcBounds.X + (rcBounds.Width - LineSize) / 2,
                        rcBounds.Y,
                        LineSize, rcBounds.Height));
                }
            }
        }

        /// <summary>
        /// Draws a thumb for a horizontal <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the track.</param>
        /// <param name="intState">The state of the thumb.</param>
        public static void DrawHorizontalThumb(Graphics objGraphics, Rectangle rcBounds, TrackBarThumbState intState)
        {
            // The horizontal thumb has no pointing direction, so the classic fallback is a plain
            // raised rectangle.
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.Thumb.Normal))
                {
                    // The caller's state selects the themed image; the Normal element only
                    // supplies class and part.
                    GetRendererInternal(VisualStyleElement.TrackBar.Thumb.Normal, intState).DrawBackground(objGraphics, rcBounds);
                }
                else
                {
                    DrawThumbInternal(objGraphics, rcBounds, ETrackBarThumbType.Rectangle, intState);
                }
            }
        }

        /// <summary>
        /// Draws a thumb for a vertical <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the track.</param>
        /// <param name="intState">The state of the thumb.</param>
        public static void DrawVerticalThumb(Graphics objGraphics, Rectangle rcBounds, TrackBarThumbState intState)
        {
            // The vertical thumb also falls back to the plain rectangle, since the classic shape
            // does not depend on orientation.
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbVertical.Normal))
                {
                    GetRendererInternal(VisualStyleElement.TrackBar.ThumbVertical.Normal, intState).DrawBackground(objGraphics, rcBounds);
                }
                else
                {
                    DrawThumbInternal(objGraphics, rcBounds, ETrackBarThumbType.Rectangle, intState);
                }
            }
        }

        /// <summary>
        /// Draws a thumb used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the track.</param>
        /// <param name="intThumbType">The type of thumb to draw.</param>
        /// <param name="intState">The state of the thumb.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1306:SetLocaleForDataTypes")]
        private static void DrawThumbInternal(Graphics objGraphics, Rectangle rcBounds, ETrackBarThumbType intThumbType, TrackBarThumbState intState)
        {
            // Classic drawing of a thumb; the clip and rendering origin are both changed and
            // restored, so the caller's Graphics state is left as it was.
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                // set rendering origin
                Point objOldRenderingOrigin = objGraphics.RenderingOrigin;
                // The hatch pattern is anchored to the thumb's corner, so the checkerboard looks
                // the same wherever the thumb is on the track.
                objGraphics.RenderingOrigin = rcBounds.GetTopLeft();
                // The origin is restored in finally even if drawing throws.
                try
                {
                    // Reading Clip gives a copy of the region, which is disposed when the block
                    // ends after it is put back.
                    using (Region objOldClip = objGraphics.Clip)
                    {
                        // Drawing is kept within the bounds, so the edges and polygon cannot spill
                        // onto nearby pixels.
                        objGraphics.IntersectClip(rcBounds);
                        if (ETrackBarThumbType.Rectangle == intThumbType)
                        {
                            // Pressed and disabled thumbs get a 50% hatch of face and highlight
                            // colours; every other state gets a solid face.
                            if (intState == TrackBarThumbState.Pressed || intState == TrackBarThumbState.Disabled)
                            {
                                using (HatchBrush objBrush = new HatchBrush(HatchStyle.Percent50, SystemColors.ButtonFace, SystemColors.ControlLightLight))
                                {
                                    objGraphics.FillRectangle(objBrush, rcBounds);
                                }
                            }
                            else
                                objGraphics.FillRectangle(SystemBrushes.ButtonFace, rcBounds);

                            // The raised border is drawn over the fill, so it has to come after
                            // it.
                            NativeMethods.DrawEdge(objGraphics, ref rcBounds, NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.LEFT | NativeMethods.BF.TOP | NativeMethods.BF.RIGHT | NativeMethods.BF.BOTTOM);
                        }
                        else
                        {
                            // Pointed thumbs: a five-point outline made of a box part and a
                            // triangular tip, which is filled first and then edged piece by piece.
                            Point[] aptPoints = null;
                            int intSize = 0;
                            switch (intThumbType)
                            {
                                case ETrackBarThumbType.LeftPointing:
                                {
                                    // The tip depth is half the height, so the tip meets at a 45°
                                    // angle; a height of 17 gives a tip 8 pixels deep.
                                    intSize = rcBounds.Height / 2;
                                    aptPoints = new Point[]
                                        {
                                            new Point(rcBounds.Right - 1, rcBounds.Top),
                                            new Point(rcBounds.Right - 1, rcBounds.Bottom - 1),
                                            new Point(rcBounds.Left + intSize, rcBounds.Bottom - 1),
                                            new Point(rcBounds.Left, rcBounds.Top + intSize),
                                            new Point(rcBounds.Left + intSize, rcBounds.Top),
                                        };
                                    break;
                                }
                                case ETrackBarThumbType.RightPointing:
                                {
                                    // Mirror of the left-pointing shape, with the tip at the right
                                    // edge and the same half-height depth.
                                    intSize = rcBounds.Height / 2;
                                    aptPoints = new Point[]
                                        {
                                            new Point(rcBounds.Right, rcBounds.Top + intSize),
                                            new Point(rcBounds.Right - intSize, rcBounds.Bottom - 1),
                                            new Point(rcBounds.Left, rcBounds.Bottom - 1),
                                            new Point(rcBounds.Left, rcBounds.Top),
                                            new Point(rcBounds.Right - intSize, rcBounds.Top),
                                        };
                                    break;
                                }
                                case ETrackBarThumbType.TopPointing:
                                {
                                    // Top and bottom thumbs measure the tip from the width
                                    // instead; a width of 10 gives a 5-pixel tip.
                                    intSize = rcBounds.Width / 2;
                                    aptPoints = new Point[]
                                        {
                                            new Point(rcBounds.Left + intSize, rcBounds.Top + 1),
                                            new Point(rcBounds.Right - 1, rcBounds.Top + intSize + 1),
                                            new Point(rcBounds.Right - 1, rcBounds.Bottom - 1),
                                            new Point(rcBounds.Left, rcBounds.Bottom - 1),
                                            new Point(rcBounds.Left, rcBounds.Top + intSize + 1),
                                        };
                                    break;
                                }
                                case ETrackBarThumbType.BottomPointing:
                                {
                                    // The tip is at the bottom and the box part runs from Top to
                                    // Bottom - intSize - 1.
                                    intSize = rcBounds.Width / 2;
                                    aptPoints = new Point[]
                                        {
                                            new Point(rcBounds.Right - 1, rcBounds.Top),
                                            new Point(rcBounds.Right - 1, rcBounds.Bottom - intSize - 1),
                                            new Point(rcBounds.Left + intSize, rcBounds.Bottom - 1),
                                            new Point(rcBounds.Left, rcBounds.Bottom - intSize - 1),
                                            new Point(rcBounds.Left, rcBounds.Top),
                                        };
                                    break;
                                }
                            }

                            // The polygon uses the same pressed/disabled hatch rule as the
                            // rectangular thumb.
                            if (intState == TrackBarThumbState.Pressed || intState == TrackBarThumbState.Disabled)
                            {
                                using (HatchBrush objBrush = new HatchBrush(HatchStyle.Percent50, SystemColors.ButtonFace, SystemColors.ControlLightLight))
                                {
                                    objGraphics.FillPolygon(objBrush, aptPoints, FillMode.Winding);
                                }
                            }
                            else
                                objGraphics.FillPolygon(SystemBrushes.ButtonFace, aptPoints, FillMode.Winding);

                            // Get the HDC of the device
                            IntPtr hdc = objGraphics.GetHdc();

                            // While the HDC is held, GDI+ calls on objGraphics must not be made,
                            // so every GDI+ drawing has to come before GetHdc.
                            try
                            {
                                // Each pointed thumb is edged in three DrawEdge calls: the box
                                // part, then the two diagonal halves of the tip. The diagonal
                                // flags draw slanted edges across the tip's square.
                                switch (intThumbType)
                                {
                                    case ETrackBarThumbType.LeftPointing:
                                    {
                                        // Box part to the right of the tip, without its left
                                        // side, so the tip's edges join it along the box's open
                                        // side.
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left + intSize, rcBounds.Top, rcBounds.Right, rcBounds.Bottom), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.RIGHT | NativeMethods.BF.TOP | NativeMethods.BF.BOTTOM);
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left, rcBounds.Top, rcBounds.Left + intSize, rcBounds.Top + intSize + 1), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.EXTTOP | NativeMethods.BF.TOP | NativeMethods.BF.TOPRIGHT);
                                        // The lower diagonal uses a sunken outer border so the
                                        // lower slope reads as shadow.
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left, rcBounds.Top + intSize, rcBounds.Left + intSize, rcBounds.Bottom), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.SUNKENOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.EXTBOTTOM | NativeMethods.BF.BOTTOM | NativeMethods.BF.BOTTOMRIGHT);
                                        break;
                                    }
                                    case ETrackBarThumbType.RightPointing:
                                    {
                                        // Box part to the left of the tip; the tip pieces below
                                        // close the right end.
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left, rcBounds.Top, rcBounds.Right - intSize, rcBounds.Bottom), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.LEFT | NativeMethods.BF.TOPRIGHT | NativeMethods.BF.BOTTOM);
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Right - intSize, rcBounds.Top, rcBounds.Right, rcBounds.Top + intSize + 1), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.BOTTOMLEFT | NativeMethods.BF.BOTTOM | NativeMethods.BF.RIGHT);
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Right - intSize, rcBounds.Top + intSize, rcBounds.Right, rcBounds.Bottom), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.TOPLEFT | NativeMethods.BF.TOP | NativeMethods.BF.RIGHT);
                                        break;
                                    }
                                    case ETrackBarThumbType.TopPointing:
                                    {
                                        // Box part under the tip, left open at the top where the
                                        // two diagonal pieces join.
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left, rcBounds.Top + intSize, rcBounds.Right, rcBounds.Bottom), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.LEFT | NativeMethods.BF.RIGHT | NativeMethods.BF.BOTTOM);
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left, rcBounds.Top, rcBounds.Left + intSize, rcBounds.Top + intSize + 1), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.EXTTOP | NativeMethods.BF.TOP | NativeMethods.BF.TOPRIGHT);
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left + intSize, rcBounds.Top, rcBounds.Right, rcBounds.Top + intSize + 1), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.EXTTOP | NativeMethods.BF.BOTTOMLEFT | NativeMethods.BF.BOTTOM);
                                        break;
                                    }
                                    case ETrackBarThumbType.BottomPointing:
                                    {
                                        // Box part above the tip, left open at the bottom.
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left, rcBounds.Top, rcBounds.Right, rcBounds.Bottom - intSize), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.LEFT | NativeMethods.BF.TOP | NativeMethods.BF.RIGHT);
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left, rcBounds.Bottom - intSize - 1, rcBounds.Left + intSize, rcBounds.Bottom), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.EXTBOTTOM | NativeMethods.BF.BOTTOM | NativeMethods.BF.BOTTOMRIGHT);
                                        NativeMethods.DrawEdge(hdc, new NativeMethods.RECT(rcBounds.Left + intSize, rcBounds.Bottom - intSize - 1, rcBounds.Right, rcBounds.Bottom), NativeMethods.BDR.RAISEDINNER | NativeMethods.BDR.RAISEDOUTER, NativeMethods.BF.FLAT | NativeMethods.BF.EXTBOTTOM | NativeMethods.BF.TOPLEFT | NativeMethods.BF.RIGHT);
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                // The HDC has to be released before the clip is restored through
                                // GDI+ below.
                                if (hdc != IntPtr.Zero)
                                {
                                    // Release the device
                                    objGraphics.ReleaseHdc(hdc);
                                }
                            }
                        }
                        // The saved clip is put back explicitly; the using block only disposes the
                        // copy.
                        objGraphics.Clip = objOldClip;
                    }
                }
                finally
                {
                    // Runs even when drawing throws, so the origin never stays moved to the thumb.
                    objGraphics.RenderingOrigin = objOldRenderingOrigin;
                }
            }
        }

        /// <summary>
        /// Draws a left-pointing thumb used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the thumb.</param>
        /// <param name="intState">The state of the thumb.</param>
        public static void DrawLeftPointingThumb(Graphics objGraphics, Rectangle rcBounds, TrackBarThumbState intState)
        {
            // Themed parts draw the real pointing shape; without the theme the classic polygon is
            // drawn to match.
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                // Support is checked on the Normal element, but the thumb is drawn in the caller's
                // state.
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbLeft.Normal))
                {
                    GetRendererInternal(VisualStyleElement.TrackBar.ThumbLeft.Normal, intState).DrawBackground(objGraphics, rcBounds);
                }
                else
                {
                    DrawThumbInternal(objGraphics, rcBounds, ETrackBarThumbType.LeftPointing, intState);
                }
            }
        }

        /// <summary>
        /// Draws a right-pointing thumb used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the thumb.</param>
        /// <param name="intState">The state of the thumb.</param>
        public static void DrawRightPointingThumb(Graphics objGraphics, Rectangle rcBounds, TrackBarThumbState intState)
        {
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbRight.Normal))
                {
                    GetRendererInternal(VisualStyleElement.TrackBar.ThumbRight.Normal, intState).DrawBackground(objGraphics, rcBounds);
                }
                else
                {
                    DrawThumbInternal(objGraphics, rcBounds, ETrackBarThumbType.RightPointing, intState);
                }
            }
        }

        /// <summary>
        /// Draws a top-pointing thumb used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the thumb.</param>
        /// <param name="intState">The state of the thumb.</param>
        public static void DrawTopPointingThumb(Graphics objGraphics, Rectangle rcBounds, TrackBarThumbState intState)
        {
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbTop.Normal))
                {
                    GetRendererInternal(VisualStyleElement.TrackBar.ThumbTop.Normal, intState).DrawBackground(objGraphics, rcBounds);
                }
                else
                {
                    DrawThumbInternal(objGraphics, rcBounds, ETrackBarThumbType.TopPointing, intState);
                }
            }
        }

        /// <summary>
        /// Draws a bottom-pointing thumb used for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the thumb.</param>
        /// <param name="intState">The state of the thumb.</param>
        public static void DrawBottomPointingThumb(Graphics objGraphics, Rectangle rcBounds, TrackBarThumbState intState)
        {
            if (rcBounds.Width > 0 && rcBounds.Height > 0)
            {
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbBottom.Normal))
                {
                    GetRendererInternal(VisualStyleElement.TrackBar.ThumbBottom.Normal, intState).DrawBackground(objGraphics, rcBounds);
                }
                else
                {
                    DrawThumbInternal(objGraphics, rcBounds, ETrackBarThumbType.BottomPointing, intState);
                }
            }
        }

        /// <summary>
        /// Draws ticks to the speicifed graphics device for a horizontal track bar.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the ticks.</param>
        /// <param name="intNumberOfTicks">The number of ticks to draw.</param>
        /// <param name="intEdgeStyle">The edge style.</param>
        public static void DrawHorizontalTicks(Graphics objGraphics, Rectangle rcBounds, int intNumberOfTicks, EdgeStyle intEdgeStyle)
        {
            // A tick count of zero or less draws nothing.
            if (rcBounds.Width > 0 && rcBounds.Height > 0 && intNumberOfTicks > 0)
            {
                Color objColor = SystemColors.ControlDark;
                // The theme's edge shadow colour is used when available; otherwise the tick colour
                // stays ControlDark. intEdgeStyle has no effect here.
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.Ticks.Normal))
                    objColor = GetRendererInternal(VisualStyleElement.TrackBar.Ticks.Normal).GetColor(ColorProperty.EdgeShadowColor);
                using (Pen objPen = new Pen(objColor))
                {
                    // draw ticks
                    if (intNumberOfTicks == 1)
                    {
                        // A single tick is centred; the span formula below would divide by zero
                        // for one tick.
                        objGraphics.DrawLine(objPen, new Point(rcBounds.X + (rcBounds.Width - TickSize) / 2, rcBounds.Top),
                                                     new Point(rcBounds.X + (rcBounds.Width - TickSize) / 2, rcBounds.Bottom));
                    }
                    else
                    {
                        // Ticks are spread so the first is at X and the last at X + Width -
                        // TickSize. E.g. width 101 and 5 ticks gives a 25-pixel step, at X + 0,
                        // 25, 50, 75 and 100.
                        float fltSpaceBetweenTick = (rcBounds.Width - TickSize) / (float)(intNumberOfTicks - 1);
                        // This counts the argument down from n to 1, so ticks are drawn right to
                        // left; the order does not change the result.
                        for (; intNumberOfTicks > 0; intNumberOfTicks--)
                        {
                            // Rounding to whole pixels keeps the gaps within one pixel of each
                            // other.
                            int intX = (int) Math.Round(rcBounds.X + (intNumberOfTicks - 1) * fltSpaceBetweenTick);
                            objGraphics.DrawLine(objPen, new Point(intX, rcBounds.Top),
                                                         new Point(intX, rcBounds.Bottom));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws ticks to the speicifed graphics device for a vertical track bar.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="rcBounds">The bounds of the ticks.</param>
        /// <param name="intNumberOfTicks">The number of ticks to draw.</param>
        /// <param name="intEdgeStyle">The edge style.</param>
        public static void DrawVerticalTicks(Graphics objGraphics, Rectangle rcBounds, int intNumberOfTicks, EdgeStyle intEdgeStyle)
        {
            // Vertical counterpart of DrawHorizontalTicks with the axes swapped.
            if (rcBounds.Width > 0 && rcBounds.Height > 0 && intNumberOfTicks > 0)
            {
                Color objColor = SystemColors.ControlDark;
                if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.TicksVertical.Normal))
                    objColor = GetRendererInternal(VisualStyleElement.TrackBar.TicksVertical.Normal).GetColor(ColorProperty.EdgeShadowColor);
                using (Pen objPen = new Pen(objColor))
                {
                    // draw ticks
                    if (intNumberOfTicks == 1)
                    {
                        // A single tick is centred vertically.
                        objGraphics.DrawLine(objPen, new Point(rcBounds.Left, rcBounds.Y + (rcBounds.Height - TickSize) / 2),
                                                     new Point(rcBounds.Right, rcBounds.Y + (rcBounds.Height - TickSize) / 2));
                    }
                    else
                    {
                        // Spacing spans Height - TickSize, so the last tick is on the last row;
                        // e.g. height 51 and 3 ticks gives Y + 0, 25 and 50.
                        float fltSpaceBetweenTick = (rcBounds.Height - TickSize) / (float)(intNumberOfTicks - 1);
                        for (; intNumberOfTicks > 0; intNumberOfTicks--)
                        {
                            int intY = (int) Math.Round(rcBounds.Y + (intNumberOfTicks - 1) * fltSpaceBetweenTick);
                            objGraphics.DrawLine(objPen, new Point(rcBounds.Left, intY),
                                                         new Point(rcBounds.Right, intY));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the size of the horizontal thumb.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="intState">The state of the thumb.</param>
        /// <returns>The size of the horizontal thumb.</returns>
        public static Size GetHorizontalThumbSize(Graphics objGraphics, TrackBarThumbState intState)
        {
            // The bottom-pointing part gives the horizontal thumb's size; the true size is the
            // theme's unscaled image size.
            if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbBottom.Normal))
            {
                // use bottom thumb to get width of thumb
                return GetRendererInternal(VisualStyleElement.TrackBar.ThumbBottom.Normal, intState).GetPartSize(
                    objGraphics, ThemeSizeType.True);
            }
            else
                return DefaultHorizontalThumbSize;
        }

        /// <summary>
        /// Gets the size of the vertical thumb.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="intState">The state of the thumb.</param>
        /// <returns>The size of the vertical thumb.</returns>
        public static Size GetVerticalThumbSize(Graphics objGraphics, TrackBarThumbState intState)
        {
            // The left-pointing part gives the vertical thumb's size.
            if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbLeft.Normal))
            {
                // use left thumb to get width of thumb
                return GetRendererInternal(VisualStyleElement.TrackBar.ThumbLeft.Normal, intState).GetPartSize(
                    objGraphics, ThemeSizeType.True);
            }
            else
                return DefaultVerticalThumbSize;
        }

        /// <summary>
        /// Gets the size of a left-pointing thumb for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="intState">The state of the thumb.</param>
        /// <returns>The size of a left-pointing thumb for a <see cref="TrackBar"/>.</returns>
        public static Size GetLeftPointingThumbSize(Graphics objGraphics, TrackBarThumbState intState)
        {
            if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbLeft.Normal))
            {
                return GetRendererInternal(VisualStyleElement.TrackBar.ThumbLeft.Normal, intState).GetPartSize(
                    objGraphics, ThemeSizeType.True);
            }
            else
                return DefaultLeftPointingThumbSize;
        }

        /// <summary>
        /// Gets the size of a right-pointing thumb for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="intState">The state of the thumb.</param>
        /// <returns>The size of a right-pointing thumb for a <see cref="TrackBar"/>.</returns>
        public static Size GetRightPointingThumbSize(Graphics objGraphics, TrackBarThumbState intState)
        {
            if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbRight.Normal))
            {
                return GetRendererInternal(VisualStyleElement.TrackBar.ThumbRight.Normal, intState).GetPartSize(
                    objGraphics, ThemeSizeType.True);
            }
            else
                return DefaultRightPointingThumbSize;
        }

        /// <summary>
        /// Gets the size of a top-pointing thumb for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="intState">The state of the thumb.</param>
        /// <returns>The size of a top-pointing thumb for a <see cref="TrackBar"/>.</returns>
        public static Size GetTopPointingThumbSize(Graphics objGraphics, TrackBarThumbState intState)
        {
            if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbTop.Normal))
            {
                return GetRendererInternal(VisualStyleElement.TrackBar.ThumbTop.Normal, intState).GetPartSize(
                    objGraphics, ThemeSizeType.True);
            }
            else
                return DefaultTopPointingThumbSize;
        }

        /// <summary>
        /// Gets the size of a bottom-pointing thumb for a <see cref="TrackBar"/>.
        /// </summary>
        /// <param name="objGraphics">The graphics object to draw to.</param>
        /// <param name="intState">The state of the thumb.</param>
        /// <returns>The size of a bottom-pointing thumb for a <see cref="TrackBar"/>.</returns>
        public static Size GetBottomPointingThumbSize(Graphics objGraphics, TrackBarThumbState intState)
        {
            if (VisualStyleRendererUtility.IsElementSupported(VisualStyleElement.TrackBar.ThumbBottom.Normal))
            {
                return GetRendererInternal(VisualStyleElement.TrackBar.ThumbBottom.Normal, intState).GetPartSize(
                    objGraphics, ThemeSizeType.True);
            }
            else
                return DefaultBottomPointingThumbSize;
        }

        /// <summary>
        /// Determines if the background for the specified
        /// element in the specified state is transparent.
        /// </summary>
        /// <param name="objElement">The element to check.</param>
        /// <param name="intState">The state of the specifed element.</param>
        /// <returns>
        /// True if the background for the specified element in the specified state
        /// is transparent; otherwise, false.
        /// </returns>
        public static bool IsBackgroundPartiallyTransparent(VisualStyleElement objElement, TrackBarThumbState intState = TrackBarThumbState.Normal)
        {
            // With no theme support the answer is false, which matches the classic drawing that
            // fills its whole shape.
            if (!VisualStyleRendererUtility.IsElementSupported(objElement))
                return false;

            // The shared renderer is returned for this element in the given state, and only used
            // for this query.
            return GetRendererInternal(objElement, intState).IsBackgroundPartiallyTransparent();
        }
    }
}
