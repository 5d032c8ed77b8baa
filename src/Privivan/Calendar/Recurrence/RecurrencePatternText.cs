/*
 * A read-only pair of title and description text for a pattern.
 */
namespace Privivan.Calendar.Recurrence
{
	public class RecurrencePatternText
	{
		public RecurrencePatternText(string strTitle, string strDescription)
		{
			this.Title = strTitle;
			this.Description = strDescription;
		}

		public string Title { get; private set; }
		public string Description { get; private set; }
	}
}
