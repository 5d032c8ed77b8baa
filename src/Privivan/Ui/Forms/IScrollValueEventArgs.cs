/*
 * Extends scroll event data with the integer scroll value.
 */
namespace Privivan.Ui.Forms
{
	public interface IScrollValueEventArgs : IScrollEventArgs
	{
		int Value { get; }
	}
}
