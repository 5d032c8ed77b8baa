namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Tells whether a control is still loading data in the background.
	/// </summary>
	public interface ILoadableControlStatusProvider
	{
		bool IsLoading { get; }
	}
}
