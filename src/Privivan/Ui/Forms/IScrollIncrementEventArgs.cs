namespace Privivan.Ui.Forms
{
	/// <summary>
	/// A scroll step by an increment (as an auto-repeat button gives), rather than to a position.
	/// </summary>
	public interface IScrollIncrementEventArgs : IScrollEventArgs
	{
	}
}
