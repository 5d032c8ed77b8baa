/*
 * Represents one laid-out line of a display paragraph and the runs placed on it. CalculateSize
 * takes the line's baseline and height from the largest ascent and descent among its runs, sums
 * their widths and shifts the line sideways for the paragraph's alignment. Paint then draws each
 * horizontally visible run, lowering it so that all runs share the line's baseline.
 */
using Privivan.Collections;
using System.Drawing;

namespace Privivan.Diagram
{
    public sealed class TomDisplayRow : TomDisplayItem
    {
        /// <summary>
        /// Created on first read of Runs.
        /// </summary>
        private TomDisplayRunCollection m_objRuns;

        public TomDisplayRow(TomDisplayParagraph objOwner)
            : base(objOwner)
        {
        }

        /// <summary>
        /// Gets
        /// </summary>
        public float Baseline { get; private set; }
        /// <summary>
        /// Gets
        /// </summary>
        public float Height { get; private set; }

        public void CalculateSize(float fltAvailableWidth)
        {
            float fltMaxAscent = 0.0f;
            float fltMaxDescent = 0.0f;
            float fltWidth = 0.0f;

            // With no runs, ascent, descent and width all stay 0 and the row gets a zero size.
            if (m_objRuns != null)
            {
                // calculate size
                for (int i = 0; i < m_objRuns.Count; i++)
                {
                    TomDisplayRun objRun = m_objRuns[i];
                    if (objRun.Ascent > fltMaxAscent)
                        fltMaxAscent = objRun.Ascent;
                    if (objRun.Descent > fltMaxDescent)
                        fltMaxDescent = objRun.Descent;
                    if (!objRun.IsEndOfParagraph)
                        fltWidth += objRun.Size.Width; // ignore EOP because it was added for caret inclusion
                }
            }

            // align to paragraph horizontal alignment
            PointF ptLocation = Location;
            // Near alignment is not handled here, so X stays as it is. For an available width of
            // 200 and a run width of 120, Center moves X by 40 and Far by 80. When the runs are
            // wider than the space the offset is negative, and the clamp below stops X at 0.
            switch (Paragraph.HorizontalAlignment)
            {
                case StringAlignment.Center:
                    ptLocation = new PointF(ptLocation.X + (fltAvailableWidth - fltWidth) / 2.0f, ptLocation.Y);
                    break;
                case StringAlignment.Far:
                    ptLocation = new PointF(ptLocation.X + (fltAvailableWidth - fltWidth), ptLocation.Y);
                    break;
            }
            if (ptLocation.X < 0.0f)
                ptLocation.X = 0.0f;
            if (ptLocation.Y < 0.0f)
                ptLocation.Y = 0.0f;

            Location = ptLocation;
            // Baseline is measured from the row top and equals the largest ascent: ascents 10 and
            // 14 with descents 3 and 4 give baseline 14 and height 18.
            Baseline = fltMaxAscent;
            Height = fltMaxAscent + fltMaxDescent;
            Size = new SizeF(fltWidth, fltMaxAscent + fltMaxDescent);
        }

        /// <summary>
        /// Gets
        /// </summary>
        public bool HasRuns
        {
            get { return m_objRuns != null && m_objRuns.Count > 0; }
        }

        public TomDisplayRunCollection Runs
        {
            get
            {
                if (m_objRuns == null)
                    m_objRuns = new TomDisplayRunCollection();
                return m_objRuns;
            }
        }

        /// <summary>
        /// Gets
        /// </summary>
        public TomDisplayParagraph Paragraph
        {
            // The constructor takes a paragraph as owner, so this cast holds unless Owner is
            // replaced later.
            get { return (TomDisplayParagraph)Owner; }
        }

        public void Paint(TomDisplayItemPaintArgs e)
        {
            if (m_objRuns != null && m_objRuns.Count > 0)
            {
                Graphics objGraphics = e.Context.Graphics;
                RectangleF rcClip = e.ClipRectangleInScaleUnits;

                for (int i = 0; i < m_objRuns.Count; i++)
                {
                    TomDisplayRun objRun = m_objRuns[i];
                    RectangleF rc = objRun.GetBounds();
                    // Only horizontal overlap with the clip decides whether a run is painted; its
                    // vertical position is not checked.
                    if (rcClip.Left <= rc.Right && rc.Left <= rcClip.Right)
                    {
                        // The run is lowered by the gap between the row baseline and its own
                        // ascent: with baseline 14 and ascent 10 it starts 4 units down, so both
                        // baselines line up. The clip is shifted by the same offset, and the
                        // translation is undone after the call.
                        var fltYDifference = Baseline - objRun.Ascent;
                        objGraphics.TranslateTransform(rc.X, rc.Y + fltYDifference);

                        // paint run
                        objRun.Paint(new TomDisplayItemPaintArgs(e.Context, new RectangleF(
                            rcClip.X - rc.X, rcClip.Y - (rc.Y + fltYDifference), rcClip.Width, rcClip.Height)), this);

                        objGraphics.TranslateTransform(-rc.X, -(rc.Y + fltYDifference));
                    }
                }
            }
        }

        public TomDisplayRun GetFirstRun()
        {
            if (m_objRuns != null)
                return ListUtility.GetFirst(m_objRuns);
            return null;
        }
        public TomDisplayRun GetLastRun()
        {
            if (m_objRuns != null)
                return ListUtility.GetLast(m_objRuns);
            return null;
        }
    }
}
