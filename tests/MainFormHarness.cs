using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Belribex.ImagePrint.Client.Application;
using Belribex.ImagePrint.Client.Data;
using Privivan.Ui.Forms;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The program's main window, started as the start test starts it, for tests that go through it.
	/// </summary>
	internal static class MainFormHarness
	{
		/// <summary>
		/// A started timer that hands each modal form to objAnswer as it shows; disposing it stops it.
		/// </summary>
		internal static Timer AnswerModalForms(Action<Form> objAnswer)
		{
			Timer objTimer = new Timer { Interval = 100 };
			objTimer.Tick += (s, e) =>
			{
				foreach (Form objOpen in new System.Collections.ArrayList(Application.OpenForms))
					if (objOpen.Modal)
						objAnswer(objOpen);
			};
			objTimer.Start();
			return objTimer;
		}

		/// <summary>
		/// Runs objTest on the shown main window and closes the window after it. Each modal form is
		/// handed to objAnswer as it shows (the unknown verb of the test host's command line first);
		/// without objAnswer it is answered No. The user was asked for a store rating before and
		/// is not asked for a coffee, so closing asks no more than to save the changes.
		/// </summary>
		internal static void Run(Action<BritetecUiService, MainForm> objTest, Action<Form> objAnswer = null)
		{
			StartTests.UseTheProgramAsEntryAssembly();
			WindowsApplicationUtility.SetUserRegistryValue<bool>(Privivan.Api.Microsoft.Store.MicrosoftStoreService.RateAndReviewPromptedFieldName, true);
			BuyMeACoffeeUtility.ShouldShowDialog = false;
			using (Timer objCloser = AnswerModalForms(objAnswer ?? (objOpen => objOpen.DialogResult = DialogResult.No)))
			using (var objService = new BritetecUiService())
			using (MainForm objForm = objService.CreateInstance<MainForm>())
			{
				objForm.Show();
				// The start's message box is answered and its new document opened before the test.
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

		/// <summary>
		/// The main window's field of that name (its controls and menu items).
		/// </summary>
		internal static T GetField<T>(MainForm objForm, string strName)
		{
			return (T)typeof(MainForm).GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(objForm);
		}

		/// <summary>
		/// A mouse event (strMethod: OnMouseDown, OnMouseMove, OnMouseUp) of the left button at a client
		/// point of objControl, with the cursor put there, as the user's mouse gives it.
		/// </summary>
		internal static void Mouse(Control objControl, string strMethod, Point pntClient)
		{
			Cursor.Position = objControl.PointToScreen(pntClient);
			typeof(Control).GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objControl, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pntClient.X, pntClient.Y, 0) });
		}
	}
}
