/*
 * A geometry that builds its path from a supplied IGraphicsPathProvider rather than from shape
 * data of its own. It also holds a Pen2D; changing that pen clears the cached paths. DrawFill and
 * DrawBorder are not supported and throw.
 */
using System;
using Privivan.Drawing.Transform;

namespace Privivan.Drawing.Geometry
{
    [Serializable]
    public class CustomGeometry2D : ElementGeometry2D
    {
        protected CustomGeometry2D()
        {
        }

        public CustomGeometry2D(IScaleUnitProvider objScaleUnitProvider, ElementTransform2D objTransform, IGraphicsPathProvider objPathProvider)
            : base(objScaleUnitProvider, objTransform)
        {
            m_objPathProvider = objPathProvider;
        }

        public IGraphicsPathProvider PathProvider
        {
            get { return m_objPathProvider; }
        }

        public Pen2D Pen
        {
            get { return m_objPen; }
            // Setting a different pen calls UpdateGeometry. That drops the cached untransformed,
            // transformed, region and hit-test paths, so they are rebuilt on next use.
            set
            {
                if (m_objPen != value)
                {
                    m_objPen = value;
                    this.UpdateGeometry();
                }
            }
        }

        public System.Drawing.Pen GetPen()
        {
            if (Pen != null)
                return Pen.GetPen();
            return null;
        }

        /// <summary>
        /// The provider receives the transform and this geometry, but not fltBorderInScaleUnits.
        /// With no provider the result is an empty path.
        /// </summary>
        protected override Path2D CreatePathInstance(in Matrix2D mxTransform, float fltBorderInScaleUnits)
        {
            IGraphicsPathProvider objPathProvider = PathProvider;

            if (objPathProvider != null)
                return objPathProvider.CreatePathInstance(mxTransform, this);

            return Path2DUtility.CreateEmptyPath();
        }

        #region Draw

        /// <summary>
        /// Both draw overrides always throw NotSupportedException.
        /// </summary>
        public override void DrawFill(System.Drawing.Graphics objGraphics, System.Drawing.Brush objBrush)
        {
            throw new NotSupportedException();
        }

        public override void DrawBorder(System.Drawing.Graphics objGraphics)
        {
            throw new NotSupportedException();
        }

        #endregion

        private Pen2D m_objPen = null;

        private IGraphicsPathProvider m_objPathProvider = null;

        protected override Geometry2D CloneCore()
        {
            // The pen is cloned, because each geometry disposes its own pen; the provider is
            // shared by reference. Geometry2D.Clone then sets the transform and unit provider.
            return new CustomGeometry2D()
            {
                m_objPen = m_objPen != null ? m_objPen.Clone() : null,
                m_objPathProvider = m_objPathProvider,
            };
        }

        /// <summary>
        /// The pen is owned and disposed here. The provider is only dereferenced, because clones
        /// share it.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // dispose managed resources
                    if (m_objPen != null)
                    {
                        m_objPen.Dispose();
                        m_objPen = null;
                    }
                    m_objPathProvider = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
