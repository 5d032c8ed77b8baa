/*
 * Declares an internal enum of three values, with None first and therefore the zero default.
 */
namespace Privivan.Ui.Forms
{
	internal enum HoverDirection
	{
		None,
		In,
		Out
	}
}
