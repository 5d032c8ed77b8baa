/*
 * Holds the per-control interaction state for a ShapePage: selected and system-hidden shapes,
 * keyboard focus, hover item, current drop target and its effect, connector source and sink, the
 * dragged resize or rotate handle, a snap offset and the active in-place editor. Modifier keys are
 * read each time a property is queried: Alt disables snapping, Ctrl locks aspect ratio, allows
 * multiselect and marks a single drop target, and Shift allows rectangle selection. Selection
 * changes travel from the collection's ListChanged through OnSelectedShapesChanged, which can be
 * suspended. For the control's selected page, that method also refreshes layout, repaints and
 * forwards the event to the ShapeCanvasControl. After base painting, OnPostPaint walks layers and
 * nested shapes to draw trackers and connection points, then paints the drop target manager on
 * top. The view listens to the page's DescendantChildChanged to purge removed shapes from
 * selection and hover, and unhooks itself in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Forms.Design;
using Privivan.Ui.Serialization;

namespace Privivan.Diagram
{
    public class ShapePageView : CanvasPageView, IShapeSelectionService
    {
        #region ------------------ Constants ------------------

        /// <summary>
        /// A fixed screen-pixel tolerance. GetHitTestBorderInZoomedScaleUnits converts it into
        /// zoomed page units before each hit test, so the tolerance keeps its on-screen width as
        /// zoom changes.
        /// </summary>
        private const float HitTestBorderWidthInPixels = 14f;

        #endregion

        #region ------------------ Variables ------------------

        /// <summary>
        /// Created on the first read of SelectedShapes. While it is null, the selection is empty,
        /// and HasSelectedShapes checks this without creating it.
        /// </summary>
        private SelectedShapeCollection                m_objSelectedShapes;
        /// <summary>
        /// OnSelectedShapesChanged asks this object whether to raise the event, and the
        /// Suspend/Resume methods below pass straight through to it.
        /// </summary>
        private SuspendEvent                           m_objSelectedShapesChangedEventSuspended;
        /// <summary>
        /// Created lazily by SystemHiddenShapes and disposed with the view.
        /// </summary>
        private SystemHiddenShapeCollection            m_objSystemHiddenShapes;

        /// <summary>
        /// Set and cleared only by UpdateDropTargetInternal and ClearDropTarget, which fire
        /// DragEnter and DragLeave on it.
        /// </summary>
        private IDropTargetElement                     m_objDropTarget;
        /// <summary>
        /// Taken from the event args after DragEnter. None makes IsDropTarget report false even for
        /// the current target.
        /// </summary>
        private DragDropEffects                        m_intDropTargetEffect;

        /// <summary>
        /// Changed through UpdateHoverItemInternal and ClearHoverItemInternal, which raise
        /// MouseEnter and MouseLeave. It is also nulled silently when the element leaves the page.
        /// </summary>
        private IVisualElement                         m_objHoverItem;

        private IVisualElement                         m_objKeyboardFocusItem;

        /// <summary>
        /// Both connector ends are created on first access through ConnectorSource and
        /// ConnectorSink. Only the sink is read by IsSink and the tracker drawing.
        /// </summary>
        private Connector                              m_objConnectorSource;
        private Connector                              m_objConnectorSink;

        private PointF                                 m_pntSnapPageOffset             = PointF.Empty;

        /// <summary>
        /// Exposed unchanged through HitTestDragShapeInternal and cleared on disposal.
        /// </summary>
        private IShape                                 m_objHitTestDragShape;

        /// <summary>
        /// Non-null while a resize or rotate handle is being dragged. During that time,
        /// DrawSelectedShapesInternal hides selection trackers and connection points.
        /// </summary>
        private ShapeDragHandleDescriptor              m_objDragHandle;

        /// <summary>
        /// Non-null exactly while an in-place edit is open, which is what IsInPlaceEditing reports.
        /// </summary>
        private ShapeInPlaceEditor                     m_objInPlaceEditor;

        #endregion

        #region ------------------ Public Members ------------------

        #region Context-Menu Auxiliary

        /// <summary>
        /// Uses the same drop target search as dragging, with the pixel hit-test border. On
        /// success, it returns both the grid-snapped location inside the target and the rounded
        /// control-client point where the menu appears. On failure, the out value is null.
        /// </summary>
        public bool TryGetContextMenuTarget(Graphics objGraphics, PointF pntPageClientLocation, out ContextMenuStripDropTargetLocation objOutContextMenuTarget)
        {
            if (TryGetDropTarget(objGraphics, pntPageClientLocation, out IDropTargetElement objDropTarget))
            {
                ShapePage objShapePage = Page;
                // The page-client point is converted into the target element's own coordinates, so
                // snapping and any later placement are relative to that target.
                PointF    pntDropLocInPage = objShapePage.PageToElement(objDropTarget, ETransformOptions.None, pntPageClientLocation);
                objShapePage.SnapToGrid(ref pntDropLocInPage);
                // This converts the same page-client point into control-client coordinates, not
                // the target-relative point, so the menu opens under the pointer.
                PointF  pntDropLoc = CanvasUtility.ElementToClientTransformPointF(CanvasControl, objShapePage, new GraphicsDpiProvider(objGraphics), ETransformOptions.None, pntPageClientLocation);

                objOutContextMenuTarget = new ContextMenuStripDropTargetLocation(this, objDropTarget, pntDropLocInPage, Point.Round(pntDropLoc));
                return true;
            }

            objOutContextMenuTarget = null;
            return false;
        }

        #endregion

        #region InPlaceEditing Public-Auxiliary

        /// <summary>
        /// Only records the editor and notifies the control. The Begin notice is raised only when
        /// the control is a ShapeCanvasControl.
        /// </summary>
        internal void BeginInPlaceEditInternal(ShapeInPlaceEditor objEditor)
        {
            m_objInPlaceEditor = objEditor;
            if (CanvasControl is ShapeCanvasControl objCanvasCtl)
            { objCanvasCtl.FireOnInPlaceEditorChanging(new ShapeInPlaceEditorChangingEventArgs(this, objEditor, EShapeInPlaceEditorChangeState.Begin)); }
        }
        /// <summary>
        /// The editor passed in is still handed to the End notice, even though the field is already
        /// cleared.
        /// </summary>
        internal void EndInPlaceEditInternal(ShapeInPlaceEditor objEditor)
        { 
            m_objInPlaceEditor = null;
            if (CanvasControl is ShapeCanvasControl objCanvasCtl)
            { objCanvasCtl.FireOnInPlaceEditorChanging(new ShapeInPlaceEditorChangingEventArgs(this, objEditor, EShapeInPlaceEditorChangeState.End)); }
        }

        /// <summary>
        /// Clears the field here as well as in EndInPlaceEditInternal, so the view stops reporting
        /// editing even if Close does not call back.
        /// </summary>
        public void EndInPlaceEdit(bool bCommit)
        {
            if (m_objInPlaceEditor != null)
            { m_objInPlaceEditor.Close(bCommit); m_objInPlaceEditor = null; }
        }

        public bool IsInPlaceEditing { get { return m_objInPlaceEditor != null; } }

        #endregion

        #region IShapeSelectionService

        #region Hit Test

        /// <summary>
        /// A plain holder with no side effects when set. It is cleared on disposal.
        /// </summary>
        public IShape HitTestDragShapeInternal { get { return m_objHitTestDragShape; } set { m_objHitTestDragShape = value; } }

        /// <summary>
        /// Holding Alt turns snapping off during a drag.
        /// </summary>
        public bool ShouldSnapToGridOrObjects { get { return ((Control.ModifierKeys & Keys.Alt) != Keys.Alt); } }

        public PointF DragSnapPageOffset { get { return m_pntSnapPageOffset; } internal set { m_pntSnapPageOffset = value; } }

        /// <summary>
        /// Ctrl is read live, so pressing or releasing it mid-drag switches the lock at the next
        /// query. The same key also drives AllowMultiselect and IsSingleDropTarget.
        /// </summary>
        public bool ShouldLockAspectRatio { get { return ((Control.ModifierKeys & Keys.Control) == Keys.Control); } }

        #endregion

        #region HitTest Border

        /// <summary>
        /// Converts the fixed pixel border into zoomed scale units for the given DPI provider. The
        /// result is in the units the layer hit tests take.
        /// </summary>
        public float GetHitTestBorderInZoomedScaleUnits(IDpiProvider objDpiProvider)
        { return GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, HitTestBorderWidthInPixels, objDpiProvider); }

        #endregion

        #region Keyboard Focus

        public bool HasKeyboardFocus(IVisualElement objItem) { return objItem == KeyboardFocusItem; }

        public IVisualElement KeyboardFocusItem { get { return m_objKeyboardFocusItem; } }

        /// <summary>
        /// The old item loses focus before the new item gains it; setting the same item again
        /// raises nothing.
        /// </summary>
        public void SetKeyboardFocusItem(IVisualElement objFocusItem, bool bIsHandled = false)
        {
            // The handled flag is passed unchanged to both the lost-focus and got-focus events.
            // Passing null only removes focus from the current item.
            if (m_objKeyboardFocusItem != objFocusItem)
            {
                if (m_objKeyboardFocusItem != null)
                { m_objKeyboardFocusItem.OnLostFocus(new VisualElementGotLostFocusEventArgs(this, bIsHandled)); }
                m_objKeyboardFocusItem = objFocusItem;
                if (m_objKeyboardFocusItem != null)
                { m_objKeyboardFocusItem.OnGotFocus(new VisualElementGotLostFocusEventArgs(this, bIsHandled)); }
            }
        }

        #endregion

        #region Element Status

        #region HoverItem

        /// <summary>
        /// The previous hover item gets MouseLeave before the new one gets MouseEnter, and both are
        /// repainted.
        /// </summary>
        internal void UpdateHoverItemInternal(IVisualElement objHoverItem, Graphics objGraphics)
        {
            // Passing null clears the hover item without setting a new one. Passing the current
            // item again does nothing and raises no events.
            if (objHoverItem != m_objHoverItem)
            {
                ClearHoverItemInternal(objGraphics);

                m_objHoverItem = objHoverItem;
                if (m_objHoverItem != null)
                {
                    m_objHoverItem.OnMouseEnter(new CanvasElementEventArgs(this, objGraphics, false));
                    InvalidateCanvas(m_objHoverItem);
                }
            }
        }

        /// <summary>
        /// The field is cleared before MouseLeave is raised, so a handler reading IsHoverItem
        /// already sees no hover item.
        /// </summary>
        internal void ClearHoverItemInternal(Graphics objGraphics)
        {
            if (m_objHoverItem != null)
            {
                IVisualElement objHoverItem = m_objHoverItem;
                m_objHoverItem = null;
                if (objHoverItem != null)
                {
                    objHoverItem.OnMouseLeave(new CanvasElementEventArgs(this, objGraphics, false));
                    InvalidateCanvas(objHoverItem);
                }
            }
        }

        public bool IsHoverItem(IVisualElement objElement) { return objElement == m_objHoverItem; }

        #endregion

        #region DropTarget

        /// <summary>
        /// Ctrl held while dragging makes DrawSelectedShapesInternal draw the drop tracker on the
        /// targeted shape in place of its selection tracker.
        /// </summary>
        public bool IsSingleDropTarget { get { return ((Control.ModifierKeys & Keys.Control) == Keys.Control); } }

        /// <summary>
        /// A target whose effect is None counts as no drop target, so a refused drop is not
        /// highlighted.
        /// </summary>
        public bool IsDropTarget(IDropTargetElement objElement)
        {
            if (objElement == DropTarget && DropTargetEffect != DragDropEffects.None)
            { return true; }
            return false;
        }
        #endregion

        #region Source and Sink

        /// <summary>
        /// A connection point is only reported as connectable or not when it is the sink's current
        /// point; every other point returns None.
        /// </summary>
        public EConnectionPointTriState IsSink(IConnectionPoint objConnectionPoint)
        {
            if (m_objConnectorSink != null && m_objConnectorSink.ConnectionPoint == objConnectionPoint)
            { return m_objConnectorSink.CanConnect ? EConnectionPointTriState.Connectable : EConnectionPointTriState.NotConnectable; }
            return EConnectionPointTriState.None;
        }
        /// <summary>
        /// True only while a sink is attached to exactly this shape.
        /// </summary>
        public bool IsSink(IShape objShape) { return m_objConnectorSink != null && objShape == m_objConnectorSink.Shape; }

        #endregion

        #region Resize or Rotate

        internal ShapeDragHandleDescriptor DragHandleInternal { get { return m_objDragHandle; } set { m_objDragHandle = value; } }
        /// <summary>
        /// True from the moment a handle descriptor is stored until it is set back to null.
        /// </summary>
        public bool IsResizeOrRotate { get { return m_objDragHandle != null; } }

        #endregion

        #endregion

        #region DropTarget

        /// <summary>
        /// Derives the border from the graphics object's DPI and searches without an ignore list.
        /// </summary>
        public bool TryGetDropTarget(Graphics objGraphics, in PointF pntPageClientLocation, out IDropTargetElement objOutDropTarget)
        { float fltHitTestBorderInZoomedScaleUnits = GetHitTestBorderInZoomedScaleUnits(new GraphicsDpiProvider(objGraphics)); return TryGetDropTarget(objGraphics, in pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, out objOutDropTarget); }

        /// <summary>
        /// Passes a null ignore list, so no shapes are excluded from the hit test.
        /// </summary>
        public bool TryGetDropTarget(Graphics objGraphics, in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, out IDropTargetElement objOutDropTarget)
        { return TryGetDropTarget(objGraphics, pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, null, out objOutDropTarget); }

        /// <summary>
        /// Shapes are hit-tested first; when no shape can take the drop, the topmost droppable
        /// layer is used, so a target is found whenever such a layer exists.
        /// </summary>
        public bool TryGetDropTarget(Graphics objGraphics, in PointF pntPageClientLocation, float fltHitTestBorderInZoomedScaleUnits, IList objIgnore, out IDropTargetElement objOutDropTarget)
        {
            objOutDropTarget = null;
            ShapePage objPage = Page;
            {
                IShape objShape = null;
                // The flags allow a hit on a shape's border within the given tolerance, the latter
                // only when the point is not inside another shape. They skip shapes that exceed
                // the client area, are not visible or stand out, and include opened shapes.
                // objIgnore is passed through unchanged.
                objShape = objPage.Layers.HitTest(this, objGraphics, pntPageClientLocation, fltHitTestBorderInZoomedScaleUnits, objIgnore, EVisualElementHitTestOptions.Allow_IntersectedBorder                            |
                                                                                                                                              EVisualElementHitTestOptions.AllowIntersectedBorder_OnlyIfNotContained                   |
                                                                                                                                              EVisualElementHitTestOptions.Ignore_ExceedsClient                                        |
                                                                                                                                              EVisualElementHitTestOptions.Ignore_NotVisible                                           |
                                                                                                                                              EVisualElementHitTestOptions.Ignore_StandOut                                             |
                                                                                                                                              EVisualElementHitTestOptions.Include_Opened);

                // The hit shape need not accept the drop itself; ShapeUtility may hand back a
                // different shape as the target.
                if (objShape != null && ShapeUtility.TryGetDropTarget(objShape, out IShape objDropShape)) 
                { objOutDropTarget = objDropShape; return true; }
            }

            // A layer is returned as the target only when no shape qualified, so a drop onto empty
            // canvas lands on a layer.
            if (TryGetDropTargetLayer(out objOutDropTarget)) { return true; }
            return false;
        }

        public bool TryGetDropTargetLayer(out IDropTargetElement objOutDropTarget)
        {
            if (TryGetDropTargetLayer(out ShapePageLayer objLayer))
            { objOutDropTarget = objLayer; return true; }
            objOutDropTarget = null; return false;
        }

        /// <summary>
        /// Layers are scanned from last to first, so the topmost visible layer that allows drops
        /// and holds children wins.
        /// </summary>
        public bool TryGetDropTargetLayer(out ShapePageLayer objOutLayer)
        {
            ShapePage objPage = Page;
            // A page with no layers yields no target.
            if (objPage.SupportsChildren && objPage.HasChildren)
            { 
                for (int x = objPage.Layers.Count - 1; x >= 0; x--)
                {
                    ShapePageLayer objLayer = objPage.Layers[x];
                    // A layer must be visible, allow drops and support children. The first layer
                    // that matches, counting from the top, ends the scan.
                    if (objLayer.Visible && objLayer.AllowDrop && objLayer.SupportsChildren) 
                    { objOutLayer = objLayer; return true; }
                }
            }

            objOutLayer = null; return false;
        }
        #endregion

        #region SelectedShapes

        [field: NonSerialized]
        public event EventHandler SelectedShapesChanged;

        /// <summary>
        /// Returns whatever the suspension object reports. Pair each successful call with
        /// ResumeSelectedShapesChangedEvent.
        /// </summary>
        public bool SuspendSelectedShapesChangedEvent()
        {
            return m_objSelectedShapesChangedEventSuspended.Suspend();
        }

        /// <summary>
        /// Raises the event on resume only when asked to and only if Resume reports success.
        /// </summary>
        public bool ResumeSelectedShapesChangedEvent(bool bRaiseSelectedShapesChanged)
        {
            // When Resume fails, nothing is raised even if bRaiseSelectedShapesChanged is true.
            // Changes made while suspended are not queued; the caller passes true to announce them
            // once.
            if (m_objSelectedShapesChangedEventSuspended.Resume())
            {
                if (bRaiseSelectedShapesChanged)
                { OnSelectedShapesChanged(EventArgs.Empty); }
                return true;
            }
            return false;
        }

        public bool IsSelectedShapesChangedEventSuspended { get { return m_objSelectedShapesChangedEventSuspended.IsSuspended; } }

        public bool AllowMultiselect
        {
            // Both the control's AllowMultiselect setting and a held Ctrl key are required. Any
            // control that is not a ShapeCanvasControl never allows multiselect.
            get { return ((CanvasControl as ShapeCanvasControl) is ShapeCanvasControl objCanvasCtl && objCanvasCtl.AllowMultiselect && (Control.ModifierKeys & Keys.Control) == Keys.Control); }
        }
        public bool AllowMultiselectRectangle
        {
            // Same control check as AllowMultiselect, but triggered by Shift for rectangle
            // selection.
            get { return ((CanvasControl as ShapeCanvasControl) is ShapeCanvasControl objCanvasCtl && objCanvasCtl.AllowMultiselect && (Control.ModifierKeys & Keys.Shift) == Keys.Shift); }
        }
        public bool HasSelectedShapes { get { return m_objSelectedShapes != null && m_objSelectedShapes.Count > 0; } }

        public SelectedShapeCollection SelectedShapes
        {
            // The ListChanged handler is attached once, when the collection is created, and
            // detached in Dispose before the collection is disposed.
            get
            {
                if (m_objSelectedShapes == null)
                {
                    m_objSelectedShapes = new SelectedShapeCollection(this);
                    m_objSelectedShapes.ListChanged += SelectedShapes_ListChanged;
                }

                return m_objSelectedShapes;
            }
        }
        /// <summary>
        /// Notifications raised while the collection is being disposed are dropped, so no handler
        /// sees a selection that is being torn down.
        /// </summary>
        private void SelectedShapes_ListChanged(object sender, ListBaseChangedEventArgs e)
        { if (!e.IsDisposing) { OnSelectedShapesChanged(new SelectedShapesChangedEventArgs(SelectedShapes)); } }

        protected void OnSelectedShapesChanged(EventArgs e)
        {
            // Perform is expected to return false while the event is suspended, so nothing is
            // raised until ResumeSelectedShapesChangedEvent.
            if (m_objSelectedShapesChangedEventSuspended.Perform())
            {
                // Direct subscribers of the view are notified for every page. The control-level
                // work below runs only for the selected page.
                SelectedShapesChanged?.Invoke(this, e);

                // The control-level event, the layout refresh and the repaint (selection handles)
                // only run for the page currently selected in the control, so background pages stay quiet.
                if (CanvasControl is ShapeCanvasControl objShapeCanvasCtl && Page is ShapePage objSelectedLayer && objSelectedLayer == objShapeCanvasCtl.SelectedPage)
                {
                    // Layout change is raised through the first layer. With no layers, it is
                    // skipped, but the control still repaints and raises its event.
                    if (objSelectedLayer.Layers.Count > 0) 
                    { objSelectedLayer.Layers[0].PerformPageLayoutChanged(); }
                    objShapeCanvasCtl.InvalidateCanvas();
                    objShapeCanvasCtl.FireOnSelectedShapesChanged(new SelectedShapesChangedEventArgs(SelectedShapes));
                }
            }
        }

        #endregion

        #region SystemHiddenShapes

        public bool HasSystemHiddenShapes { get { return m_objSystemHiddenShapes != null && m_objSystemHiddenShapes.Count > 0; } }

        public SystemHiddenShapeCollection SystemHiddenShapes
        {
            get
            {
                // Created on first access. HasSystemHiddenShapes reads the field, so it does not
                // create it.
                if (m_objSystemHiddenShapes == null)
                { m_objSystemHiddenShapes = new SystemHiddenShapeCollection(this); }
                return m_objSystemHiddenShapes;
            }
        }

        #endregion

        #region DropTarget

        /// <summary>
        /// Written by UpdateDropTargetInternal and reset to None by ClearDropTarget.
        /// </summary>
        internal DragDropEffects DropTargetEffect { get { return m_intDropTargetEffect; } set { m_intDropTargetEffect = value; } }

        #region Connector

        /// <summary>
        /// Tracks one end of a connector being dragged: the shape under it, the connection point on
        /// that shape and whether a connection is allowed there. Every change repaints the affected
        /// shape through the owning view.
        /// </summary>
        public sealed class Connector
        {
            #region --------------- Public Constructor ---------------

            public Connector(ShapePageView objOwner)
            { Owner = objOwner; }

            #endregion

            #region --------------- Public Properties ---------------

            public ShapePageView        Owner       { get; private set; }
            public IShape               Shape       { get; private set; }
            public IConnectionPoint     ConnectionPoint { get; private set; }
            public bool                 CanConnect  { get; private set; }

            #endregion

            #region --------------- Public Methods ---------------

            /// <summary>
            /// Changing the shape detaches first so the old shape is repainted without its sink
            /// marks; CanConnect is updated on every call.
            /// </summary>
            public void Attach(IShape objShape, IConnectionPoint objConnectionPoint, bool bCanConnect)
            {
                if (objShape != Shape)
                { Detach(); Shape = objShape; }
                if (objConnectionPoint != ConnectionPoint)
                { ConnectionPoint = objConnectionPoint; }
                // CanConnect is stored even when shape and point are unchanged. For example,
                // moving over a point that becomes invalid flips the sink marks from connectable
                // to not connectable.
                CanConnect = bCanConnect;

                Invalidate(Shape);
            }

            /// <summary>
            /// CanConnect keeps its last value after detaching, but IsValid is still false because
            /// Shape and ConnectionPoint are null.
            /// </summary>
            public void Detach()
            {
                if (Shape != null)
                { Invalidate(Shape); }
                Shape = null;
                ConnectionPoint = null;
            }

            private void Invalidate(IShape objShape)
            { Owner.InvalidateCanvas(objShape); }

            public bool IsValid
            { get { return (Shape != null && ConnectionPoint != null && CanConnect); } }

            #endregion
        }
        #endregion

        #endregion

        #region Paint

        public override void OnPostPaint(ControlDrawingContext e, in System.Drawing.RectangleF rcPageBoundsInScaleUnits, ECanvasElementPaintOptions intPaintOptions)
        {
            // The base paints first, so trackers, connection points and the drop manager are drawn
            // over the page content.
            base.OnPostPaint(e, rcPageBoundsInScaleUnits, intPaintOptions);

            Graphics objGraphics = e.Graphics;
            ShapePage objPage = Page;

            // The page transform is saved once and put back after each layer, so every layer's
            // transform is prepended onto the page transform alone.
            using (Matrix objPageMatrix = objGraphics.Transform)
            {
                for (int x = 0; x < objPage.Layers.Count; x++)
                {
                    ShapePageLayer objLayer = objPage.Layers[x];
                    // Empty layers are skipped entirely, including their layer transform.
                    if (objLayer.SupportsChildren && objLayer.HasChildren)
                    {
                        if (objLayer.SupportsTransform)
                        { Matrix2D objLayerTransform = objLayer.GetTransform(); objGraphics.MultiplyTransform(ref objLayerTransform, MatrixOrder.Prepend); }
                        DrawSelectedShapesInternal(e, objLayer.Shapes);
                        // Restored inside the loop, so the next layer starts from the page
                        // transform, not from this layer's.
                        objGraphics.Transform = objPageMatrix;
                    }
                }

                // The drop target manager paints last and in the owner's client space, so it is
                // drawn over every selection tracker.
                if (TryGetDropTargetManagerInternal(out DropTargetManager objDropTargetManager) && objDropTargetManager.IsDropTargetElement)
                {
                    // Maps the manager owner's client space into the page client space, so the
                    // manager paints where its owner sits.
                    Matrix2D objOwnerTransform = CanvasElementUtility.GetElementToParentTransform(objDropTargetManager.Owner, objPage, ETransformOptions.ElementClient | ETransformOptions.ParentClient);
                    objGraphics.MultiplyTransform(ref objOwnerTransform, MatrixOrder.Prepend);
                    objDropTargetManager.OnPaint(new CanvasElementPaintEventArgs(e, this, intPaintOptions));
                }

                // Restored once more because the drop manager's transform was prepended after the
                // last layer was restored.
                objGraphics.Transform = objPageMatrix;
            }
        }

        private bool TryGetDropTargetManagerInternal(out DropTargetManager objOutDropTargetManager)
        {
            // Falls back to the page when the current drop target provides no manager, so the
            // page-level manager can still paint.
            IDropTargetManagerProvider objTarget = (DropTarget as IDropTargetManagerProvider) ?? Page as IDropTargetManagerProvider;
            // Only a null provider yields false. A provider whose DropTargetManager is null still
            // returns true, and the caller's IsDropTargetElement check then dereferences it.
            if (objTarget != null) { objOutDropTargetManager = objTarget.DropTargetManager; return true; }
            objOutDropTargetManager = null; return false;
        }

        #endregion

        #endregion

        #endregion

        #region ------------------ Internal/Private Members ------------------

        public ShapePageView(ICanvasControl objCanvasControl, ShapePage objPage) : base(objCanvasControl, objPage)
        {
            // This subscription keeps the view reachable from the page until Dispose removes it.
            objPage.DescendantChildChanged += Page_DescendantChildChanged;
        }

        /// <summary>
        /// Removed shapes are dropped from the selection so it never holds shapes that have left
        /// the page; preview shapes are skipped. The hover item is dropped when it or an element
        /// holding it (a layer) leaves, so no later mouse move repaints an element off the page.
        /// </summary>
        private void Page_DescendantChildChanged(object sender, CanvasElementChildChangeEventArgs e)
        {
            if (e.ChangeType == ECanvasElementParentChildChangeType.Removed && e.Child is IShape objShape && !ShapeUtility.IsPreview(objShape))
            {
                if (SelectedShapes.Contains(objShape))
                { SelectedShapes.Remove(objShape); }
            }
            // Clearing here raises no MouseLeave and no repaint for the removed element.
            if (e.ChangeType == ECanvasElementParentChildChangeType.Removed && m_objHoverItem != null && (m_objHoverItem == e.Child || m_objHoverItem.IsChildOf(e.Child)))
            { m_objHoverItem = null; }
        }

        internal ShapePageView.Connector ConnectorSource
        {
            // Created on first access. Dispose only drops the references, because Connector holds
            // nothing to dispose.
            get
            {
                if (m_objConnectorSource == null)
                { m_objConnectorSource = new Connector(this); }

                return m_objConnectorSource;
            }
        }
        internal ShapePageView.Connector ConnectorSink
        {
            get
            {
                if (m_objConnectorSink == null)
                { m_objConnectorSink = new Connector(this); }

                return m_objConnectorSink;
            }
        }

        #region DropTarget

        internal IDropTargetElement DropTarget { get { return m_objDropTarget; } }

        /// <summary>
        /// Leave is fired on the old target before Enter on the new one, and the effect is taken
        /// from the event args after Enter has had a chance to set it.
        /// </summary>
        internal void UpdateDropTargetInternal(DropTargetElementDragEventArgs e, IDropTargetElement objDropTarget)
        {
            // Passing the current target again does nothing and leaves the effect as it was. For
            // old target A and new target B, the order is A.DragLeave, A repainted, effect None,
            // B.DragEnter, effect set from e, B repainted.
            if (objDropTarget != m_objDropTarget)
            {
                // The same event args go to the old target's DragLeave and the new target's
                // DragEnter.
                if (m_objDropTarget != null) { m_objDropTarget.FireOnDragLeave(e); }
                // ClearDropTarget also resets the effect to None, so a null new target leaves no
                // active drop highlight.
                ClearDropTarget();

                m_objDropTarget = objDropTarget;
                if (m_objDropTarget != null)
                {
                    m_objDropTarget.FireOnDragEnter(e);
                    DropTargetEffect = e.Effect;
                    InvalidateCanvas(m_objDropTarget);
                }
            }
        }

        internal void ClearDropTarget()
        {
            // With a target set, only that target is repainted.
            if (m_objDropTarget != null)
            {
                IDropTargetElement objDropTarget = m_objDropTarget;
                m_objDropTarget = null;
                if (objDropTarget != null) 
                { InvalidateCanvas(objDropTarget); }
            }
            else
            {
                // With no target set, the whole canvas is repainted once if any layer allows
                // drops. The loop stops at the first such layer.
                ShapePage objPage = Page;
                for (int x = objPage.Layers.Count - 1; x >= 0; x--)
                {
                    if (objPage.Layers[x].AllowDrop)
                    {
                        InvalidateCanvas();
                        break;
                    }
                }
            }
            DropTargetEffect = DragDropEffects.None;
        }

        #endregion

        public ShapePage Page { get { return (ShapePage)base.Page; } }

        #region DrawSelectedShapes

        /// <summary>
        /// Draws in whatever transform the caller has set up, the layer's for top-level shapes or
        /// the parent's client space for children. Preview shapes and shapes that are not visible
        /// are skipped together with their children.
        /// </summary>
        private void DrawSelectedShapesInternal(ControlDrawingContext e, ShapeCollection objShapes)
        {
            if (objShapes.Count > 0)
            {
                Graphics objGraphics = e.Graphics;

                // Modifier and drag state are read once per collection, so every shape at this
                // level is drawn under the same conditions.
                bool bIsSingleDropTarget = IsSingleDropTarget;
                bool bIsDragSourceControl = IsDragSourceControl;
                // While this control is the drag source or a handle is being dragged, neither
                // selection trackers nor connection points are drawn. Only the single drop tracker
                // can still appear.
                bool bIsResizeOrRotate = IsResizeOrRotate;
                for (int x = 0; x < objShapes.Count; x++)
                {
                    Shape objShape = (Shape)objShapes[x];

                    if (!ShapeUtility.IsPreview(objShape) && objShape.Visibility == ECanvasElementVisibility.Visible)
                    {
                        // Shapes without a designer draw no tracker, but their children are still
                        // visited below.
                        if (objShape.SupportsDesigner)
                        {
                            ShapeDesigner objDesigner = (ShapeDesigner)objShape.Designer;

                            // Calling DrawTracker changes Transform.
                            using (Matrix objOrgMatrix = objGraphics.Transform)
                            {
                                if (objShape.SupportsTransform)
                                { Matrix2D objShapeTransform = objShape.GetTransform(); objGraphics.MultiplyTransform(ref objShapeTransform, MatrixOrder.Prepend); }

                                // With Ctrl held, a shape under the drag is drawn with the drop
                                // tracker instead of its selection tracker.
                                if (bIsSingleDropTarget && IsDropTarget(objShape))
                                { objDesigner.DrawTrackerInternal(objGraphics, this, ETrackerState.Drop); }
                                else if (!bIsDragSourceControl && !bIsResizeOrRotate)
                                {
                                    bool bIsSelected = SelectedShapes.Contains(objShape);
                                    if (bIsSelected) { objDesigner.DrawTrackerInternal(objGraphics, this, ETrackerState.Selected); }

                                    if (objDesigner.SupportsConnectionPoints)
                                    {
                                        bool bIsSink = IsSink(objShape);

                                        // Connection points point inward on the sink shape and
                                        // outward on selected or hovered shapes.
                                        if (bIsSelected | bIsSink || (IsHoverItem(objShape) && objDesigner.ShowConnectionPointsOnHover))
                                        { objDesigner.DrawConnectionPoints(objGraphics, this, bIsSink ? EConnectionPointDirection.In : EConnectionPointDirection.Out); }
                                    }
                                }

                                objGraphics.Transform = objOrgMatrix;
                            }
                        }

                        if (objShape.SupportsChildren && objShape.HasChildren)
                        {
                            // Children are only visited when the client area has a positive size,
                            // so the client transform is never applied to an empty rectangle.
                            if (objShape.ClientRectangle is RectangleF objClientRect && objClientRect.Width > 0 && objClientRect.Height > 0)
                            {
                                using (Matrix objOrgMatrix = objGraphics.Transform)
                                {
                                    if (objShape.SupportsTransform)
                                    { Matrix2D objShapeTransform = objShape.GetTransform(); objGraphics.MultiplyTransform(ref objShapeTransform, MatrixOrder.Prepend); }

                                    if (objShape.SupportsClientTransform)
                                    { Matrix2D objClientTransform = objShape.GetClientTransform(); objGraphics.MultiplyTransform(ref objClientTransform, MatrixOrder.Prepend); }

                                    // The recursion follows the nesting of the shapes, each level
                                    // adding its own shape and client transform on top of the
                                    // parent's.
                                    DrawSelectedShapesInternal(e, objShape.Children);

                                    // Restores the transform from before this shape, so the next
                                    // sibling starts from the parent's space.
                                    objGraphics.Transform = objOrgMatrix;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Events are unhooked before the collections are disposed, so disposal does not raise
        /// selection change notifications.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed check keeps the teardown below from running twice.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    // The editor is disposed without calling Close, so EndInPlaceEdit's commit
                    // path is not taken here.
                    if (m_objInPlaceEditor != null)
                    { m_objInPlaceEditor.Dispose(); m_objInPlaceEditor = null; }
                    ShapePage objPage = Page;
                    if (objPage != null)
                    { objPage.DescendantChildChanged -= Page_DescendantChildChanged; }
                    if (m_objSystemHiddenShapes != null)
                    { m_objSystemHiddenShapes.Dispose(); m_objSystemHiddenShapes = null; }
                    if (m_objSelectedShapes != null)
                    {
                        m_objSelectedShapes.ListChanged -= SelectedShapes_ListChanged;
                        m_objSelectedShapes.Dispose(); m_objSelectedShapes = null;
                    }
                    if (m_objConnectorSource != null)
                    { m_objConnectorSource = null; }
                    if (m_objConnectorSink != null)
                    { m_objConnectorSink = null; }
                    m_objDropTarget = null;
                    m_objHoverItem = null;
                    m_objKeyboardFocusItem = null;
                    m_objDragHandle = null;
                    m_objHitTestDragShape = null;
                    m_objInPlaceEditor = null;
                    // Clearing the event drops every subscriber, so the view no longer holds
                    // references to its listeners.
                    SelectedShapesChanged = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion

        #endregion
    }
}
