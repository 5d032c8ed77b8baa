/*
 * RichTextBoxEx is a RichTextBox that can add the WS_EX_TRANSPARENT extended style and that
 * creates one RichEditOle wrapper for itself on first use. Toggling TransparentBackground
 * recreates the window, because CreateParams is only read when the handle is created.
 */
using Win32 = Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
	public class RichTextBoxEx : System.Windows.Forms.RichTextBox
	{
		public const bool DefaultTransparentBackground = false;

		private bool m_bIsTransparentBackground;
		private RichEditOle m_objRichEditOle;

		public RichTextBoxEx ()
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
					// Before the handle exists nothing needs recreating; the flag is applied by
					// CreateParams when the handle is first created.
					if ( this.IsHandleCreated )
					{
						RecreateHandle();
					}
				}
			}
		}

		[
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public RichEditOle Ole
		{
			get
			{
				if ( m_objRichEditOle == null )
				{
					m_objRichEditOle = new RichEditOle(this);
				}
				return m_objRichEditOle;
			}
		}

		protected override System.Windows.Forms.CreateParams CreateParams
		{
			get
			{
				System.Windows.Forms.CreateParams objParams = base.CreateParams;

				if ( this.TransparentBackground )
				{
					objParams.ExStyle |= Win32.NativeMethods.WS_EX_TRANSPARENT;
				}
				return objParams;
			}
		}
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc(ref m);
		}

		/// <summary>
		/// The COM interface belongs to the window being destroyed, so it is released here. The
		/// wrapper object itself is kept and reacquires the interface from the new handle on its
		/// next use.
		/// </summary>
		protected override void DestroyHandle()
		{
			if ( m_objRichEditOle != null )
			{
				m_objRichEditOle.Release();
			}
			base.DestroyHandle();
		}


		/// <summary>
		/// Disposing the wrapper releases any COM interface it still holds.
		/// </summary>
		protected override void Dispose (bool bIsDisposing)
		{
			if ( !this.IsDisposed )
			{
				if ( bIsDisposing )
				{
					if ( m_objRichEditOle != null )
					{
						m_objRichEditOle.Dispose();
						m_objRichEditOle = null;
					}
				}
			}
			base.Dispose (bIsDisposing);
		}

	}
}
