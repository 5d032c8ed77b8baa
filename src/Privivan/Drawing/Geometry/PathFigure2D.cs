/*
 * Describes one figure of a path: a start point, a list of segments, and closed and filled flags.
 * GetTransformedCopy rebuilds the figure under a matrix. The two AddToPath overloads append it as
 * a separate figure either to a GDI+ GraphicsPath, widened and filled through GraphicsPathFactory,
 * or to a Path2D.
 */
using System.Drawing;
using System.ComponentModel;

using System.Drawing.Drawing2D;

namespace Privivan.Drawing.Geometry
{
    public class PathFigure2D
    {
        public PathFigure2D()
        {
        }

        /// <summary>
        /// Segments are appended in the order objSegments enumerates them.
        /// </summary>
        public PathFigure2D(System.Drawing.PointF pntStart, System.Collections.Generic.IEnumerable<PathSegment2D> objSegments, bool bIsClosed)
        {
            StartPoint = pntStart;
            Segments.AddRange(objSegments);
            IsClosed = bIsClosed;
        }

        [TypeConverter(typeof(PointFConverter))]
        public System.Drawing.PointF StartPoint { get; set; }

        public bool IsClosed { get; set; }
        
        public bool IsFilled { get; set; }

        /// <summary>
        /// Created on first access, so reading Segments never returns null and an unused figure
        /// allocates no collection.
        /// </summary>
        public PathSegment2DCollection Segments
        {
            get
            {
                if(m_objSegments == null)
                {
                    m_objSegments = new PathSegment2DCollection();
                }
                return m_objSegments;
            }
        }
        private PathSegment2DCollection m_objSegments = null;

        /// <summary>
        /// The flags are copied and the start point is transformed; each segment then adds its
        /// transformed form to the copy. pntStart begins at the untransformed start point and is
        /// passed by reference, so AddToFigure can change it from one segment to the next.
        /// </summary>
        public PathFigure2D GetTransformedCopy(Matrix2D mxTransform)
        {
            PathFigure2D objCopy = new PathFigure2D();
            objCopy.IsClosed = this.IsClosed;
            objCopy.IsFilled = this.IsFilled;

            System.Drawing.PointF pntStart = this.StartPoint;
            objCopy.StartPoint = mxTransform.TransformPointF(pntStart);

            int intSegmentCount = Segments.Count;

            for (int i = 0; i < intSegmentCount; i++)
            {
                Segments[i].AddToFigure(mxTransform, objCopy, ref pntStart);
            }
            return objCopy;
        }

        /// <summary>
        /// Returns true at the first curved segment. A figure with no segments gives false.
        /// </summary>
        public bool MayHaveCurves()
        {
            int intSegmentCount = Segments.Count;

            for (int i = 0; i < intSegmentCount; i++)
            {
                if (Segments[i].IsCurved)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the figure in a temporary GraphicsPath with the requested fill mode: it marks the
        /// start, adds the non-empty segments, and closes the figure if IsClosed. The bounds are
        /// taken before WidenAndFill runs with the pen, border, transform and IsFilled. A figure
        /// with no segments adds nothing, but one whose segments are all empty still reaches
        /// WidenAndFill.
        /// </summary>
        public void AddToPath(GraphicsPath objPath, FillMode intFillMode, System.Drawing.Pen objPen, float fltBorder, System.Drawing.Drawing2D.Matrix mxTransform)
        {
            if (Segments.Count > 0)
            {
                using (GraphicsPath objFigurePath = new GraphicsPath())
                {
                    objFigurePath.StartFigure();
                    objFigurePath.FillMode = intFillMode;

                    objFigurePath.SetMarkers();

                    for (int i = 0; i < Segments.Count; i++)
                    {
                        var objSegment = Segments[i];

                        if (!objSegment.IsEmpty)
                            objSegment.AddToPath(objFigurePath);
                    }

                    if (IsClosed)
                        objFigurePath.CloseFigure();

                    var rect = objFigurePath.GetBounds();

                    GraphicsPathFactory.WidenAndFill(objFigurePath,
                                               rect,
                                               objPen,
                                               fltBorder,
                                               mxTransform,
                                               IsFilled,
                                               1);


                    // Connect is false, so this figure stays separate from the previous figure in
                    // objPath.
                    objPath.AddPath(objFigurePath, false);
                }
            }
        }

        /// <summary>
        /// Follows the same sequence for a Path2D, without markers or widening.
        /// </summary>
        public void AddToPath(Path2D objPath, FillMode intFillMode, System.Drawing.Pen objPen, float fltBorder, Matrix2D mxTransform)
        {
            if (Segments.Count > 0)
            {
                Path2D objFigurePath = new Path2D(intFillMode);
                objFigurePath.StartFigure();

                for (int i = 0; i < Segments.Count; i++)
                {
                    var objSegment = Segments[i];

                    if (!objSegment.IsEmpty)
                        objSegment.AddToPath(objFigurePath);
                }

                if (IsClosed)
                    objFigurePath.CloseFigure();

                // Connect is false, so this figure stays separate from the previous figure in
                // objPath.
                objPath.AddPath(objFigurePath, false);
            }
        }
    }
}
