/*
 * A WebBrowser that raises WindowClosing, outside design mode, when it receives a WM_PARENTNOTIFY
 * whose WParam is the destroy notification; every message still goes on to the base WndProc
 * afterwards.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Extends the .NET WebBrowser class with additional features
	/// </summary>
	public class WebBrowserEx : WebBrowser
	{
		private const int WM_PARENTNOTIFY = 0x0210;
		/// <summary>
		/// Raised from WndProc while the message is handled; Dispose clears the subscribers.
		/// </summary>
		public event EventHandler WindowClosing;

		public WebBrowserEx()
		{
		}

		protected virtual void OnWindowClosing(EventArgs e)
		{
			if (this.WindowClosing != null)
			{
				this.WindowClosing(this, e);
			}
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			if ((m.Msg == WM_PARENTNOTIFY) && (!this.IsParentDesignMode()))
			{
				if (m.WParam.ToInt32() == 0x0002)
				{
					// window destroyed
					this.OnWindowClosing(EventArgs.Empty);
				}
			}

			// The base class handles every message, whether or not the event was raised.
			base.WndProc(ref m);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					this.WindowClosing = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
