using System;

namespace Privivan
{
	/// <summary>
	/// An object that can be pinned: while a pin is held, a call to Dispose is deferred until the
	/// last pin is released.
	/// </summary>
	public interface IPinneableObject
	{
		/// <summary>
		/// Pins the object; disposing the returned handle releases the pin.
		/// </summary>
		IDisposable Pin();
	}
}
