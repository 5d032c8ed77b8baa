namespace Privivan.Globalization
{
	/// <summary>
	/// Delegate representing the method that will be called
	/// when a CultureChanged event is triggered.
	/// </summary>
	/// <param name="sender">The object that sent the event.</param>
	/// <param name="e">Holds the information about the event including the old
	/// and the new <c>CultureInfo</c> objects.</param>
	public delegate void CultureChangedEventHandler(object sender,CultureChangedEventArgs e);
}
