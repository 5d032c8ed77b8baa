namespace Privivan.Diagram
{
	/// <summary>
	/// When the path finder calculates connector paths.
	/// </summary>
	public enum EPathFinderCalculationMode
	{
		/// <summary>
		/// Only on an explicit request (Overwrite).
		/// </summary>
		Manual,
		/// <summary>
		/// Whenever a shape changes.
		/// </summary>
		Automatic
	}
}
