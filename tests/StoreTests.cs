using System.Linq;
using Belribex.ImagePrint.Client.Data;
using Privivan.Api.Microsoft.Store;
using Privivan.Diagram.Shapes;
using Windows.Services.Store;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// Both tests change and read one shared store license state, and xUnit runs tests in one
	/// collection one at a time.
	/// </summary>
	[Collection("Store")]
	public class StoreTests
	{
		/// <summary>
		/// Builds a new page through the UI service and reports whether any of its layers is a
		/// WatermarkShapePageLayer.
		/// </summary>
		private static bool NewPageHasWatermark()
		{
			using (var objService = new BritetecUiService())
			{
				BritetecShapePage objPage = objService.Document.Diagram.CreatePage<BritetecShapePage, BritetecShapePageLayer>(objService.UIManager);
				return objPage.Layers.OfType<WatermarkShapePageLayer>().Any();
			}
		}

		[Fact]
		public void UnpaidTrialPutsTheWatermarkOnANewPage()
		{
			using (var objStore = new MicrosoftStoreService())
			{
				Assert.True(objStore.IsSupported);
				Assert.True(objStore.IsActiveLicense);
				Assert.True(objStore.IsTrialLicense);
			}
			Assert.True(NewPageHasWatermark());
		}

		[Fact]
		public void FullLicenseLeavesTheWatermarkOff()
		{
			// This test changes the license for its own check. The finally block restores the
			// active trial license that the other test asserts, so the outcome does not depend on
			// test order.
			StoreContext.SetLicense(true, false);
			try
			{
				Assert.False(NewPageHasWatermark());
			}
			finally
			{
				StoreContext.SetLicense(true, true);
			}
		}
	}
}
