/*
 * Menu and toolbar click handlers for the main form, each forwarding to the canvas control, its
 * selected shapes, the Diagram object or a dialog created through UiService. Most handlers disable
 * their menu item, and the matching toolbar button where there is one, for the duration of the
 * work and re-enable it in a finally block, so an exception never leaves the command grayed out.
 * The view toggles read Checked from whichever control raised the click, write a Diagram property
 * by name and, for grid, ruler and guides, copy the value back to both controls. Undo and redo
 * first disable undo, redo and save. For long histories they pass the form as progress consumer,
 * so the IUndoProgressConsumer members at the end drive pbProgress and lblProgress while the undo
 * runs.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Privivan.Diagram;
using Privivan.Diagram.Forms;
using Privivan.Diagram.Shapes;
using Privivan.Diagram.Shapes.Tools;
using Privivan.Drawing;
using Privivan.Drawing.Pdf.Forms;
using Privivan.Drawing.Printing;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using Privivan.Undo;
using Belribex.ImagePrint.Client.Data;
using Privivan.ComponentModel;

namespace Belribex.ImagePrint.Client.Application
{
	public partial class MainForm : RendazoForm, IUndoProgressConsumer
	{
		#region File menu

		/// <summary>
		/// Shows the page setup dialog for the selected page; the page is changed only when the
		/// dialog returns OK, through Apply.
		/// </summary>
		void mnuMain_File_PageSetup_Click(object sender, EventArgs e)
		{
			mnuMain_File_PageSetup.Enabled = false;

			try
			{
				var objPage = objCanvasControl.SelectedPage;

				using (var objDialog = UiService.CreateInstance<CanvasPageSetupDialog>())
				{
					// The selected page is cast to CanvasPage, so a page of another type throws
					// InvalidCastException before the dialog opens.
					objDialog.Page = (CanvasPage)objPage;
					objDialog.DisplayUnit = UiService.ScaleUnitManager.DisplayUnit;
					objDialog.ToolStripRenderer = UiService.ToolStripRenderer;

					if (DialogResult.OK == objDialog.ShowDialog(this))
					{
						// The two try/finally blocks unwind in reverse order, EndUpdate before
						// ResumeLayout, even if Apply throws, so the canvas is never left
						// suspended or inside an update.
						objCanvasControl.SuspendLayout();
						try
						{
							objCanvasControl.BeginUpdate();
							try
							{
								objDialog.Apply((CanvasPage)objPage);
							}
							finally
							{
								objCanvasControl.EndUpdate();
							}
						}
						finally
						{
							objCanvasControl.ResumeLayout();
						}
					}
				}
			}
			finally
			{
				mnuMain_File_PageSetup.Enabled = true;
			}
		}
		/// <summary>
		/// Closes any in-place edit on the canvas before the selected page's print document is
		/// taken and handed to the print dialog.
		/// </summary>
		void mnuMain_File_Print_Click(object sender, EventArgs e)
		{
			mnuMain_File_Print.Enabled = false;

			try
			{
				objCanvasControl.EndInPlaceEdit();

				CanvasPagePrintDocument objDocument = objCanvasControl.SelectedPage.PrintDocument;
				// The document name is copied onto the print document on every call, just before
				// the dialog opens.
				objDocument.Name = UiService.Document.GetDocumentName();

				CanvasPrintDialog.Open(this, UiService, objDocument);
			}
			finally
			{
				mnuMain_File_Print.Enabled = true;
			}
		}

		void mnuMain_File_Options_Click(object sender, EventArgs e)
		{
			mnuMain_File_Options.Enabled = false;

			try
			{
				using (OptionsDialog objDialog = UiService.CreateInstance<OptionsDialog>())
				{
					objDialog.AppSettings = UiService.AppSettings;
					objDialog.ToolStripRenderer = UiService.ToolStripTransparentRenderer;

					// The options dialog runs inside a UI transaction. Apply is told whether the
					// dialog ended with OK, so the transaction keeps the option changes only then.
					using (var objTransaction = UiService.UIManager.CreateTransaction("Edit options"))
					{
						DialogResult eDialogResult = objDialog.ShowDialog(this);
						objTransaction.Apply(eDialogResult == DialogResult.OK);
					}
				}
			}
			finally
			{
				mnuMain_File_Options.Enabled = true;
			}
		}

		/// <summary>
		/// Follows the same steps as printing, but hands the page's RenderDocument to the PDF
		/// export dialog; the selected page is cast to CanvasPage first.
		/// </summary>
		void mnuMain_File_Export_Pdf_Click(object sender, EventArgs e)
		{
			mnuMain_File_Export_Pdf.Enabled = false;

			try
			{
				objCanvasControl.EndInPlaceEdit();

				var objPage = (CanvasPage)objCanvasControl.SelectedPage;

				CanvasPageRenderDocument objDocument = objPage.RenderDocument;
				objDocument.Name = UiService.Document.GetDocumentName();

				ExportToPdfDialog.Open(this, UiService, objDocument);
			}
			finally
			{
				mnuMain_File_Export_Pdf.Enabled = true;
			}
		}

		void mnuMain_File_Exit_Click(object sender, EventArgs e)
		{
			// Close raises the usual form closing events, so this ends the same way as closing the
			// window itself.
			Close();
		}

		void mnuShape_Image_Corrections_Click(object sender, EventArgs e)
		{
			// Context-menu variant of image corrections: it checks HasSelectedShapes before asking
			// CanCorrectImage and does nothing if either check fails; no menu state is toggled.
			if (objCanvasControl.HasSelectedShapes && objCanvasControl.SelectedShapes.CanCorrectImage)
			{
				objCanvasControl.SelectedShapes.BeginImageCorrections();
			}
		}

		void mnuShape_Grouping_Group_Click(object sender, EventArgs e)
		{
			mnuShape_Grouping_Group.Enabled = false;

			try
			{
				// Groups the selection into a BritetecGroupShape.
				objCanvasControl.SelectedShapes.Group<BritetecGroupShape>(1);
			}
			finally
			{
				mnuShape_Grouping_Group.Enabled = true;
			}
		}

		void mnuShape_Grouping_Ungroup_Click(object sender, EventArgs e)
		{
			mnuShape_Grouping_Ungroup.Enabled = false;

			try
			{
				// Ungroup and Ungroup All differ only in the flag passed to Ungroup: false here,
				// true in the Ungroup All handler.
				objCanvasControl.SelectedShapes.Ungroup(false);
			}
			finally
			{
				mnuShape_Grouping_Ungroup.Enabled = true;
			}
		}

		void mnuShape_Grouping_UngroupAll_Click(object sender, EventArgs e)
		{
			mnuShape_Grouping_UngroupAll.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.Ungroup(true);
			}
			finally
			{
				mnuShape_Grouping_UngroupAll.Enabled = true;
			}
		}

		void mnuShape_Insert_Image_Click(object sender, EventArgs e)
		{
			// The owning context menu's Tag must hold a ContextMenuStripDropTargetLocation; any
			// other object makes the cast throw, and a null Tag fails on the next line when
			// PageView is read.
			var context = (ContextMenuStripDropTargetLocation)((ToolStripMenuItem)sender).GetContextMenuStrip().Tag;
			// Images are added at the stored client location on the stored drop target;
			// AllowMultiple is combined with Default here, while the tiles handler below passes
			// Default alone.
			BritetecImageShape.AddImages(context.PageView, context.DropTargetClientLocation, context.DropTarget, EAddShapeOptions.Default | EAddShapeOptions.AllowMultiple);
		}

		void mnuShape_Insert_Tiles_Click(object sender, EventArgs e)
		{
			var context = (ContextMenuStripDropTargetLocation)((ToolStripMenuItem)sender).GetContextMenuStrip().Tag;
			BritetecTilesShape.AddTilesShape(context.PageView, context.DropTargetClientLocation, context.DropTarget, EAddShapeOptions.Default);
		}

		#endregion

		#region Edit menu

		/// <summary>
		/// Disables undo, redo and save in both the main menu and the top toolbar; nothing in this
		/// method turns them back on.
		/// </summary>
		void DisableUndoRedoMenus()
		{
			mnuMain_Edit_Undo.Enabled = false;
			tsTop_Edit_Undo.Enabled = false;

			mnuMain_Edit_Redo.Enabled = false;
			tsTop_Edit_Redo.Enabled = false;

			mnuMain_File_Save.Enabled = false;
			tsTop_File_Save.Enabled = false;
		}

		/// <summary>
		/// Runs validation, then undoes one step under a wait cursor. With CurrentUndoEvents at 25
		/// the form is passed as progress consumer and the progress bar shows. With 10 or fewer,
		/// null is passed and no progress is shown.
		/// </summary>
		void mnuMain_Edit_Undo_Click(object sender, EventArgs e)
		{
			DisableUndoRedoMenus();

			this.PerformValidation();
			using (WaitCursor.Show(this))
			{
				if (UiService.UIManager.UndoController.CurrentUndoEvents > 10) UiService.UIManager.UndoController.Undo(this);
				else UiService.UIManager.UndoController.Undo(null);
			}
			// An undone step may bring shapes back or take them off without a selection change.
			UpdateSelectedItemsTextInternal(objCanvasControl.SelectedShapes);
		}

		/// <summary>
		/// Mirrors undo, but the threshold is tested on CurrentRedoEvents, and the selected items
		/// text is refreshed afterwards for the same reason.
		/// </summary>
		void mnuMain_Edit_Redo_Click(object sender, EventArgs e)
		{
			DisableUndoRedoMenus();

			this.PerformValidation();
			using (WaitCursor.Show(this))
			{
				if (UiService.UIManager.UndoController.CurrentRedoEvents > 10) UiService.UIManager.UndoController.Redo(this);
				else UiService.UIManager.UndoController.Redo(null);
			}
			UpdateSelectedItemsTextInternal(objCanvasControl.SelectedShapes);
		}

		void mnuMain_Edit_DropDownOpening(object sender, EventArgs e)
		{
			// Refreshes item states each time the Edit menu is about to open, so its entries match
			// the current selection before the user sees them.
			UpdateMenusInternal(true);
		}

		void mnuMain_Edit_Cut_Click(object sender, EventArgs e)
		{
			mnuMain_Edit_Cut.Enabled = false;

			try
			{
				// The operation goes to whichever control UiOperationControlUtility picks for Cut,
				// starting from objCanvasControl; if CanCut is false the click does nothing.
				UiOperationInfo objInfo = UiOperationControlUtility.GetActiveControl(objCanvasControl, EUiOperation.Cut);
				if (objInfo.CanCut) objInfo.Cut();
			}
			finally
			{
				mnuMain_Edit_Cut.Enabled = true;
			}
		}

		void mnuMain_Edit_Copy_Click(object sender, EventArgs e)
		{
			mnuMain_Edit_Copy.Enabled = false;

			try
			{
				UiOperationInfo objInfo = UiOperationControlUtility.GetActiveControl(objCanvasControl, EUiOperation.Copy);
				// Copy is only attempted when CanCopy allows it; unlike paste, a failure here is
				// not caught and propagates after the finally block re-enables the item.
				if (objInfo.CanCopy) objInfo.Copy(false);
			}
			finally
			{
				mnuMain_Edit_Copy.Enabled = true;
			}
		}

		void mnuMain_Edit_Paste_Click(object sender, EventArgs e)
		{
			mnuMain_Edit_Paste.Enabled = false;

			try
			{
				UiOperationInfo objInfo = UiOperationControlUtility.GetActiveControl(objCanvasControl, EUiOperation.Paste);
				// Any exception from Paste is caught and shown as a warning with its message, so
				// bad clipboard data ends in a dialog rather than leaving the handler.
				if (objInfo.CanPaste)
				{
					try
					{
						objInfo.Paste();
					}
					catch (Exception ex)
					{
						MessageBox.Show(this,
							"Failed to paste data!" + "\r\n\r\n" + ex.Message, "Paste", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			finally
			{
				mnuMain_Edit_Paste.Enabled = true;
			}
		}

		void mnuMain_Edit_PasteSpecial_Click(object sender, EventArgs e)
		{
			mnuMain_Edit_PasteSpecial.Enabled = false;

			try
			{
				// Same flow as Paste, but for PasteSpecial; only the caption of the warning box
				// differs.
				UiOperationInfo objInfo = UiOperationControlUtility.GetActiveControl(objCanvasControl, EUiOperation.PasteSpecial);
				if (objInfo.CanPasteSpecial)
				{
					try
					{
						objInfo.PasteSpecial();
					}
					catch (Exception ex)
					{
						MessageBox.Show(this,
							"Failed to paste data!" + "\r\n\r\n" + ex.Message, "Paste Special", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			finally
			{
				mnuMain_Edit_PasteSpecial.Enabled = true;
			}
		}

		void mnuMain_Edit_Delete_Click(object sender, EventArgs e)
		{
			mnuMain_Edit_Delete.Enabled = false;

			try
			{
				// Both the Delete and DeleteSpecial flags are combined when asking for the active
				// control; deletion then runs only if CanDeleteSpecial allows it at the cursor,
				// with the form passed to DeleteSpecial.
				UiOperationInfo objInfo = UiOperationControlUtility.GetActiveControl(objCanvasControl, EUiOperation.Delete | EUiOperation.DeleteSpecial);
				if (objInfo.CanDeleteSpecial(ECanDeleteSpecialOptions.AtCursor))
				{
					UiOperationInfoUtility.DeleteSpecial(objInfo, this);
				}
			}
			finally
			{
				mnuMain_Edit_Delete.Enabled = true;
			}
		}

		void mnuMain_Edit_Select_All_Click(object sender, EventArgs e)
		{
			mnuMain_Edit_Select_All.Enabled = false;

			try
			{
				// Selection goes through UiService.UIManager; the image and tiles handlers below
				// use SelectAllOfType with the same arguments to select only one shape type.
				objCanvasControl.SelectedShapes.SelectAll(UiService.UIManager, true);
			}
			finally
			{
				mnuMain_Edit_Select_All.Enabled = true;
			}
		}

		void mnuMain_Edit_Select_Images_Click(object sender, EventArgs e)
		{
			mnuMain_Edit_Select_Images.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.SelectAllOfType<BritetecImageShape>(UiService.UIManager, true);
			}
			finally
			{
				mnuMain_Edit_Select_Images.Enabled = true;
			}
		}

		void mnuMain_Edit_Select_Tiles_Click(object sender, EventArgs e)
		{
			mnuMain_Edit_Select_Tiles.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.SelectAllOfType<BritetecTilesShape>(UiService.UIManager, true);
			}
			finally
			{
				mnuMain_Edit_Select_Tiles.Enabled = true;
			}
		}

		#endregion

		#region View menu

		void mnuMain_View_Toolbar_Click(object sender, EventArgs e)
		{
			// The toolbar is shown only when the item is checked and the toolbar has items; with
			// zero items it stays hidden even while checked.
			tsTop.Visible = mnuMain_View_Toolbar.Checked && tsTop.Items.Count > 0;
		}

		void mnuMain_View_Statusbar_Click(object sender, EventArgs e)
		{
			tsStatus.Visible = mnuMain_View_Statusbar.Checked;
		}

		void mnuMain_View_AutoScaleText_Click(object sender, EventArgs e)
		{
			// Shared by the menu item and the toolbar button: the sender's type decides where
			// Checked is read, and a sender of any other type makes the cast throw. Unlike the
			// grid handler, the value is not copied to the other control.
			bool bValue = sender is ToolStripMenuItem ? ((ToolStripMenuItem)sender).Checked : ((ToolStripButton)sender).Checked;

			mnuMain_View_AutoScaleText.Enabled = false;
			cmdAutoScaleText.Enabled = false;

			try
			{
				// The Diagram property is set by name through PropertyDescriptorUtility, so the
				// string must match a property on Diagram.
				PropertyDescriptorUtility.SetPropertyValue(Diagram, "AutoScaleText", bValue);
			}
			finally
			{
				mnuMain_View_AutoScaleText.Enabled = true;
				cmdAutoScaleText.Enabled = true;
			}
		}

		void mnuMain_View_FloatingText_Click(object sender, EventArgs e)
		{
			bool bValue = sender is ToolStripMenuItem ? ((ToolStripMenuItem)sender).Checked : ((ToolStripButton)sender).Checked;

			mnuMain_View_FloatingText.Enabled = false;
			cmdFloatingText.Enabled = false;

			try
			{
				PropertyDescriptorUtility.SetPropertyValue(Diagram, "FloatingText", bValue);
			}
			finally
			{
				mnuMain_View_FloatingText.Enabled = true;
				cmdFloatingText.Enabled = true;
			}
		}

		void mnuMain_View_ShowGrid_Click(object sender, EventArgs e)
		{
			mnuMain_View_ShowGrid.Enabled = false;
			cmdShowGrid.Enabled = false;

			try
			{
				// Here the value is read inside the try block, so a failing cast still re-enables
				// both controls.
				bool bValue = sender is ToolStripMenuItem ? ((ToolStripMenuItem)sender).Checked : ((ToolStripButton)sender).Checked;
				PropertyDescriptorUtility.SetPropertyValue(Diagram, "ShowGrid", bValue);
				// Both controls take the new value whichever one was clicked: clicking the toolbar
				// button on also checks the menu item, keeping the pair in step.
				cmdShowGrid.Checked = bValue;
				mnuMain_View_ShowGrid.Checked = bValue;
			}
			finally
			{
				mnuMain_View_ShowGrid.Enabled = true;
				cmdShowGrid.Enabled = true;
			}
		}

		void mnuMain_View_ShowRuler_Click(object sender, EventArgs e)
		{
			mnuMain_View_ShowRuler.Enabled = false;
			cmdShowRuler.Enabled = false;

			try
			{
				bool bValue = sender is ToolStripMenuItem ? ((ToolStripMenuItem)sender).Checked : ((ToolStripButton)sender).Checked;
				PropertyDescriptorUtility.SetPropertyValue(Diagram, "ShowRuler", bValue);
				cmdShowRuler.Checked = bValue;
				mnuMain_View_ShowRuler.Checked = bValue;
			}
			finally
			{
				mnuMain_View_ShowRuler.Enabled = true;
				cmdShowRuler.Enabled = true;
			}
		}

		void mnuMain_View_ShowGuides_Click(object sender, EventArgs e)
		{
			mnuMain_View_ShowGuides.Enabled = false;
			cmdShowGuides.Enabled = false;

			try
			{
				bool bValue = sender is ToolStripMenuItem ? ((ToolStripMenuItem)sender).Checked : ((ToolStripButton)sender).Checked;
				// The guides toggle writes the ShowPageMargins property, not a property named
				// after guides.
				PropertyDescriptorUtility.SetPropertyValue(Diagram, "ShowPageMargins", bValue);
				cmdShowGuides.Checked = bValue;
				mnuMain_View_ShowGuides.Checked = bValue;
			}
			finally
			{
				mnuMain_View_ShowGuides.Enabled = true;
				cmdShowGuides.Enabled = true;
			}
		}
		
		void mnuMain_View_Properties_Click(object sender, EventArgs e)
		{
		}

		#endregion

		#region Insert menu

		void mnuMain_Insert_Image_Click(object sender, EventArgs e)
		{
			mnuMain_Insert_Image.Enabled = false;

			try
			{
				// The main menu uses the canvas-control overloads, which take no drop location,
				// unlike the context-menu insert handlers above.
				BritetecImageShape.AddImages(objCanvasControl, EAddShapeOptions.Default | EAddShapeOptions.AllowMultiple);
			}
			finally
			{
				mnuMain_Insert_Image.Enabled = true;
			}
		}

		void mnuMain_Insert_Tiles_Click(object sender, EventArgs e)
		{
			mnuMain_Insert_Tiles.Enabled = false;

			try
			{
				BritetecTilesShape.AddTilesShape(objCanvasControl, EAddShapeOptions.Default);
			}
			finally
			{
				mnuMain_Insert_Tiles.Enabled = true;
			}
		}

		#endregion

		#region Format menu

		/// <summary>
		/// The alignment, distribution and z-order handlers all share one pattern: disable the menu
		/// item and its toolbar button, apply one operation to the selected shapes, re-enable both.
		/// </summary>
		void mnuMain_Format_Align_Left_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Align_Left.Enabled = false;
			cmdAlignLeft.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.Align(EItemAlignment.Left);
			}
			finally
			{
				mnuMain_Format_Align_Left.Enabled = true;
				cmdAlignLeft.Enabled = true;
			}
		}

		void mnuMain_Format_Align_Center_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Align_Center.Enabled = false;
			cmdAlignCenter.Enabled = false;

			try
			{
				// Center maps to CenterHorizontally and Middle maps to CenterVertically.
				objCanvasControl.SelectedShapes.Align(EItemAlignment.CenterHorizontally);
			}
			finally
			{
				mnuMain_Format_Align_Center.Enabled = true;
				cmdAlignCenter.Enabled = true;
			}
		}

		void mnuMain_Format_Align_Right_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Align_Right.Enabled = false;
			cmdAlignRight.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.Align(EItemAlignment.Right);
			}
			finally
			{
				mnuMain_Format_Align_Right.Enabled = true;
				cmdAlignRight.Enabled = true;
			}
		}

		void mnuMain_Format_Align_Top_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Align_Top.Enabled = false;
			cmdAlignTop.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.Align(EItemAlignment.Top);
			}
			finally
			{
				mnuMain_Format_Align_Top.Enabled = true;
				cmdAlignTop.Enabled = true;
			}
		}

		void mnuMain_Format_Align_Middle_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Align_Middle.Enabled = false;
			cmdAlignMiddle.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.Align(EItemAlignment.CenterVertically);
			}
			finally
			{
				mnuMain_Format_Align_Middle.Enabled = true;
				cmdAlignMiddle.Enabled = true;
			}
		}

		void mnuMain_Format_Align_Bottom_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Align_Bottom.Enabled = false;
			cmdAlignBottom.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.Align(EItemAlignment.Bottom);
			}
			finally
			{
				mnuMain_Format_Align_Bottom.Enabled = true;
				cmdAlignBottom.Enabled = true;
			}
		}

		void mnuMain_Format_Align_Distribute_Horizontally_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Align_Distribute_Horizontally.Enabled = false;
			cmdDistributeHorizontally.Enabled = false;

			try
			{
				// Distribution uses EShapeDistribute, a separate enum from the EItemAlignment used
				// by the align handlers.
				objCanvasControl.SelectedShapes.Distribute(EShapeDistribute.Horizontally);
			}
			finally
			{
				mnuMain_Format_Align_Distribute_Horizontally.Enabled = true;
				cmdDistributeHorizontally.Enabled = true;
			}
		}

		void mnuMain_Format_Align_Distribute_Vertically_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Align_Distribute_Vertically.Enabled = false;
			cmdDistributeVertically.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.Distribute(EShapeDistribute.Vertically);
			}
			finally
			{
				mnuMain_Format_Align_Distribute_Vertically.Enabled = true;
				cmdDistributeVertically.Enabled = true;
			}
		}

		void mnuMain_Format_Order_BringToFront_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Order_BringToFront.Enabled = false;
			cmdBringToFront.Enabled = false;

			try
			{
				// Z-order changes go through ZOrder with one EArrangeZOrder value per handler.
				objCanvasControl.SelectedShapes.ZOrder(EArrangeZOrder.BringToFront);
			}
			finally
			{
				mnuMain_Format_Order_BringToFront.Enabled = true;
				cmdBringToFront.Enabled = true;
			}
		}

		void mnuMain_Format_Order_BringForward_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Order_BringForward.Enabled = false;
			cmdBringForward.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.ZOrder(EArrangeZOrder.BringForward);
			}
			finally
			{
				mnuMain_Format_Order_BringForward.Enabled = true;
				cmdBringForward.Enabled = true;
			}
		}

		void mnuMain_Format_Order_SendToBack_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Order_SendToBack.Enabled = false;
			cmdSendToBack.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.ZOrder(EArrangeZOrder.SendToBack);
			}
			finally
			{
				mnuMain_Format_Order_SendToBack.Enabled = true;
				cmdSendToBack.Enabled = true;
			}
		}

		void mnuMain_Format_Order_SendBackward_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Order_SendBackward.Enabled = false;
			cmdSendBackward.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.ZOrder(EArrangeZOrder.SendBackward);
			}
			finally
			{
				mnuMain_Format_Order_SendBackward.Enabled = true;
				cmdSendBackward.Enabled = true;
			}
		}

		void mnuMain_Format_Image_Crop_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Image_Crop.Enabled = false;
			cmdCropImage.Enabled = false;

			ShapePageView objPageView;
			// Cropping starts on the selected page view's shapes, and only if a page view is
			// found, it has a selection and CanCropImage allows it.
			if (objCanvasControl.TryGetSelectedPageView(out objPageView) && objPageView.HasSelectedShapes && objPageView.SelectedShapes.CanCropImage)
			{
				objPageView.SelectedShapes.BeginCropImage();
			}
		}

		void mnuMain_Format_Image_Corrections_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Image_Corrections.Enabled = false;
			cmdImageCorrections.Enabled = false;

			try
			{
				if (objCanvasControl.HasSelectedShapes && objCanvasControl.SelectedShapes.CanCorrectImage)
				{
					objCanvasControl.SelectedShapes.BeginImageCorrections();
				}
			}
			finally
			{
				mnuMain_Format_Image_Corrections.Enabled = true;
				cmdImageCorrections.Enabled = true;
			}
		}

		void mnuMain_Format_Image_TransparentColor_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Image_TransparentColor.Enabled = false;
			cmdImageTransparentColor.Enabled = false;

			try
			{
				// The transparent color is not applied here: the handler only makes
				// m_objImageTransparentColorToolboxItem the canvas's active tool and then returns.
				objCanvasControl.SelectedTool = m_objImageTransparentColorToolboxItem;
			}
			finally
			{
				mnuMain_Format_Image_TransparentColor.Enabled = true;
				cmdImageTransparentColor.Enabled = true;
			}
		}

		void mnuMain_Format_Image_Reset_Crop_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Image_Reset_Crop.Enabled = false;

			try
			{
				// The reset handlers have no toolbar counterpart, so only the menu item is
				// disabled.
				objCanvasControl.SelectedShapes.ResetCropImage();
			}
			finally
			{
				mnuMain_Format_Image_Reset_Crop.Enabled = true;
			}
		}

		void mnuMain_Format_Image_Reset_Corrections_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Image_Reset_Corrections.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.ResetImageCorrections();
			}
			finally
			{
				mnuMain_Format_Image_Reset_Corrections.Enabled = true;
			}
		}

		void mnuMain_Format_Image_Reset_TransparentColor_Click(object sender, EventArgs e)
		{
			mnuMain_Format_Image_Reset_TransparentColor.Enabled = false;

			try
			{
				objCanvasControl.SelectedShapes.ResetImageSetTransparentColor();
			}
			finally
			{
				mnuMain_Format_Image_Reset_TransparentColor.Enabled = true;
			}
		}

		#endregion

		#region Help menu

		void mnuMain_Help_BuyMeACoffee_Click(object sender, EventArgs e)
		{
			BuyMeACoffeeUtility.ShowBuyMeACoffeeDialog(this);
		}

		void mnuMain_Help_About_Click(object sender, EventArgs e)
		{
			// The using block disposes the About dialog once its modal display ends.
			using (AboutDialog objDialog = UiService.CreateInstance<AboutDialog>())
			{
				objDialog.ShowDialog(this);
			}
		}

		#endregion

		#region IUndoProgressConsumer interface

		void IUndoProgressConsumer.OnBeginUndoProgress(UndoProgressEventArgs e)
		{
			// Progress setup comes from the event's range; the label shows the description for
			// e.Mode, and DoEvents lets both paint before the long undo or redo goes on.
			pbProgress.Style = ProgressBarStyle.Continuous;
			pbProgress.Minimum = e.Minimum;
			pbProgress.Maximum = e.Maximum;
			pbProgress.Value = e.Value;
			pbProgress.Visible = true;
			lblProgress.Text = UiService.UIManager.UndoController.GetFullUndoingRedoingDescription(e.Mode);
			lblProgress.Visible = true;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Only hides the bar and label; their values stay until the next begin call sets them
		/// again.
		/// </summary>
		void IUndoProgressConsumer.OnEndUndoProgress(UndoProgressEventArgs e)
		{
			pbProgress.Visible = false;
			lblProgress.Visible = false;
		}

		void IUndoProgressConsumer.OnUndoProgress(UndoProgressEventArgs e)
		{
			pbProgress.Minimum = e.Minimum;
			pbProgress.Maximum = e.Maximum;
			// Value is set after Minimum and Maximum so it is checked against the new range; a
			// value outside it throws ArgumentOutOfRangeException.
			pbProgress.Value = e.Value;
			// Messages are pumped only when Value is a multiple of 10, for example at 0, 10 and
			// 20, not on every step.
			if (e.Value % 10 == 0)
			{
				System.Windows.Forms.Application.DoEvents();
			}
		}

		#endregion
	}
}
