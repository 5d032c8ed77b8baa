/*
 * Style settings for a line: a jump type and a lazily created list of jumps. IsValid checks that
 * every jump location lies on the given line, so an empty list accepts any line.
 */
using Privivan.Collections;
using System.Drawing;

namespace Privivan.Drawing
{
    public class LineStyle2D
    {
        private LineJump2DCollection m_objLineJumps;

        public LineStyle2D()
        {
        }

        public ELineJumpType JumpStyle { get; set; }

        public LineJump2DCollection LineJumps
        {
            get
            {
                if (m_objLineJumps == null)
                {
                    m_objLineJumps = new LineJump2DCollection();
                }

                return m_objLineJumps;
            }
        }

        public bool IsValid(Line2D objLine)
        {
            // Reading LineJumps here creates the collection if it does not exist yet.
            for (int nti = 0; nti < this.LineJumps.Count; nti++)
            {
                PointF pnt = this.LineJumps[nti].Location;

                if (!objLine.IsValid(pnt))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
