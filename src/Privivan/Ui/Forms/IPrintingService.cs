using Privivan.Drawing.Printing;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// The UI service that hands out the printer manager.
	/// </summary>
	public interface IPrintingService : IUIService
	{
		PrinterManager PrinterManager { get; }
	}
}
