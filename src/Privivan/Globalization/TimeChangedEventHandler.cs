namespace Privivan.Globalization
{
	/// <summary>
	/// Represents the method that will handle the TimeChanged event of a TimeIntervalControl.
	/// </summary>
	public delegate void TimeChangedEventHandler(object sender, TimeChangedEventArgs e);
}
