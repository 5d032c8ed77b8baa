using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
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
	public class Issue20_PropertyGridTests
	{
		private static T GetField<T>(MainForm objForm, string strName)
		{
			return (T)typeof(MainForm).GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(objForm);
		}

		/// <summary>
		/// Runs objTest on the program's main window, started as the start test starts it. The
		/// options dialog is handed to objOptions as it shows; every other modal dialog is closed.
		/// </summary>
		private static void RunMainForm(System.Action<BritetecUiService, MainForm> objTest, System.Action<OptionsDialog> objOptions = null)
		{
			Part024_StartTests.UseTheProgramAsEntryAssembly();
			WindowsApplicationUtility.SetUserRegistryValue<bool>(Privivan.Api.Microsoft.Store.MicrosoftStoreService.RateAndReviewPromptedFieldName, true);
			using (var objCloser = new Timer { Interval = 100 })
			using (var objService = new BritetecUiService())
			using (MainForm objForm = objService.CreateInstance<MainForm>())
			{
				objCloser.Tick += (s, e) =>
				{
					foreach (Form objOpen in new System.Collections.ArrayList(Application.OpenForms))
						if (objOpen.Modal && objOpen is OptionsDialog objDialog)
							objOptions(objDialog);
						else if (objOpen.Modal)
							objOpen.Close();
				};
				objCloser.Start();
				objForm.Show();
				// The start's message box is closed and its new document opened before the test.
				for (int i = 0; i < 20; i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(20);
				}
				try
				{
					objTest(objService, objForm);
				}
				finally
				{
					objForm.Close();
				}
			}
		}

		[Fact]
		public void OptionsKeepTheUnitChosenOnOkAndNotTheOneOnCancel()
		{
			EScaleUnit intChoice = EScaleUnit.Inch;
			DialogResult intResult = DialogResult.OK;
			RunMainForm((objService, objForm) =>
			{
				EScaleUnit intOld = objService.AppSettings.DisplayUnit;
				try
				{
					intChoice = intOld == EScaleUnit.Inch ? EScaleUnit.Millimeter : EScaleUnit.Inch;
					GetField<ToolStripMenuItem>(objForm, "mnuMain_File_Options").PerformClick();
					Assert.Equal(intChoice, objService.AppSettings.DisplayUnit);

					EScaleUnit intKept = intChoice;
					intChoice = intOld;
					intResult = DialogResult.Cancel;
					GetField<ToolStripMenuItem>(objForm, "mnuMain_File_Options").PerformClick();
					Assert.Equal(intKept, objService.AppSettings.DisplayUnit);
				}
				finally
				{
					objService.AppSettings.ScaleUnitManager.DisplayUnit = intOld;
				}
			},
			objDialog =>
			{
				objDialog.AppSettings.DisplayUnit = intChoice;
				objDialog.DialogResult = intResult;
			});
		}

		[Fact]
		public void ShapeLocationTypedIntoThePropertiesPaneMovesTheShapeAndUndoTakesItBack()
		{
			RunMainForm((objService, objForm) =>
			{
				var objCanvas = GetField<ShapeCanvasControl>(objForm, "objCanvasControl");
				var objGrid = GetField<UIPropertyGrid>(objForm, "objPropertyGrid");
				// The shape keeps the image it is given.
				BritetecImageShape.AddImages(objCanvas.SelectedPageView, new PointF(1f, 1f), null, new List<Image> { new Bitmap(40, 30) });
				Application.DoEvents();
				var objShape = (BritetecImageShape)objCanvas.SelectedShapes[0];
				PointF pntOld = objShape.Bounds.Location;

				// The user tabs into the pane's rows (past its border) and picks Location there: the
				// grid's edit box takes it.
				objGrid.SelectNextControl(null, true, true, true, false);
				objGrid.SelectNextControl(objGrid.ActiveControl, true, true, true, false);
				Application.DoEvents();
				GridItem objRoot = objGrid.SelectedGridItem;
				while (objRoot.Parent != null)
					objRoot = objRoot.Parent;
				GridItem objLocation = objRoot.GridItems.Cast<GridItem>().SelectMany(x => x.GridItems.Cast<GridItem>()).First(x => x.Label == "Location");
				objGrid.SelectedGridItem = objLocation;

				// The typed text is set as the grid sets it; the pane keeps Location selected.
				objLocation.PropertyDescriptor.SetValue(objShape, objLocation.PropertyDescriptor.Converter.ConvertFromString((System.ComponentModel.ITypeDescriptorContext)objLocation, System.Globalization.CultureInfo.CurrentCulture, "2 cm, 3 cm"));
				Assert.Equal(new PointF(2f, 3f), objShape.Bounds.Location);
				Assert.Equal("Location", objGrid.SelectedGridItem.Label);

				GetField<ToolStripMenuItem>(objForm, "mnuMain_Edit_Undo").PerformClick();
				Assert.Equal(pntOld, objShape.Bounds.Location);
			});
		}
	}
}
