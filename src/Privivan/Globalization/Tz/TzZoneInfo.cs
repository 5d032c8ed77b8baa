namespace Privivan.Globalization.Tz
{
	/// <summary>
	/// <c>TzZoneInfo</c> contains the information for a specified time zone.
	/// </summary>
	internal class TzZoneInfo
	{
		#region Constructors/Destructors

		/// <summary>
		/// Creates a new instance of TzZoneInfo
		/// </summary>
		public TzZoneInfo()
		{
		}
		#endregion
	}
}
