/*
 * Lazily creates one PrinterManager on the first read of the PrinterManager property. It disposes
 * that manager when the service is disposed with bIsDisposing true. A read after disposal creates
 * a fresh manager, because the field is null again.
 */
using System.Windows.Forms;
using Privivan.Drawing.Printing;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A printing service.
	/// </summary>
	public class PrintingService : DisposableObject, IPrintingService
	{
		/// <summary>
		/// Null until the PrinterManager getter first runs, and null again after Dispose.
		/// </summary>
		private PrinterManager m_objPrinterManager;

		public PrintingService()
		{
		}

		/// <summary>
		/// Gets the currently active printer manager.
		/// </summary>
		public PrinterManager PrinterManager
		{
			get
			{
				if (m_objPrinterManager == null)
				{
					m_objPrinterManager = new PrinterManager();
				}
				return m_objPrinterManager;
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objPrinterManager != null)
					{
						m_objPrinterManager.Dispose();
						m_objPrinterManager = null;
					}
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
