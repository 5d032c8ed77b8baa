/*
 * Tests the root UI service. Objects it creates are handed the service once through the consumer
 * interface. Services such as the clipboard service come into being on their first request and are
 * released when the root service is disposed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Privivan.Ui;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
	/// <summary>
	/// The root UI service: the consumers it creates and the services it creates on request.
	/// </summary>
	public class UiServiceTests
	{
		#region Helpers

		/// <summary>
		/// Counts its initializations and keeps the service it was given, so the test can check
		/// that exactly one call came from the creating service.
		/// </summary>
		private sealed class Consumer : IUiServiceConsumer
		{
			public int InitializeCount { get; private set; }
			public UiService UiService { get; private set; }

			public void InitializeUiService(UiService objUiService)
			{
				InitializeCount++;
				UiService = objUiService;
			}
		}

		#endregion

		#region UI service

		[Fact]
		public void ServiceInitializesTheConsumersItCreates()
		{
			using (var objService = new UiService())
			{
				Consumer objConsumer = objService.CreateInstance<Consumer>();

				Assert.Equal(1, objConsumer.InitializeCount);
				Assert.Same(objService, objConsumer.UiService);
			}
		}

		[Fact]
		public void ServicesAreCreatedOnFirstRequestAndDisposedWithTheService()
		{
			var objService = new UiService();
			Assert.False(objService.HasClipboardService);

			// Resolved through the UI manager: the clipboard service comes into being only now.
			IClipboardService objClipboard = (IClipboardService)objService.GetService(typeof(IClipboardService));
			Assert.NotNull(objClipboard);
			Assert.True(objService.HasClipboardService);
			// The service also answers a request for its own type with itself.
			Assert.Same(objService, objService.GetService(typeof(UiService)));
			Assert.IsType<BlueLunaProfessionalColorTable>(objService.ColorTable);

			// Disposing releases both the clipboard service and the UI manager, so both Has flags
			// read false afterwards.
			objService.Dispose();
			Assert.False(objService.HasClipboardService);
			Assert.False(objService.HasUIManager);
		}

		#endregion

	}
}
