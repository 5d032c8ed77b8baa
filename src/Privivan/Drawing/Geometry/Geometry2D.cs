/*
 * Base for shapes that build a Path2D from a Transform2D and a scale unit provider, and answer hit
 * tests and rectangle queries against that path. Subclasses supply CreatePathInstance; the base
 * calls it lazily and caches four results: the untransformed path, the transformed path, a Region
 * built from the transformed path, and a flattened hit-test path widened by a border.
 * UpdateGeometry clears all four and UpdateTransformedPath clears only the transform-dependent
 * ones, so a subclass calls one of them after its shape or transform changes. Clone pairs the
 * subclass copy from CloneCore with a cloned transform.
 */
using System;
using Privivan.Drawing.Transform;

using System.Drawing.Drawing2D;

namespace Privivan.Drawing.Geometry
{
    public abstract class Geometry2D : DisposableObject, ICloneable
    {
        private Transform2D m_objTransform;

        private IScaleUnitProvider m_objScaleUnitProvider;

        private Path2D m_objPath = null;
        private Path2D m_objTransformedPath = null;

        private System.Drawing.Region m_objTransformedRegion = null;

        // Caching...
        private float m_fltHitTestBorderInZoomedScaleUnits;
        /// <summary>
        /// The flattened hit-test path built for the border in the preceding field. It is null
        /// until first requested and after any cache reset.
        /// </summary>
        private Path2D m_objHitTestPath;

        protected abstract Path2D CreatePathInstance(in Matrix2D mxTransform, float fltBorderInScaleUnits);

        public abstract void DrawBorder(System.Drawing.Graphics objGraphics);
        public abstract void DrawFill(System.Drawing.Graphics objGraphics, System.Drawing.Brush objBrush);

        #region Debug

        /// <summary>
        /// Compiled only into DEBUG builds. Prepends the inverse of the geometry's transform to the
        /// Graphics transform, fills the cached hit-test path with translucent red, then restores
        /// the saved Graphics transform. Nothing is drawn until a hit-test path of at least two
        /// points has been cached.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void DrawHitTestOutline(System.Drawing.Graphics objGraphics)
        {
            if (m_objHitTestPath != null && m_objHitTestPath.Count >= 2)
            {
                using (var objInvertedTransform = this.Transform.GetValue().CreateMatrix())
                {
                    objInvertedTransform.Invert();

                    using (var objTransform = objGraphics.Transform)
                    {
                        objGraphics.MultiplyTransform(objInvertedTransform, MatrixOrder.Prepend);

                        using (var objBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(50, System.Drawing.Color.Red)))
                        {
                            objGraphics.FillPath(objBrush, m_objHitTestPath);
                        }

                        objGraphics.Transform = objTransform;
                    }
                }
            }
        }

        #endregion

        #region HitTest

        /// <summary>
        /// Returns false without building anything when the border is zero or negative. Otherwise
        /// it reuses the cached path, unless there is none or the border differs by
        /// FloatUtility.Equals. A rebuild applies the current transform, then flattens and
        /// optimizes the path with GetFlatness. Example: with a path cached for border 4, a request
        /// for 6 rebuilds it, and a second request for 6 reuses it.
        /// </summary>
        private bool TryGetSelectionHitTestPathInternal(float fltHitTestBorderInZoomedScaleUnits, out Path2D objOutHitTestPath)
        {
            if (fltHitTestBorderInZoomedScaleUnits > 0)
            {
                if (m_objHitTestPath == null || !FloatUtility.Equals(fltHitTestBorderInZoomedScaleUnits, m_fltHitTestBorderInZoomedScaleUnits))
                {
                    m_fltHitTestBorderInZoomedScaleUnits = fltHitTestBorderInZoomedScaleUnits;

                    var objHitTestPath = CreatePathInstance(Transform.GetValue(), fltHitTestBorderInZoomedScaleUnits);
                    float fltFlatness = GetFlatness();
                    objHitTestPath.Flatten(fltFlatness);
                    objHitTestPath.Optimize(fltFlatness);
                    m_objHitTestPath = objHitTestPath;
                }

                objOutHitTestPath = m_objHitTestPath;
                return true;
            }

            objOutHitTestPath = null;
            return false;
        }

        /// <summary>
        /// The selection path is used only when SelectionPath is set and the border is positive;
        /// otherwise the plain transformed path is tested. The bounds check always runs first. The
        /// exact IsVisible test runs only when the Path flag is set, so without Path, any point
        /// inside the bounding box counts as visible.
        /// </summary>
        public virtual bool IsVisible(in System.Drawing.PointF pntLocation, float fltHitTestBorderInZoomedScaleUnits, EGeometry2DHitTestOptions intOptions)
        {
            Path2D objPath;

            if ((intOptions & EGeometry2DHitTestOptions.SelectionPath) != EGeometry2DHitTestOptions.SelectionPath || !TryGetSelectionHitTestPathInternal(fltHitTestBorderInZoomedScaleUnits, out objPath))
            {
                objPath = this.TransformedPath;
            }

            if (objPath.GetBounds().Contains(pntLocation) && ((intOptions & EGeometry2DHitTestOptions.Path) != EGeometry2DHitTestOptions.Path || objPath.IsVisible(pntLocation)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Results in order of priority: a hit on the transformed path, then a hit on the selection
        /// path widened by the border, then a hit inside the transformed path's bounds, else None.
        /// A point inside the bounds but only near the outline therefore reports SelectionPath
        /// rather than PathBounds.
        /// </summary>
        public EGeometry2DHitTestOptions HitTest(in System.Drawing.PointF pntLocation, float fltHitTestBorderInZoomedScaleUnits)
        {
            EPath2DHitTestResult intResult = TransformedPath.HitTest(pntLocation);

            if (intResult == EPath2DHitTestResult.Path)
                return EGeometry2DHitTestOptions.Path;

            if (TryGetSelectionHitTestPathInternal(fltHitTestBorderInZoomedScaleUnits, out Path2D objSelectionHitTestPath) && objSelectionHitTestPath.HitTest(pntLocation) == EPath2DHitTestResult.Path)
            {
                return EGeometry2DHitTestOptions.SelectionPath;
            }

            if (intResult == EPath2DHitTestResult.Bounds)
                return EGeometry2DHitTestOptions.PathBounds;

            return EGeometry2DHitTestOptions.None;
        }

        /// <summary>
        /// A rectangle with zero or negative width or height never intersects. The bounds test
        /// comes first, and the exact path test runs only when the Path flag is set.
        /// </summary>
        public bool IntersectsWith(in System.Drawing.RectangleF rcIntersect, EGeometry2DHitTestOptions intOptions)
        {
            if (rcIntersect.Width > 0 && rcIntersect.Height > 0)
            {
                Path2D objPath = this.TransformedPath;

                if (objPath.GetBounds().IntersectsWith(rcIntersect))
                {
                    return (intOptions & EGeometry2DHitTestOptions.Path) != EGeometry2DHitTestOptions.Path || objPath.IntersectsWith(rcIntersect, true);
                }
            }

            return false;
        }

        /// <summary>
        /// True only when rcRectangle wholly contains the transformed path's bounding box. A
        /// partial overlap gives false.
        /// </summary>
        public virtual bool IsInside(in System.Drawing.RectangleF rcRectangle)
        {
            if (!rcRectangle.Contains(TransformedPath.GetBounds()))
                return false;
            return true;
        }

        #endregion

        protected Geometry2D()
        {
        }

        protected Geometry2D(IScaleUnitProvider objScaleUnitProvider, Transform2D objTransform)
        {
            m_objScaleUnitProvider = objScaleUnitProvider;
            m_objTransform = objTransform;
        }

        #region IScaleUnitProvider

        public EScaleUnit GetUnit()
        {
            return m_objScaleUnitProvider.GetUnit();
        }

        /// <summary>
        /// One point converted into the geometry's unit, multiplied by 0.25; for a geometry
        /// measured in points this is 0.25. A scale unit provider is required, and Dispose clears
        /// it.
        /// </summary>
        public float GetFlatness()
        {
            return ScaleUnitUtility.Convert(1f, EScaleUnit.Point, GetUnit(), default(ScreenDpiProvider)) * 0.25f;
        }

        #endregion

        public Transform2D Transform
        {
            get { return m_objTransform; }
        }

        /// <summary>
        /// Built once from TransformedPath. It is disposed when UpdateTransformedPath or Dispose
        /// clears it, so callers should neither keep it across those calls nor dispose it
        /// themselves.
        /// </summary>
        public System.Drawing.Region TransformedRegion
        {
            get
            {
                if (m_objTransformedRegion == null)
                    m_objTransformedRegion = this.TransformedPath.ToRegion();
                return m_objTransformedRegion;
            }
        }

        #region TransformedPath

        /// <summary>
        /// Built with the current transform value and a zero border. It is kept until
        /// UpdateTransformedPath or UpdateGeometry clears it.
        /// </summary>
        public Path2D TransformedPath
        {
            get
            {
                if (m_objTransformedPath == null)
                    m_objTransformedPath = this.CreatePathInstance(Transform.GetValue(), 0);
                return m_objTransformedPath;
            }
        }

        #endregion

        #region Path

        /// <summary>
        /// Built with the identity matrix, so it is the shape in its own coordinates. Only
        /// UpdateGeometry clears it.
        /// </summary>
        public Path2D Path
        {
            get
            {
                if (m_objPath == null)
                    m_objPath = this.CreatePathInstance(Matrix2D.Identity, 0);
                return m_objPath;
            }
        }

        #endregion

        protected virtual void UpdateGeometry()
        {
            m_objPath = null;

            this.UpdateTransformedPath();
        }

        #region UpdateTransformedPath

        /// <summary>
        /// Needed after the transform changes. The region is disposed because it holds a GDI+
        /// resource, while the transformed and hit-test paths are simply dropped and rebuilt
        /// lazily. The untransformed Path stays.
        /// </summary>
        public void UpdateTransformedPath()
        {
            if (m_objTransformedRegion != null)
            {
                m_objTransformedRegion.Dispose();
                m_objTransformedRegion = null;
            }

            m_objTransformedPath = null;
            m_objHitTestPath = null;
        }

        #endregion

        protected abstract Geometry2D CloneCore();

        /// <summary>
        /// The transform is cloned so that moving the copy leaves this geometry in place. The scale
        /// unit provider is shared.
        /// </summary>
        public Geometry2D Clone()
        {
            Geometry2D geometry2D = this.CloneCore();

            geometry2D.m_objTransform = m_objTransform.Clone();
            geometry2D.m_objScaleUnitProvider = m_objScaleUnitProvider;

            return geometry2D;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Only the Region is disposed. The paths are released by clearing their references.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Dispose managed resources
                    if (m_objTransformedRegion != null)
                    {
                        m_objTransformedRegion.Dispose();
                        m_objTransformedRegion = null;
                    }

                    m_objPath = null;
                    m_objTransformedPath = null;
                    m_objHitTestPath = null;
                    m_objTransform = null;
                    m_objScaleUnitProvider = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
