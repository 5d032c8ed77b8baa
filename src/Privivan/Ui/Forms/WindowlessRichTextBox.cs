/*
 * WindowlessRichTextBox is a RichTextBox that adds the WS_EX_TRANSPARENT extended style when
 * TransparentBackground is true.
 */
namespace Privivan.Ui.Forms
{
	public class WindowlessRichTextBox : System.Windows.Forms.RichTextBox
	{
		public const bool DefaultTransparentBackground = false;

		private bool m_bIsTransparentBackground;

		public WindowlessRichTextBox ()
		{
		}

		[
		System.ComponentModel.DefaultValue(false)
		]
		public bool TransparentBackground
		{
			get
			{
				return m_bIsTransparentBackground;
			}
			set
			{
				if ( value != m_bIsTransparentBackground )
				{
					m_bIsTransparentBackground = value;
					// The style is only read from CreateParams when a window is created, so an
					// existing handle is recreated to apply the change.
					if ( this.IsHandleCreated )
					{
						RecreateHandle();
					}
				}
			}
		}

		protected override System.Windows.Forms.CreateParams CreateParams
		{
			get
			{
				System.Windows.Forms.CreateParams objParams = base.CreateParams;

				if ( TransparentBackground )
				{
					objParams.ExStyle |= Privivan.Windows.Win32.NativeMethods.WS_EX_TRANSPARENT;
				}
				return objParams;
			}
		}
	}
}
