using System.Windows.Forms;
using Belribex.ImagePrint.Client.Application;
using Belribex.ImagePrint.Client.Data;
using Xunit;

namespace ImagePrint.Tests
{
	[Collection("Store")]
	public class Part024_StartTests
	{
		/// <summary>
		/// The program reads its company, product and version from its entry assembly, which a test
		/// host does not have: they are filled in from the program's assembly, as its start does.
		/// </summary>
		private static void UseTheProgramAsEntryAssembly()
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
			using (var objService = new BritetecUiService())
			using (MainForm objForm = objService.CreateInstance<MainForm>())
			{
				objForm.Show();
				Application.DoEvents();

				objForm.Close();
				Assert.True(objForm.IsDisposed);
			}
		}
	}
}
