namespace Privivan
{
	/// <summary>
	/// Handles the <see cref="SafeTimer.Tick"/> event.
	/// </summary>
	public delegate void SafeTimerTickEventHandler(object sender, SafeTimerTickEventArgs e);
}
