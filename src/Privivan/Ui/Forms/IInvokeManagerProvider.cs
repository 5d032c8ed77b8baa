namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Implemented by controls that own an invoke manager, so invoke helpers can marshal through it
	/// instead of through the control itself.
	/// </summary>
	public interface IInvokeManagerProvider
	{
		IInvokeManager InvokeManager { get; }
	}
}
