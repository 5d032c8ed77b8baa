namespace Privivan.Diagram.Shapes.Design
{
    using System.Drawing;
    using Privivan.Drawing;
    using Privivan.Drawing.Geometry;
    using Privivan.Drawing.Transform;
    using Privivan.Ui;
    using Privivan.Ui.Forms;

    /// <summary>
    /// RectangleShapeDesigner supplies the rectangular geometry, but the designer itself is turned
    /// off by SupportsDesigner.
    /// </summary>
    [ShapeDesigner(typeof(RectangleShapeDesigner))]
    public sealed class DragPreviewShape : Shape
    {
        private ShapePageView m_objPageView;
        /// <summary>
        /// This location adds up across calls: each UpdateBounds call offsets the children's bounds
        /// by it and then stores the result.
        /// </summary>
        private PointF m_pntOriginalLocation = PointF.Empty;

        public DragPreviewShape(ShapePageView objPageView)
        {
            m_objPageView = objPageView;
        }

        public override bool SupportsChildren
        {
            get
            {
                // Automatically consists of its source element
                return true;
            }
        }

        public PointF GetOriginalLocation()
        {
            return m_pntOriginalLocation;
        }

        protected sealed override ECanvasElementVisibility GetVisibilityCore()
        {
            // Cannot get more optimization than that
            return this.Visible == true ? ECanvasElementVisibility.Visible : ECanvasElementVisibility.Hidden;
        }

        public override sealed bool SupportsDesigner
        {
            get
            {
                return false;
            }
        }

        public override sealed bool ShouldClipClientRectangle
        {
            get
            {
                // Should not be clipped
                return false;
            }
        }

        protected override void OnPaint(ShapePaintEventArgs e)
        {
            if (e.Drawing.ShouldRenderPreviewShapes == true)
                base.OnPaint(e);
        }

        public override sealed bool IsSelectable
        {
            get { return false; }
        }

        protected override sealed ElementGeometry2D CreateGeometryInstance(Privivan.Drawing.Transform.ElementTransform2D objTransform)
        {
            // Create instance of built-in RectangleShape
            return new RectangleGeometry2D(this, objTransform);
        }

        /// <summary>
        /// Fits this shape around its children. It must be called explicitly, because child bound
        /// changes are ignored on purpose.
        /// </summary>
        public void UpdateBounds()
        {
            var objPage = m_objPageView.Page;

            // Determine bounds of all children

            var objChildren = this.Children;

            // A default matrix is passed, so the children's bounds are measured without an extra
            // transform.
            Matrix2D matTransform = default;

            // If there are no children, the bounds come only from this shape, because IncludeThis
            // is set.
            var rcBounds = objChildren.GetBounds(Privivan.Drawing.Geometry.EElementBoundType2D.NormalizedBounds, EVisualElementBoundOptions2D.IncludeThis, null, matTransform);

            // Offset bounds by the original location
            RectangleUtility.OffsetF(ref rcBounds, ref m_pntOriginalLocation);

            // Update new original location
            m_pntOriginalLocation = rcBounds.Location;

            // Update bounds of preview shape
            this.Bounds = rcBounds;
        }
        /// <summary>
        /// Called whenever a child's bound has been changed.
        /// </summary>
        /// <param name="e"></param>
        protected sealed override void OnChildBoundsChanged(CanvasElementChildBoundsChangedEventArgs e)
        {
            // The DragPreviewShape is totally independent of its children so don't ever try to react to child bounds change!
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (this.IsDisposed == false)
            {
                if (bIsDisposing == true)
                {
                    m_objPageView = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
