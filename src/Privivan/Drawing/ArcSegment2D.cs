/*
 * Path segment that is an elliptical arc, held as a bounding rectangle plus start and sweep
 * angles. The same three values go to Graphics.DrawArc, GraphicsPath.AddArc or Path2D.AddArc, and
 * Offset moves the bounds without changing the angles.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Privivan.Drawing
{
    public sealed class ArcSegment2D : Segment2D
    {
        /// <summary>
        /// Kept as a field, not an auto-property, because RectangleF is a struct: Offset must
        /// change this stored value, not a copy returned by a getter.
        /// </summary>
        private RectangleF m_rcBounds;

        public ArcSegment2D(in RectangleF rcBounds, float fltStartAngle, float fltSweepAngle)
        {
            m_rcBounds = rcBounds;
            this.StartAngle = fltStartAngle;
            this.SweepAngle = fltSweepAngle;
        }

        public ArcSegment2D(IArc2D objArc)
        {
            // The three values are copied once, so later changes to objArc are not seen.
            m_rcBounds = objArc.Bounds;
            this.StartAngle = objArc.StartAngle;
            this.SweepAngle = objArc.SweepAngle;
        }

        public RectangleF Bounds
        {
            get
            {
                return m_rcBounds;
            }
        }

        public float StartAngle { get; private set; }
        public float SweepAngle { get; private set; }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void Draw(Graphics objGraphics, Pen objPen)
        {
            try
            {
                objGraphics.DrawArc(objPen, this.Bounds, this.StartAngle, this.SweepAngle);
            }
            catch (ArgumentException) { } // Might have an arc with 0 width/height and non-0 sweep/start angles
        }

        public override void AddToPath(GraphicsPath objPath)
        {
            objPath.AddArc(this.Bounds, this.StartAngle, this.SweepAngle);
        }

        public override void AddToPath(Path2D objPath)
        {
            objPath.AddArc(this.Bounds, this.StartAngle, this.SweepAngle);
        }

        public override RectangleF GetBounds()
        {
            return this.Bounds;
        }

        public override void Offset(in PointF pntOffset)
        {
            m_rcBounds.Offset(pntOffset);
        }
    }
}
