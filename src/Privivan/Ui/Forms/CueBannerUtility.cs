/*
 * Draws cue text in the system GrayText color inside a rectangle, trimmed with an ellipsis when it
 * does not fit. Nothing is drawn for a rectangle with zero or negative width or height.
 */
using System;
using System.Drawing;
using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    public static class CueBannerUtility
    {
        public static void DrawCueBanner(Graphics objGraphics, Font objFont, RectangleF rcClient, StringAlignment intHorizontalAlignment, StringAlignment intVerticalAlignment, String strCueText)
        {
            if (rcClient.Width > 0 && rcClient.Height > 0)
            {
                switch (intHorizontalAlignment)
                {
                    // Near alignments are nudged one pixel right or down. rcClient is a copy, so
                    // the caller's rectangle is unchanged. Example: (0,0,100,20) with Near/Near
                    // becomes (1,1,100,20), whose right edge also moves to 101.
                    case StringAlignment.Near: rcClient.X++; break;
                    case StringAlignment.Center: break;
                    case StringAlignment.Far: break;
                }

                switch (intVerticalAlignment)
                {
                    case StringAlignment.Near: rcClient.Y++; break;
                    case StringAlignment.Center: break;
                    case StringAlignment.Far: break;
                }

                using (StringFormat objFormat = StringFormatUtility.CreateTypographic())
                {
                    objFormat.Alignment = intHorizontalAlignment;
                    objFormat.LineAlignment = intVerticalAlignment;
                    objFormat.Trimming = StringTrimming.EllipsisCharacter;
                    objGraphics.DrawString(strCueText, objFont, SystemBrushes.GrayText, rcClient, objFormat);
                }
            }
        }
    }
}
