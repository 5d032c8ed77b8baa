using System;

namespace Privivan
{
	/// <summary>
	/// A disposable object that tells whether it is being disposed or is disposed already, and
	/// raises <see cref="Disposing"/> before it tears down.
	/// </summary>
	public interface IDisposableObject : IDisposable
	{
		/// <summary>
		/// Occurs when the object is about to be disposed.
		/// </summary>
		event EventHandler Disposing;

		/// <summary>
		/// Gets whether the object is disposed.
		/// </summary>
		bool IsDisposed { get; }

		/// <summary>
		/// Gets whether the object is being disposed right now.
		/// </summary>
		bool IsDisposing { get; }
	}
}
