/*
 * Paints its child shapes scaled so that their content fits the client rectangle. When a child's
 * bounds change, it measures the children's combined bounds. When its own size changes, it
 * recomputes a separate zoom for each axis from the client size and the children's right and
 * bottom edges. OnPaint applies that zoom, together with a clip and an offset, while the children
 * paint, then undoes both. ZoomFactor reports the smaller of the two axis zooms.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Drawing.Geometry;
using Privivan.Drawing.Transform;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Math = System.Math;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Width and height are scaled independently, so children can be stretched out of proportion.
    /// </summary>
    [Serializable]
    [ShapeDesigner(typeof(ZoomContentShapeDesigner))]
    public class ZoomContentShape : Shape, IZoomContentShape
    {
        /// <summary>
        /// Only Right and Bottom are read, so content is fitted from the origin (0,0), not from the
        /// children's top-left corner. The value is empty when there are no children.
        /// </summary>
        private RectangleF m_rcChildrenBounds;
        private SizeF      m_szMinimumSize;
        private bool       m_bSupportsMinimumSize;
        private SizeF      m_szMaximumSize;
        private bool       m_bSupportsMaximumSize;

        /// <summary>
        /// Starts at 1:1 and keeps its last value whenever UpdateZoomInternal sees a zero size.
        /// </summary>
        private SizeF m_szZoom = new SizeF(1, 1);
        
        public ZoomContentShape()
        {

        }

        protected ZoomContentShape(
            SerializationInfo objInfo,
            StreamingContext objStreamingContext) :

            base(objInfo, objStreamingContext)
        {

        }

        public sealed override bool SupportsChildren
        {
            get { return true; }
        }

        #region Minimum/Maximum Size
        /// <summary>
        /// This class only stores these four size values; none of its code reads them.
        /// </summary>
        public SizeF MinimumSize
        {
            get { return m_szMinimumSize; }
            set { m_szMinimumSize = value; }
        }

        public bool SupportsMinimumSize
        {
            get { return m_bSupportsMinimumSize; }
            set { m_bSupportsMinimumSize = value; }
        }
        
        public SizeF MaximumSize
        {
            get { return m_szMaximumSize; }
            set { m_szMaximumSize = value; }
        }

        public bool SupportsMaximumSize
        {
            get { return m_bSupportsMaximumSize; }
            set { m_bSupportsMaximumSize = value; }
        }
        #endregion

        protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
        {
            return new RectangleGeometry2D(this, objTransform);
        }

        protected new RectangleGeometry2D Geometry
        {
            get { return (RectangleGeometry2D)base.Geometry; }
        }

        /// <summary>
        /// Each drag handler only calls the base, so drop behaviour is that of Shape.
        /// </summary>
        protected override void OnDragEnter(DropTargetElementDragEventArgs e)
        {
            base.OnDragEnter(e);
        }

        protected override void OnDragOver(DropTargetElementDragEventArgs e)
        {
            base.OnDragOver(e);
        }

        protected override void OnDragDrop(DropTargetElementDragEventArgs e)
        {
            base.OnDragDrop(e);
        }

        protected override void OnDragLeave(DropTargetElementEventArgs e)
        {
            base.OnDragLeave(e);
        }

        /// <summary>
        /// Nothing is painted when the client rectangle is empty or there are no children; this
        /// method draws no frame or background.
        /// </summary>
        protected override void OnPaint(ShapePaintEventArgs e)
        {
            RectangleF rcClientRectangle = ClientRectangle;
            if (rcClientRectangle.Width > 0 && rcClientRectangle.Height > 0)
            {
                Graphics objGraphics = e.Graphics;
                if (SupportsChildren &&
                    HasChildren)
                {    
                    // The original clip is captured first and restored at the end; the scale and
                    // the translate are undone by hand.
                    using (Region objSaveRegion = objGraphics.Clip)
                    {
                        objGraphics.IntersectClip(rcClientRectangle);
                        // The translate comes first and the zoom is prepended, so a child point
                        // (x, y) lands at (X + x·zoomX, Y + y·zoomY). With a client at (10, 20)
                        // and zoom (2, 0.5), child (5, 8) draws at (20, 24).
                        objGraphics.TranslateTransform(
                        rcClientRectangle.X,
                        rcClientRectangle.Y);
                    
                        GraphicsExtension.ScaleTransform(
                            objGraphics,
                            ref m_szZoom,
                            System.Drawing.Drawing2D.MatrixOrder.Prepend);

                        Children.OnPaint(e); 
                        // The undo runs in reverse order. Because UpdateZoomInternal only stores
                        // quotients of positive sizes and the start value is 1, these divisors are
                        // positive.
                        objGraphics.ScaleTransform(
                            1 / m_szZoom.Width,
                            1 / m_szZoom.Height,
                            System.Drawing.Drawing2D.MatrixOrder.Prepend);
                        objGraphics.TranslateTransform(
                            -rcClientRectangle.X,
                            -rcClientRectangle.Y);      
                        objGraphics.Clip = objSaveRegion;
                    }
                }   
            }
        }

        /// <summary>
        /// Children are held in a collection whose Owner is typed as this shape.
        /// </summary>
        protected override UIElementChildCollection CreateChildrenInstance()
        {
            return new ZoomContentShapeChildCollection(this);
        }
        
        protected override void OnChildBoundsChanged(CanvasElementChildBoundsChangedEventArgs e)
        {
            base.OnChildBoundsChanged(e);
            // Every child bounds change recomputes the combined bounds and then the zoom.
            CalculateChildrenBoundsInternal();
        }

        /// <summary>
        /// Children are measured by their transformed path bounds with inflation applied; then the
        /// zoom is refreshed.
        /// </summary>
        private void CalculateChildrenBoundsInternal()
        {
            if (SupportsChildren && HasChildren)
            {
                m_rcChildrenBounds = Children.GetBounds(
                    EElementBoundType2D.TransformedPathBounds,
                    EVisualElementBoundOptions2D.ApplyInflation);
            }
            else
            {
                m_rcChildrenBounds = new RectangleF();
            }

            UpdateZoomInternal();
        }

        protected override void OnBoundsChanged(CanvasElementBoundsChangedEventArgs e)
        {
            // Only size changes affect the zoom, and it is updated before the base handler runs.
            if ((e.BoundsChangedType & ECanvasElementBoundsChangedType.Size) == ECanvasElementBoundsChangedType.Size)
            {
                UpdateZoomInternal();
            }
            base.OnBoundsChanged(e);
        }

        /// <summary>
        /// Zoom per axis is the client size divided by the children's far edge. A client of 200×100
        /// with children reaching right 400 and bottom 50 gives a zoom of 0.5×2. If any size is
        /// zero, the old zoom stays.
        /// </summary>
        private void UpdateZoomInternal()
        {
            RectangleF rcClientRectangle = ClientRectangle;
            SizeF szChildrenBounds = new SizeF(m_rcChildrenBounds.Right, m_rcChildrenBounds.Bottom);

            if (szChildrenBounds.Width > 0 && szChildrenBounds.Height > 0 &&
                rcClientRectangle.Width > 0 && rcClientRectangle.Height > 0)
            {
                float fX = rcClientRectangle.Width/szChildrenBounds.Width;
                float fY = rcClientRectangle.Height/szChildrenBounds.Height;

                m_szZoom = new SizeF(fX, fY);
            }
        }

        public float ZoomFactor
        {
            // The smaller axis wins; in the 0.5×2 example this is 0.5.
            get { return Math.Min(m_szZoom.Width, m_szZoom.Height); }
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
            }

            base.Dispose(bIsDisposing);
        }

        bool IVisualElement.IsInside(in RectangleF rcRectangle)
        {
            return IsInside(rcRectangle);
        }

        event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
        {
            add { base.ParentAdded += value; }
            remove { base.ParentAdded -= value; }
        }

        /// <summary>
        /// The Owner cast holds because CreateChildrenInstance passes the owning ZoomContentShape.
        /// </summary>
        private class ZoomContentShapeChildCollection : ShapeCollection
        {
            public ZoomContentShapeChildCollection(ICanvasElement objOwner)
                : base(objOwner)
            {
            }
            
            public new ZoomContentShape Owner
            {
                get { return (ZoomContentShape)base.Owner; }
            }
        }
    }
}
