using Privivan.Ui;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Provides methods for retrieving new recurrence pattern instances.
	/// </summary>
	public interface IRecurrencePatternFactory : IUIService
	{
		/// <summary>
		/// Creates a new recurrence pattern instance.
		/// </summary>
		/// <param name="intRecurrencePatternType">The type of recurrence pattern to create.</param>
		/// <returns>The recurrence pattern instance of the given type.</returns>
		IRecurrencePattern CreateRecurrencePattern( ERecurrencePatternType intRecurrencePatternType );
	}
}
