namespace Belribex.ImagePrint.Client.Application
{
    using System;
    using System.Drawing.Printing;
    using System.IO;
    using System.Windows.Forms;
    using Belribex.ImagePrint.Client.Data;
    using Privivan;
    using Privivan.Diagram;
    using Privivan.Diagram.Shapes;
    using Privivan.Diagram.Shapes.Tools;
    using Privivan.Globalization;
    using Privivan.Runtime;
    using Privivan.Ui;
    using Privivan.Ui.EntityModel.Forms;
    using Privivan.Ui.Forms;
    using Privivan.Ui.Forms.Controls;
    using Privivan.Undo;

    /// <summary>
    /// The main Client-Application Form.
    /// </summary>
    public partial class MainForm
        : RendazoForm, IUndoProgressConsumer
    {
        /// <summary>
        /// Updates the menus.
        /// </summary>
        private void UpdateMenusInternal(bool bUpdateClipboardMenus)
        {
            UpdateUiOperationMenusInternal(bUpdateClipboardMenus);

            // Undo and Redo state is refreshed together with the selection-dependent commands, so
            // every toolbar and menu reflects the same moment.
            UpdateUndoStateMenusInternal(UiService.UIManager.UndoController);

            bool bSelCanAlign = objCanvasControl.SelectedShapes.CanAlign;
            mnuMain_Format_Align_Left.Enabled = bSelCanAlign;
            mnuMain_Format_Align_Center.Enabled = bSelCanAlign;
            mnuMain_Format_Align_Right.Enabled = bSelCanAlign;
            mnuMain_Format_Align_Top.Enabled = bSelCanAlign;
            mnuMain_Format_Align_Middle.Enabled = bSelCanAlign;
            mnuMain_Format_Align_Bottom.Enabled = bSelCanAlign;

            cmdAlignLeft.Enabled = bSelCanAlign;
            cmdAlignCenter.Enabled = bSelCanAlign;
            cmdAlignRight.Enabled = bSelCanAlign;
            cmdAlignTop.Enabled = bSelCanAlign;
            cmdAlignMiddle.Enabled = bSelCanAlign;
            cmdAlignBottom.Enabled = bSelCanAlign;

            bool bSelCanDistribute = objCanvasControl.SelectedShapes.CanDistribute;
            mnuMain_Format_Align_Distribute_Horizontally.Enabled = bSelCanDistribute;
            mnuMain_Format_Align_Distribute_Vertically.Enabled = bSelCanDistribute;

            cmdDistributeHorizontally.Enabled = bSelCanDistribute;
            cmdDistributeVertically.Enabled = bSelCanDistribute;

            bool bSelCanZOrder = objCanvasControl.SelectedShapes.CanZOrder;
            mnuMain_Format_Order_BringToFront.Enabled = bSelCanZOrder;
            mnuMain_Format_Order_BringForward.Enabled = bSelCanZOrder;
            mnuMain_Format_Order_SendToBack.Enabled = bSelCanZOrder;
            mnuMain_Format_Order_SendBackward.Enabled = bSelCanZOrder;

            cmdBringToFront.Enabled = bSelCanZOrder;
            cmdBringForward.Enabled = bSelCanZOrder;
            cmdSendToBack.Enabled = bSelCanZOrder;
            cmdSendBackward.Enabled = bSelCanZOrder;

            bool bSelCanCropImage = objCanvasControl.SelectedShapes.CanCropImage;
            mnuMain_Format_Image_Crop.Enabled = bSelCanCropImage;
            cmdCropImage.Enabled = bSelCanCropImage;
            bool bSelCanCorrectImage = objCanvasControl.SelectedShapes.CanCorrectImage;
            mnuMain_Format_Image_Corrections.Enabled = bSelCanCorrectImage;
            cmdImageCorrections.Enabled = bSelCanCorrectImage;
            bool bSelCanSetImageTransparentColor = objCanvasControl.SelectedShapes.CanSetImageTransparentColor;
            mnuMain_Format_Image_TransparentColor.Enabled = bSelCanSetImageTransparentColor;
            cmdImageTransparentColor.Enabled = bSelCanSetImageTransparentColor;

            // Resets.
            bool bSelCanResetCropImage = objCanvasControl.SelectedShapes.CanResetCropImage;
            mnuMain_Format_Image_Reset_Crop.Enabled = bSelCanResetCropImage;

            bool bSelCanResetImageCorrections = objCanvasControl.SelectedShapes.CanResetImageCorrections;
            mnuMain_Format_Image_Reset_Corrections.Enabled = bSelCanResetImageCorrections;

            bool bSelCanResetImageSetTransparentColor = objCanvasControl.SelectedShapes.CanResetImageSetTransparentColor;
            mnuMain_Format_Image_Reset_TransparentColor.Enabled = bSelCanResetImageSetTransparentColor;
        }

        /// <summary>
        /// Updates the selection info.
        /// </summary>
        /// <param name="objSelected">The selected shapes.</param>
        private void UpdateSelectedItemsTextInternal(SelectedShapeCollection objSelected)
        {
            // Update selected items.
            int iSelected = objSelected != null ? objSelected.Count : 0;
            // Shown as "selected of selectable", for example "3 of 12 items selected". A null
            // selection counts as 0.
            int iSelectable = objCanvasControl.SelectedPage.GetSelectableItemCount();

            string strFormat = "{0} of {1} items selected";
            lblSelectedItems.Text = string.Format(strFormat, iSelected, iSelectable);
        }

        private bool HandleCommandLineActionsInternal()
        {
            // Element 0 is the program path, so a file to open is taken from element 1. Further
            // arguments are ignored.
            string[] astrArgs = Environment.GetCommandLineArgs();

            // ReSharper disable once PossibleNullReferenceException
            if (astrArgs != null && astrArgs.Length > 0)
            {
                // OS specific.
                string strAppFile = astrArgs[0];
                _ = strAppFile;

                // Check if we have more than one argument.
                if (astrArgs.Length > 1)
                {
                    string strVerb = astrArgs[1];

                    if (!string.IsNullOrWhiteSpace(strVerb))
                    {
                        // The print verb is not handled. The argument is lowercased only to
                        // compare it with "/p"; the path keeps its case.
                        if (strVerb.ToLowerInvariant() != "/p")
                        {
                            // Consider as file name.
                            string strFileName = strVerb;

                            // Check if we have the file name.
                            if (!string.IsNullOrWhiteSpace(strFileName))
                            {
                                if (File.Exists(strFileName))
                                {
                                    OpenFileInternal(strFileName);
                                    // Returns true once a file has been opened, even if
                                    // Document.Open reports failure inside OpenFileInternal.
                                    return true;
                                }
                                else
                                {
                                    // An argument that is not an existing file is reported
                                    // together with the whole command line. The method then
                                    // returns false, so the caller carries on as if no file had
                                    // been given.
                                    DialogResult eResult = MessageBox.Show(
                                        this,
                                        "Unknown Command Line verb: \r\n'" + (strVerb ?? "(null)") + "'\r\n\r\n\r\nCommand Line: \r\n'" + Environment.CommandLine + "'",
                                        ApplicationUtility.Title + " - Open",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand);
                                    _ = eResult;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the undo state menus.
        /// </summary>
        /// <param name="objUndoController">The undo controller.</param>
        private void UpdateUndoStateMenusInternal(UndoController objUndoController)
        {
            // Undo.
            mnuMain_Edit_Undo.Enabled = objUndoController.CanUndo;
            mnuMain_Edit_Undo.Text = objUndoController.FullUndoDescription;

            // Quick-Bar Undo.
            tsTop_Edit_Undo.Enabled = mnuMain_Edit_Undo.Enabled;
            tsTop_Edit_Undo.ToolTipText = mnuMain_Edit_Undo.Text + " (Ctrl+Z)";

            // Redo.
            mnuMain_Edit_Redo.Enabled = objUndoController.CanRedo;
            mnuMain_Edit_Redo.Text = objUndoController.FullRedoDescription;

            // Quick-Bar Redo.
            tsTop_Edit_Redo.Enabled = mnuMain_Edit_Redo.Enabled;
            tsTop_Edit_Redo.ToolTipText = mnuMain_Edit_Redo.Text + " (Ctrl+Y)";

            // Save.
            mnuMain_File_Save.Enabled = objUndoController.HasChanges || (HasDocument && Document.CanSave);

            // Quick-Bar Save.
            tsTop_File_Save.Enabled = mnuMain_File_Save.Enabled;

            // SaveAs.
            mnuMain_File_SaveAs.Enabled = objUndoController.Enabled && HasDocument && Document.CanSaveAs;
        }

        #region Events

        /// <summary>
        /// Handles the StateChanged event of the UndoController control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void UndoController_StateChanged(object sender, EventArgs e)
        {
            UndoController objUndoController = (UndoController)sender;
            UpdateUndoStateMenusInternal(objUndoController);
        }

        /// <summary>
        /// Handles the CurrentCultureChanged event of the CultureManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CultureChangedEventArgs" /> instance containing the event data.</param>
        private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the SelectedToolChanged event of the objCanvasControl control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="T:System.EventArgs"/> instance containing the event data.
        /// </param>
        private void objCanvasControl_SelectedToolChanged(object sender, EventArgs e)
        {
            ToolboxItem objSelectedTool = objCanvasControl.SelectedTool;

            cmdSelect.Checked = (objSelectedTool is SelectionToolboxItem);
            cmdNewImage.Checked = (objSelectedTool is BritetecImageToolboxItem);
            cmdNewTiles.Checked = (objSelectedTool is BritetecTilesToolboxItem);
            cmdImageTransparentColor.Checked = (objSelectedTool is ImageTransparentColorToolboxItem);
        }

        private void Diagram_FloatingTextChanged(object sender, EventArgs e)
        {
            BritetecDiagram sdrd = (BritetecDiagram)sender;
            cmdFloatingText.Checked = sdrd.FloatingText;
            mnuMain_View_FloatingText.Checked = sdrd.FloatingText;
        }

        private void Diagram_AutoScaleTextChanged(object sender, EventArgs e)
        {
            BritetecDiagram sdrd = (BritetecDiagram)sender;
            cmdAutoScaleText.Checked = sdrd.AutoScaleText;
            mnuMain_View_AutoScaleText.Checked = sdrd.AutoScaleText;
        }

        private void Diagram_ShowGridChanged(object sender, EventArgs e)
        {
            BritetecDiagram sdrd = (BritetecDiagram)sender;
            cmdShowGrid.Checked = sdrd.ShowGrid;
            mnuMain_View_ShowGrid.Checked = sdrd.ShowGrid;
        }

        private void Diagram_ShowRulerChanged(object sender, EventArgs e)
        {
            BritetecDiagram sdrd = (BritetecDiagram)sender;
            cmdShowRuler.Checked = sdrd.ShowRuler;
            mnuMain_View_ShowRuler.Checked = sdrd.ShowRuler;
        }

        private void Diagram_ShowPageMarginsChanged(object sender, EventArgs e)
        {
            BritetecDiagram sdrd = (BritetecDiagram)sender;
            cmdShowGuides.Checked = sdrd.ShowPageMargins;
            mnuMain_View_ShowGuides.Checked = sdrd.ShowPageMargins;
        }

        /// <summary>
        /// Handles the SelectedShapesChanged event of the objCanvasControl control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="SelectedShapesChangedEventArgs" /> instance containing the event data.
        /// </param>
        private void objCanvasControl_SelectedShapesChanged(
            object sender,
            SelectedShapesChangedEventArgs e)
        {
            UpdateSelectedItemsTextInternal(e.SelectedShapes);
            UpdateMenusInternal(false);

            IUIPropertyGridService objUIPropertyGrid = UiService.UIManager.GetRequiredService<IUIPropertyGridService>();

            object[] aobjSelected = e.SelectedShapes.ToArray();
            objUIPropertyGrid.SelectedObjects = aobjSelected;
            objUIPropertyGrid.ExpandInitialProperties();
        }

        /// <summary>
        /// Handles the CanvasMouseDown event of the objCanvasControl control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The CanvasMouseDownEventArgs instance containing the event data.
        /// </param>
        private void objCanvasControl_CanvasMouseDown(object sender, CanvasElementMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                e.Handled = true;
                ContextMenuStripDropTargetLocation objContextMenuTarget;
                // The context menu is shown only when the page view yields a target. The target is
                // stored in Tag so the menu's command handlers can read where the click happened.
                if (((ShapePageView)e.PageView).TryGetContextMenuTarget(e.Graphics, e.Location, out objContextMenuTarget))
                {
                    mnuContainer_Paste.Enabled = objCanvasControl.CanPaste;
                    mnuContainer.Tag = objContextMenuTarget;
                    mnuContainer.Show(objCanvasControl, objContextMenuTarget.ControlLocation);
                }
            }
        }

        /// <summary>
        /// Handles the ShapeMouseDown event of the objCanvasControl control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The ShapePageMouseEventArgs instance containing the event data.
        /// </param>
        private void objCanvasControl_ShapeMouseDown(
            object sender,
            ShapePageMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                e.Handled = true;
                ContextMenuStripDropTargetLocation objContextMenuTarget;
                if (e.PageView.TryGetContextMenuTarget(e.Graphics, e.PageClientLocation, out objContextMenuTarget))
                {
                    // With a selection, the shape menu is shown and each item is enabled from the
                    // current selection. Without a selection, the right-click falls back to the
                    // container menu with only Paste.
                    if (objCanvasControl.HasSelectedShapes)
                    {
                        mnuShape_Cut.Enabled = objCanvasControl.CanCut;
                        mnuShape_Copy.Enabled = objCanvasControl.CanCopy;
                        mnuShape_Paste.Enabled = objCanvasControl.CanPaste;

                        bool bSelCanCropImage = objCanvasControl.SelectedShapes.CanCropImage;
                        mnuShape_Image_Crop.Enabled = bSelCanCropImage;
                        bool bSelCanCorrectImage = objCanvasControl.SelectedShapes.CanCorrectImage;
                        mnuShape_Image_Corrections.Enabled = bSelCanCorrectImage;
                        bool bSelCanSetImageTransparentColor = objCanvasControl.SelectedShapes.CanSetImageTransparentColor;
                        mnuShape_Image_TransparentColor.Enabled = bSelCanSetImageTransparentColor;

                        // Resets.
                        bool bSelCanResetCropImage = objCanvasControl.SelectedShapes.CanResetCropImage;
                        mnuShape_Image_Reset_Crop.Enabled = bSelCanResetCropImage;

                        bool bSelCanResetImageCorrections = objCanvasControl.SelectedShapes.CanResetImageCorrections;
                        mnuShape_Image_Reset_Corrections.Enabled = bSelCanResetImageCorrections;

                        bool bSelCanResetImageSetTransparentColor = objCanvasControl.SelectedShapes.CanResetImageSetTransparentColor;
                        mnuShape_Image_Reset_TransparentColor.Enabled = bSelCanResetImageSetTransparentColor;

                        // Grouping requires at least 2 selected shapes. The Grouping submenu is
                        // enabled if either Group or Ungroup applies, and Ungroup All follows the
                        // same flag as Ungroup.
                        bool bSelCanGroup = objCanvasControl.SelectedShapes.CanGroup(2);
                        bool bSelCanUngroup = objCanvasControl.SelectedShapes.CanUngroup;

                        mnuShape_Grouping.Enabled = (bSelCanGroup || bSelCanUngroup);
                        mnuShape_Grouping_Group.Enabled = bSelCanGroup;
                        mnuShape_Grouping_Ungroup.Enabled = bSelCanUngroup;
                        mnuShape_Grouping_UngroupAll.Enabled = bSelCanUngroup;

                        bool bSelCanAlign = objCanvasControl.SelectedShapes.CanAlign;
                        mnuShape_Align.Enabled = bSelCanAlign;
                        mnuShape_Align_Left.Enabled = bSelCanAlign;
                        mnuShape_Align_Center.Enabled = bSelCanAlign;
                        mnuShape_Align_Right.Enabled = bSelCanAlign;
                        mnuShape_Align_Top.Enabled = bSelCanAlign;
                        mnuShape_Align_Middle.Enabled = bSelCanAlign;
                        mnuShape_Align_Bottom.Enabled = bSelCanAlign;

                        bool bSelCanDistribute = objCanvasControl.SelectedShapes.CanDistribute;
                        mnuShape_Align_Distribute_Horizontally.Enabled = bSelCanDistribute;
                        mnuShape_Align_Distribute_Vertically.Enabled = bSelCanDistribute;

                        bool bSelCanZOrder = objCanvasControl.SelectedShapes.CanZOrder;
                        mnuShape_Order.Enabled = bSelCanZOrder;
                        mnuShape_Order_BringToFront.Enabled = bSelCanZOrder;
                        mnuShape_Order_BringForward.Enabled = bSelCanZOrder;
                        mnuShape_Order_SendToBack.Enabled = bSelCanZOrder;
                        mnuShape_Order_SendBackward.Enabled = bSelCanZOrder;

                        // Delete is allowed when the selection can be removed with repagination
                        // permitted.
                        mnuShape_Delete.Enabled = objCanvasControl.SelectedShapes.CanDeleteSpecial(ECanDeleteSpecialOptions.AllowRepaginate);

                        mnuShape.Tag = objContextMenuTarget;
                        mnuShape.Show(objCanvasControl, objContextMenuTarget.ControlLocation);
                    }
                    else
                    {
                        mnuContainer_Paste.Enabled = objCanvasControl.CanPaste;
                        mnuContainer.Tag = objContextMenuTarget;
                        mnuContainer.Show(objCanvasControl, objContextMenuTarget.ControlLocation);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the ZoomChanged event of the objCanvasControl control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="T:System.EventArgs"/> instance containing the event data.
        /// </param>
        private void objCanvasControl_ZoomChanged(object sender, EventArgs e)
        {
            // The combo box and the slider both follow the canvas zoom. Changes made through
            // either control go to the canvas first and come back here.
            cmbZoom.LoadFrom(objCanvasControl);
            objZoomSlider.ValueF = objCanvasControl.ZoomFactor;
        }

        /// <summary>
        /// Handles the InPlaceEditorChanging event of the objCanvasControl control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="T:ShapeInPlaceEditorChangingEventArgs"/> instance containing the event data.
        /// </param>
        private void objCanvasControl_InPlaceEditorChanging(object sender, ShapeInPlaceEditorChangingEventArgs e)
        {
            UpdateMenusInternal(true);
        }

        /// <summary>
        /// Handles the Scroll event of the objZoomSlider control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="T:ZoomSliderControlScrollEventArgs"/> instance containing the event data.
        /// </param>
        private void objZoomSlider_Scroll(object sender, ZoomSliderControlScrollEventArgs e)
        {
            objCanvasControl.Zoom(e);
        }

        /// <summary>
        /// Handles the RepeatClick event of the cmdZoomOut control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="T:ToolStripAutoRepeatButtonRepeatClickEventArgs"/> instance containing the event data.
        /// </param>
        private void cmdZoomOut_RepeatClick(object sender, ToolStripAutoRepeatButtonRepeatClickEventArgs e)
        {
            objCanvasControl.ZoomIncrement(objZoomSlider.ZoomOutChange, e);
        }

        /// <summary>
        /// Handles the RepeatClick event of the cmdZoomIn control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="T:ToolStripAutoRepeatButtonRepeatClickEventArgs"/> instance containing the event data.
        /// </param>
        private void cmdZoomIn_RepeatClick(object sender, ToolStripAutoRepeatButtonRepeatClickEventArgs e)
        {
            objCanvasControl.ZoomIncrement(objZoomSlider.ZoomInChange, e);
        }

        /// <summary>
        /// Handles the ZoomChanged event of the cmbZoom control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void cmbZoom_ZoomChanged(object sender, EventArgs e)
        {
            cmbZoom.ApplyTo(objCanvasControl);
        }

        /// <summary>
        /// Handles the Click event of the cmdSelect control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void cmdSelect_Click(object sender, EventArgs e)
        {
            // Clicking Select while it is checked sets the tool to none. This puts the canvas back
            // to its default selection behaviour.
            if (cmdSelect.Checked)
            {
                // Reset Selection Tool.
                objCanvasControl.SelectedTool = null;
            }
        }

        /// <summary>
        /// Handles the Click event of the cmdNewImage control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void cmdNewImage_Click(object sender, EventArgs e)
        {
            // The button is disabled while the image dialog and loading run, so a repeated click
            // cannot start a second pass. The finally block re-enables it on every path.
            cmdNewImage.Enabled = false;
            try
            {
                if (cmdNewImage.Checked)
                {
                    using (ControlUtility.Disable(objCanvasControl))
                    {
                        string[] astrImageFilePath;
                        bool bResult = ImageSelectorUtility.OpenImages(this, out astrImageFilePath);
                        if (bResult)
                        {
                            try
                            {
                                // Adds to gallery and sets ToolboxItem as active.
                                for (int i = 0; i < astrImageFilePath.Length; i++)
                                {
                                    // Images are added one at a time. If a later file fails to
                                    // load, the images already loaded stay in SelectedImages, and
                                    // the tool is reset to none in the catch block.
                                    System.Drawing.Image objImage = System.Drawing.Image.FromFile(astrImageFilePath[i]);
                                    if (objImage != null)
                                    {
                                        m_objImageToolboxItem.SelectedImages.Add(objImage);
                                    }
                                }

                                // Pending window messages are processed before the image tool
                                // becomes active, which lets the dialog close and the canvas
                                // repaint first.
                                Application.DoEvents();
                                objCanvasControl.SelectedTool = m_objImageToolboxItem;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(this, @"Unable to load the image(s)!", "New Image", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                objCanvasControl.SelectedTool = null;
                            }
                        }
                        else
                        {
                            objCanvasControl.SelectedTool = null;
                        }
                    }
                }
            }
            finally
            {
                cmdNewImage.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the cmdNewTiles control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void cmdNewTiles_Click(object sender, EventArgs e)
        {
            cmdNewTiles.Enabled = false;
            try
            {
                if (cmdNewTiles.Checked)
                {
                    objCanvasControl.SelectedTool = m_objTilesToolboxItem;
                }
            }
            finally
            {
                cmdNewTiles.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the mnuMain_File_SaveAs control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The EventArgs instance containing the event data.
        /// </param>
        private void mnuMain_File_SaveAs_Click(object sender, EventArgs e)
        {
            // Both save items are turned back on in the finally block as soon as SaveAsyncInternal
            // returns, which may be before an asynchronous save has finished.
            mnuMain_File_Save.Enabled = false;
            mnuMain_File_SaveAs.Enabled = false;
            try
            {
                SaveAsyncInternal(EBritetecFileSaveOptions.SaveAs, null);
            }
            finally
            {
                mnuMain_File_Save.Enabled = true;
                mnuMain_File_SaveAs.Enabled = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the mnuMain_File_Save control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The EventArgs instance containing the event data.
        /// </param>
        private void mnuMain_File_Save_Click(object sender, EventArgs e)
        {
            mnuMain_File_Save.Enabled = false;
            mnuMain_File_SaveAs.Enabled = false;
            try
            {
                SaveAsyncInternal(EBritetecFileSaveOptions.None, null);
            }
            finally
            {
                mnuMain_File_Save.Enabled = true;
                mnuMain_File_SaveAs.Enabled = true;
            }
        }

        /// <summary>
        /// Saves the async internal.
        /// </summary>
        /// <param name="intOptions">The int options.</param>
        /// <param name="objCallback">The object callback.</param>
        private AsyncInvoke SaveAsyncInternal(EBritetecFileSaveOptions intOptions, MethodInvoker objCallback = null)
        {
            // A save already in progress makes this call a no-op that returns null. This stops a
            // second save from starting while an asynchronous one is still running.
            if (!UiService.IsSaving)
            {
                // Disable the Undo- and Redo-Menus.
                DisableUndoRedoMenus();

                // Pending edits in the form's controls and any open in-place editor are committed
                // before HasChanges is tested. Otherwise text still being typed would be left out
                // of the save.
                ContainerControlUtility.PerformValidation(this);
                objCanvasControl.EndInPlaceEdit();

                // Saving goes ahead when there are unsaved changes, when the document can be saved
                // as it is, or when Save As is asked for and the document allows Save
                // As. The non-short-circuit | evaluates both sides, so the Document checks run
                // even when HasChanges is already true.
                if (HasChanges | (Document.CanSave || ((intOptions & EBritetecFileSaveOptions.SaveAs) == EBritetecFileSaveOptions.SaveAs) && Document.CanSaveAs))
                {
                    string strFileName;
                    if (Document.SaveDialogPrompt(this, intOptions, out strFileName))
                    {
                        if ((intOptions & EBritetecFileSaveOptions.Sync) == EBritetecFileSaveOptions.Sync)
                        {
                            using (ControlUtility.DisableChildren(this))
                            using (WaitCursor.Show(this))
                            {
                                UiService.ApplyChanges(strFileName);
                                UiService.UIManager.UndoController.ApplyChanges();
                            }
                        }
                        else
                        {
                            lblProgress.Text = resSaving;
                            lblProgress.Visible = true;
                            pbProgress.Style = ProgressBarStyle.Marquee;
                            pbProgress.Visible = true;

                            var objEnabledState = ControlUtility.DisableChildren(this);
                            var objWaitCursor = WaitCursor.Show(this);
                            // Asynchronous save: the disabled-children state and the wait cursor
                            // are created here but are only disposed in the completion delegate,
                            // so they stay in effect until the save finishes. The AsyncInvoke is
                            // returned at once, and the code after this block does not run on this
                            // path.
                            return UiService.ApplyChangesAsync(LoadManager, strFileName, delegate()
                            {
                                // The completion delegate may run off the UI thread, so the
                                // control updates are marshalled back through SendAlways before
                                // any label, progress bar or menu is touched.
                                AsyncInvokeContext.Current.SendAlways(() =>
                                    {
                                        objEnabledState.Dispose();
                                        objWaitCursor.Dispose();
                                        lblProgress.Visible = false;
                                        pbProgress.Visible = false;

                                        UpdateMenusInternal(false);

                                        // Update title.
                                        UpdateWindowTextInternal();

                                        // The caller's callback runs only after the save has
                                        // completed and the menus and title are refreshed. On the
                                        // synchronous and not-saved paths it is never invoked.
                                        if (objCallback != null)
                                        {
                                            objCallback.Invoke();
                                        }
                                    });
                            });
                        }
                    }
                }

                // Reached on the synchronous path, when the dialog is cancelled, or when nothing
                // can be saved. It re-enables the menus that DisableUndoRedoMenus switched off.
                // The method then returns null, so a null result does not mean the save failed.
                UpdateMenusInternal(false);
            }

            return null;
        }

        /// <summary>
        /// Prompts to save changes internal.
        /// </summary>
        /// <param name="intOptions">The int options.</param>
        /// <returns>Returns false if operation was cancelled.</returns>
        private bool PromptToSaveChangesInternal(EBritetecFileSaveOptions intOptions)
        {
            // Edits are committed first so that HasChanges also counts text still open in the
            // validator or the in-place editor.
            ContainerControlUtility.PerformValidation(this);
            objCanvasControl.EndInPlaceEdit();

            if (HasChanges)
            {
                DialogResult eResult = MessageBox.Show(this, "Do you want to save the changes?", "Save Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (eResult == DialogResult.Yes)
                {
                    // Try saving. A cancelled or unfinished synchronous save cancels the operation.
                    if (SaveAsyncInternal(intOptions, null) == null && HasChanges)
                    {
                        return false;
                    }
                }
                else if (eResult == DialogResult.Cancel)
                {
                    // Operation cancelled by the user.
                    return false;
                }
            }

            return true;
        }

        private void AddDiagramListenersInternal()
        {
            if (HasDiagram)
            {
                BritetecDiagram objDiagram = Diagram;
                objDiagram.FloatingTextChanged += Diagram_FloatingTextChanged;
                objDiagram.ShowGridChanged += Diagram_ShowGridChanged;
                objDiagram.AutoScaleTextChanged += Diagram_AutoScaleTextChanged;
                objDiagram.ShowPageMarginsChanged += Diagram_ShowPageMarginsChanged;
                objDiagram.ShowRulerChanged += Diagram_ShowRulerChanged;
            }
        }

        private void RemoveDiagramListenersInternal()
        {
            if (HasDiagram)
            {
                BritetecDiagram objDiagram = Diagram;
                objDiagram.FloatingTextChanged -= Diagram_FloatingTextChanged;
                objDiagram.ShowGridChanged -= Diagram_ShowGridChanged;
                objDiagram.AutoScaleTextChanged -= Diagram_AutoScaleTextChanged;
                objDiagram.ShowPageMarginsChanged -= Diagram_ShowPageMarginsChanged;
                objDiagram.ShowRulerChanged -= Diagram_ShowRulerChanged;
            }
        }

        /// <summary>
        /// Handles the Click event of the mnuMain_File_New control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The EventArgs instance containing the event data.
        /// </param>
        private void mnuMain_File_New_Click(object sender, EventArgs e)
        {
            mnuMain_File_New.Enabled = false;
            tsTop_File_New.Enabled = false;
            try
            {
                // The pending-changes prompt saves synchronously, so the old document is written
                // before it is replaced. Cancel aborts the New.
                if (PromptToSaveChangesInternal(EBritetecFileSaveOptions.Sync))
                {
                    NewFileInternal();
                }
            }
            finally
            {
                mnuMain_File_New.Enabled = true;
                tsTop_File_New.Enabled = true;
            }
        }

        /// <summary>
        /// Creates a new file.
        /// </summary>
        private void NewFileInternal()
        {
            UIManager objUIManager = UiService.UIManager;
            using (WaitCursor.Show(this))
            {
                ContainerControlUtility.PerformValidation(this);
                objCanvasControl.EndInPlaceEdit();

                // Undo recording is suspended while the document is replaced, so loading the new
                // content is not recorded as undoable steps. It is resumed in finally right after
                // Document.New, so a throwing New cannot leave undo suspended.
                objUIManager.UndoController.SuspendEnabled();
                // Listeners are detached from the current diagram before it is replaced and
                // attached again in the finally block, so they end up on whatever Diagram is
                // current afterwards. Both helpers do nothing when there is no diagram.
                RemoveDiagramListenersInternal();
                try
                {
                    bool bResult;
                    try
                    {
                        bResult = Document.New(objUIManager, objCanvasControl);
                    }
                    finally
                    {
                        objUIManager.UndoController.ResumeEnabled();
                    }

                    if (bResult)
                    {
                        UpdateDiagramMenus();
                        UpdateSelectedItemsTextInternal(objCanvasControl.SelectedShapes);
                        UpdateMenusInternal(false);
                        UpdateWindowTextInternal();
                    }
                }
                finally
                {
                    AddDiagramListenersInternal();
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the mnuMain_File_Open 
        /// and tsTop_File_Open control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The EventArgs instance containing the event data.
        /// </param>
        private void mnuMain_File_Open_Click(object sender, EventArgs e)
        {
            mnuMain_File_Open.Enabled = false;
            tsTop_File_Open.Enabled = false;
            try
            {
                // As with New, a Cancel at the save prompt stops the open dialog from appearing.
                if (PromptToSaveChangesInternal(EBritetecFileSaveOptions.Sync))
                {
                    UIManager objUIManager = UiService.UIManager;

                    // Configure open.
                    string strFileName;
                    if (Document.OpenDialogPrompt(objUIManager, this, out strFileName))
                    {
                        OpenFileInternal(strFileName);
                    }
                }
            }
            finally
            {
                mnuMain_File_Open.Enabled = true;
                tsTop_File_Open.Enabled = true;
            }
        }

        /// <summary>
        /// A method to open a file.
        /// </summary>
        /// <param name="strFileName">
        /// The file name.
        /// </param>
        private void OpenFileInternal(string strFileName)
        {
            // Prepare.
            UIManager objUIManager = UiService.UIManager;
            using (WaitCursor.Show(this))
            {
                ContainerControlUtility.PerformValidation(this);
                objCanvasControl.EndInPlaceEdit();

                // Same sequence as NewFileInternal: undo is suspended and the diagram listeners
                // are detached while the document is loaded. Only a successful open refreshes the
                // menus and the window title.
                objUIManager.UndoController.SuspendEnabled();
                RemoveDiagramListenersInternal();
                try
                {
                    // Open.
                    bool bResult;
                    try
                    {
                        bResult = Document.Open(objUIManager, objCanvasControl, strFileName);
                    }
                    finally
                    {
                        objUIManager.UndoController.ResumeEnabled();
                    }

                    if (bResult)
                    {
                        UpdateDiagramMenus();
                        UpdateSelectedItemsTextInternal(objCanvasControl.SelectedShapes);
                        UpdateMenusInternal(false);
                        UpdateWindowTextInternal();
                    }
                }
                finally
                {
                    AddDiagramListenersInternal();
                }
            }
        }

        #endregion Events
    }
}
