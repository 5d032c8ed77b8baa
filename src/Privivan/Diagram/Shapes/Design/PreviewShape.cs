namespace Privivan.Diagram.Shapes.Design
{
    using Privivan.Drawing;
    using Privivan.Drawing.Geometry;
    using Privivan.Drawing.Transform;
    using Privivan.Ui;
    using Privivan.Ui.Forms;
    using System;
    using System.ComponentModel;
    using System.Drawing;

    public abstract class PreviewShape : Shape, IPreviewShape
    {
        private ShapePageView m_objPageView;
        private ElementTransform2D m_objTransform;

        private IShape m_objSourceShape;

        protected abstract ElementGeometry2D CreatePreviewGeometryInstance(ElementTransform2D objTransform);

        /// <summary>
        /// Moves the given drag handle to the current mouse location. This function is called explicitly by the system when the user performs a resize or rotate operation.
        /// </summary>
        /// <param name="objPageView">The move operation was performed on this page.</param>
        /// <param name="objDragHandle">This is the <see cref="ShapeDragHandleDescriptor"/> of the handle which is being dragged.</param>
        /// <param name="pntMouseDownPageClientLocation">This is the mouse location within <paramref name="objPageView"/>'s ClientRectangle when the user pressed the mouse down on the resize-handle.</param>
        /// <param name="pntMouseMovePageClientLocation">This is the mouse location within <paramref name="objPageView"/>'s ClientRectangle when the user is now moving the mouse over <paramref name="objPageView"/>. The user may be dragging the mouse while executing the move operation, in which case this parameter is the current mouse location, which is most likely different to the location specified by <paramref name="pntMouseDownPageClientLocation"/>.</param>
        /// <param name="intOptions">A set of flags as described at <see cref="EShapeMoveHandleToOptions"/>.</param>
        public virtual void MoveHandleTo(System.Drawing.Graphics objGraphics, ShapePageView objPageView, ShapeDragHandleDescriptor objDragHandle, PointF pntMouseDownPageClientLocation, PointF pntMouseMovePageClientLocation, EShapeMoveHandleToOptions intOptions)
        {
            this.MoveHandleToDefault(objGraphics, objPageView, objDragHandle, pntMouseDownPageClientLocation, pntMouseMovePageClientLocation, intOptions);
        }

        public void MoveHandleToDefault(
            System.Drawing.Graphics objGraphics,
            ShapePageView objPageView,
            ShapeDragHandleDescriptor objDragHandle,
            System.Drawing.PointF pntMouseDownPageClientLocation,
            System.Drawing.PointF pntMouseMovePageClientLocation,
            EShapeMoveHandleToOptions intOptions)
        {
            var objPage = objPageView.Page;

            var objElement = this.SourceShape;

            var objDesigner = objElement.Designer;
            var objHandle = objDragHandle.Handle;

            // A rotation handle changes only Rotation and leaves Bounds alone. Every other handle
            // changes only Bounds.
            if (objHandle == ShapeDesigner.RotationHandle)
            {
                var objDragHandleElement = objDragHandle.Shape;
                // Both points are mapped into the handle shape's own space, so the angle is
                // measured around that shape's middle.
                var pntDownPt = objPage.PageToElement(objDragHandleElement, ETransformOptions.ApplyCanvasTransforms, pntMouseDownPageClientLocation);
                var pntMovePt = objPage.PageToElement(objDragHandleElement, ETransformOptions.ApplyCanvasTransforms, pntMouseMovePageClientLocation);

                var rcBounds = RectangleUtility.GetRelativeNormalizedRectangleF(objDragHandleElement.Bounds);
                var pntMiddle = rcBounds.GetMiddleCenter();

                var objDown = new Vector2D(ref pntMiddle, ref pntDownPt);
                var objMove = new Vector2D(ref pntMiddle, ref pntMovePt);

                // This angle is relative to the mouse-down position. Adding the element's current
                // rotation turns it into an absolute rotation.
                var sngAngle = Vector2D.AngleBetweenInDegrees(ref objDown, ref objMove);
                // Incorporate element's rotation
                sngAngle += objElement.Rotation;

                // Keeps the angle inside one turn, for example 350 + 30 = 380 gives 20. The sign
                // stays, so a negative sum remains negative.
                sngAngle %= 360F;

                // Snapping uses 15-degree steps, so an angle of 37 snaps to the nearest multiple
                // of 15.
                if (intOptions.HasFlag(EShapeMoveHandleToOptions.SnapToGridOrObjects) == true)
                    sngAngle = TransformationUtility.SnapToGridF(sngAngle, (float)15, ESnapToGridMode.Round);

                this.Rotation = sngAngle;
            }
            else
            {
                // Only handles listed in AspectRatioHandles may lock the ratio. For every other
                // handle the flag is cleared, even if the caller set it, because the aspect-ratio
                // snapping further down must not act on a single edge.
                if (Array.IndexOf(ShapeDesigner.AspectRatioHandles, objHandle) >= 0)
                {
                    if (objDesigner.ShouldLockAspectRatio(intOptions) == true)
                        intOptions |= EShapeMoveHandleToOptions.LockAspectRatio;
                }
                else
                {
                    intOptions &= ~EShapeMoveHandleToOptions.LockAspectRatio;
                }

                // Determine minimum size
                var szMinimum = objElement.GetMinimumSizeInScaleUnits(objPageView, objGraphics);

                // Do first snapping
                if (intOptions.HasFlag(EShapeMoveHandleToOptions.SnapToGridOrObjects) == true)
                {
                    // The mouse point is snapped to the nearest grid line. The minimum size is
                    // snapped with Grow, so snapping never takes it below the real minimum.
                    objPage.SnapToGrid(ref pntMouseMovePageClientLocation, ESnapToGridMode.Round);
                    objPage.SnapToGrid(ref szMinimum, ESnapToGridMode.Ceiling);
                }

                // Snap location to containing shape first
                ShapeDesigner.SnapMouseLocationToContainerClientRectangle(objPage, objElement, ref pntMouseMovePageClientLocation);

                // Retrieve actual location of drag handle's location
                var objDragHandleElement = objDragHandle.Shape;
                // The handle location is made relative to the handle shape's normalized bounds, so
                // it sits in the same space as the mouse point mapped just below.
                var pntHandleLocation = objDragHandleElement.Designer.GetHandleLocation(objPageView, objGraphics, objHandle);
                var objDragHandleElementBounds = objDragHandleElement.NormalizedBounds;
                PointUtility.OffsetF(ref pntHandleLocation, -objDragHandleElementBounds.X, -objDragHandleElementBounds.Y);
                var pntHandleLocationByRef = pntHandleLocation;

                var pntMouseMoveLocation = objPage.PageToElement(objDragHandleElement, ETransformOptions.ApplyCanvasTransforms, pntMouseMovePageClientLocation);

                var enumEdgesFromHandle = ShapeDesigner.GetEdgesFromHandle(objHandle);

                // The minimum size is raised to match the locked ratio first. Otherwise the
                // minimum-size clamp could produce a size the aspect-ratio snap then has to break.
                var szLockAspectRatioSize = objDesigner.GetAspectRatioSize(intOptions);
                if (intOptions.HasFlag(EShapeMoveHandleToOptions.LockAspectRatio) == true)
                    ShapeDesigner.AdjustMinimumSizeToAspectRatio(ref szMinimum, szLockAspectRatioSize);

                // Snap mouse location to minimum size
                var rcBounds = objElement.Bounds;
                // Order matters here: the minimum-size clamp runs first and the aspect-ratio snap
                // second, so the ratio wins when both apply.
                ShapeDesigner.SnapMouseLocationToMinimumSize(rcBounds, enumEdgesFromHandle, pntHandleLocationByRef, ref pntMouseMoveLocation, szMinimum, objDesigner.AllowNegativeSize);

                // Snap mouse location to maintain aspect ratio
                if (intOptions.HasFlag(EShapeMoveHandleToOptions.LockAspectRatio) == true)
                    pntMouseMoveLocation = ShapeDesigner.SnapMouseLocationToAspectRatio(rcBounds, enumEdgesFromHandle, pntHandleLocationByRef, pntMouseMoveLocation, szLockAspectRatioSize);

                // This offset is how far the handle has to travel to reach the mouse. Left and top
                // edges move the origin by it and grow the size by the same amount, while right
                // and bottom edges only shrink the size. For example, a right handle at X=100 with
                // the mouse at X=120 gives Width -20, and Width then grows by 20.
                var sizMouseOffset = new System.Drawing.SizeF(pntHandleLocationByRef.X - pntMouseMoveLocation.X, pntHandleLocationByRef.Y - pntMouseMoveLocation.Y);

                switch (enumEdgesFromHandle)
                {
                    // Left top edge
                    case ERectangleEdges.Left | ERectangleEdges.Top:
                        rcBounds.X -= sizMouseOffset.Width;
                        rcBounds.Width += sizMouseOffset.Width;
                        rcBounds.Y -= sizMouseOffset.Height;
                        rcBounds.Height += sizMouseOffset.Height;
                        break;

                    // Top edge
                    case ERectangleEdges.Top:
                        rcBounds.Y -= sizMouseOffset.Height;
                        rcBounds.Height += sizMouseOffset.Height;
                        break;

                    // Right top edge
                    case ERectangleEdges.Right | ERectangleEdges.Top:
                        rcBounds.Width -= sizMouseOffset.Width;
                        rcBounds.Y -= sizMouseOffset.Height;
                        rcBounds.Height += sizMouseOffset.Height;
                        break;

                    // Left edge
                    case ERectangleEdges.Left:
                        rcBounds.X -= sizMouseOffset.Width;
                        rcBounds.Width += sizMouseOffset.Width;
                        break;

                    // Right edge
                    case ERectangleEdges.Right:
                        rcBounds.Width -= sizMouseOffset.Width;
                        break;

                    // Left bottom edge
                    case ERectangleEdges.Left | ERectangleEdges.Bottom:
                        rcBounds.X -= sizMouseOffset.Width;
                        rcBounds.Width += sizMouseOffset.Width;
                        rcBounds.Height -= sizMouseOffset.Height;
                        break;

                    // Bottom edge
                    case ERectangleEdges.Bottom:
                        rcBounds.Height -= sizMouseOffset.Height;
                        break;

                    // Right bottom edge
                    case ERectangleEdges.Right | ERectangleEdges.Bottom:
                        rcBounds.Width -= sizMouseOffset.Width;
                        rcBounds.Height -= sizMouseOffset.Height;
                        break;

                    // The remaining edge values, such as a centre handle, leave the bounds
                    // unchanged.
                    default:
                        // Other edges should not perform any modification to the object
                        break;
                }

                // Avoid overflow exceptions
                RectangleUtility.ClampF(ref rcBounds, -536870912F, +536870912F);

                // Offset rcBounds so that when element is rotated this change will still be reflected after nrmalizing element bounds
                var sngRotation = objElement.Rotation;
                // Resizing a rotated shape moves its normalized centre. This offset keeps the
                // edges the user did not drag visually in place after the rotation is applied
                // again.
                rcBounds.Offset(ShapeUtility.GetRotationOffset(sngRotation, objElement.Bounds, rcBounds));

                // Do final assignment of bounds
                this.Bounds = rcBounds;
            }

        }
        protected PreviewShape(ShapePageView objPageView, ElementTransform2D objTransform)
        {
            m_objPageView = objPageView;
            m_objTransform = objTransform;
        }

        /// <summary>
        /// Must be called before MoveHandleTo or ApplyChanges, because both use SourceShape. This
        /// copies the source's current bounds and rotation as the starting point.
        /// </summary>
        public virtual void Attach(IShape objSourceShape)
        {
            m_objSourceShape = objSourceShape;

            // Update bounds with source shape bounds
            this.Bounds = objSourceShape.Bounds;

            // Update rotation (and hence transform) with source shape rotation
            this.Rotation = objSourceShape.Rotation;
        }

        protected ShapePageView PageView { get { return m_objPageView; } }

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

        protected sealed override IShapeDesigner CreateDesignerInstance()
        {
            // Preview shapes are never designed themselves, which is why SupportsDesigner returns
            // false.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Applies any changes to the underlying <see cref="SourceShape"/>.
        /// </summary>
        public virtual void ApplyChanges()
        {
            // The values are set through TypeDescriptor, so property-level handling on the source
            // shape runs, as it would for a normal property edit.
            var objSourceShape = this.SourceShape;

            // Apply changes to actual shape being designed
            var objShapeDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(objSourceShape);

            // Update bounds before rotation because rotation will also affect bounds
            objShapeDescriptor["Bounds"].SetValue(objSourceShape, this.Bounds);
            // Rotation is set after Bounds because setting rotation also affects the bounds.
            objShapeDescriptor["Rotation"].SetValue(objSourceShape, this.Rotation);
        }

        protected override void OnPaint(ShapePaintEventArgs e)
        {
            if (e.Drawing.ShouldRenderPreviewShapes == true)
            {
                var objGraphics = e.Graphics;

                // Fill shape on real path
                var objPath = this.Geometry.Path;
                // A path with fewer than two points has nothing to fill.
                if (objPath.Count >= 2)
                {
                    // Fill path with brush
                    using (var objBrush = this.CreateBrush())
                    {
                        try
                        {
                            // GDI+ can throw OverflowException for extreme coordinates. A failed
                            // fill only skips the tint for that frame.
                            objGraphics.FillPath(objBrush, objPath);
                        }
                        catch (System.OverflowException) { }
                    }
                }
            }
            base.OnPaint(e);
        }

        protected System.Drawing.Brush CreateBrush()
        {
            // Set color of brush
            var color = System.Drawing.Color.FromArgb(50, System.Drawing.Color.Blue);
            return new System.Drawing.SolidBrush(color);
        }

        protected IShape SourceShape { get { return m_objSourceShape; } }
        IShape IPreviewShape.SourceShape { get { return this.SourceShape; } }

        public override sealed bool IsSelectable
        {
            get { return false; }
        }

        /// <summary>
        /// The transform given at construction is used, and the one passed in is ignored, so the
        /// geometry always follows the transform the preview was created with.
        /// </summary>
        protected override sealed ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
        {
            return this.CreatePreviewGeometryInstance(m_objTransform);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (this.IsDisposed == false)
            {
                if (bIsDisposing == true)
                {
                    m_objPageView = null;
                    m_objTransform = null;
                    m_objSourceShape = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        bool IVisualElement.IsInside(in RectangleF rcRectangle)
        {
            return this.IsInside(rcRectangle);
        }

        event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
        {
            add
            {
                this.ParentAdded += value;
            }

            remove
            {
                this.ParentAdded -= value;
            }
        }
    }
}
