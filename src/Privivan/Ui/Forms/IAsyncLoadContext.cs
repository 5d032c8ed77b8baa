namespace Privivan.Ui.Forms
{
	/// <summary>
	/// One load started by an <see cref="IAsyncLoadManager"/>; it stays valid until the manager
	/// moves on to a newer version.
	/// </summary>
	public interface IAsyncLoadContext
	{
		/// <summary>
		/// False once a newer load has been started through the same manager, so the results of
		/// this one must not be applied.
		/// </summary>
		bool IsValidVersion { get; }
	}
}
