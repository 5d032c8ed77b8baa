/*
 * Drives the real main form through MainFormHarness.Run. Run hands the test the service and the
 * form, and when a second callback is given, answers each modal dialog as it opens. The tests
 * change the display unit through the options menu and edit an image shape's location and size
 * through the properties pane, checking that the menu's Undo restores the shape. Private controls
 * are fetched from the form by field name. Any unit a test changes is put back in finally, so
 * later tests in the collection start from the unit found.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Application;
using Belribex.ImagePrint.Client.Data;
using Privivan.Diagram;
using Privivan.Drawing;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	[Collection("Store")]
	public class PropertyGridTests
	{
		[Fact]
		public void OptionsKeepTheUnitChosenOnOkAndNotTheOneOnCancel()
		{
			// The test body writes both captured variables before each click, and the dialog
			// callback reads them when the dialog opens.
			EScaleUnit intChoice = EScaleUnit.Inch;
			DialogResult intResult = DialogResult.OK;
			MainFormHarness.Run((objService, objForm) =>
			{
				EScaleUnit intOld = objService.AppSettings.DisplayUnit;
				try
				{
					// The choice is always the opposite of the current unit, so the change is
					// visible.
					intChoice = intOld == EScaleUnit.Inch ? EScaleUnit.Millimeter : EScaleUnit.Inch;
					MainFormHarness.GetField<ToolStripMenuItem>(objForm, "mnuMain_File_Options").PerformClick();
					Assert.Equal(intChoice, objService.AppSettings.DisplayUnit);

					EScaleUnit intKept = intChoice;
					// The dialog is now told to pick the old unit and cancel, so the unit must
					// stay at the one kept by OK.
					intChoice = intOld;
					intResult = DialogResult.Cancel;
					MainFormHarness.GetField<ToolStripMenuItem>(objForm, "mnuMain_File_Options").PerformClick();
					Assert.Equal(intKept, objService.AppSettings.DisplayUnit);
				}
				finally
				{
					objService.AppSettings.ScaleUnitManager.DisplayUnit = intOld;
				}
			},
			objOpen =>
			{
				// The options dialog takes the test's choice; every other modal dialog is answered No.
				if (objOpen is OptionsDialog objDialog)
				{
					objDialog.AppSettings.DisplayUnit = intChoice;
					objDialog.DialogResult = intResult;
				}
				else
					objOpen.DialogResult = DialogResult.No;
			});
		}

		[Fact]
		public void ShapeLocationTypedIntoThePropertiesPaneMovesTheShapeAndUndoTakesItBack()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				var objGrid = MainFormHarness.GetField<UIPropertyGrid>(objForm, "objPropertyGrid");
				// The shape keeps the image it is given.
				BritetecImageShape.AddImages(objCanvas.SelectedPageView, new PointF(1f, 1f), null, new List<Image> { new Bitmap(40, 30) });
				// Lets the form handle pending messages, so the new shape becomes the selection
				// the pane shows.
				Application.DoEvents();
				var objShape = (BritetecImageShape)objCanvas.SelectedShapes[0];
				PointF pntOld = objShape.Bounds.Location;

				// The user tabs into the pane's rows (past its border) and picks Location there: the
				// grid's edit box takes it.
				objGrid.SelectNextControl(null, true, true, true, false);
				objGrid.SelectNextControl(objGrid.ActiveControl, true, true, true, false);
				Application.DoEvents();
				// Walks up to the root item, then looks for Location among the second-level rows,
				// the rows under each top-level item.
				GridItem objRoot = objGrid.SelectedGridItem;
				while (objRoot.Parent != null)
					objRoot = objRoot.Parent;
				GridItem objLocation = objRoot.GridItems.Cast<GridItem>().SelectMany(x => x.GridItems.Cast<GridItem>()).First(x => x.Label == "Location");
				objGrid.SelectedGridItem = objLocation;

				// The typed text is set as the grid sets it; the pane keeps Location selected.
				objLocation.PropertyDescriptor.SetValue(objShape, objLocation.PropertyDescriptor.Converter.ConvertFromString((System.ComponentModel.ITypeDescriptorContext)objLocation, System.Globalization.CultureInfo.CurrentCulture, "2 cm, 3 cm"));
				// Bounds are held in centimetres here, so "2 cm, 3 cm", converted with the grid
				// item as context and the current culture, arrives as 2 and 3.
				Assert.Equal(new PointF(2f, 3f), objShape.Bounds.Location);
				Assert.Equal("Location", objGrid.SelectedGridItem.Label);

				MainFormHarness.GetField<ToolStripMenuItem>(objForm, "mnuMain_Edit_Undo").PerformClick();
				// Undo reverts the descriptor's set, which shows the edit reached the undo
				// history.
				Assert.Equal(pntOld, objShape.Bounds.Location);
			});
		}

		[Fact]
		public void LocationAndSizeSubRowsShowTheirUnitTakeTypedValuesAndUndoTakesThemBack()
		{
			MainFormHarness.Run((objService, objForm) =>
			{
				var objCanvas = MainFormHarness.GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				var objGrid = MainFormHarness.GetField<UIPropertyGrid>(objForm, "objPropertyGrid");
				EScaleUnit intOld = objService.AppSettings.DisplayUnit;
				try
				{
					// With centimetres shown, the shape added at (1, 1) shows its X as "1 cm".
					objService.AppSettings.ScaleUnitManager.DisplayUnit = EScaleUnit.Centimeter;
					BritetecImageShape.AddImages(objCanvas.SelectedPageView, new PointF(1f, 1f), null, new List<Image> { new Bitmap(40, 30) });
					Application.DoEvents();
					var objShape = (BritetecImageShape)objCanvas.SelectedShapes[0];
					RectangleF rcOld = objShape.Bounds;

					// The user expands the row and clicks its member row; the grid shows it with its unit.
					System.Func<string, string, GridItem> objSubRow = (strRow, strMember) =>
					{
						// Starts from whatever item is selected and walks up to the root. The row
						// is expanded so its member rows exist before one is picked by label.
						GridItem objRoot = objGrid.SelectedGridItem;
						while (objRoot.Parent != null)
							objRoot = objRoot.Parent;
						GridItem objRow = objRoot.GridItems.Cast<GridItem>().SelectMany(x => x.GridItems.Cast<GridItem>()).First(x => x.Label == strRow);
						objRow.Expanded = true;
						GridItem objMember = objRow.GridItems[strMember];
						objGrid.SelectedGridItem = objMember;
						return objMember;
					};
					// The text the user enters is set as the grid sets it on Enter.
					System.Action<GridItem, string> objEnter = (objItem, strText) =>
					{
						// SetValue is looked up on the item's runtime type by its object and out
						// string parameters. It returns whether the text was taken, and the out
						// value, read back from arrArgs[1], becomes the assertion message.
						object[] arrArgs = { strText, null };
						Assert.True((bool)objItem.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(objItem, arrArgs), (string)arrArgs[1]);
					};

					GridItem objX = objSubRow("Location", "X");
					Assert.Equal("1 cm", objX.PropertyDescriptor.Converter.ConvertToString((ITypeDescriptorContext)objX, objX.Value));
					objEnter(objX, "3 cm");
					Assert.Equal(3f, objShape.Bounds.X);

					GridItem objWidth = objSubRow("Size", "Width");
					objEnter(objWidth, "1 in");
					// One inch entered into Width becomes 2.54 in centimetres.
					Assert.Equal(2.54f, objShape.Bounds.Width, 3);

					MainFormHarness.GetField<ToolStripMenuItem>(objForm, "mnuMain_Edit_Undo").PerformClick();
					// Two edits need two undos; the second click takes back the X change as well
					// and restores the whole rectangle.
					MainFormHarness.GetField<ToolStripMenuItem>(objForm, "mnuMain_Edit_Undo").PerformClick();
					Assert.Equal(rcOld, objShape.Bounds);
				}
				finally
				{
					objService.AppSettings.ScaleUnitManager.DisplayUnit = intOld;
				}
			});
		}
	}
}
