namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Implemented by controls that load their data through an <see cref="IAsyncLoadManager"/>.
	/// </summary>
	public interface IAsyncLoadManagerProvider
	{
		IAsyncLoadManager LoadManager { get; }
	}
}
