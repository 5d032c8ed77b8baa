namespace Privivan.Globalization
{
	/// <summary>
	/// The base type for the readers of the files of the IANA time zone database (zoneinfo
	/// files). A derived reader parses the lines of one kind of file in its constructor.
	/// </summary>
	public abstract class TzFileReader
	{
		#region Constants/Member Variables/Constructors/Destructors/Operators

		/// <summary>
		/// Creates a new instance of TzFileReader.
		/// </summary>
		protected TzFileReader()
		{
		}
		#endregion
	}
}
