/*
 * Lets a tool place new shapes on a shape page by pressing and dragging. A left press over a drop
 * target opens a UI transaction, asks the subclass for shapes built about the origin, and places
 * each one into a drop target that accepts it at the grid-snapped press point. Those shapes become
 * the selection, and the press is handed to the canvas's selection tool as a resize of the first
 * selected shape's default handle. Moves are forwarded to that selection tool, and the cursor
 * shows whether a drop target is under the pointer. A release or cancel ends the drag, commits or
 * cancels the transaction and disposes it; m_bIsDrawing and m_objTransaction carry the state from
 * press to release.
 */
using System.Drawing;
using System.Windows.Forms;

using Privivan.Collections;
using Privivan.Diagram.Shapes.Design;
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Ui;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes.Tools
{
    public abstract class ControlToolboxItem : ToolboxItem
    {
        public ControlToolboxItem()
        {

        }

        #region Constant

        public const int GridSizeIndent = 4;

        #endregion

        #region Shared

        /// <summary>
        /// Loaded once for the type and shown by OnMouseMove while a drop target lies under the
        /// pointer; elsewhere the "No" cursor is shown.
        /// </summary>
        private static readonly Cursor s_objRectangleCursor = UIResourceManager.GetCursor<ControlToolboxItem>("rectangle");

        #endregion

        #region Field

        /// <summary>
        /// Opened in OnMouseDown. OnMouseUp or OnCancel commits or cancels it, then disposes it and
        /// sets it back to null.
        /// </summary>
        private UITransaction m_objTransaction;

        /// <summary>
        /// Set by a press that found a drop target, even if no shapes were then created, and
        /// cleared by the next release or cancel. OnMouseUp and OnCancel do nothing while it is
        /// false.
        /// </summary>
        private bool m_bIsDrawing;

        #endregion

        #region MyRegion

        /// <summary>
        /// Fills objResult with the new shapes and returns true on success. OnMouseDown begins
        /// the drag's resize on the first of them that the drop target takes.
        /// </summary>
        protected abstract bool TryCreateShapeInstances(ShapePageView objPageView, UIManager objUIManager, PointF pntLocation, LoadShapeStateCollection objResult);

        /// <summary>
        /// Called for each placed shape after it has been added and brought to front, and before it
        /// is selected. The default does nothing.
        /// </summary>
        protected virtual void LoadShapeInstance(ShapePageView objPageView, UIManager objUIManager, LoadShapeState objLoadShape)
        {

        }

        #endregion

        #region Event Handling

        public override void OnMouseDown(CanvasElementMouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only the left button starts a placement; any other press only reaches the base
            // handler.
            if (e.Button == MouseButtons.Left)
            {
                ShapePageView objPageView = (ShapePageView)e.PageView;
                ShapePage objPage = objPageView.Page;
                Graphics objGraphics = e.Graphics;
                GraphicsDpiProvider objDpiProvider = new GraphicsDpiProvider(objGraphics);

                ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;

                PointF pntPoint = e.Location;
                // Hit testing and placement both use this page-client point rather than
                // e.Location.
                PointF pntPosition = objPage.PageToPageClientRectangle(pntPoint);

                float fltHitTestBorder = objPageView.GetHitTestBorderInZoomedScaleUnits(objDpiProvider);

                IDropTargetElement objDropTarget;

                // With no drop target under the press, no transaction is opened and nothing is
                // drawn.
                if (objPageView.TryGetDropTarget(objGraphics, pntPosition, fltHitTestBorder, out objDropTarget))
                {
                    UIManager objUIManager = objCanvasControl.UIManager;

                    // Creating, placing and selecting the shapes all happen after this call,
                    // inside the transaction that OnMouseUp or OnCancel later ends.
                    m_objTransaction = objUIManager.CreateTransaction("Add shape");
                    // Set before creation is tried, so a release after a failed creation still
                    // disposes the transaction.
                    m_bIsDrawing = true;

                    LoadShapeStateCollection objResult = new LoadShapeStateCollection();

                    // Shapes are created about the origin. Each one is moved by the snapped click
                    // point later, once its drop target is known, so a tool's offsets between
                    // several new shapes stay.
                    if (TryCreateShapeInstances(objPageView, objUIManager, PointF.Empty, objResult))
                    {
                        // Selection-changed events are held while the old selection is cleared and
                        // the new shapes are selected. The finally resumes them even if placement
                        // throws.
                        objPageView.SuspendSelectedShapesChangedEvent();
                        try
                        {
                            objPageView.SelectedShapes.ClearSelection(objUIManager);


                            using (new ControlDrawingContext(objGraphics, objCanvasControl.ClientRectangle, EControlDrawingContextOptions.None))
                            {
                                for (int icntr = 0; icntr < objResult.Count; icntr++)
                                {
                                    LoadShapeState objLoadState = objResult[icntr];
                                    IShape objShape = objLoadState.Shape;

                                    // Each shape is put in the system-hidden set only while it is
                                    // being placed. It is taken out again afterwards, whether or
                                    // not a drop target accepted it.
                                    objPageView.SystemHiddenShapes.Add(objShape);

                                    IDropTargetElement objCurrentDropTarget;

                                    // Each shape looks for its own target, starting from the
                                    // element hit by the press. A shape that gets none is not
                                    // added, not selected and not passed to LoadShapeInstance.
                                    if (DropTargetElementUtility.TryGetDropTarget(objDropTarget, objShape, out objCurrentDropTarget))
                                    {
                                        // The page-client press point is converted into the chosen
                                        // target's coordinates, taking both the target's and its
                                        // parent's scroll offsets into account.
                                        PointF pntLocation = CanvasElementUtility.ParentToElement(objCurrentDropTarget, objPage, ETransformOptions.ClientScrollOffset | ETransformOptions.ParentScrollOffset, pntPosition);

                                        objPage.SnapToGrid(ref pntLocation);

                                        // The creation-time location acts as an offset from the
                                        // snapped point. A shape created at (10, 5) with the press
                                        // snapped to (100, 40) ends at (110, 45).
                                        objShape.Location = PointUtility.OffsetF(pntLocation, objShape.Location.X, objShape.Location.Y);

                                        // The view is opened in Add mode and disposed right after
                                        // this single addition.
                                        using (var objCurrentView = objCurrentDropTarget.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Add))
                                            objCurrentView.Add(objShape);

                                        ShapeUtility.BringToFront(objUIManager, objPageView, objShape);

                                        LoadShapeInstance(objPageView, objUIManager, objLoadState);
                                        objPageView.SelectedShapes.Select(objUIManager, objShape, true);
                                    }

                                    objPageView.SystemHiddenShapes.Remove(objShape);
                                }
                            }



                        }
                        finally
                        {
                            objPageView.ResumeSelectedShapesChangedEvent(true);
                        }

                        SelectionToolboxItem objSelectionTool = objCanvasControl.SelectionTool;

                        // The selection tool takes the press point as both its last and its down
                        // position, so its resize starts from the press with no distance dragged
                        // yet.
                        objSelectionTool.LastMouseArgs = e.Location;
                        objSelectionTool.MouseDownArgs = e.Location;

                        // The selection tool is marked as pressed, so the moves forwarded to it by
                        // OnMouseMove drive the resize.
                        objSelectionTool.SetMouseDownInternal(objCanvasControl, true);

                        // The first shape placed is the first selected; a shape the drop target
                        // refused was never placed. With none placed no resize begins, and
                        // mouse-up rolls the transaction back.
                        IShape objNewShape = objPageView.SelectedShapes.GetFirst();

                        if (objNewShape != null)
                        {
                            IShapeDesigner objDesigner = objNewShape.Designer;

                            object objDragHandle = objDesigner.GetDefaultResizeHandle();

                            // The resize uses the handle the shape's designer gives as its
                            // default, flagged as moving a new shape.
                            objSelectionTool.BeginResizeInternal(objGraphics, objPageView, new ShapeDragHandleDescriptor(objNewShape, objDragHandle, EShapeMoveHandleToOptions.New));
                        }
                    }
                }
            }
        }

        public override void OnMouseUp(CanvasElementMouseEventArgs e)
        {

            if (m_bIsDrawing)
            {
                m_bIsDrawing = false;

                ShapePageView objPageView = (ShapePageView)e.PageView;
                ShapePage objPage = objPageView.Page;

                ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;

                SelectionToolboxItem objSelectionTool = objCanvasControl.SelectionTool;
                // A release at the same point as the press counts as a click with no drag. It is
                // told first: the selection tool's release of the mouse capture cancels this tool,
                // which clears LastMouseArgs.
                bool bIsClick = (e.Location == LastMouseArgs);
                // The selection tool's release ends the resize that OnMouseDown began on the new
                // shape.
                objSelectionTool.OnMouseUp(e);

                IShape objNewShape = objPageView.SelectedShapes.GetFirst();

                if (objNewShape != null)
                {
                    // After a click the new shape is discarded by cancelling the transaction. The
                    // selection change is told once the shape is gone, so its listeners count the
                    // page without it.
                    if (bIsClick)
                    {
                        objPageView.SuspendSelectedShapesChangedEvent();
                        objPageView.SelectedShapes.Remove(objNewShape);

                        m_objTransaction.Cancel();
                        objPageView.ResumeSelectedShapesChangedEvent(true);

                        objCanvasControl.SelectedTool = null;
                    }
                    else
                    {
                        // After a real drag the new shapes are kept. The tool then deselects
                        // itself in both branches.
                        m_objTransaction.Commit();

                        objCanvasControl.SelectedTool = null;

                    }
                }

                // Reached on every drawing release, including the case where no shape was selected
                // and neither Commit nor Cancel was called.
                m_objTransaction?.Dispose();
                m_objTransaction = null;
            }
        }

        /// <summary>
        /// Runs whether or not a placement is under way. It forwards each move to the selection
        /// tool, which resizes the new shape while a drag is in progress.
        /// </summary>
        public override void OnMouseMove(CanvasElementMouseEventArgs e)
        {
            ShapePageView objPageView = (ShapePageView)e.PageView;
            ShapePage objPage = objPageView.Page;

            Graphics objGraphics = e.Graphics;
            GraphicsDpiProvider objInfo = new GraphicsDpiProvider(objGraphics);

            ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;
            objCanvasControl.SelectionTool.OnMouseMove(e);

            PointF pntPoint = e.Location;
            PointF pntPosition = objPage.PageToPageClientRectangle(pntPoint);

            float fltHitTestBorder = objPageView.GetHitTestBorderInZoomedScaleUnits(objInfo);

            IDropTargetElement objGroup;

            if (objPageView.TryGetDropTarget(objGraphics, pntPosition, fltHitTestBorder, out objGroup))
            {
                e.Cursor = s_objRectangleCursor;
            }
            else
            {
                e.Cursor = Cursors.No;
            }

        }

        /// <summary>
        /// Mirrors the click branch of OnMouseUp, but selection-changed events are not suspended
        /// around the removal.
        /// </summary>
        public override void OnCancel(ShapePageView objPageView, Graphics objGraphics, bool bActivateSelectTool)
        {
            if (m_bIsDrawing)
            {
                m_bIsDrawing = false;

                ShapePage objPage = objPageView.Page;

                ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)objPageView.CanvasControl;

                // The selection tool is cancelled first, so its resize of the new shape ends
                // before that shape is removed and the transaction cancelled.
                objCanvasControl.SelectionTool.OnCancel(objPageView, objGraphics, bActivateSelectTool);

                IShape objNewShape = objPageView.SelectedShapes.GetFirst();

                if (objNewShape != null)
                {
                    objPageView.SelectedShapes.Remove(objNewShape);

                    m_objTransaction.Cancel();

                    objCanvasControl.SelectedTool = null;

                }

                m_objTransaction?.Dispose();
                m_objTransaction = null;

            }

            base.OnCancel(objPageView, objGraphics, bActivateSelectTool);
        }

        #endregion

    }
}
