using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Privivan.Ui;
using Privivan.Ui.Forms;
using Privivan.Globalization;
using System.ComponentModel.Design;

namespace Privivan.Ui.EntityModel.Forms
{
	public partial class RendazoMessageBoxDisplayControl : RendazoLightBoxDisplayControl
	{
		private const int ButtonSpacing = 6;

        #region Constructor
        public RendazoMessageBoxDisplayControl()
		{
			// instantiate the inner components
			InitializeComponent();
		}
        #endregion

		/// <summary>
		/// Resize the buttons panel according to the size of the buttons
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
            // Leaves one pixel above and below the button, matching the y of 1 set in
            // pnlButtons_Layout. For example, a 36-pixel button gives a 38-pixel panel.
            pnlButtons.Height = cmdOK.Height + 2;
		}

		#region Public Methods
		/// <summary>
		/// Create and show an instance of this class
		/// </summary>
		/// <param name="objUiService">The service used to create the instance</param>
		/// <param name="objLightbox">The light box which hosts this Popup</param>
		/// <param name="strText">The MessageBox text</param>
		/// <param name="intButtons">The buttons</param>
		/// <param name="intIcon">The Icon</param>
		/// <returns>The result of this Popup Dialog</returns>
		public static DialogResult Show(UiService objUiService, LightBoxControl objLightbox, string strText, MessageBoxButtons intButtons, MessageBoxIcon intIcon)
		{
            using (RendazoMessageBoxDisplayControl objMessageBoxControl = objUiService.CreateInstance<RendazoMessageBoxDisplayControl>())
            {
                try
                {
                    return objMessageBoxControl.ShowDialogInternal(objLightbox, strText, intButtons, intIcon);
                }
                finally
                {
                    // Runs before the using block disposes the control, so a finished or failed
                    // dialog never leaves a disposed child in the light box's Controls collection.
                    if (objLightbox.Controls.Contains(objMessageBoxControl))
                    {
                        objLightbox.Controls.Remove(objMessageBoxControl);
                    }
                }
            }
		}


		/// <summary>
		/// Equivalent to the Show + Hide methods
		/// </summary>
		/// <param name="objLightbox">The light box which hosts this Popup</param>
		/// <param name="strText">The MessageBox text</param>
		/// <param name="intButtons">The buttons</param>
		/// <param name="intIcon">The Icon</param>
		/// <returns>The result of this Popup Dialog</returns>
		private DialogResult ShowDialogInternal(LightBoxControl objLightbox, string strText, MessageBoxButtons intButtons, MessageBoxIcon intIcon)
		{
			// Create itself
			CreateInternal (strText, intButtons, intIcon);

			// show as a dialog
			return objLightbox.ShowDialog(this);
		}

		/// <summary>
		/// Create itself with the associated text, buttons, and icon
		/// </summary>
		/// <param name="strText">The MessageBox text</param>
		/// <param name="intButtons">The buttons</param>
		/// <param name="intIcon">The Icon</param>
		public void CreateInternal(string strText, MessageBoxButtons intButtons, MessageBoxIcon intIcon)
		{
			// Batches the text and visibility changes into one layout pass. The finally block
			// resumes layout even if a setter throws.
			SuspendLayout();
			try
			{
				// text
				lblText.Text = strText;

				// icon
				picIcon.IconType = SystemIconFromMessageIcon(intIcon);
				// The separator is hidden along with the icon, so the text starts right at the
				// left padding when there is no icon.
				bool blnVisible = picIcon.IconType != ESystemIconType.None;
				picIcon.Visible = blnVisible;
				pnlSeparator.Visible = blnVisible;

				// buttons: the designer's button is the first of the choice and the others follow
				// it in the row, each as wide; the Cancel button, where there is one, takes Escape.
				DialogResult[] arrResults = DialogResultsFromMessageButtons(intButtons);
				cmdOK.DialogResult = arrResults[0];
				cmdOK.Text = "&" + arrResults[0];
				for (int intIndex = 1; intIndex < arrResults.Length; intIndex++)
				{
					Button cmdButton = new Button { DialogResult = arrResults[intIndex], Text = "&" + arrResults[intIndex], Size = cmdOK.Size, TabIndex = cmdOK.TabIndex + intIndex, UseVisualStyleBackColor = true };
					if (arrResults[intIndex] == DialogResult.Cancel)
					{
						CancelButton = cmdButton;
					}
					else
					{
						cmdButton.Click += cmdButton_Click;
					}
					pnlButtons.Controls.Add(cmdButton);
				}
				// The box grows to hold a row wider than its text, e.g. three buttons need 391.
				MinimumSize = new Size(arrResults.Length * (cmdOK.Width + ButtonSpacing) - ButtonSpacing + Padding.Horizontal, 0);
			}
			finally
			{
				ResumeLayout();
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Translate a MessageBoxButtons value into the results of its buttons, in their order
		/// </summary>
		/// <param name="intButtons">The MessageBoxButtons value to translate</param>
		private static DialogResult[] DialogResultsFromMessageButtons(MessageBoxButtons intButtons)
		{
			switch (intButtons)
			{
				case MessageBoxButtons.OKCancel:
					return new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
				case MessageBoxButtons.AbortRetryIgnore:
					return new DialogResult[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
				case MessageBoxButtons.YesNoCancel:
					return new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
				case MessageBoxButtons.YesNo:
					return new DialogResult[] { DialogResult.Yes, DialogResult.No };
				case MessageBoxButtons.RetryCancel:
					return new DialogResult[] { DialogResult.Retry, DialogResult.Cancel };
				default:
					return new DialogResult[] { DialogResult.OK };
			}
		}

		/// <summary>
		/// Translate a MessageBoxIcon value into a SystemIconType value
		/// </summary>
		/// <param name="intIcon">The MessageBoxIcon value to translate</param>
		private static ESystemIconType SystemIconFromMessageIcon(MessageBoxIcon intIcon)
		{
			switch (intIcon)
			{
				// The MessageBoxIcon aliases share these values: Error and Stop equal Hand,
				// Information equals Asterisk, and Warning equals Exclamation.
				case MessageBoxIcon.Hand:
                    return ESystemIconType.Error;
				case MessageBoxIcon.Asterisk:
                    return ESystemIconType.Information;
				case MessageBoxIcon.Exclamation:
					return ESystemIconType.Warning;
				case MessageBoxIcon.Question:
                    return ESystemIconType.Question;
				// Covers None and any other value, which leaves the icon hidden.
				default:
                    return ESystemIconType.None;
			}
		}
		#endregion

		private void pnlButtons_Layout(object sender, LayoutEventArgs e)
		{
			Rectangle objRect = pnlButtons.ClientRectangle;
			// Centres the row of buttons horizontally on every layout pass, overriding their
			// Top|Right anchor. For example, a panel 248 wide and a button 113 wide give x = 67.
			int intX = (objRect.Width - (pnlButtons.Controls.Count * (cmdOK.Width + ButtonSpacing) - ButtonSpacing))/2;
			foreach (Control objButton in pnlButtons.Controls)
			{
				objButton.Location = new Point(intX, 1);
				intX += objButton.Width + ButtonSpacing;
			}
		}

		/// <summary>
		/// A button other than the accept and cancel ones, which the light box answers, ends the
		/// dialog with its own result
		/// </summary>
		private void cmdButton_Click(object sender, EventArgs e)
		{
			DialogResult = ((Button)sender).DialogResult;
		}

	}
}
