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

        #region Constructor
        public RendazoMessageBoxDisplayControl()
		{
			// instantiate the inner components
			InitializeComponent();
		}
        #endregion

		/// <summary>
		/// Resize the buttons panel according to the size of the only button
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
			}
			finally
			{
				ResumeLayout();
			}
		}
		#endregion

		#region Private Methods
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
			// Centres the button horizontally on every layout pass, overriding its Top|Right
			// anchor. For example, a panel 248 wide and a button 113 wide give x = 67.
			cmdOK.Location = new Point((objRect.Width - cmdOK.Width)/2, 1);
		}

	}
}
