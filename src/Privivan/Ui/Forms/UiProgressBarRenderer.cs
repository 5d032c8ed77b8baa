/*
 * Draws a horizontal progress bar for an IProgressBar inside a given rectangle. When visual styles
 * are supported, it renders the themed track and whole chunks into an offscreen
 * premultiplied-alpha bitmap at a rounded pixel size, then draws that bitmap at the bounds'
 * location. Otherwise it draws a dark gray outline and a blue fill straight onto the Graphics,
 * restoring that Graphics' interpolation and smoothing modes afterwards. Nothing at all is drawn
 * for an empty rectangle or for a value outside Minimum..Maximum.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// This class provides a set of rendering utility functions for a <see cref="IProgressBar" />.
    /// </summary>
    public static class UiProgressBarRenderer
    {
        /// <summary>
        /// Draws the specified object progress bar into the provided System.Drawing.Graphics.
        /// </summary>
        /// <param name="objGraphics">The obj graphics.</param>
        /// <param name="rcBounds">The rc bounds.</param>
        /// <param name="objProgressBar">The obj progress bar.</param>
        public static void Draw(Graphics objGraphics, RectangleF rcBounds, IProgressBar objProgressBar)
        {
            if (rcBounds.Width > 0 && rcBounds.Height > 0 &&
                objProgressBar.Value >= objProgressBar.Minimum &&
                objProgressBar.Value <= objProgressBar.Maximum)
            {
                // For example, Minimum 0, Maximum 200 and Value 50 give 0.25. When Minimum equals
                // Maximum the result is 0/0, which is NaN, and since NaN > 0 is false, only the
                // track or outline is drawn.
                float fltValueInPercent = ((float)(objProgressBar.Value - objProgressBar.Minimum)) / ((float)(objProgressBar.Maximum - objProgressBar.Minimum));

                if (ProgressBarRenderer.IsSupported)
                {
                    // Rounding gives the integer width and height that the bitmap and the themed
                    // renderer need.
                    Rectangle rcBoundsInPixel = Rectangle.Round(rcBounds);
                    using (Bitmap objBitmap = new Bitmap(rcBoundsInPixel.Width, rcBoundsInPixel.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
                    {
                        using (Graphics objOwnGraphics = Graphics.FromImage(objBitmap))
                        {
                            objOwnGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                            objOwnGraphics.SmoothingMode = SmoothingMode.None;
                            // The track is drawn one pixel narrower than the bitmap.
                            ProgressBarRenderer.DrawHorizontalBar(
                                objOwnGraphics,
                                new Rectangle(0, 0, rcBoundsInPixel.Width - 1, rcBoundsInPixel.Height));

                            if (fltValueInPercent > 0)
                            {
                                int intChunkSpaceThickness = ProgressBarRenderer.ChunkSpaceThickness;
                                // One chunk step is the chunk thickness plus the spacing on both
                                // sides; for example, thickness 6 and spacing 2 give a step of 10.
                                int intCompleteChunkThickness = ProgressBarRenderer.ChunkThickness + 2 * intChunkSpaceThickness;
                                // Only whole chunks are counted: the inner width times the
                                // fraction is truncated and then divided by the step. For example,
                                // width 100, spacing 2, step 10 and 25% give 96 * 0.25 = 24, which
                                // is 2 chunks.
                                int intCompleteUsedChunkWidths = ((int)((rcBoundsInPixel.Width - intChunkSpaceThickness * 2) * fltValueInPercent)) / intCompleteChunkThickness;
                                if (fltValueInPercent >= 1.0f)
                                {
                                    // A full bar gets one more chunk so that it reaches the end:
                                    // 96 / 10 = 9 becomes 10, giving 100 px, which the Math.Min
                                    // below caps at the inner width of 96.
                                    intCompleteUsedChunkWidths++;
                                }

                                // The chunk area is inset by the spacing on the left, top and
                                // bottom, and its width never exceeds the inner width.
                                Rectangle rcProgressInPixel = new Rectangle(
                                    intChunkSpaceThickness,
                                    intChunkSpaceThickness,
                                    Math.Min(intCompleteUsedChunkWidths * intCompleteChunkThickness, rcBoundsInPixel.Width - 2 * intChunkSpaceThickness),
                                    rcBoundsInPixel.Height - 2 * intChunkSpaceThickness);

                                ProgressBarRenderer.DrawHorizontalChunks(objOwnGraphics, rcProgressInPixel);
                            }
                        }

                        // The bitmap is placed at the unrounded location of rcBounds.
                        objGraphics.DrawImage(objBitmap, rcBounds.Location);
                    }
                }
                else
                {
                    // The caller's modes are saved here and restored in the finally block, even if
                    // drawing throws.
                    InterpolationMode objOldInterpolationMode = objGraphics.InterpolationMode;
                    SmoothingMode objOldSmoothingMode = objGraphics.SmoothingMode;

                    objGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                    objGraphics.SmoothingMode = SmoothingMode.AntiAlias;

                    try
                    {

                        using (Pen objPen = new Pen(Color.DarkGray, 1.0f))
                        {
                            objGraphics.DrawRectangle(objPen, rcBounds.X, rcBounds.Y, rcBounds.Width, rcBounds.Height);
                        }

                        if (fltValueInPercent > 0)
                        {
                            float fltSize = 2.0f;
                            // The fill is inset by 2 units, but its width comes from the full
                            // width times the fraction; for example, width 100 at 25% gives a fill
                            // of width 21 starting at X + 2, and 100% gives 96.
                            RectangleF rcProgress = new RectangleF(
                                rcBounds.X + fltSize,
                                rcBounds.Y + fltSize,
                                rcBounds.Width * fltValueInPercent - 2.0f * fltSize,
                                rcBounds.Height - 2.0f * fltSize);

                            using (Brush objBrush = new SolidBrush(Color.Blue))
                            {
                                objGraphics.FillRectangle(objBrush, rcProgress.X, rcProgress.Y, rcProgress.Width, rcProgress.Height);
                            }
                        }
                    }
                    finally
                    {
                        objGraphics.InterpolationMode = objOldInterpolationMode;
                        objGraphics.SmoothingMode = objOldSmoothingMode;
                    }
                }
            }
        }
    }
}
