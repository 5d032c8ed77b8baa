using System.Windows.Forms;
using Belribex.ImagePrint.Client.Application;
using Belribex.ImagePrint.Client.Data;
using Xunit;

namespace ImagePrint.Tests
{
	[Collection("Store")]
	public class StartTests
	{
		/// <summary>
		/// The program reads its company, product and version from its entry assembly, which a test
		/// host does not have: they are filled in from the program's assembly, as its start does.
		/// </summary>
		internal static void UseTheProgramAsEntryAssembly()
		{
			System.Reflection.Assembly objProgram = typeof(MainForm).Assembly;
			System.Reflection.BindingFlags intFlags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
			typeof(Privivan.ApplicationUtility).GetField("s_strCompanyName", intFlags).SetValue(null, Privivan.ApplicationUtility.GetCompanyName(objProgram));
			typeof(Privivan.ApplicationUtility).GetField("s_strProductName", intFlags).SetValue(null, Privivan.ApplicationUtility.GetProductName(objProgram));
			typeof(Privivan.ApplicationUtility).GetField("s_strProductVersion", intFlags).SetValue(null, Privivan.ApplicationUtility.GetProductVersion(objProgram));
		}

		[Fact]
		public void ServiceCreatesLoadsAndClosesTheMainForm()
		{
			UseTheProgramAsEntryAssembly();
			// The user was asked for a store rating before, so closing asks for a coffee instead.
			Privivan.Ui.Forms.WindowsApplicationUtility.SetUserRegistryValue<bool>(Privivan.Api.Microsoft.Store.MicrosoftStoreService.RateAndReviewPromptedFieldName, true);
			BuyMeACoffeeUtility.ShouldShowDialog = true;
			// The test host's arguments are the program's command line here: the first is reported
			// as an unknown verb in a message box, which is closed, and a new document is opened.
			// Each modal dialog is closed as it shows.
			var lstDialogs = new System.Collections.Generic.List<string>();
			using (var objCloser = new Timer { Interval = 100 })
			using (var objService = new BritetecUiService())
			using (MainForm objForm = objService.CreateInstance<MainForm>())
			{
				objCloser.Tick += (s, e) =>
				{
					foreach (Form objOpen in new System.Collections.ArrayList(Application.OpenForms))
						if (objOpen.Modal)
						{
							lstDialogs.Add(objOpen.Text);
							objOpen.Close();
						}
				};
				objCloser.Start();
				objForm.Show();
				Application.DoEvents();

				Assert.Equal(new[] { Privivan.ApplicationUtility.Title + " - Open" }, lstDialogs);
				Assert.True(objService.HasDocument);

				objForm.Close();
				Assert.Equal("Buy me a Coffee", lstDialogs[1]);
				Assert.True(objForm.IsDisposed);
			}
		}
	}
}
