namespace Privivan.Calendar
{
	/// <summary>
	/// Specifies how to parse duration units.
	/// </summary>
	public enum EDurationMode : byte
	{
		/// <summary>
		/// Do not automatically parse duration units.
		/// </summary>
		None,

		/// <summary>
		/// Find the exact duration and return the value.
		/// </summary>
		Exact,																								

		/// <summary>
		/// Round to nearest suitable duration unit.
		/// </summary>
		Round															
	}
}
