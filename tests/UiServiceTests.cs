/*
 * Checks UiService, the root UI service. Objects made by CreateInstance are handed the service
 * once. Services such as the clipboard come into being on the first GetService request and are
 * dropped again on Dispose. A message box shown inside a light box returns the DialogResult of the
 * button that was clicked. The message-box test drives the dialog from a Windows Forms timer,
 * whose tick reads the buttons and clicks one while Show is still waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
		/// Counts the InitializeUiService calls and keeps the service passed in, so a test can
		/// check there was exactly one call and it got the creating service.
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
			// Before any request, no clipboard service exists yet.
			Assert.False(objService.HasClipboardService);

			// Resolved through the UI manager: the clipboard service comes into being only now.
			IClipboardService objClipboard = (IClipboardService)objService.GetService(typeof(IClipboardService));
			Assert.NotNull(objClipboard);
			Assert.True(objService.HasClipboardService);
			// Asking for UiService itself returns the service instance rather than a new object.
			Assert.Same(objService, objService.GetService(typeof(UiService)));
			Assert.IsType<BlueLunaProfessionalColorTable>(objService.ColorTable);

			// Dispose drops the services made on request, the UI manager among them, so both flags
			// read false afterwards.
			objService.Dispose();
			Assert.False(objService.HasClipboardService);
			Assert.False(objService.HasUIManager);
		}

		#endregion

		#region Message box

		// A yes/no/cancel question offers its three buttons, and the one clicked is the answer.
		[Fact]
		public void MessageBoxAnswersWithTheButtonClicked()
		{
			var lstResults = new List<DialogResult>();
			using (var objService = new UiService())
			using (var objForm = new Form { Width = 600, Height = 400 })
			using (var objLightBox = new LightBoxControl { Dock = DockStyle.Fill, UseEffect = false })
			using (var objClicker = new System.Windows.Forms.Timer { Interval = 50 })
			{
				objForm.Controls.Add(objLightBox);
				objForm.Show();
				// The tick fires inside the message loop while Show waits. Stopping the timer
				// first keeps it from firing again during the click.
				objClicker.Tick += (s, e) =>
				{
					objClicker.Stop();
					// The dialog is the light box's first child, and its buttons sit one level
					// further down, so the collected order is the order in which the buttons were
					// laid out.
					List<Button> lstButtons = objLightBox.Controls[0].Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).ToList();
					lstResults.AddRange(lstButtons.Select(b => b.DialogResult));
					(lstButtons.FirstOrDefault(b => b.DialogResult == DialogResult.No) ?? lstButtons[0]).PerformClick();
				};
				objClicker.Start();

				// Show returns only after the tick has clicked a button, so lstResults is already
				// filled when the asserts run.
				DialogResult intAnswer = RendazoMessageBoxDisplayControl.Show(objService, objLightBox, "Save the changes?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

				Assert.Equal(new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }, lstResults.ToArray());
				Assert.Equal(DialogResult.No, intAnswer);
			}
		}

		#endregion
	}
}
