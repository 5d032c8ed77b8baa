/*
 * Pastes shapes serialized as an XmlUIObjectDocument, keeping their layout relative to one
 * another. TryGetData pulls the document, and PasteData deserializes it while the undo
 * controller's lock is held. PasteData then centers the group's bounds in the visible area of the
 * drop target. Inside one "Paste shapes" transaction, with layout, property-grid updates,
 * selection tracking and path finding suspended, it moves each shape, snaps it to the grid, adds
 * it to the drop target and selects all of them. Missing or empty data raises ArgumentException
 * instead of returning false.
 */
using System;
using System.Drawing;
using Privivan.Collections;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram.Shapes
{
    public sealed class ShapeDataObjectFormatPasteHandler : CanvasDataObjectFormatPasteHandler
    {
        /// <summary>
        /// Set once by the constructor and used only to answer GetPageLayer.
        /// </summary>
        private GetLayerCallback m_objLayerCallback;

        protected override ShapePageLayer GetPageLayer(ShapePageView objPageView)
        {
            return m_objLayerCallback(objPageView);
        }

        public ShapeDataObjectFormatPasteHandler(DataObjectFormat objFormat, GetLayerCallback objLayerCallback) : base(objFormat)
        {
            m_objLayerCallback = objLayerCallback;
        }

        protected override bool TryGetData(System.Windows.Forms.Control objControl, ICustomDataObject objDataObject, DataObjectFormat objFormat, out object objOutData)
        {
            if (CustomDataObjectUtility.TryGetData(objDataObject, objFormat, out XmlUIObjectDocument objDocument))
            {
                objOutData = objDocument;
                return true;
            }
            objOutData = null;
            return false;
        }

        protected override bool PasteData(CanvasDataObjectFormatPasteArgs e)
        {
            if (e.Data is XmlUIObjectDocument objDocument)
            {
                ShapePageView objPageView = e.PageView;
                ShapePage objPage = objPageView.Page;
                UIManager objUIManager = objPageView.GetRequiredUIManager();
                ObjectList objObjects = null;
                // The lock is released right after deserialization, before the transaction that
                // records the additions begins.
                using (objUIManager.UndoController.CreateLock())
                {
                    objObjects = objDocument.Deserialize(new UISerializationContext(objUIManager));
                }
                // If deserialization yields no objects, control falls through to the
                // ArgumentException after this block.
                if (objObjects.Count > 0)
                {
                    IShape[] arrShapes = objObjects.ToArray<IShape>();
                    IDropTargetElement objDropTarget = e.DropTarget;
                    // The group bounds are the union of the shapes' transformed path bounds, and
                    // every shape is placed relative to this rectangle.
                    RectangleF rcShapesBounds = arrShapes.GetBounds(EElementBoundType2D.TransformedPathBounds);

                    RectangleF rcVisibleBounds;
                    // Without visible bounds, a rectangle derived from the group's own bounds
                    // serves as the area to center in.
                    if (!objPageView.TryGetElementVisibleRelativeBounds(e.Graphics, objDropTarget, out rcVisibleBounds)) rcVisibleBounds = RectangleUtility.GetRelativeRectangleF(rcShapesBounds);
                    SizeF szBounds = rcShapesBounds.Size;
                    // fltLocation2 is the top-left corner where the group's bounding box will
                    // land.
                    PointF fltLocation2 = LayoutUtility.GetAlignmentLocation(ref szBounds, ref rcVisibleBounds, ContentAlignment.MiddleCenter);
                    fltLocation2 = PointUtility.MaxF(fltLocation2, PointF.Empty);
                    RectangleF rcPasteBounds = RectangleUtility.GetRelativeRectangleF(rcShapesBounds);
                    objPage.SnapToGrid(ref rcPasteBounds, ESnapToGridMode.Default);
                    // The drop target is passed by reference and may be replaced here, and the
                    // shapes below are added to whatever target results.
                    ShapeUtility.EnsureVisibleInDropTarget(ref rcPasteBounds, ref objDropTarget);

                    // All additions happen inside this transaction, and Commit is reached only if
                    // no step throws first.
                    using (UITransaction objTransaction = objUIManager.CreateTransaction("Paste shapes"))
                    {
                        // Suspend the layout updates.
                        using (UIUndoControlSuspendLayout.Begin(objUIManager, e.CanvasControl))
                        {
                            // Suspend the PropertyGrid value update.
                            using (UIUndoPropertyGridSuspendValueUpdate.Begin(objUIManager, e.CanvasControl))
                            {
                                // The nested scopes are disposed in reverse order once the shapes
                                // are added and selected.
                                using (UIUndoSelectedShapes.Begin(objUIManager, objPageView))
                                {
                                    using (PathFinder.Suspend<IDropTargetElement>(objTransaction, objDropTarget))
                                    {
                                        using (UIObject.IChildCollectionView objArrangableItems = objDropTarget.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.Add))
                                        {
                                            for (int i = 0; i < arrShapes.Length; i++)
                                            {
                                                IShape objShape = arrShapes[i];
                                                PointF fltLocation = objShape.Location;
                                                // Preserves each shape's offset within the group.
                                                // With the group at (10,20), a shape at (12,25) and
                                                // the target corner at (3,4), the shape moves to
                                                // (5,9).
                                                PointF fltRelativeLocation = new PointF(fltLocation.X - rcShapesBounds.X + fltLocation2.X, fltLocation.Y - rcShapesBounds.Y + fltLocation2.Y);
                                                RectangleF rcBounds = new RectangleF(fltRelativeLocation, objShape.Size);
                                                // Each shape is snapped on its own, so gaps between
                                                // shapes can shift to grid steps.
                                                objPage.SnapToGrid(ref rcBounds, ESnapToGridMode.Default);
                                                objShape.Location = rcBounds.Location;
                                                objArrangableItems.Add(objShape);
                                            }
                                        }
                                        // Selection happens after the children view has been
                                        // disposed but while path finding is still suspended.
                                        objPageView.SelectedShapes.Select(objUIManager, arrShapes, false);
                                    }
                                }
                            }
                        }
                        objTransaction.Commit();
                        return true;
                    }
                }
                // Reached when deserialization produced no objects; the message names the format.
                throw new ArgumentException($"DataObject contains no shapes for format '{e.Format.FormatName}'!", "e");
            }
            // Reached when the data is not an XmlUIObjectDocument.
            throw new ArgumentException($"Unable to get the data for format '{e.Format.FormatName}'!", "e");
        }
        public delegate ShapePageLayer GetLayerCallback(ShapePageView objPageView);

    }
}
