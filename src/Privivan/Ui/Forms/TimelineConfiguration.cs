/*
 * Declares an internal type with no state and an empty constructor.
 */
namespace Privivan.Ui.Forms
{
	internal class TimelineConfiguration
	{
		public TimelineConfiguration()
		{
		}
	}
}
