/*
 * The items layer that holds a page's images and handles user input on it. While it is empty it
 * paints a prompt on screen, but never when printing, previewing or exporting. A left double click
 * adds images at the clicked point. On drop, shapes dragged within the canvas are placed into this
 * layer, and any other data goes through the canvas paste formats at the drop location.
 */
namespace Belribex.ImagePrint.Client.Data
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Privivan.Diagram;
    using Privivan.Diagram.Shapes;
    using Privivan.Drawing;
    using Privivan.Ui;
    using Privivan.Ui.Forms;

    public class BritetecShapePageLayer : ItemsShapePageLayer
    {

        #region Constructors & Destructors

        public BritetecShapePageLayer()
        {
        }

        #endregion

        #region Methods: Events

        /// <summary>
        /// The prompt is drawn after the base paint and only for on-screen rendering of a layer
        /// that can hold children but has none, so it disappears once the first shape is added.
        /// </summary>
        protected override void OnPaint(CanvasElementPaintEventArgs e)
        {
            base.OnPaint(e);

            if ((!e.IsPrinting) && (!e.IsPreviewControl) && (!e.IsExportToImage) && (this.SupportsChildren) && (!this.HasChildren))
            {
                BritetecShapePage.DrawHelpText(e.Graphics, e.PageView, e.PageView.Page);
            }
        }

        protected override void OnMouseDoubleClick(CanvasElementMouseEventArgs e)
        {
            // Only the left button is handled. Handled is set before AddImages, which adds at the
            // click location with these options: activate the page view, deselect the current
            // shapes, select the new shape. Base still runs for every button.
            if (e.Button == MouseButtons.Left)
            {
                e.Handled = true;
                ShapePageView objPageView = (ShapePageView)e.PageView;
                PointF ptLocation = e.Location;

                BritetecImageShape.AddImages(objPageView, ptLocation, this, EAddShapeOptions.ActivatePageView | EAddShapeOptions.DeselectCurrentShapes | EAddShapeOptions.SelectNewShape);
            }

            base.OnMouseDoubleClick(e);
        }

        protected override void OnDragEnter(DropTargetElementDragEventArgs e)
        {
            base.OnDragEnter(e);
        }

        protected override void OnDragLeave(DropTargetElementEventArgs e)
        {
            base.OnDragLeave(e);
        }

        protected override void OnDragOver(DropTargetElementDragEventArgs e)
        {
            // The drop check runs before the base handler and uses the preferred-items option.
            ShapeUtility.CanDropInContainer(e, this, EShapeDropInContainerDataObjectFormatOptions.UsePreferedItems);
            base.OnDragOver(e);
        }

        protected override void OnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e)
        {
            // Applies the cursor for the current effect before the base handler gives its
            // feedback.
            e.TryApplyEffectCursor(true);
            base.OnGiveFeedback(e);
        }

        protected override void OnDragDrop(DropTargetElementDragEventArgs e)
        {
            ShapeCanvasControl objCanvasControl = (ShapeCanvasControl)e.CanvasControl;

            // The custom data object wraps the drag data and is disposed when the drop handling
            // ends.
            using (ICustomDataObject objCustomDataObject = CustomDataObjectUtility.GetCustomDataObject(e.Data))
            {
                // Shape drag data found for this canvas takes priority over paste formats. A null
                // or empty shape array does nothing, leaving Handled unset.
                if (ShapeDragDataUtility.TryGetShapeDragData(objCanvasControl, objCustomDataObject, out ShapeDragData objShapeDragData))
                {
                    IShape[] objShapes = objShapeDragData.Shapes;

                    if ((objShapes != null) && (objShapes.Length > 0))
                    {
                        Graphics objGraphics = e.Graphics;
                        ShapePageView objPageView = (ShapePageView)e.PageView;
                        PointF ptMouseDownPageLocation = objShapeDragData.MouseDownPageLocation;
                        PointF ptPageLocation = e.PageLocation;

                        // The mouse-down and current page locations are passed by reference into
                        // DropInContainer, which places the shapes into this layer.
                        ShapeUtility.DropInContainer(this.GetRequiredUIManager(), objGraphics, objPageView, objPageView
                                                        , this, objShapes
                                                        , ref ptMouseDownPageLocation
                                                        , ref ptPageLocation);

                        // Effect chosen in order: Copy when ShouldCopy is set, otherwise None when
                        // the page view is the drop target control, otherwise Move.
                        if (e.ShouldCopy)
                        {
                            e.Effect = DragDropEffects.Copy;
                        }
                        else if (e.PageView.IsDropTargetControl)
                        {
                            e.Effect = DragDropEffects.None;
                        }
                        else
                        {
                            e.Effect = DragDropEffects.Move;
                        }

                        e.Handled = true;
                    }
                }
                else if (objCanvasControl.PasteFormats.CanPaste(objCustomDataObject))
                {
                    // The drop point is passed as the paste mouse location so pasted content lands
                    // where it was dropped.
                    DataObjectFormatPasteSettings objPasteSettings = new DataObjectFormatPasteSettings
                    {
                        MouseLocation = e.PageLocation,
                    };

                    if (objCanvasControl.HasPreferredPasteFormats)
                    {
                        objPasteSettings.PreferredFormats.AddRange(objCanvasControl.PreferredPasteFormats);
                    }

                    try
                    {
                        objCanvasControl.PasteFormats.Paste(objCustomDataObject, objPasteSettings);

                        e.Effect = DragDropEffects.Copy;
                        e.Handled = true;
                    }
                    catch (Exception exc)
                    {
                        // A failed paste only shows a message; Effect and Handled stay as they
                        // were and base.OnDragDrop still runs.
                        MessageBox.Show(objCanvasControl, "An error occured while droping the data:\r\n\r\n " + exc.Message + "!"
                                            , "Drop failed"
                                            , MessageBoxButtons.OK
                                            , MessageBoxIcon.Error);
                    }
                }
            }

            base.OnDragDrop(e);
        }

        #endregion

        #region Methods: Dispose

        /// <summary>
        /// Frees any allocated resources.
        /// </summary>
        /// <param name="bIsDisposing">A <see cref="System.Boolean"/> value indicating whether it is currently being disposed.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            // No state of its own to release; the base class handles disposal.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion
    }
}
